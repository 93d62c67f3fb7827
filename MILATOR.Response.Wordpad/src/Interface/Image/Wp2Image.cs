namespace MILATOR.Response.Wordpad.Interface.Image
{
    using System;

    /// <summary>
    /// This class will cover the WordPad Image for
    /// pixel data and palette data for any image which is to be printed
    /// in WordPad
    /// </summary>
    public class Wp2Image
    {
        /// <summary>
        /// Pixel data, held as a Wp2Bitmap built with null for its last two arguments; the palette
        /// is kept separately in Palette.
        /// </summary>
        Wp2Bitmap Bitmap;

        Wp2Palette Palette;

        /// <summary>
        /// Initializes a new instance of the <see cref="Wp2Image"/> class.
        /// </summary>
        /// <param name="width">Width of the image</param>
        /// <param name="height">Height of the image</param>
        /// <param name="bpp">Bits per pixel</param>
        /// <param name="pixelData">Pixel data</param>
        /// <param name="paletteData">Palette data</param>
        public Wp2Image(byte width, byte height, byte bpp, byte[] pixelData, byte[] paletteData)
        {
            // Both arrays are required; an empty palette array is allowed.
            if (pixelData == null || paletteData == null)
            {
                throw new ArgumentNullException("pixel and palette data cannot be null");
            }

            // Width and height are set before validation, but a failed check throws, so no
            // half-built instance escapes.
            Width = width;
            Height = height;

            // Checked before the Wp2Palette is built, so a palette longer than 2^(bpp+1) bytes is
            // rejected even if its length is even; for example bpp 2 allows 8 bytes.
            if (!Wp2Palette.IsPaletteLengthValid(paletteData, bpp))
            {
                throw new ArgumentException("palette data too long");
            }

            this.Bitmap = new Wp2Bitmap(
                width,
                height,
                bpp,
                pixelData,
                null,
                null);

            // Wp2Palette still rejects an odd byte count, so both rules apply to paletteData.
            this.Palette = new Wp2Palette(paletteData);
        }

        /// <summary>
        /// Gets the width of this Image.
        /// </summary>
        /// <value>
        /// width.
        /// </value>
        public int Width { get; private set; }

        /// <summary>
        /// Gets the height of this Image.
        /// </summary>
        /// <value>
        /// height.
        /// </value>
        public int Height { get; private set; }

        /// <summary>
        /// Gets the Wordpad2 formatted Bitmap.
        /// </summary>
        public Wp2Bitmap GetBitmap()
        {
            return this.Bitmap;
        }

        /// <summary>
        /// Gets the WordPad2 formatted Palette data.
        /// </summary>
        public Wp2Palette GetPalette()
        {
            return this.Palette;
        }
    }
}
