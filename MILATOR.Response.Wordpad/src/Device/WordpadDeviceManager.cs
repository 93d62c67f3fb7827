namespace MILATOR.Response.Wordpad.Device
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Owns the one base station, connects it at start and on Windows device arrival, and tells
    /// the status listeners of every status change.
    /// </summary>
    public class WordpadDeviceManager : IWmDeviceChangeListener
    {
        private readonly List<IWordpadStatusListener> listeners = new List<IWordpadStatusListener>();

        private string connectedPath;

        /// <summary>
        /// The base station on its HID path, first looked for by OnWmDeviceChangeInserted once the
        /// status listeners are attached.
        /// </summary>
        public WordpadDeviceManager() : this(null)
        {
        }

        /// <summary>
        /// With createDevice, the manager takes the device it makes (one that needs no HID path)
        /// as connected; with null it uses the base station on its HID path.
        /// </summary>
        public WordpadDeviceManager(Func<WordpadDeviceManager, WordpadDevice> createDevice)
        {
            if (createDevice == null)
            {
                Device = new WordpadDevice(this);
            }
            else
            {
                Device = createDevice(this);
                Device.Status = WordpadStatusEnum.Connected;
            }
        }

        public WordpadDevice Device { get; private set; }

        public bool IsAvailable
        {
            get { return Device != null && Device.Status == WordpadStatusEnum.Connected; }
        }

        public void AttachDeviceStatusListener(IWordpadStatusListener listener)
        {
            lock (listeners)
            {
                if (!listeners.Contains(listener))
                {
                    listeners.Add(listener);
                }
            }
        }

        /// <summary>
        /// Called from whichever thread sets WordpadDevice.Status.
        /// </summary>
        public void InvokeDeviceStatusChanged(WordpadDevice device, WordpadStatusEnum oldStatus, WordpadStatusEnum newStatus)
        {
            IWordpadStatusListener[] current;
            lock (listeners)
            {
                current = listeners.ToArray();
            }

            bool wasAvailable = oldStatus == WordpadStatusEnum.Connected;
            bool isAvailable = newStatus == WordpadStatusEnum.Connected;
            foreach (IWordpadStatusListener listener in current)
            {
                listener.OnWordpadStatusChanged(device, oldStatus, newStatus, wasAvailable, isAvailable);
            }
        }

        public void OnWmDeviceChangeInserted(object sender, WmDeviceChangeEventArgs args)
        {
            if (!IsAvailable)
            {
                Connect(args == null ? null : args.DevicePath);
            }
        }

        public void OnWmDeviceChangeRemoved(object sender, WmDeviceChangeEventArgs args)
        {
            if (connectedPath == null || args == null || args.DevicePath == null ||
                !string.Equals(args.DevicePath, connectedPath, StringComparison.OrdinalIgnoreCase))
            {
                return;
            }

            connectedPath = null;
            // Closing aborts the device threads, which leave the device in Error, i.e. unavailable.
            Device.Dispose();
        }

        private void Connect(string path)
        {
            if ((path != null && Device.IsDevicePath(path)) || Device.TryDevicePath(out path))
            {
                if (Device.TryConnection(path))
                {
                    connectedPath = path;
                    Device.Status = WordpadStatusEnum.Connected;
                }
            }
        }
    }
}
