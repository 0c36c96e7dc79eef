/*
 * Four version keywords; None is first and is therefore the default value.
 */
namespace Dalvovia.RalreRa.Core
{
    public enum VersionKeyword
    {
        None,
        New,
        Latest,
        LatestAfterFilter
    }
}
