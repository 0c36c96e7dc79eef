/*
 * Output of SmartTag: field-and-tags pairs for the target fields.
 */
using System.Collections.Generic;

namespace Dalvovia.RalreRa.Plugins.SDK.Extensions.MetadataBinding
{
    public interface ISmartTagResult
    {
        IEnumerable<IFieldTag> FieldTags { get; }
    }
}
