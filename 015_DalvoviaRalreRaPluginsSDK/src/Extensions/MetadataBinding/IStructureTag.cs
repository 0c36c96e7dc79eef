/*
 * A tag node in a structure, marked by IsSelectable as choosable or not.
 */
namespace Dalvovia.RalreRa.Plugins.SDK.Extensions.MetadataBinding
{
    public interface IStructureTag
    {
        string Id { get; }
        string Label { get; }
        string Description { get; }
        bool IsSelectable { get; }
    }
}
