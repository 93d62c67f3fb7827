namespace MILATOR.Response.Wordpad.Interface
{
    // Spellings the code uses for the same thing are members of equal value.

    /// <summary>
    /// Handset keys; the value is the key code on the wire.
    /// </summary>
    public enum KeyEnum : byte
    {
        Left = 1, Right, Up, Down, Enter, Space, Yes, Question, Star, F1, F5, N, P, TextItem,
        RangeFastUp, RangeFastDown, RangeNormalUp, CharModeDelete, DigitZero, DigitNine, DigitPoint,
        ArrowUp = Up, ArrowDown = Down, Return = Enter, spacebar = Space
    }

    public enum ColourEnum : byte
    {
        Clear, Black, White, Red, Yellow, Blue, LightBlue, Green, LightGreen, Grey, LightGrey, DarkGrey,
        DarkGrey3, Dark, Darkest, Lightest, Orange, Purple, PreferredAction,
        Palette0, Palette1, Palette2, Colour2, Colour3, ReserveColour1,
        black = Black, white = White, red = Red, yellow = Yellow, GreenLight = LightGreen, Gray = Grey, DarkGray = DarkGrey
    }

    /// <summary>
    /// Indexed fonts Size0 to Size9 with named aliases.
    /// </summary>
    public enum FontSizeEnum : byte
    {
        Size0, Size1, Normal, bold, Size4, Large, Title, Wordwall64, Size9 = 9,
        Tiny = Size0, Small = Size1, normal = Normal, Medium = Size4
    }

    public enum TextAlignEnum : byte
    {
        Left, Centre, Right, Justify,
        centre = Centre, Center = Centre
    }

    public enum ListEnum : byte
    {
        Wrap, RankOrder, LargeScrollbar, NoScrollbar
    }

    public enum SectorEnum : byte
    {
        A = 1, B = 2, Both = 3
    }

    public enum ModeEnum : byte
    {
        Off, Idle, Session
    }
}
