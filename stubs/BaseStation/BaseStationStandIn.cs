// Stand-in for the USB HID base station of the handsets (which cannot be had here): a
// WordpadDevice that needs no HID path. It takes what the program queues, answers the handshakes
// as the base station does (Wp2Protocol) and feeds in the packets of handsets.
namespace MILATOR.Stubs.BaseStation
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using MILATOR.Response.Wordpad.Device;
    using MILATOR.Response.Wordpad.Interface;
    using MILATOR.Response.Wordpad.Interface.Wordpad2;

    public class BaseStationStandIn : WordpadDevice
    {
        private readonly List<byte[]> sent = new List<byte[]>();
        private Thread radio;
        private volatile bool isRunning;

        public BaseStationStandIn(WordpadDeviceManager manager) : base(manager)
        {
            FirmwareVersion = Wp2Protocol.RequiredFirmware;
        }

        public int FirmwareVersion { get; set; }

        /// <summary>True to answer no handshake.</summary>
        public bool IsSilent { get; set; }

        public SectorEnum Sectors { get; private set; }
        public ModeEnum Mode { get; private set; }
        public int RadioChannel { get; private set; }
        public bool IsInterferenceJump { get; private set; }

        /// <summary>Every packet taken from the program, in order.</summary>
        public byte[][] Sent
        {
            get { lock (sent) return sent.ToArray(); }
        }

        /// <summary>
        /// Takes the queued packets as the write thread does (plain queue first, buffered ones
        /// unless an overrun holds them) and answers them; gives how many were taken.
        /// </summary>
        public int Pump()
        {
            int count = 0;
            DataPacket packet;
            while ((packet = DequeueOutgoingPacket() ?? DequeueBufferedOutgoingPacket()) != null)
            {
                Take(packet.Data);
                count++;
            }
            return count;
        }

        /// <summary>A radio thread that pumps whenever the program queues a packet.</summary>
        public void Start()
        {
            isRunning = true;
            radio = new Thread(() =>
            {
                while (isRunning)
                {
                    outQueueActiveHandle.Reset();
                    Pump();
                    outQueueActiveHandle.WaitOne(50);
                }
            });
            radio.IsBackground = true;
            radio.Start();
        }

        public void Stop()
        {
            isRunning = false;
            outQueueActiveHandle.Set();
            radio.Join();
        }

        /// <summary>Dispatches the queued handset packets to the interface on this thread.</summary>
        public int Deliver()
        {
            int count = 0;
            DataPacket packet;
            while ((packet = DequeueIncomingPacket()) != null)
            {
                InvokeInDataPacket(packet);
                count++;
            }
            return count;
        }

        /// <summary>The data of each complete Upload or Stream sent to target, in order.</summary>
        public List<byte[]> Received(byte opcode, uint target)
        {
            var streams = new List<byte[]>();
            var current = new List<byte>();
            foreach (byte[] p in Sent.Where(p => p[Wp2Protocol.OpcodeIndex] == opcode && Wp2Protocol.GetUInt32(p, Wp2Protocol.TargetIndex) == target))
            {
                current.AddRange(p.Skip(Wp2Protocol.ChunkDataIndex).Take(p[Wp2Protocol.ChunkLengthIndex]));
                if (p[Wp2Protocol.ChunkLastIndex] != 0)
                {
                    streams.Add(current.ToArray());
                    current.Clear();
                }
            }
            return streams;
        }

        #region handsets

        public void Join(uint mac, bool isFirstAttempt) { Feed(Wp2Protocol.Join, mac, isFirstAttempt ? 1 : 0); }
        public void RequestUpdate(uint mac) { Feed(Wp2Protocol.RequestUpdate, mac); }
        public void PressKey(uint mac, KeyEnum key) { Feed(Wp2Protocol.Key, mac, (byte)key); }
        public void ReportGrid(uint mac, int position, bool isVertical) { Feed(Wp2Protocol.Grid, mac, position, isVertical ? 1 : 0); }
        public void ReportApp(uint mac, int index) { Feed(Wp2Protocol.AppReport, mac, index); }

        public void CheckList(uint mac, bool[] rows, int selectedIndex)
        {
            var fields = new byte[2 + (rows.Length + 7) / 8];
            fields[0] = (byte)selectedIndex;
            fields[1] = (byte)rows.Length;
            for (int i = 0; i < rows.Length; i++)
            {
                fields[2 + i / 8] |= (byte)(rows[i] ? 1 << (i % 8) : 0);
            }
            Feed(Wp2Protocol.ListChecks, mac, fields.Select(b => (int)b).ToArray());
        }

        /// <summary>Text returned from a textbox, in as many packets as it needs.</summary>
        public void SubmitText(uint mac, int textboxId, string text)
        {
            byte[] codes = Wp2Protocol.EncodeText(text);
            const int room = Wp2Protocol.PacketLength - Wp2Protocol.TextDataIndex;
            int chunk = 0;
            for (int offset = 0; chunk == 0 || offset < codes.Length; offset += room)
            {
                byte[] packet = Event(Wp2Protocol.Text, mac);
                int length = Math.Min(room, codes.Length - offset);
                Wp2Protocol.PutUInt16(packet, 6, textboxId);
                Wp2Protocol.PutUInt16(packet, 8, chunk++);
                packet[10] = (byte)(offset + length >= codes.Length ? 1 : 0);
                packet[11] = (byte)length;
                Array.Copy(codes, offset, packet, Wp2Protocol.TextDataIndex, length);
                EnqueueIncomingPacket(new DataPacket(packet, true));
            }
        }

        /// <summary>The base station's radio buffer is full (true) or has room again.</summary>
        public void ReportOverrun(bool isFull)
        {
            byte[] packet = Wp2Protocol.NewPacket(Wp2Protocol.Overrun);
            packet[2] = (byte)(isFull ? 1 : 0);
            EnqueueIncomingPacket(new DataPacket(packet, true));
        }

        #endregion

        private void Take(byte[] data)
        {
            lock (sent)
            {
                sent.Add(data);
            }

            byte[] reply;
            switch (data[Wp2Protocol.OpcodeIndex])
            {
                case Wp2Protocol.Sector:
                    Sectors = (SectorEnum)data[2];
                    reply = Wp2Protocol.NewPacket(Wp2Protocol.SectorAck);
                    break;
                case Wp2Protocol.Mode:
                    Mode = (ModeEnum)data[2];
                    reply = Wp2Protocol.NewPacket(Wp2Protocol.ModeAck);
                    break;
                case Wp2Protocol.Radio:
                    RadioChannel = data[2];
                    IsInterferenceJump = data[3] != 0;
                    reply = Wp2Protocol.NewPacket(Wp2Protocol.RadioAck);
                    break;
                case Wp2Protocol.Version:
                    reply = Wp2Protocol.NewPacket(Wp2Protocol.VersionReply);
                    Wp2Protocol.PutUInt16(reply, 2, FirmwareVersion);
                    break;
                default:
                    return;
            }

            if (!IsSilent)
            {
                EnqueueIncomingPacket(new DataPacket(reply, true));
            }
        }

        private static byte[] Event(byte opcode, uint mac)
        {
            byte[] packet = Wp2Protocol.NewPacket(opcode);
            Wp2Protocol.PutUInt32(packet, Wp2Protocol.MacIndex, mac);
            return packet;
        }

        private void Feed(byte opcode, uint mac, params int[] fields)
        {
            byte[] packet = Event(opcode, mac);
            for (int i = 0; i < fields.Length; i++)
            {
                packet[Wp2Protocol.EventDataIndex + i] = (byte)fields[i];
            }
            EnqueueIncomingPacket(new DataPacket(packet, true));
        }
    }
}
