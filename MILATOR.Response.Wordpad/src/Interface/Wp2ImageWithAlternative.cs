namespace MILATOR.Response.Wordpad.Interface
{
    using MILATOR.Response.Wordpad.Interface.Image;

    /// <summary>
    /// A button or cursor image with a second, bright palette shown while its key is pressed.
    /// </summary>
    public class Wp2ImageWithAlternative : Wp2Image
    {
        private readonly Wp2Palette alternativePalette;

        public Wp2ImageWithAlternative(byte width, byte height, byte bpp, byte[] pixelData, byte[] paletteData, byte[] alternativePaletteData)
            : base(width, height, bpp, pixelData, paletteData)
        {
            alternativePalette = new Wp2Palette(alternativePaletteData);
        }

        public Wp2Palette GetAlternativePalette()
        {
            return alternativePalette;
        }

        /// <summary>
        /// A blank (all colour 0) 2-bit image: blue, bright blue when pressed.
        /// </summary>
        internal static Wp2ImageWithAlternative Blank(byte width, byte height)
        {
            // RGB565 entries: colour 0, then white, grey, black.
            byte[] dull = { 0x10, 0x02, 0xFF, 0xFF, 0x10, 0x84, 0x00, 0x00 };
            byte[] bright = { 0x7F, 0x5D, 0xFF, 0xFF, 0x10, 0x84, 0x00, 0x00 };
            return new Wp2ImageWithAlternative(width, height, 2, new byte[(width * height * 2 + 7) / 8], dull, bright);
        }
    }
}
