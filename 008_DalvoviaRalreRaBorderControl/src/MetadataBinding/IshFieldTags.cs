using System.Collections.Generic;
using System.Xml.XPath;
using Dalvovia.RalreRa.Plugins.SDK.Extensions.MetadataBinding;
using Dalvovia.Utilities.Common.Exceptions;
using Dalvovia.Utilities.Common.Helpers;

namespace Dalvovia.RalreRa.BorderControl.MetadataBinding
{
    /// <summary>
    /// Field tags read from xml like
    /// <code><![CDATA[
    /// <ishfieldtags>
    ///   <ishfield name="FSUBJECT" level="logical">
    ///     <tag id="..."/>
    ///   </ishfield>
    /// </ishfieldtags>
    /// ]]></code>
    /// </summary>
    public class IshFieldTags
    {
        public List<IshFieldTag> List { get; } = new List<IshFieldTag>();

        public IshFieldTags() { }

        /// <summary>
        /// Reads the field tags; every field must carry at least one tag.
        /// </summary>
        public IshFieldTags(string xmlFieldTags) : this(xmlFieldTags, false) { }

        /// <summary>
        /// Reads the field tags.
        /// </summary>
        /// <param name="xmlFieldTags">ishfieldtags xml</param>
        /// <param name="allowFieldsWithoutTags">True when a field may come without tags (only the field is asked for)</param>
        public IshFieldTags(string xmlFieldTags, bool allowFieldsWithoutTags)
        {
            if (string.IsNullOrEmpty(xmlFieldTags)) return;

            XPathNavigator root;
            using (var reader = IshXmlHelper.CreateXmlReader(xmlFieldTags))
            {
                root = new XPathDocument(reader).CreateNavigator();
            }
            XPathNavigator fieldTagsNavigator = root.SelectSingleNode("ishfieldtags");
            if (fieldTagsNavigator == null)
            {
                throw new XMLParseErrorException("xmlFieldTags", "Node \"ishfieldtags\" was not found");
            }
            XPathNodeIterator fields = fieldTagsNavigator.Select("ishfield");
            while (fields.MoveNext())
            {
                XPathNavigator field = fields.Current;
                string name = field.GetAttribute("name", string.Empty);
                string level = field.GetAttribute("level", string.Empty);
                var tags = new List<ITag>();
                XPathNodeIterator tagNodes = field.Select("tag");
                while (tagNodes.MoveNext())
                {
                    XPathNavigator tag = tagNodes.Current;
                    tags.Add(new Tag(tag.GetAttribute("id", string.Empty)));
                }
                if (tags.Count == 0 && !allowFieldsWithoutTags)
                {
                    throw new XMLParseErrorException("xmlFieldTags", "Field \"" + name + "\" has no tags");
                }
                List.Add(new IshFieldTag(name, level, tags));
            }
        }
    }
}
