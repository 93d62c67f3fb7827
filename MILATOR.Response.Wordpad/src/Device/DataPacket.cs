namespace MILATOR.Response.Wordpad.Device
{
    using System;
    using MILATOR.Response.Wordpad.Interface.Wordpad2;

    /// <summary>
    /// One HID report. Incoming reports keep the array they were read into; outgoing ones are
    /// copied into a full-length report, because the write thread always writes a whole report.
    /// </summary>
    public class DataPacket
    {
        public DataPacket(byte[] data, bool isIncoming)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }

            if (isIncoming)
            {
                Data = data;
            }
            else
            {
                Data = new byte[Math.Max(data.Length, Wp2Protocol.PacketLength)];
                Array.Copy(data, Data, data.Length);
            }
        }

        public byte[] Data { get; private set; }

        public byte GetByte(int index)
        {
            return Data[index];
        }
    }
}
