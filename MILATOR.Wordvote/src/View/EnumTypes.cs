/*
 * Lists prompt button combinations and declares a generic handler for WPF navigation return
 * events.
 */
using System.Windows.Controls;

namespace MILATOR.Wordvote.View
{
    public enum PromptTypeEnum
    {
        Ok, 
        OkCancel,
        YesNo,
        YesNoCancel,
        IgnoreRepair
    }

    public delegate void ReturnEventHandler<T>(object sender, System.Windows.Navigation.ReturnEventArgs<T> e);

}
