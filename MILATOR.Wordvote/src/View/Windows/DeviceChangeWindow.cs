using System;
using System.Windows;
using System.Windows.Interop;
using MILATOR.Response.Wordpad.Device;

namespace MILATOR.Wordvote.View.Windows
{
    /// <summary>
    /// Base implementation of window detecting usb device events
    /// and issuing messages for the wordpad manager.
    /// </summary>    
    public abstract class DeviceChangeWindow : Window
    {
        /// <summary>
        /// WM_DEVICECHANGE and its DBT_DEVICEARRIVAL and DBT_DEVICEREMOVECOMPLETE codes from the
        /// Win32 API.
        /// </summary>
        private const int WmDeviceChange = 0x0219;
        private const int DeviceArrived = 0x8000;
        private const int DeviceRemoveComplete = 0x8004;

        protected override void OnSourceInitialized(EventArgs e)
        {
            base.OnSourceInitialized(e);

            // The hook needs the native window handle, which exists only from OnSourceInitialized
            // onward.
            HwndSource source = PresentationSource.FromVisual(this) as HwndSource;
            source.AddHook(WndProc);

            HidDeviceHelper.RegisterDeviceNotification(source.Handle);

        }

        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            switch (msg)
            {
                case WmDeviceChange:
                    switch (wParam.ToInt32())
                    {
                        case DeviceArrived:
                            InvokeUsbDeviceInserted(new WmDeviceChangeEventArgs(lParam));
                            break;
                        case DeviceRemoveComplete:
                            InvokeUsbDeviceRemoved(new WmDeviceChangeEventArgs(lParam));
                            break;
                    }
                    break;
            }
            // handled is never set, so every message also reaches default processing.
            return IntPtr.Zero;
        }

        /// <summary>
        /// Event fires when usb device has been inserted.
        /// </summary>
        public event WmDeviceEventHandler UsbDeviceInserted;

        /// <summary>
        /// Event fires when usb device has been removed.
        /// </summary>
        public event WmDeviceEventHandler UsbDeviceRemoved;

        /// <summary>
        /// Invokes event when usb device has been inserted.
        /// </summary>
        /// <param name="args"></param>
        protected virtual void InvokeUsbDeviceInserted(WmDeviceChangeEventArgs args)
        {
            // Throws when nobody is attached, so a device event arriving with no listener fails
            // inside the message hook.
            if (UsbDeviceInserted != null)
            {
                UsbDeviceInserted(this, args);
            }
            else throw new InvalidOperationException("no IWmDeviceChangeListener attached");
        }

        /// <summary>
        /// Invokes event when usb device has been removed.
        /// </summary>
        /// <param name="args"></param>
        protected virtual void InvokeUsbDeviceRemoved(WmDeviceChangeEventArgs args)
        {
            if (UsbDeviceRemoved != null)
            {
                UsbDeviceRemoved(this, args);
            }
            else throw new InvalidOperationException("no IWmDeviceChangeListener attached");
        }

        /// <summary>
        /// Allows WmDeviceChange event to be handled via inversion of control.  Attaches
        /// instance of IWmDeviceChangeListener.
        /// </summary>
        /// <param name="listener"></param>
        public void AttachDeviceChangeListener(IWmDeviceChangeListener listener)
        {
            // Attaching the same listener twice makes it receive each event twice.
            UsbDeviceInserted += listener.OnWmDeviceChangeInserted;
            UsbDeviceRemoved += listener.OnWmDeviceChangeRemoved;
        }

        /// <summary>
        /// Stops listening to WmDeviceChange event, via inversion of control.
        /// </summary>
        /// <param name="listener"></param>
        public void DetachDeviceChangeListener(IWmDeviceChangeListener listener)
        {
            UsbDeviceInserted -= listener.OnWmDeviceChangeInserted;
            UsbDeviceRemoved -= listener.OnWmDeviceChangeRemoved;
        }
    }
}
