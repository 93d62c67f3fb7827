/*
 * A page that reports its result by raising Return with a ReturnEventArgs holding the value.
 */
using System.Windows.Controls;
using System.Windows.Navigation;

namespace MILATOR.Wordvote.View
{
    public class PageReturn<T> : Page
    {
        public ReturnEventHandler<T> Return;

        protected void InvokeReturn(T result)
        {
            Return.Invoke(this, new ReturnEventArgs<T>(result));
        }
    }
}
