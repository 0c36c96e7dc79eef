/*
 * Input for Validate: the target field and level, the tag ids to check, other field values through
 * a filter, and a language.
 */
using System.Collections.Generic;

namespace Dalvovia.RalreRa.Plugins.SDK.Extensions.MetadataBinding
{
    public interface IValidateContext
    {
        string TargetFieldName { get; }
        IshLevel TargetFieldLevel { get; }
        IFieldsFilter FieldsFilter { get; }
        IEnumerable<string> Ids { get; }
        string Language { get; }
    }
}
