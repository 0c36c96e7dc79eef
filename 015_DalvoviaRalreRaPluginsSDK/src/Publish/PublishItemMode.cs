/*
 * Whether a report item is the main item or an extra compare item.
 */
namespace Dalvovia.RalreRa.Plugins.SDK.Publish
{
    public enum PublishItemMode
    {
        PrimaryItem = 0,
        ExtraCompareItem = 1
    }
}
