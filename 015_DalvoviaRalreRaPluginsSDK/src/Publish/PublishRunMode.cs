/*
 * Run mode of a publish, Normal or Debug, read from the post-process context.
 */
namespace Dalvovia.RalreRa.Plugins.SDK.Publish
{
    public enum PublishRunMode
    {
        Normal = 0,
        Debug = 1
    }
}
