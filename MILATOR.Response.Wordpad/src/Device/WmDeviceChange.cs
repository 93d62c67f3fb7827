namespace MILATOR.Response.Wordpad.Device
{
    using System;
    using System.Runtime.InteropServices;

    public delegate void WmDeviceEventHandler(object sender, WmDeviceChangeEventArgs args);

    public interface IWmDeviceChangeListener
    {
        void OnWmDeviceChangeInserted(object sender, WmDeviceChangeEventArgs args);

        void OnWmDeviceChangeRemoved(object sender, WmDeviceChangeEventArgs args);
    }

    /// <summary>
    /// Reads the DEV_BROADCAST_HDR behind a WM_DEVICECHANGE lParam; for a device interface
    /// (DEV_BROADCAST_DEVICEINTERFACE) DevicePath holds its dbcc_name, otherwise it is null.
    /// </summary>
    public class WmDeviceChangeEventArgs : EventArgs
    {
        private const int DBT_DEVTYP_DEVICEINTERFACE = 5;

        // dbch_size, dbch_devicetype, dbch_reserved, then the 16-byte class guid.
        private const int NameOffset = 12 + 16;

        public WmDeviceChangeEventArgs(IntPtr lParam)
        {
            if (lParam != IntPtr.Zero && Marshal.ReadInt32(lParam, 4) == DBT_DEVTYP_DEVICEINTERFACE)
            {
                DevicePath = Marshal.PtrToStringUni(new IntPtr(lParam.ToInt64() + NameOffset));
            }
        }

        public string DevicePath { get; private set; }
    }
}
