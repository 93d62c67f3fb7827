namespace MILATOR.Response.Wordpad.Interface.Image
{
    using System;

    /// <summary>
    /// This class will cover the palette for the Wordpad Image
    /// </summary>
    public class Wp2Palette
    {
        /// <summary>
        /// Raw palette bytes, two bytes per entry, stored as passed in and returned as is by
        /// GetPaletteData.
        /// </summary>
        byte[] PaletteData;

        /// <summary>
        /// Initializes a new instance of the <see cref="Wp2Palette"/> class.
        /// </summary>
        /// <param name="paletteData">The palette data.</param>
        public Wp2Palette(byte[] paletteData)
        {
            if (paletteData == null)
            {
                throw new ArgumentNullException("palette data should not be null");
            }

            // Each entry takes two bytes, so an odd length would leave half an entry; an empty
            // array passes and gives size zero.
            if (paletteData.Length % 2 == 1)
            {
                throw new ArgumentException("palette data must have even number of bytes");
            }

            this.PaletteData = paletteData;
        }

        /// <summary>
        /// Gets the palette data.
        /// </summary>
        /// <returns>returns the palatte byte array.</returns>
        public byte[] GetPaletteData()
        {
            return this.PaletteData;
        }

        /// <summary>
        /// Gets the size of the palette. 
        /// </summary>
        /// <returns>Palette Size.</returns>
        public byte GetPaletteSize()
        {
            // Entry count is half the byte count, for example 32 bytes give 16. Cast to byte wraps
            // above 255 entries, i.e. more than 510 bytes.
            return (byte)(this.PaletteData.Length / 2);
        }

        /// <summary>
        /// Checks whether the palette data matches with the palette size passed.
        /// </summary>
        /// <param name="paletteData">Palette data.</param>
        /// <param name="bitsPerPixel">Bits per pixel.</param>
        /// <returns>true if the palette data is not too long.</returns>
        public static bool IsPaletteLengthValid(byte[] paletteData, byte bitsPerPixel)
        {
            // Limit in bytes is two bytes for each of the 2^bpp entries, for example bpp 4 allows
            // 2^5 = 32 bytes. Shorter palettes are accepted.
            return (paletteData.Length <= Wp2Palette.Power(2, bitsPerPixel + 1));
        }

        /// <summary>
        /// returns power value for x^y.
        /// </summary>
        /// <param name="x">2</param>
        /// <param name="y">bits per pixel + 1</param>
        private static int Power(int x, int y)
        {
            int ret = 1;
            // Loops y times; y of zero gives 1. Large bpp overflows int silently.
            while (y-- != 0)
            {
                ret *= x;
            }

            return ret;
        }
    }
}
