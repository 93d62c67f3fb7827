/*
 * Holds two public enums, MatchStatusEnum with three members and LaunchStatusEnum with ten. Both
 * use implicit values starting at 0, so member order fixes each number and the first member is
 * each type's default.
 */
namespace MILATOR.Wordvote.Application
{
    public enum MatchStatusEnum
    {
        BothEmpty,
        Mismatched,
        Matched
    }
        
    public enum LaunchStatusEnum
    {
        NoAttachmentsAndNoPowerPoint,
        HasAttachmentsAndNoPowerPoint,
        NoAttachmentsAndPowerPointLoaded,
        IncompleteAttachmentsAndPowerPointLoaded,
        CorrectAttachmentsAndPowerPointLoaded,
        MismatchingAttachmentsAndPowerPointLoaded,
        NoAttachmentsAndSlideShowRunning,
        IncompleteAttachmentsAndSlideShowRunning,
        CorrectAttachmentsAndSlideShowRunning,
        MismatchingAttachmentsAndSlideShowRunning
    }
}
