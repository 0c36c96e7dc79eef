/*
 * Pairs one metadata field, identified by name and level, with the tags that SmartTag assigned to
 * it.
 */
using System.Collections.Generic;

namespace Dalvovia.RalreRa.Plugins.SDK.Extensions.MetadataBinding
{
    public interface IFieldTag
    {
        string FieldName { get; }
        IshLevel FieldLevel { get; }
        IEnumerable<ITag> Tags { get; }
    }
}
