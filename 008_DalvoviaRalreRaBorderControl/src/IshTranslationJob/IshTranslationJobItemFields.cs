/*
 * Turns a request naming the wanted columns of translation job items into an ordered list of field
 * descriptors, and lets callers check for a column or iterate the list. The constructor reads the
 * ishfields root and builds one IshTranslationJobItemField from the name, level and ishvaluetype
 * attributes of each ishfield child. Each field is appended through Add, so the list keeps
 * document order.
 */
using System.Collections.Generic;
using System.Xml.XPath;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.Utilities.Common.Exceptions;
using Dalvovia.Utilities.Common.Helpers;

namespace Dalvovia.RalreRa.BorderControl.IshTranslationJob
{
    /// <summary>
    /// A requested column of the translation job items (e.g. LOGICALID, STATUS).
    /// </summary>
    public class IshTranslationJobItemField
    {
        public string Element { get; }
        public string Level { get; }
        public IshValueType IshValueType { get; }

        public IshTranslationJobItemField(string element, string level, IshValueType ishValueType)
        {
            Element = element;
            Level = level;
            IshValueType = ishValueType;
        }
    }

    /// <summary>
    /// The requested columns of the translation job items, read from an ishfields element with
    /// ishfield children (name, optional level and ishvaluetype).
    /// </summary>
    public class IshTranslationJobItemFields
    {
        private readonly List<IshTranslationJobItemField> _fields = new List<IshTranslationJobItemField>();

        public IshTranslationJobItemFields()
        {
        }

        /// <summary>
        /// A null or empty string gives an empty collection without parsing. Any other input must
        /// have ishfields as its root element, or an XMLParseErrorException is thrown.
        /// </summary>
        public IshTranslationJobItemFields(string xmlRequestedTranslationJobItemData)
        {
            if (string.IsNullOrEmpty(xmlRequestedTranslationJobItemData)) return;

            XPathNavigator root;
            // The navigator comes from an XPathDocument, which holds the parsed data itself, so
            // the navigator stays usable after the reader is disposed at the end of the using
            // block.
            using (var reader = IshXmlHelper.CreateXmlReader(xmlRequestedTranslationJobItemData))
            {
                root = new XPathDocument(reader).CreateNavigator();
            }
            XPathNavigator fieldsNavigator = root.SelectSingleNode("ishfields");
            if (fieldsNavigator == null)
            {
                throw new XMLParseErrorException("xmlRequestedTranslationJobItemData", "Node \"ishfields\" was not found");
            }
            XPathNodeIterator fields = fieldsNavigator.Select("ishfield");
            while (fields.MoveNext())
            {
                // GetAttribute returns an empty string for a missing attribute, so a missing
                // ishvaluetype maps to IshValueType.none. A missing name or level becomes an empty
                // string, not null.
                string valueType = fields.Current.GetAttribute("ishvaluetype", string.Empty);
                Add(new IshTranslationJobItemField(
                    fields.Current.GetAttribute("name", string.Empty),
                    fields.Current.GetAttribute("level", string.Empty),
                    valueType.Length > 0 ? Dalvovia.RalreRa.Configuration.Enumerations.ToIshValueType(valueType) : IshValueType.none));
            }
        }

        public void Add(IshTranslationJobItemField field)
        {
            _fields.Add(field);
        }

        /// <summary>
        /// True when the column is requested (ordinal comparison)
        /// </summary>
        public bool Contains(string element)
        {
            // Matches Element exactly and case-sensitively. Duplicates may exist in the list, and
            // one match is enough to return true.
            return _fields.Exists(field => field.Element == element);
        }

        /// <summary>
        /// A public GetEnumerator lets foreach walk the fields in insertion order without the class
        /// implementing IEnumerable.
        /// </summary>
        public IEnumerator<IshTranslationJobItemField> GetEnumerator()
        {
            return _fields.GetEnumerator();
        }
    }
}
