/*
 * Directed link between two structure tags, identified by their ids.
 */
namespace Dalvovia.RalreRa.Plugins.SDK.Extensions.MetadataBinding
{
    public interface ITagRelation
    {
        string FromId { get; }
        string ToId { get; }
    }
}
