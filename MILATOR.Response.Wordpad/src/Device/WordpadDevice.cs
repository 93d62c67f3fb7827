/*
 * Runs a USB HID device through an overlapped file handle using three background threads. The read
 * thread turns each input report into a DataPacket and queues it. The packet thread passes queued
 * input to the attached interface. The write thread empties the plain out queue before the
 * buffered one and writes each packet as one output report. TryConnection must succeed before
 * anything reaches the device, and Close aborts the threads and waits for them to flag their exit.
 * Status changes are reported to the manager, and once in Error only Connected is accepted.
 */
namespace MILATOR.Response.Wordpad.Device
{
    using Microsoft.Win32.SafeHandles;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Runtime.CompilerServices;
    using System.Threading;
    using MILATOR.Response.Wordpad.Interface;
    using MILATOR.Response.Wordpad.Interface.Wordpad2;

    public class WordpadDevice : IDisposable
    {
        private string devicePath;
        
        private WordpadDeviceManager manager;

        /// <summary>
        /// Changed only through Status, so every change is reported to the manager.
        /// </summary>
        private WordpadStatusEnum status;

        // Synchronisation is very important
        // as this framework pushes managed code up against a device

        private object inDataLock = new object();

        /// <summary>
        /// Each queue has its own lock; OnOutPurge takes them one after the other, never both at
        /// once.
        /// </summary>
        private object outDataLock = new object();

        private object bufferedOutDataLock = new object();

        /// <summary>
        /// Filled by the read thread in EnqueueIncomingPacket and drained by the packet thread.
        /// </summary>
        private Queue<DataPacket> inData = new Queue<DataPacket>();

        /// <summary>
        /// The writer always takes from this queue first; handshake packets go here.
        /// </summary>
        private Queue<DataPacket> outData = new Queue<DataPacket>();

        /// <summary>
        /// Sent only when outData is empty and bufferOverrun is false.
        /// </summary>
        private Queue<DataPacket> bufferedOutData = new Queue<DataPacket>();

        /// <summary>
        /// Manual reset, and reset by the writer before it looks at the queues, so a packet queued
        /// after that look leaves the handle set and the writer wakes for it.
        /// </summary>
        protected EventWaitHandle outQueueActiveHandle = new EventWaitHandle(false, EventResetMode.ManualReset);

        /// <summary>
        /// While hookCode is non-null, the first incoming packet whose byte at hookPosition equals
        /// hookCode is stored in hookPacket instead of being queued.
        /// </summary>
        private int hookPosition;

        private Nullable<byte> hookCode = null;

        private DataPacket hookPacket;

        /// <summary>
        /// Set by the read thread when a reply matches the hook; awaited in
        /// OnOutDataPacketHandshake.
        /// </summary>
        private EventWaitHandle hookWaitHandle = new EventWaitHandle(false, EventResetMode.ManualReset);

        /// <summary>
        /// Set whenever an input packet is queued, to wake PacketProcess.
        /// </summary>
        private EventWaitHandle packetProcessSleepHandle = new EventWaitHandle(false, EventResetMode.ManualReset);

        /// <summary>
        /// While true, buffered packets stay queued; cleared by OnOutBufferOverrun(false) or a
        /// purge with a null mask.
        /// </summary>
        private bool bufferOverrun;

        /// <summary>
        /// Set by the packet thread while it waits with no input to process; WaitForOutSleep polls
        /// it.
        /// </summary>
        private bool isOutSleeping;

        protected bool isPacketAborted;

        /// <summary>
        /// Both lengths come from the HID capabilities in TryConnection: each read uses an
        /// inputLength buffer, and each write sends outputLength bytes.
        /// </summary>
        private int inputLength;

        private int outputLength;

        private FileStream file;

        private IntPtr handle;

        private Thread writeThread = null;

        private Thread readThread = null;

        private Thread packetThread = null;

        /// <summary>
        /// Each worker sets its flag as it exits, and Close polls the three flags.
        /// </summary>
        protected bool isReadAborted;

        protected bool isWriteAborted;


        /// <summary>
        /// Default Vendor id value for validating Hand Held WordPad Unit commucnation.
        /// </summary>
        private ushort VendorId = 0x0451;

        /// <summary>
        /// Default Product id value for validating Hand Held WordPad Unit commucnation.
        /// </summary>
        private ushort ProductId = 0x8887;

        /// <summary>
        /// Initializes a new instance of the <see cref="WordpadDevice"/> class.
        /// </summary>
        /// <param name="manager">The manager.</param>
        public WordpadDevice(WordpadDeviceManager manager)
        {
            this.manager = manager;
        }
        /// <summary>
        /// Destructor
        /// </summary>
        ~WordpadDevice()
        {
            // Runs Close if Dispose was never called.
            Close();
        }

