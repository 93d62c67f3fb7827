namespace MILATOR.Response.Wordpad.Device
{
    /// <summary>
    /// Unknown is the initial status; Error is sticky until the device is connected again.
    /// </summary>
    public enum WordpadStatusEnum
    {
        Unknown,
        Connected,
        Error
    }

    public interface IWordpadStatusListener
    {
        void OnWordpadStatusChanged(WordpadDevice device, WordpadStatusEnum oldStatus, WordpadStatusEnum newStatus, bool wasAvailable, bool isAvailable);
    }
}
