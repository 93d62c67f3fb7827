namespace MILATOR.Response.Wordpad.Interface.Wordpad2
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// The wire format between this program and the base station (this project's own).
    /// Every HID report is PacketLength bytes: [0] report id (0), [1] opcode, then the fields
    /// below. Numbers are little-endian. A handshake reply is matched by its opcode at [1], so
    /// reply opcodes are never used for anything else.
    /// </summary>
    public static class Wp2Protocol
    {
        public const int PacketLength = 65;
        public const int OpcodeIndex = 1;

        // ---- PC to base station ----

        /// <summary>[2] sectors (SectorEnum bits). Acknowledged by SectorAck.</summary>
        public const byte Sector = 0x01;
        /// <summary>[2] ModeEnum. Acknowledged by ModeAck.</summary>
        public const byte Mode = 0x02;
        /// <summary>[2] radio channel, [3] 1 = interference jump. Acknowledged by RadioAck.</summary>
        public const byte Radio = 0x03;
        /// <summary>No fields. Answered by VersionReply.</summary>
        public const byte Version = 0x04;
        /// <summary>A chunk of a resource kept by the base station for every handset: target
        /// (Target field) is (kind &lt;&lt; 16) | id, kind UploadFont (id = FontSizeEnum) or
        /// UploadBroadcast (id = broadcast id). Chunk layout as for Stream.</summary>
        public const byte Upload = 0x10;
        /// <summary>A chunk of a paint stream for one handset: [2..5] handset address,
        /// [6..7] chunk index, [8] 1 = last chunk, [9] data length, [10..] data.</summary>
        public const byte Stream = 0x11;

        public const byte UploadFont = 1;
        public const byte UploadBroadcast = 2;

        // ---- base station to PC ----

        public const byte SectorAck = 0x81;
        public const byte ModeAck = 0x82;
        public const byte RadioAck = 0x83;
        /// <summary>[2..3] firmware version (major &lt;&lt; 8 | minor).</summary>
        public const byte VersionReply = 0x84;
        /// <summary>[2] 1 = the radio buffer is full (hold buffered packets), 0 = room again.</summary>
        public const byte Overrun = 0x85;

        // Handset events: [2..5] handset address, then:
        /// <summary>[6] 1 = first attempt (bootstrapped by the DIP switch).</summary>
        public const byte Join = 0x90;
        public const byte RequestUpdate = 0x91;
        /// <summary>[6] KeyEnum.</summary>
        public const byte Key = 0x92;
        /// <summary>[6] selected row (0xFF none), [7] row count, [8..] one bit per row, row i in
        /// byte 8 + i / 8, bit i % 8.</summary>
        public const byte ListChecks = 0x93;
        /// <summary>[6..7] textbox sprite id, [8..9] chunk index, [10] 1 = last chunk,
        /// [11] length, [12..] glyph codes.</summary>
        public const byte Text = 0x94;
        /// <summary>[6] grid position, [7] 1 = vertical.</summary>
        public const byte Grid = 0x95;
        /// <summary>[6] report index.</summary>
        public const byte AppReport = 0x96;

        public const int TargetIndex = 2;
        public const int ChunkIndex = 6;
        public const int ChunkLastIndex = 8;
        public const int ChunkLengthIndex = 9;
        public const int ChunkDataIndex = 10;
        public const int MacIndex = 2;
        public const int EventDataIndex = 6;
        public const int TextDataIndex = 12;

        /// <summary>Milliseconds to wait for a handshake reply.</summary>
        public const int ReplyTimeout = 1000;
        /// <summary>Lowest base-station firmware this program works with (1.02).</summary>
        public const int RequiredFirmware = 0x0102;
        /// <summary>Bytes of broadcast and font memory in a handset.</summary>
        public const int HandsetMemory = 0x10000;
        /// <summary>Most glyphs a handset font holds.</summary>
        public const int MaxGlyphs = 176;

        public static byte[] NewPacket(byte opcode)
        {
            var data = new byte[PacketLength];
            data[OpcodeIndex] = opcode;
            return data;
        }

        public static void PutUInt16(byte[] data, int index, int value)
        {
            data[index] = (byte)value;
            data[index + 1] = (byte)(value >> 8);
        }

        public static int GetUInt16(byte[] data, int index)
        {
            return data[index] | (data[index + 1] << 8);
        }

        public static void PutUInt32(byte[] data, int index, uint value)
        {
            PutUInt16(data, index, (int)(value & 0xFFFF));
            PutUInt16(data, index + 2, (int)(value >> 16));
        }

        public static uint GetUInt32(byte[] data, int index)
        {
            return (uint)GetUInt16(data, index) | ((uint)GetUInt16(data, index + 2) << 16);
        }

        /// <summary>
        /// Text as one-byte glyph codes (FontHelper); unknown characters become '?'.
        /// </summary>
        public static byte[] EncodeText(string text)
        {
            var codes = new byte[text.Length];
            for (int i = 0; i < text.Length; i++)
            {
                codes[i] = Font.FontHelper.GetCode(text[i]);
            }
            return codes;
        }

        public static string DecodeText(byte[] codes, int index, int count)
        {
            return Font.FontHelper.Decode(codes, index, count);
        }

        /// <summary>
        /// Splits data into Upload or Stream packets for target; empty data still gives one packet.
        /// </summary>
        public static List<byte[]> Chunk(byte opcode, uint target, byte[] data)
        {
            const int room = PacketLength - ChunkDataIndex;
            var packets = new List<byte[]>();
            int chunk = 0;
            int offset = 0;
            do
            {
                int length = Math.Min(room, data.Length - offset);
                byte[] packet = NewPacket(opcode);
                PutUInt32(packet, TargetIndex, target);
                PutUInt16(packet, ChunkIndex, chunk++);
                packet[ChunkLengthIndex] = (byte)length;
                Array.Copy(data, offset, packet, ChunkDataIndex, length);
                offset += length;
                packet[ChunkLastIndex] = (byte)(offset >= data.Length ? 1 : 0);
                packets.Add(packet);
            }
            while (offset < data.Length);
            return packets;
        }
    }

    /// <summary>
    /// Paint stream commands: each is this opcode followed by its operands, in the order of the
    /// PaintStream method's parameters. Operands: bool and enum 1 byte; int 2 bytes; a resource
    /// or a broadcast 2 bytes (0xFFFF none); text [colour][size][align][count][glyph codes];
    /// check list [count][bits]; data [length 2 bytes][bytes].
    /// </summary>
    public enum Wp2Command : byte
    {
        Clear = 1, AppReport, Call, ChangeColour, ChangePalette, ChangePosition, ChangeText, ChangeTextFromItem,
        ChangeTextScroll, ChangeVisibility, CreateBitmap, CreateGrid, CreateImage, CreateButtonImage, CreateList,
        CreatePalette, CreateProgressBar, CreateRectangle, CreateText, CreateTextCount, CreateTextMode, CreateTextbox,
        Duplicate, EditLock, GridPosition, GridReport, KeyReport, KeyCall, KeyHighlight, KeyLock, KeyUnlock, ListItem,
        ListMap, ListMultiCheck, ListSelect, MotionClear, MotionColour, MotionFade, MotionStandardBlink, MotionWait,
        PolyLineColour, PolyLinePoint, PolyLineTerminus, Redraw, TabSpace, TextboxCondition, TextboxReturnAll,
        TextboxSet, Update, BeginListMap, BeginPolyLine, EndListMap, EndPolyLine
    }
}
