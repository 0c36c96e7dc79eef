/*
 * Maps one translation job item to and from a translationjobitem element. Each column in a fixed
 * list becomes a lower-case attribute. When writing, a column appears only if it was requested (or
 * no filter was given) and the item actually carries a value for it. When reading, only the
 * attributes present are set, so absent columns keep the item's defaults. GetColumn and SetColumn
 * are the paired text conversions for each column. The companion collection wraps the items in
 * translationjobitems with the job id in ref.
 */
using System.Globalization;
using System.Xml.XPath;
using Dalvovia.RalreRa.BorderControl.Helpers;
using Dalvovia.RalreRa.Components.TranslationJobObjects;
using Dalvovia.RalreRa.Configuration;

namespace Dalvovia.RalreRa.BorderControl.IshTranslationJob
{
    /// <summary>
    /// An item (one object in one target language) of a translation job, written as a
    /// translationjobitem element with ishitemref and one attribute per requested column, named
    /// after the column in lower case. Read back from the same form: only the attributes present
    /// are set.
    /// </summary>
    public class IshTranslationJobItem : IshTableRow<TranslationJobItem>
    {
        /// <summary>
        /// The order of this array fixes both the order in which attributes are written and the
        /// order in which they are read. Each name in lower case is its attribute name; for
        /// example, "TARGETLNG" becomes targetlng.
        /// </summary>
        private static readonly string[] Columns =
        {
            "LOGICALID", "VERSIONNUMBER", "TARGETLNG", "RESOLUTION", "ISHTYPE", "EDT", "EXTERNALJOBID",
            "EXTERNALREF", "STATUS", "ATTEMPTS", "ERROR", "EXTERNALSTATUS"
        };

        /// <summary>
        /// Null means no filter, so every column the item carries is written.
        /// </summary>
        private readonly IshTranslationJobItemFields _requestedFields;

        public IshTranslationJobItem()
            : base((TranslationJobItem)null)
        {
        }

        public IshTranslationJobItem(TranslationJobItem item, IshTranslationJobItemFields requestedFields = null)
            : base(item)
        {
            _requestedFields = requestedFields;
        }

        public TranslationJobItem InnerItem
        {
            get { return Component; }
            private set { Component = value; }
        }

        public override void InitializeFromXml(XPathNavigator navigator)
        {
            // A parseable ishitemref replaces ObjectId. If the attribute is missing or not an
            // integer, the row keeps its existing ObjectId, which the new item then uses.
            if (long.TryParse(navigator.GetAttribute("ishitemref", string.Empty), NumberStyles.Integer, CultureInfo.InvariantCulture, out long itemId))
            {
                ObjectId = itemId;
            }
            var item = new TranslationJobItem(ObjectId);
            foreach (string column in Columns)
            {
                // SelectSingleNode returns null for an absent attribute. A present but empty
                // attribute still reaches SetColumn with an empty string.
                XPathNavigator attribute = navigator.SelectSingleNode("@" + column.ToLowerInvariant());
                if (attribute != null)
                {
                    SetColumn(item, column, attribute.Value);
                }
            }
            InnerItem = item;
        }

        public override void WriteXml(IshXmlWriter xmlWriter)
        {
            xmlWriter.WriteStartElement("translationjobitem");
            // Invariant culture keeps the id free of group separators or locale digits, so
            // long.TryParse with InvariantCulture can read it back.
            xmlWriter.WriteAttributeString("ishitemref", InnerItem.ItemId.ToString(CultureInfo.InvariantCulture));
            foreach (string column in Columns)
            {
                // Contains is checked with the upper-case column name, so the requested field list
                // must use these upper-case names.
                if (_requestedFields == null || _requestedFields.Contains(column))
                {
                    string value = GetColumn(InnerItem, column);
                    // GetColumn returns null for a column the item does not carry, so that column
                    // is left out instead of being written as an empty attribute.
                    if (value != null)
                    {
                        xmlWriter.WriteAttributeString(column.ToLowerInvariant(), value);
                    }
                }
            }
            xmlWriter.WriteEndElement();
        }

