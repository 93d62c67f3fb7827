namespace MILATOR.Response.Wordpad.Device
{
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// hid.dll and user32 calls for the base station (Windows only).
    /// </summary>
    public static class HidDeviceHelper
    {
        private const int DBT_DEVTYP_DEVICEINTERFACE = 5;
        private const int DEVICE_NOTIFY_WINDOW_HANDLE = 0;

        /// <summary>
        /// HIDP_CAPS.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct HidCaps
        {
            public short Usage;
            public short UsagePage;
            public short InputReportByteLength;
            public short OutputReportByteLength;
            public short FeatureReportByteLength;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 17)]
            public short[] Reserved;
            public short NumberLinkCollectionNodes;
            public short NumberInputButtonCaps;
            public short NumberInputValueCaps;
            public short NumberInputDataIndices;
            public short NumberOutputButtonCaps;
            public short NumberOutputValueCaps;
            public short NumberOutputDataIndices;
            public short NumberFeatureButtonCaps;
            public short NumberFeatureValueCaps;
            public short NumberFeatureDataIndices;
        }

        [DllImport("hid.dll", SetLastError = true)]
        public static extern bool HidD_GetPreparsedData(IntPtr hidDeviceObject, out IntPtr preparsedData);

        [DllImport("hid.dll", SetLastError = true)]
        public static extern int HidP_GetCaps(IntPtr preparsedData, out HidCaps capabilities);

        [DllImport("hid.dll", EntryPoint = "HidD_FreePreparsedData", SetLastError = true)]
        private static extern bool FreePreparsedData(IntPtr preparsedData);

        [DllImport("hid.dll")]
        private static extern void HidD_GetHidGuid(out Guid hidGuid);

        [DllImport("user32.dll", EntryPoint = "RegisterDeviceNotificationW", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern IntPtr RegisterDeviceNotification(IntPtr recipient, IntPtr notificationFilter, int flags);

        /// <summary>
        /// The native call takes the pointer by value; the callers' reference is cleared once freed.
        /// </summary>
        public static bool HidD_FreePreparsedData(ref IntPtr preparsedData)
        {
            bool freed = FreePreparsedData(preparsedData);
            preparsedData = IntPtr.Zero;
            return freed;
        }

        internal static Guid GetHidGuid()
        {
            Guid guid;
            HidD_GetHidGuid(out guid);
            return guid;
        }

        /// <summary>
        /// Asks for WM_DEVICECHANGE notices of HID interfaces to the window.
        /// </summary>
        public static IntPtr RegisterDeviceNotification(IntPtr windowHandle)
        {
            // DEV_BROADCAST_DEVICEINTERFACE_W: size, type, reserved, class guid, one WCHAR name.
            const int size = 12 + 16 + 4;
            IntPtr filter = Marshal.AllocHGlobal(size);
            try
            {
                Marshal.WriteInt32(filter, 0, size);
                Marshal.WriteInt32(filter, 4, DBT_DEVTYP_DEVICEINTERFACE);
                Marshal.WriteInt32(filter, 8, 0);
                Marshal.Copy(GetHidGuid().ToByteArray(), 0, new IntPtr(filter.ToInt64() + 12), 16);
                Marshal.WriteInt32(filter, 28, 0);
                return RegisterDeviceNotification(windowHandle, filter, DEVICE_NOTIFY_WINDOW_HANDLE);
            }
            finally
            {
                Marshal.FreeHGlobal(filter);
            }
        }
    }
}
