/*
 * Input for RetrieveTagStructure: the target field and level, other field values through a filter,
 * and a language.
 */
namespace Dalvovia.RalreRa.Plugins.SDK.Extensions.MetadataBinding
{
    public interface IRetrieveTagStructureContext
    {
        string TargetFieldName { get; }
        IshLevel TargetFieldLevel { get; }
        IFieldsFilter FieldsFilter { get; }
        string Language { get; }
    }
}
