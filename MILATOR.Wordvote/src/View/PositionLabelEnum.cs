/*
 * Internal by default; four labelling styles, with None being 0 and the default.
 */
namespace MILATOR.Wordvote.View
{
    internal enum PositionLabelEnum
    {
        None,
        Alphabetic,
        Numeric,
        Ranked
    }
}
