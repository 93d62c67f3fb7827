namespace MILATOR.Response.Wordpad.Interface.Firmware
{
    public static class ProgramHelper
    {
        /// <summary>
        /// Major in the high byte, minor in the low byte: 0x0102 gives "1.02".
        /// </summary>
        public static string ConvertVersionToText(int version)
        {
            return string.Format("{0}.{1:D2}", version >> 8, version & 0xFF);
        }
    }
}
