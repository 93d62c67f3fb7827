
/*
 * Eight states with implicit values numbered 0 to 7 in declaration order, so reordering the
 * members changes their integers.
 */
namespace MILATOR.Wordvote.Application
{
    public enum AttachmentStatusEnum
    {
        NotLoaded,
        SlideShowRunning,
        LoadedAndBothEmpty,
        LoadedAndMismatched,
        LoadedAndPartialMatch,
        LoadedAndMixedUp,
        LoadedAndCorrect,
        LoadedAndFull
    }
}