        #region public
        public void Dispose()
        {
            Close();
            // Close has already run, so the finalizer is not needed.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Returns true if the argument path matches devicepath
        /// </summary>
        /// <param name="devicePath">The path.</param>
        /// <returns>True or False</returns>
        public bool IsDevicePath(string devicePath)
        {
            return UsbDeviceHelper.IsDevicePath(devicePath, this.VendorId, this.ProductId);
        }
        
        public WordpadStatusEnum Status
        {
            get
            {
                return this.status;
            }
            set
            {
                //Not possible for a WordPad to move from Error to something else
                if (this.status == WordpadStatusEnum.Error &&
                    value != WordpadStatusEnum.Connected)
                {
                    // Setting Error again, or any state other than Connected, is ignored while in
                    // Error.
                    return;
                }

                if (this.status != value)
                {
                    WordpadStatusEnum oldValue = this.status;
                    this.status = value;

                    // Only a real change is reported. Worker threads also set Status, so handlers
                    // may run on those threads.
                    this.manager.InvokeDeviceStatusChanged(this, oldValue, value);
                }
            }
        }

        /// <summary>
        /// When null, incoming packets are taken from the queue and dropped.
        /// </summary>
        public IWordpadInterface Interface { private get; set; }

        public bool TryDevicePath(out string devicePath)
        {
            return UsbDeviceHelper.TryDevicePath(out devicePath, this.VendorId, this.ProductId);
        }

        /// <summary>
        /// A null mask clears both out queues and lifts the overrun pause; any other mask removes
        /// only the matching packets.
        /// </summary>
        public void OnOutPurge(Nullable<byte>[] removalMask)
        {
            lock (outDataLock)
            {
                // Passed by ref because ApplyRemovalMask may swap in a new queue, done under the
                // lock the writer dequeues with.
                ApplyRemovalMask(ref outData, removalMask);
            }

            lock (bufferedOutDataLock)
            {
                ApplyRemovalMask(ref bufferedOutData, removalMask);
            }

            if (removalMask == null)
            {
                bufferOverrun = false;
            }
        }

        /// <summary>
        /// Mask entry i is compared with packet byte i, and null entries match anything. For
        /// example, mask {5, null, 1} removes packets whose byte 0 is 5 and byte 2 is 1. An empty
        /// mask matches every packet, so all are removed.
        /// </summary>
        private void ApplyRemovalMask(ref Queue<DataPacket> queue, Nullable<byte>[] removalMask)
        {
            if (queue.Count == 0)
            {
                return;
            }

            if (removalMask == null)
            {
                queue.Clear();
            }
            else
            {
                Queue<DataPacket> kept = new Queue<DataPacket>();
                foreach (DataPacket packet in queue)
                {
                    bool match = true;
                    for (int i = 0; i < removalMask.Length; i++)
                    {
                        Nullable<byte> val = removalMask[i];
                        if (val.HasValue)
                        {
                            if (packet.GetByte(i) != (byte)val)
                            {
                                match = false;
                                break;
                            }
                        }
                    }

                    // Packets that match the mask are removed; the others are kept.
                    if (!match)
                    {
                        kept.Enqueue(packet);
                    }
                }
                // The queue is replaced only when at least one packet was dropped.
                if (kept.Count != queue.Count)
                {
                    queue = kept;
                }
            }
        }

        /// <summary>
        /// A null packet is ignored. buffered picks the queue that overrun can hold back, and async
        /// false blocks briefly afterwards.
        /// </summary>
        public void OnOutDataPacket(DataPacket packet, bool async, bool buffered)
        {
            if (packet == null)
            {
                return;
            }

            if (buffered)
            {
                lock (bufferedOutDataLock)
                {
                    // The writer resets this handle and then dequeues under the same lock, so it
                    // either finds the packet or finds the handle set again.
                    this.outQueueActiveHandle.Set();
                    this.bufferedOutData.Enqueue(packet);
                }
            }
            else
            {
                lock (outDataLock)
                {
                    this.outQueueActiveHandle.Set();
                    this.outData.Enqueue(packet);
                }
            }

            if (!async)
            {
                // Polls up to 50 × 20 ms, about one second, and returns early once the packet
                // thread is idle; it does not confirm the write.
                WaitForOutSleep();
            }
        }

        public DataPacket OnOutDataPacketHandshake(DataPacket packet, byte code, int position, int timeout)
        {
            // The hook is armed before the packet is queued, so a fast reply cannot pass by
            // unmatched.
            this.hookPacket = null;
            this.hookPosition = position;
            this.hookCode = code;
            // Clears any earlier signal so only a reply to this packet ends the wait.
            this.hookWaitHandle.Reset();
            lock (outDataLock)
            {
                this.outQueueActiveHandle.Set();
                this.outData.Enqueue(packet);
            }

            // Returns null if no reply whose byte at position equals code arrives within timeout
            // milliseconds. Either way the hook ends, so later packets are dispatched again.
            this.hookWaitHandle.WaitOne(timeout);
            this.hookCode = null;
            return this.hookPacket;
        }

        /// <summary>
        /// true pauses buffered output; false resumes it.
        /// </summary>
        public void OnOutBufferOverrun(bool isOverrun)
        {
            this.bufferOverrun = isOverrun;
            if (!bufferOverrun)
            {
                // The writer may be asleep with buffered packets held back, so it is woken to send
                // them.
                this.outQueueActiveHandle.Set();
            }
        }
        
        /// <summary>
        /// Called on the read thread for every report.
        /// </summary>
        protected void EnqueueIncomingPacket(DataPacket packet)
        {
            if (packet == null)
            {
                throw new ArgumentNullException();
            }

            if (this.hookCode != null)
            {
                // hookPosition must lie within the report; otherwise the exception ends the read
                // thread with status Error.
                Nullable<byte> received = packet.Data[hookPosition];
                Nullable<byte> code = this.hookCode;
                // hookCode is read once because the handshake caller may clear it at any moment;
                // the null check keeps a cleared hook from matching.
                if (received == code && code != null)
                {
                    this.hookPacket = packet;
                    this.hookWaitHandle.Set();
                    // A matched reply goes only to the waiting caller and never reaches Interface.
                    return;
                }
            }

            lock (inDataLock)
            {
                this.inData.Enqueue(packet);
            }

            this.packetProcessSleepHandle.Set();
        }

        protected void PacketProcess()
        {
            try
            {
                isPacketAborted = false;
                while (true)
                {
                    // Reset before looking at the queue, so a packet queued after the look sets
                    // the handle again and the wait below returns at once.
                    this.packetProcessSleepHandle.Reset();
                    var incomingPacket = DequeueIncomingPacket();
                    if (incomingPacket != null)
                    {
                        InvokeInDataPacket(incomingPacket);
                    }
                    else
                    {
                        this.isOutSleeping = true;
                        // Woken by EnqueueIncomingPacket; isOutSleeping is true only for the
                        // length of this wait.
                        this.packetProcessSleepHandle.WaitOne();
                        this.isOutSleeping = false;
                    }
                }
            }
            catch (ThreadAbortException)
            {
                // Abort comes from Close, so a closed device ends in Error.
                Status = WordpadStatusEnum.Error;
                isPacketAborted = true;
            }
        }

        protected void InvokeInDataPacket(DataPacket data)
        {
            if (this.Interface != null)
            {
                // Runs on the packet thread, one packet at a time in arrival order.
                this.Interface.OnWordpadDevicePacket(data);
            }
        }

        private void WaitForOutSleep()
        {
            for (int i = 0; i < 50; i++)
            {
                if (this.isOutSleeping)
                {
                    return;
                }

                Thread.Sleep(20);
            }
        }

        #endregion

        #region superclass

        #region instream
        /// <summary>
        /// Returns null when empty, which sends the packet thread to sleep.
        /// </summary>
        protected DataPacket DequeueIncomingPacket()
        {
            lock (inDataLock)
            {
                if (inData.Count != 0)
                {
                    return inData.Dequeue();
                }
            }

            return null;
        }
        #endregion

        #region outstream

        protected DataPacket DequeueOutgoingPacket()
        {
            lock (outDataLock)
            {
                if (outData.Count != 0)
                {
                    return outData.Dequeue();
                }
            }

            return null;
        }

        protected DataPacket DequeueBufferedOutgoingPacket()
        {
            // Checked without the lock; while paused, queued buffered packets wait.
            if (bufferOverrun)
            {
                return null;
            }
            lock (bufferedOutDataLock)
            {
                if (bufferedOutData.Count != 0)
                {
                    return bufferedOutData.Dequeue();
                }
            }

            return null;
        }
        #endregion
        #endregion

        #region stream

        /// <summary>
        /// Closes any earlier connection first. On success the three threads are running and true
        /// is returned; any failure leaves nothing open and returns false.
        /// </summary>
        public bool TryConnection(string path)
        {
            Close();
            var INVALID_HANDLE_VALUE = new IntPtr(-1);
            handle = UsbDeviceHelper.CreateFile(
                path,
                0xC0000000u, // generic read and write
                0u,          // no sharing
                IntPtr.Zero,
                3u,          // open existing
                0x40000000u, // overlapped
                IntPtr.Zero
            );

            IntPtr PreparsedData;
            // The short-circuit keeps HidD_GetPreparsedData from being called on an invalid
            // handle.
            if (handle != INVALID_HANDLE_VALUE && HidDeviceHelper.HidD_GetPreparsedData(handle, out PreparsedData))
            {
                try
                {
                    var capabilities = new HidDeviceHelper.HidCaps();
                    HidDeviceHelper.HidP_GetCaps(PreparsedData, out capabilities);

                    this.inputLength = capabilities.InputReportByteLength;
                    this.outputLength = capabilities.OutputReportByteLength;

                    // The SafeFileHandle owns the raw handle, so closing the stream also closes
                    // the handle.
                    SafeFileHandle safeHandle = new SafeFileHandle(handle, true);

                    // isAsync true matches the overlapped flag the handle was opened with.
                    this.file = new FileStream(safeHandle, FileAccess.ReadWrite, inputLength, true);


                    this.writeThread = new Thread(new ThreadStart(AsyncWrite));
                    this.writeThread.Name = "writing thread for " + ToString();
                    this.writeThread.Start();
                    this.readThread = new Thread(new ThreadStart(AsyncRead));
                    this.readThread.Name = "read thread for " + ToString();
                    this.readThread.Start();

                    // The preparsed data is only needed for the capabilities, so it is freed once
                    // they are read.
                    HidDeviceHelper.HidD_FreePreparsedData(ref PreparsedData);
                    this.devicePath = path;

                    this.packetThread = new Thread(new ThreadStart(PacketProcess));
                    this.packetThread.Name = "packet thread for " + ToString();
                    this.packetThread.Start();
                    return true;
                }
                catch (Exception)
                {
                    // On any failure the preparsed data is still freed, and Close stops whichever
                    // threads have started.
                    HidDeviceHelper.HidD_FreePreparsedData(ref PreparsedData);
                    Close();
                }
            }
            else if (handle != INVALID_HANDLE_VALUE)
            {
                // Not a readable HID device: the raw handle is closed so the device is not left locked.
                new SafeFileHandle(handle, true).Dispose();
            }
            return false;
        }

        /// <summary>
        /// A thread that never started gets its flag set directly, so the wait below can end.
        /// </summary>
        private void Close()
        {
            if (this.packetThread != null)
            {
                this.packetThread.Abort();
                this.packetThread = null;
            }
            else
            {
                isPacketAborted = true;
            }

            if (this.writeThread != null)
            {
                this.writeThread.Abort();
                this.writeThread = null;
            }
            else
            {
                isWriteAborted = true;
            }

            if (this.readThread != null)
            {
                this.readThread.Abort();
                this.readThread = null;
            }
            else
            {
                isReadAborted = true;
            }

            if (this.file != null)
            {
                // Closing the stream releases the device handle owned by the SafeFileHandle.
                this.file.Close();
                this.file = null;
            }

            // Waits up to 500 × 20 ms, about ten seconds, for all three threads to report that
            // they have exited.
            for (int i = 0; i < 500; i++)
            {
                if (isReadAborted && isWriteAborted && this.isPacketAborted)
                {
                    return;
                }
                Thread.Sleep(20);
            }
        }

        private void AsyncRead()
        {
            try
            {
                isReadAborted = false;
                while (true)
                {
                    byte[] bytes = new byte[inputLength];
                    file.Read(bytes, 0, inputLength);
                    // Each report goes through the hook check in EnqueueIncomingPacket before it
                    // is queued.
                    EnqueueIncomingPacket(new DataPacket(bytes, true));
                }
            }
            catch (ThreadAbortException)
            {
                Status = WordpadStatusEnum.Error;
                isReadAborted = true;
            }
            catch (Exception)
            {
                // Any I/O error ends the thread the same way as an abort: status Error and the
                // flag set for Close.
                Status = WordpadStatusEnum.Error;
                isReadAborted = true;
            }
        }

        private void AsyncWrite()
        {
            try
            {
                isWriteAborted = false;
                while (true)
                {
                    DataPacket packet = null;
                    // Reset before looking at the queues, as in PacketProcess.
                    outQueueActiveHandle.Reset();
                    // Resetting before the lookup means a packet queued afterwards leaves the
                    // handle set and the wait returns at once.
                    packet = DequeueOutgoingPacket();
                    if (packet == null)
                    {
                        // Buffered packets are sent only when the plain queue is empty.
                        packet = DequeueBufferedOutgoingPacket();
                    }

                    if (packet == null)
                    {
                        outQueueActiveHandle.WaitOne();
                    }
                    else
                    {
                        // Always sends outputLength bytes, so packet.Data must be at least that
                        // long; otherwise Write throws and the writer ends with Error.
                        file.Write(packet.Data, 0, outputLength);
                    }
                }
            }
            catch (ThreadAbortException)
            {
                Status = WordpadStatusEnum.Error;
                isWriteAborted = true;
            }
            catch (Exception)
            {
                Status = WordpadStatusEnum.Error;
                isWriteAborted = true;
            }
        }
        #endregion
    }
}
