/*
 * A single tag: its id, plain and annotated labels, and description.
 */
namespace Dalvovia.RalreRa.Plugins.SDK.Extensions.MetadataBinding
{
    public interface ITag
    {
        string Id { get; }
        string Label { get; }
        string AnnotatedLabel { get; }
        string Description { get; }
    }
}
