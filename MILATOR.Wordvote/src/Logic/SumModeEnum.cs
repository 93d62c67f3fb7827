/*
 * Four modes, with None being 0; IExcelExportable.ResponseDetailMode returns this type.
 */
namespace MILATOR.Wordvote.Logic
{
    public enum SumModeEnum
    {
        None,
        Number,
        Text,               
		Match
    }	
}
