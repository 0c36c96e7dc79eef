/*
 * Whether a reference's target is unchecked, found, not found or unknown.
 */
namespace Dalvovia.RalreRa.Plugins.SDK.Publish
{
    public enum PublishReferenceTargetStatus
    {
        Unchecked = 0,
        NotFound = 1,
        Found = 2,
        Unknown = 3
    }
}
