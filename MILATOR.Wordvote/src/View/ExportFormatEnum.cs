/*
 * Internal by default, with four output targets numbered 0 to 3.
 */
namespace MILATOR.Wordvote.View
{
    enum ExportFormatEnum
    {
        Clipboard,
        Csv,
        Excel,
        Email
    }
}
