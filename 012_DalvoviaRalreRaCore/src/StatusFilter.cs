/*
 * Four named status filter choices, ending with NoStatusFilter.
 */
namespace Dalvovia.RalreRa.Core
{
    public enum StatusFilter
    {
        LatestReleasedVersions,
        DraftOrLatestReleasedVersions,
        AllReleasedVersions,
        NoStatusFilter
    }
}
