using System.Collections.Generic;
using Dalvovia.RalreRa.Plugins.SDK.Extensions.MetadataBinding;

namespace Dalvovia.RalreRa.BorderControl.MetadataBinding
{
    /// <summary>
    /// The tags given for one field, by field name and level.
    /// </summary>
    public class IshFieldTag
    {
        /// <summary>
        /// Field element name, e.g. FSUBJECT
        /// </summary>
        public string IshFieldName { get; }
        /// <summary>
        /// Field level as written in the xml, e.g. logical
        /// </summary>
        public string IshFieldLevel { get; }
        public IshTags Tags { get; }

        public IshFieldTag(string ishFieldName, string ishFieldLevel, IEnumerable<ITag> tags)
        {
            IshFieldName = ishFieldName;
            IshFieldLevel = ishFieldLevel;
            Tags = new IshTags(tags);
        }
    }
}