        private static string GetColumn(TranslationJobItem item, string column)
        {
            // Columns are checked against the values the item actually holds. A property whose
            // column was never loaded counts as absent, even though its getter would still return
            // something.
            if (!item.GetValues().Exists(value => value.ColumnDefinition.Name == column)) return null;
            switch (column)
            {
                case "LOGICALID": return item.LogicalId;
                case "VERSIONNUMBER": return item.VersionNumber;
                case "TARGETLNG": return item.TargetLanguage;
                case "RESOLUTION": return item.Resolution;
                case "ISHTYPE": return item.IshType.ToStringFast();
                case "EDT": return item.Edt;
                // A null id is written as an empty string, which SetColumn reads back as null. An
                // id of 42 is written as "42" and parsed back to 42.
                case "EXTERNALJOBID": return item.ExternalJobId?.ToString(CultureInfo.InvariantCulture) ?? string.Empty;
                case "EXTERNALREF": return item.ExternalReference;
                // The status enum is written as its status element text through Enumerations.
                // SetColumn applies the reverse conversion when reading.
                case "STATUS": return Dalvovia.RalreRa.Configuration.Enumerations.ToTranslationJobItemStatusElement(item.Status);
                case "ATTEMPTS": return item.Attempts?.ToString(CultureInfo.InvariantCulture) ?? string.Empty;
                case "ERROR": return item.Error;
                case "EXTERNALSTATUS": return item.ExternalStatus;
                // Unreachable for names in Columns. Any other name yields null, so nothing is
                // written for it.
                default: return null;
            }
        }

        private static void SetColumn(TranslationJobItem item, string column, string value)
        {
            switch (column)
            {
                case "LOGICALID": item.LogicalId = value; break;
                case "VERSIONNUMBER": item.VersionNumber = value; break;
                case "TARGETLNG": item.TargetLanguage = value; break;
                case "RESOLUTION": item.Resolution = value; break;
                // The ish type text is converted back to the enum by Enumerations, the counterpart
                // of ToStringFast in GetColumn.
                case "ISHTYPE": item.IshType = Dalvovia.RalreRa.Configuration.Enumerations.ToISHTypeEnum(value); break;
                case "EDT": item.Edt = value; break;
                // Only the empty string maps to null. Any other text goes to long.Parse, which
                // throws on non-numeric text or a value outside the range of long.
                case "EXTERNALJOBID": item.ExternalJobId = value.Length == 0 ? (long?)null : long.Parse(value, CultureInfo.InvariantCulture); break;
                case "EXTERNALREF": item.ExternalReference = value; break;
                case "STATUS": item.Status = Dalvovia.RalreRa.Configuration.Enumerations.ToISHTranslationJobItemStatus(value); break;
                // Attempts follows the same rule as the external job id: empty means null, and
                // anything else must parse as a long.
                case "ATTEMPTS": item.Attempts = value.Length == 0 ? (long?)null : long.Parse(value, CultureInfo.InvariantCulture); break;
                case "ERROR": item.Error = value; break;
                case "EXTERNALSTATUS": item.ExternalStatus = value; break;
            }
        }
    }

    public class IshTranslationJobItems : IshTableRowCollection<IshTranslationJobItem, TranslationJobItem>
    {
        public IshTranslationJobItems(string xmlTranslationJobItemList = null)
            : base(xmlTranslationJobItemList)
        {
        }

        public string TranslationJobId { get; set; }

        protected override string CollectionElementName
        {
            get { return "translationjobitems"; }
        }

        protected override string CollectionItemElementXPath
        {
            get { return "translationjobitems/translationjobitem"; }
        }

        protected override void InitializeCollectionFromXml(XPathNodeIterator iterator)
        {
            // The collection element's ref becomes the job id. The ?. operator leaves it null when
            // the iterator has no current node.
            TranslationJobId = iterator.Current?.GetAttribute("ref", string.Empty);
        }

        protected override void WriteCollectionElementXml(IshXmlWriter xmlWriter)
        {
            // Writes the job id as ref on the translationjobitems element that surrounds the
            // items.
            xmlWriter.WriteAttributeString("ref", TranslationJobId);
        }
    }
}
