/*
 * Input for RetrieveTags: the target field and level, an input filter string, other field values,
 * a language and a maximum number of tags to return.
 */
namespace Dalvovia.RalreRa.Plugins.SDK.Extensions.MetadataBinding
{
    public interface IRetrieveTagsContext
    {
        string TargetFieldName { get; }
        IshLevel TargetFieldLevel { get; }
        string InputFilter { get; }
        IFieldsFilter FieldsFilter { get; }
        string Language { get; }
        long MaxTagsToReturn { get; }
    }
}
