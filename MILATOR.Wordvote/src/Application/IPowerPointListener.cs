
/*
 * The delegate has the same signature as the listener's method, so OnPowerPointSlideChange can be
 * subscribed as a PowerPointEventHandler.
 */
namespace MILATOR.Wordvote.Application
{
    public interface IPowerPointListener
    {
        void OnPowerPointSlideChange(object sender, PowerPointEventArgs e);
    }

    public delegate void PowerPointEventHandler(
        object sender, PowerPointEventArgs e);
}
