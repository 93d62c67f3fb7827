/*
 * Export settings held in three enums: an internal mode enum, a public colour enum and a public
 * style enum.
 */
namespace MILATOR.Wordvote.View
{
    internal enum ExportModeEnum
    {
        Detailed,
        Summary,     
        Log,
        Individualised
    }    

    /// <summary>
    /// The colour values are given explicitly as 24-bit hex, so member order doesn't affect them,
    /// unlike the implicit-valued enums beside it.
    /// </summary>
    public enum ExportColoursEnum
    {
        SubTitle    = 0xFFA070,
        MainTitle   = 0x00D0E0,
        DullTitle   = 0x454545,
        HeaderFore  = 0xE8E8E8,
        HeaderBack  = 0x272727,
        PanelFore   = 0xDBDBDB,
        PanelBack   = 0x404040,
        DataFore1   = 0x000000,
        DataBack1   = 0xE0E0E0,
        DataFore2   = 0x000000, 
        DataBack2   = 0xF0F0F0,
        GraphBorder = 0xFFFFFF
    }

    public enum ExportStylesEnum
    {
        None,
        Panel,
        Header,
        Data,
        MainTitle,
        DullTitle,
        SubTitle
    }
}
