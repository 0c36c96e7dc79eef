/*
 * Holds a field's tags in a list. The given tags are added to it, and a null sequence leaves the
 * list empty.
 */
using System.Collections.Generic;
using Dalvovia.RalreRa.Plugins.SDK.Extensions.MetadataBinding;

namespace Dalvovia.RalreRa.BorderControl.MetadataBinding
{
    /// <summary>
    /// The tags of one field.
    /// </summary>
    public class IshTags
    {
        public List<ITag> List { get; } = new List<ITag>();

        public IshTags() { }

        public IshTags(IEnumerable<ITag> tags)
        {
            if (tags != null) List.AddRange(tags);
        }
    }
}
