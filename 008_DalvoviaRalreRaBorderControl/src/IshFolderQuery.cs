/*
 * Parses an ishfolderquery XML string into the card types to search and the field filters to
 * apply, and keeps the navigator so the query can be turned back into text. When no object types
 * are listed, a fixed default set of card types is used. A query that ends up with no filter
 * fields is rejected with RequiredParameterNotFoundException.
 */
using System.Xml.XPath;
using Dalvovia.RalreRa.BorderControl.Fields;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Setup.CardTypeSetup;
using Dalvovia.Utilities.Common.Exceptions;
using Dalvovia.Utilities.Common.Helpers;

namespace Dalvovia.RalreRa.BorderControl
{
    public class IshFolderQuery
    {
        public CardTypes CardTypes { get; private set; }

        public IshFilterFields IshFilterFields { get; private set; }

        private readonly XPathNavigator _xpathNavigator;

        public IshFolderQuery(string xmlIshFolderQuery)
        {
            using (var reader = IshXmlHelper.CreateXmlReader(xmlIshFolderQuery))
            {
                XPathDocument xpathdocument = new XPathDocument(reader);
                // XPathDocument keeps the whole document in memory, so the navigator stays usable
                // after the reader is disposed, and ToString depends on this.
                _xpathNavigator = xpathdocument.CreateNavigator();
                InitializeCardTypes(_xpathNavigator);
                InitializeFilterFields(_xpathNavigator);
            }
            // This runs after parsing, so it also covers the case where no ishfields element was
            // found at all.
            if (IshFilterFields.Count == 0)
            {
                throw new RequiredParameterNotFoundException("ishfield", "The FolderQuery should at least contain one 'ishfield' element.");
            }
        }

        public override string ToString()
        {
            // Returns the XML of the whole parsed document, starting from the root navigator.
            return _xpathNavigator.OuterXml;
        }

        #region Private Methods

        private void InitializeCardTypes(XPathNavigator ishFolderQuery)
        {
            this.CardTypes = new CardTypes();
            var ishObjectTypeIterator = ishFolderQuery.Select("ishfolderquery/ishobjecttypes/ishobjecttype");
            // Each ishobjecttype is mapped through its ishtype attribute to the card type at the
            // Logical level.
            if (ishObjectTypeIterator.Count > 0)
            {
                while (ishObjectTypeIterator.MoveNext())
                {
                    var ishType = Dalvovia.RalreRa.Configuration.Enumerations.ToISHTypeEnum(ishObjectTypeIterator.Current.GetAttribute("ishtype", ""));
                    var cardTypeElement = ishType.ToCardTypeElement(ISHLevel.Logical);
                    this.CardTypes.Add(ProjectConfiguration.Current.GetCardType(cardTypeElement));
                }
            }
            else
            {
                // Default for Folder queries
                this.CardTypes.Add(ProjectConfiguration.Current.GetCardType(CardTypeElement.CTBASELINE));
                this.CardTypes.Add(ProjectConfiguration.Current.GetCardType(CardTypeElement.CTDOCMAP));
                this.CardTypes.Add(ProjectConfiguration.Current.GetCardType(CardTypeElement.CTDOCMAP));
                this.CardTypes.Add(ProjectConfiguration.Current.GetCardType(CardTypeElement.CTDOCMAP));
                this.CardTypes.Add(ProjectConfiguration.Current.GetCardType(CardTypeElement.CTUSERGROUP));
                this.CardTypes.Add(ProjectConfiguration.Current.GetCardType(CardTypeElement.USER));
            }
        }

        private void InitializeFilterFields(XPathNavigator ishFolderQuery)
        {
            // Only the first ishfields element is used; when there is none, the filter set is
            // built from an empty string.
            var ishFieldsIterator = ishFolderQuery.Select("ishfolderquery/ishfields");
            if (ishFieldsIterator.Count == 0)
            {
                this.IshFilterFields = new IshFilterFields("");
            }
            else
            {
                ishFieldsIterator.MoveNext();
                this.IshFilterFields = new IshFilterFields(ishFieldsIterator.Current);
            }
        }
        #endregion
    }
}
