/*
 * Marks a report item as valid, missing or generated.
 */
namespace Dalvovia.RalreRa.Plugins.SDK.Publish
{
    public enum PublishReportItemType
    {
        Valid = 0,
        Missing = 1,
        Generated = 2
    }
}
