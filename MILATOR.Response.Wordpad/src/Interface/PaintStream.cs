/*
 * Records handset commands and serialises them for the base station. Each Add* method appends one
 * entry, an opcode followed by its operands, and ToBytes writes the entries in order through
 * Write, which picks an encoding from each operand's runtime type. ReferencedStreams lets
 * WordpadInterfaceUnit.NumberBroadcasts find the streams that a command points to, such as key
 * actions or follow-on motions, and give them broadcast ids. ToBytes reads each reference's Id at
 * the moment it runs, so it has to be called after relocation and numbering.
 */
namespace MILATOR.Response.Wordpad.Interface
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using MILATOR.Response.Wordpad.Interface.Image;
    using MILATOR.Response.Wordpad.Interface.Wordpad2;

    /// <summary>
    /// An ordered list of handset drawing and behaviour commands. Each Add* call records one
    /// Wp2Command with its operands; ids of resources and broadcasts are written when the stream
    /// is serialised, after the interface has given them their global values.
    /// </summary>
    public class PaintStream
    {
        /// <summary>
        /// Written as one byte, like every enum operand, through the Convert.ToByte branch of
        /// Write.
        /// </summary>
        public enum TextboxDefaultEnum : byte
        {
            OneLineNumeric = 1
        }

        /// <summary>
        /// A text operand: one line of a WordpadString, taken when the command is added.
        /// </summary>
        internal sealed class TextLine
        {
            /// <summary>
            /// Only the single line that NextLine returned at add time; Write writes its length as
            /// a count byte, so "OK" gives count 2 followed by two glyph codes.
            /// </summary>
            public string Text;
            public ColourEnum Colour;
            public FontSizeEnum Size;
            public TextAlignEnum Align;
        }

        /// <summary>
        /// Element 0 of each entry is the Wp2Command and the rest are operands in parameter order;
        /// they are kept as objects so Write can choose an encoding per operand type.
        /// </summary>
        private readonly List<object[]> commands = new List<object[]>();

        public PaintStream() : this(null)
        {
        }

        public PaintStream(string debugName)
        {
            DebugName = debugName;
            // -1 means not yet numbered: NumberBroadcasts only numbers streams whose Id is below
            // 0, and Write writes 0xFFFF for a stream still at -1.
            Id = -1;
        }

        public string DebugName { get; set; }

        /// <summary>
        /// Broadcast id once uploaded; -1 for a stream sent to one handset.
        /// </summary>
        internal int Id { get; set; }

        internal bool IsEmpty
        {
            get { return commands.Count == 0; }
        }

        internal IEnumerable<PaintStream> ReferencedStreams
        {
            // Flattens the operands of every command and keeps the streams among them, in order of
            // appearance; a stream referenced twice appears twice, and null operands are left out.
            get { return commands.SelectMany(c => c).OfType<PaintStream>(); }
        }

        internal IEnumerable<TextLine> Texts
        {
            // Same flattening as ReferencedStreams, keeping the text operands.
            get { return commands.SelectMany(c => c).OfType<TextLine>(); }
        }

        #region commands

        public void AddAppReport(int index) { Add(Wp2Command.AppReport, index); }
        public void AddCall(PaintStream target) { Add(Wp2Command.Call, target); }
        public void AddChangeColour(ResourceReference sprite, ColourEnum colour) { Add(Wp2Command.ChangeColour, sprite, colour); }
        public void AddChangePalette(ResourceReference sprite, ResourceReference palette) { Add(Wp2Command.ChangePalette, sprite, palette); }
        public void AddChangePosition(ResourceReference sprite, int x, int y, bool update) { Add(Wp2Command.ChangePosition, sprite, x, y, update); }
        /// <summary>
        /// Line consumes text.NextLine(), so the command holds only that one line.
        /// </summary>
        public void AddChangeText(ResourceReference sprite, WordpadString text) { Add(Wp2Command.ChangeText, sprite, Line(text, TextAlignEnum.Left)); }
        public void AddChangeText(ResourceReference sprite, PaintStream listItem) { Add(Wp2Command.ChangeTextFromItem, sprite, listItem); }
        public void AddChangeText(ResourceReference sprite, PaintStream fromItem, PaintStream toItem) { Add(Wp2Command.ChangeTextScroll, sprite, fromItem, toItem); }
        public void AddChangeVisibility(ResourceReference sprite, bool visible, bool update) { Add(Wp2Command.ChangeVisibility, sprite, visible, update); }
        /// <summary>
        /// The bitmap is turned into bytes now and written later as a data operand with a 2-byte
        /// length.
        /// </summary>
        public void AddCreateBitmap(ResourceReference sprite, int x, int y, Wp2Bitmap bitmap) { Add(Wp2Command.CreateBitmap, sprite, x, y, bitmap.ToBytes()); }
        public void AddCreateGrid(ResourceReference sprite, int x, int y, int width, int height, int columns, int rows, bool wrapX, bool wrapY) { Add(Wp2Command.CreateGrid, sprite, x, y, width, height, columns, rows, wrapX, wrapY); }

        /// <summary>
        /// The image's palette into the palette slot, then its bitmap drawn with that palette.
        /// </summary>
        public void AddCreateImage(ResourceReference sprite, ResourceReference palette, int x, int y, Wp2ImageWithAlternative image)
        {
            // The palette command comes before CreateImage, which names the same palette id, so
            // the palette data precedes its first use in the stream.
            AddCreatePalette(palette, image.GetPalette());
            Add(Wp2Command.CreateImage, sprite, palette, x, y, image.GetBitmap().ToBytes());
        }

        /// <summary>
        /// A button: both palettes, the bitmap in the dull one, bright while key is held.
        /// </summary>
        public void AddCreateImage(ResourceReference sprite, ResourceReference dullPalette, ResourceReference brightPalette, int x, int y, Wp2ImageWithAlternative image, KeyEnum key)
        {
            AddCreatePalette(dullPalette, image.GetPalette());
            AddCreatePalette(brightPalette, image.GetAlternativePalette());
            Add(Wp2Command.CreateImage, sprite, dullPalette, x, y, image.GetBitmap().ToBytes());
            // KeyHighlight binds the key to this sprite and both palettes, so the handset can
            // switch the button between dull and bright.
            AddKeyAction(key, sprite, dullPalette, brightPalette);
        }

        public void AddCreateList(ResourceReference list, int x, int y, int width, int visibleRows, int totalRows, PaintStream firstItem, ListEnum style, KeyEnum key, bool isChecked, int choicesAllowed, int scrollX1, int scrollY1, int scrollX2, int scrollY2, ColourEnum scrollColour, bool hasScrollbar)
        {
            // Seventeen operands, serialised in exactly this order; firstItem is a stream and is
            // written as its broadcast id.
            Add(Wp2Command.CreateList, list, x, y, width, visibleRows, totalRows, firstItem, style, key, isChecked, choicesAllowed, scrollX1, scrollY1, scrollX2, scrollY2, scrollColour, hasScrollbar);
        }

        public void AddCreatePalette(ResourceReference palette, Wp2Palette data) { Add(Wp2Command.CreatePalette, palette, data.GetPaletteData()); }
        /// <summary>
        /// A null onComplete is written as 0xFFFF.
        /// </summary>
        public void AddCreateProgressBar(ResourceReference sprite, int x1, int y1, int x2, int y2, ColourEnum colour, bool isRunning, PaintStream onComplete) { Add(Wp2Command.CreateProgressBar, sprite, x1, y1, x2, y2, colour, isRunning, onComplete); }
        public void AddCreateRectangle(ResourceReference sprite, int x, int y, int width, int height, ColourEnum colour, bool filled) { Add(Wp2Command.CreateRectangle, sprite, x, y, width, height, colour, filled); }
        /// <summary>
        /// The shorter overloads default to shown text and left alignment.
        /// </summary>
        public void AddCreateText(ResourceReference sprite, WordpadString text, int x, int y) { AddCreateText(sprite, text, x, y, false, TextAlignEnum.Left); }
        public void AddCreateText(ResourceReference sprite, WordpadString text, int x, int y, bool hidden) { AddCreateText(sprite, text, x, y, hidden, TextAlignEnum.Left); }
        public void AddCreateText(ResourceReference sprite, WordpadString text, int x, int y, bool hidden, TextAlignEnum align) { Add(Wp2Command.CreateText, sprite, Line(text, align), x, y, hidden); }
        public void AddCreateTextCount(ResourceReference sprite, int x, int y) { Add(Wp2Command.CreateTextCount, sprite, x, y); }
        public void AddCreateTextMode(ResourceReference sprite, int x, int y) { Add(Wp2Command.CreateTextMode, sprite, x, y); }

        public void AddCreateTextbox(ResourceReference textbox, FontSizeEnum size, int x, int y, int width, int height, bool hidden, bool multiLine, bool extendedAllowed, TextboxDefaultEnum mode)
        {
            Add(Wp2Command.CreateTextbox, textbox, size, x, y, width, height, hidden, multiLine, extendedAllowed, mode);
        }

        public void AddDuplicate(ResourceReference source, ResourceReference target, int x, int y, bool flipX, bool flipY) { Add(Wp2Command.Duplicate, source, target, x, y, flipX, flipY); }
        public void AddEditLock(bool isLocked, bool cursorShown, bool modeShown) { Add(Wp2Command.EditLock, isLocked, cursorShown, modeShown); }
        public void AddGridPosition(int x, int y) { Add(Wp2Command.GridPosition, x, y); }
        public void AddGridReport() { Add(Wp2Command.GridReport); }
        public void AddKeyAction(KeyEnum key) { Add(Wp2Command.KeyReport, key); }
        /// <summary>
        /// The target becomes a referenced stream, so NumberBroadcasts gives it a broadcast id of
        /// its own.
        /// </summary>
        public void AddKeyAction(KeyEnum key, PaintStream target, bool alsoReport) { Add(Wp2Command.KeyCall, key, target, alsoReport); }
        public void AddKeyAction(KeyEnum key, ResourceReference sprite, ResourceReference dullPalette, ResourceReference brightPalette) { Add(Wp2Command.KeyHighlight, key, sprite, dullPalette, brightPalette); }
        public void AddKeyLock() { Add(Wp2Command.KeyLock); }
        public void AddKeyUnlock() { Add(Wp2Command.KeyUnlock); }
        public void AddListItem(WordpadString text, bool isHeading) { Add(Wp2Command.ListItem, Line(text, TextAlignEnum.Left), isHeading); }
        public void AddListMap(int rows, ColourEnum colour, ColourEnum checkedColour) { Add(Wp2Command.ListMap, rows, colour, checkedColour); }
        public void AddListMultiCheck(bool[] isChecked) { Add(Wp2Command.ListMultiCheck, isChecked); }
        public void AddListSelect(int index) { Add(Wp2Command.ListSelect, index); }
        public void AddMotionClear() { Add(Wp2Command.MotionClear); }
        public void AddMotionColour(ResourceReference sprite, ColourEnum from, ColourEnum to, MotionColourEnum mode, int period) { Add(Wp2Command.MotionColour, sprite, from, to, mode, period); }
        /// <summary>
        /// With no next stream, the fade's follow-on is written as 0xFFFF.
        /// </summary>
        public void AddMotionFade(ResourceReference sprite, ColourEnum from, ColourEnum to) { AddMotionFade(sprite, from, to, null); }
        public void AddMotionFade(ResourceReference sprite, ColourEnum from, ColourEnum to, PaintStream next) { Add(Wp2Command.MotionFade, sprite, from, to, next); }
        public void AddMotionStandardBlink(ResourceReference sprite) { Add(Wp2Command.MotionStandardBlink, sprite); }
        /// <summary>
        /// Cast to int so Write sends two bytes; a boxed ushort matches no typed branch and would
        /// reach the byte[] cast.
        /// </summary>
        public void AddMotionWait(ushort time, PaintStream next) { Add(Wp2Command.MotionWait, (int)time, next); }
        public void AddPolyLineColour(ColourEnum colour) { Add(Wp2Command.PolyLineColour, colour); }
        public void AddPolyLinePoint(int x, int y) { Add(Wp2Command.PolyLinePoint, x, y); }
        public void AddPolyLineTerminus(int x, int y) { Add(Wp2Command.PolyLineTerminus, x, y); }
        public void AddRedraw() { Add(Wp2Command.Redraw); }
        public void AddTabSpace(int space) { Add(Wp2Command.TabSpace, space); }
        public void AddTextboxCondition(ResourceReference textbox, bool isNotEmpty) { Add(Wp2Command.TextboxCondition, textbox, isNotEmpty); }
        public void AddTextboxReturnAll() { Add(Wp2Command.TextboxReturnAll); }
        public void AddTextboxSet(ResourceReference textbox, bool update, WordpadString text) { Add(Wp2Command.TextboxSet, textbox, update, Line(text, TextAlignEnum.Left)); }
        public void AddUpdate(ResourceReference sprite) { Add(Wp2Command.Update, sprite); }
        public void BeginListMap() { Add(Wp2Command.BeginListMap); }
        public void BeginPolyLine(ResourceReference sprite, ColourEnum colour) { Add(Wp2Command.BeginPolyLine, sprite, colour); }
        public void EndListMap() { Add(Wp2Command.EndListMap); }
        public void EndPolyLine() { Add(Wp2Command.EndPolyLine); }

        /// <summary>
        /// Starts a redraw stream: clears the screen and its motions.
        /// </summary>
        internal void AddClear() { Add(Wp2Command.Clear); }

        #endregion

        internal byte[] ToBytes()
        {
            // No header or command count; the bytes are the entries back to back.
            var stream = new MemoryStream();
            foreach (object[] command in commands)
            {
                foreach (object operand in command)
                {
                    Write(stream, operand);
                }
            }
            return stream.ToArray();
        }

        private static void Write(MemoryStream stream, object operand)
        {
            // The enum test comes first, so the Wp2Command at element 0 of every entry is written
            // here as its one-byte opcode.
            if (operand is Enum)
            {
                stream.WriteByte(Convert.ToByte(operand));
            }
            else if (operand is bool)
            {
                stream.WriteByte((bool)operand ? (byte)1 : (byte)0);
            }
            else if (operand is int)
            {
                // Only the low 16 bits survive, little-endian: -1 becomes FF FF, and 70000
                // (0x11170) becomes 70 11.
                WriteShort(stream, (int)operand);
            }
            else if (operand is ResourceReference || operand is PaintStream || operand == null)
            {
                var reference = operand as ResourceReference;
                var target = operand as PaintStream;
                // A resource writes its Id; a stream writes its Id only when numbered (0 or more);
                // anything else writes 0xFFFF, so an unnumbered stream Id -1 gives FF FF.
                WriteShort(stream, reference != null ? reference.Id : target != null && target.Id >= 0 ? target.Id : 0xFFFF);
            }
            else if (operand is TextLine)
            {
                var line = (TextLine)operand;
                // Text layout: colour, size, align, count, then one glyph code per character from
                // EncodeText.
                stream.WriteByte((byte)line.Colour);
                stream.WriteByte((byte)line.Size);
                stream.WriteByte((byte)line.Align);
                stream.WriteByte((byte)line.Text.Length);
                byte[] codes = Wp2Protocol.EncodeText(line.Text);
                stream.Write(codes, 0, codes.Length);
            }
            else if (operand is bool[])
            {
                var checks = (bool[])operand;
                // A count byte, then one byte per started group of eight: 10 checks give count 10
                // and two bytes.
                stream.WriteByte((byte)checks.Length);
                for (int i = 0; i < checks.Length; i += 8)
                {
                    int bits = 0;
                    for (int b = 0; b < 8 && i + b < checks.Length; b++)
                    {
                        // Row i + b goes to bit b, least significant first, so row 9 lands in bit
                        // 1 of the second byte.
                        bits |= checks[i + b] ? 1 << b : 0;
                    }
                    stream.WriteByte((byte)bits);
                }
            }
            else
            {
                // Any operand not matched above is taken as raw data, such as bitmap bytes; a
                // value of another type makes this cast throw when the stream is serialised.
                var data = (byte[])operand;
                WriteShort(stream, data.Length);
                stream.Write(data, 0, data.Length);
            }
        }

        private static void WriteShort(MemoryStream stream, int value)
        {
            // Low byte first, matching Wp2Protocol.PutUInt16.
            stream.WriteByte((byte)value);
            stream.WriteByte((byte)(value >> 8));
        }

        private static TextLine Line(WordpadString text, TextAlignEnum align)
        {
            // The line takes the string's colour and size, and the caller's alignment.
            return new TextLine { Text = text.NextLine(), Colour = text.Colour, Size = text.Size, Align = align };
        }

        private void Add(Wp2Command command, params object[] operands)
        {
            // A call with no operands, such as AddRedraw, stores an entry holding only the opcode;
            // operands are copied in from position 1 onward.
            var entry = new object[operands.Length + 1];
            entry[0] = command;
            operands.CopyTo(entry, 1);
            commands.Add(entry);
        }
    }
}
