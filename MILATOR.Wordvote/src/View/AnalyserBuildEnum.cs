/*
 * With no access modifier the enum is internal; its four members are numbered from 0.
 */
namespace MILATOR.Wordvote.View
{
    enum AnalyserBuildEnum
    {
        All,
        Summary,
        Detailed,
        LastUsed
    }
}
