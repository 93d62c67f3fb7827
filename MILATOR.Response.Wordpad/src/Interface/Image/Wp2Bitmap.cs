namespace MILATOR.Response.Wordpad.Interface.Image
{
    using System.IO;

    /// <summary>
    /// Pixel data in the handset's format, with an optional own palette and bright palette.
    /// </summary>
    public class Wp2Bitmap
    {
        private readonly byte width;
        private readonly byte height;
        private readonly byte bpp;
        private readonly byte[] pixelData;
        private readonly Wp2Palette palette;
        private readonly Wp2Palette alternativePalette;

        public Wp2Bitmap(byte width, byte height, byte bpp, byte[] pixelData, Wp2Palette palette, Wp2Palette alternativePalette)
        {
            this.width = width;
            this.height = height;
            this.bpp = bpp;
            this.pixelData = pixelData;
            this.palette = palette;
            this.alternativePalette = alternativePalette;
        }

        /// <summary>
        /// [width][height][bpp][pixels][palette][bright palette], each block as [length 2 bytes][bytes].
        /// </summary>
        internal byte[] ToBytes()
        {
            var stream = new MemoryStream();
            stream.WriteByte(width);
            stream.WriteByte(height);
            stream.WriteByte(bpp);
            foreach (byte[] block in new[] { pixelData, palette == null ? new byte[0] : palette.GetPaletteData(),
                alternativePalette == null ? new byte[0] : alternativePalette.GetPaletteData() })
            {
                stream.WriteByte((byte)block.Length);
                stream.WriteByte((byte)(block.Length >> 8));
                stream.Write(block, 0, block.Length);
            }
            return stream.ToArray();
        }
    }
}
