/*
 * A field to smart-tag, given by name and level, with a set of tag ids.
 */
using System.Collections.Generic;

namespace Dalvovia.RalreRa.Plugins.SDK.Extensions.MetadataBinding
{
    public interface ITargetField
    {
        string FieldName { get; }
        IshLevel FieldLevel { get; }
        IEnumerable<string> Ids { get; }
    }
}
