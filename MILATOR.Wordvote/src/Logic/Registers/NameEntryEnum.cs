/*
 * Four modes with implicit values, with Anonymous being 0 and the default.
 */
namespace MILATOR.Wordvote.Logic.Registers
{
    public enum NameEntryEnum
    {
        Anonymous,
        PickById,
        PickByName,
        TextEntry
    }

}
