/*
 * Wraps raw parameter values for the border-control layer in checked value objects, and reads and
 * writes XML row collections. IshVersion parses a version string into an IshVersionNumber, built
 * either from a keyword (new, latest and variants, optionally followed by a space and a branch) or
 * from a dotted number whose element count and values are conformed. IshType resolves an ISHType
 * from text, a nullable enum, a card type id or a card type object, and looks up the matching card
 * type in the project configuration held by BaseIshType. IshTableRowCollection groups rows by
 * ObjectId and fills itself from an XML string at construction, through abstract hooks a subclass
 * supplies. It writes the same element shape back out. IshToStatus only pairs a label with an
 * IshLovValue.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Xml;
using System.Xml.XPath;
using Dalvovia.RalreRa.Components;
using Dalvovia.RalreRa.BorderControl.Base;
using Dalvovia.RalreRa.BorderControl.Helpers;
using Dalvovia.RalreRa.Core;
using Dalvovia.RalreRa.Core.Table;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Interfaces;
using Dalvovia.RalreRa.Plugins.SDK;
using Dalvovia.Utilities.Common;
using Dalvovia.Utilities.Common.Exceptions;
using Dalvovia.Utilities.Common.Helpers;
using Dalvovia.Utilities.Logging;

namespace Dalvovia.RalreRa.BorderControl
{
    public class IshToStatus
    {
        public string Label { get; }
        public IshLovValue IshLovValue { get; }

        public IshToStatus(string label, IshLovValue ishLovValue)
        {
            Label  = label;
            IshLovValue = ishLovValue;
        }
    }

    public class IshVersion
    {
        #region Fields
        /// <summary>
        /// Holds the parsed text. CheckVersionNumber rewrites it in place to the conformed form, so
        /// ToString returns the normalized value and not always the caller's input.
        /// </summary>
        private string _version;
        #endregion

        #region Properties
        public string ObjectName { get; }
        /// <summary>
        /// Stays null when the parsed version is empty, so callers must check IsEmpty before using
        /// it.
        /// </summary>
        public IshVersionNumber VersionNumber { get; private set; }

        #endregion

        #region Methods
        public override string ToString()
        {
            return _version;
        }

        public bool IsEmpty()
        {
            if (_version == string.Empty) { return true; }
            return false;
        }
        #endregion

        #region Constructor
        public IshVersion(string objectName, string versionValue, bool allowEmpty)
        {
            ObjectName = objectName;

            try
            {
                // Any RequiredParameterNotFoundException raised by parsing is rethrown as
                // VersionIsMandatoryException, so callers see a version-specific error.
                _version = StringParser.ParseString(objectName, versionValue, allowEmpty, true);
            }
            catch (RequiredParameterNotFoundException)
            {
                throw new VersionIsMandatoryException();
            }

            if (IsEmpty())
            {
                VersionNumber = null;
                return;
            }

            // 1. if version is 'new', 'latest', 'latestafterfilter','latestonbranch','latestonbranchafterfilter', initialize IshVersionNumber from keyword
            // 2. else initialize IshVersionNumber directly from version primary + secondary branch
            Initialize();
        }
        #endregion

        #region Private methods
        /// <summary>
        /// If version is 'new', 'latest', 'latestafterfilter','latestonbranch','latestonbranchafterfilter', 
        /// initialize IshVersionNumber from keyword and branch number. Otherwise primary and branch number.
        /// </summary>
        private void Initialize()
        {
            VersionKeyword versionKeyword = InitializeVersionKeyword();
            if (versionKeyword == VersionKeyword.None)
            {
                CheckVersionNumber();
                VersionNumber = new IshVersionNumber(_version);
                return;
            }

            // if not VersionKeyword.None
            // CheckVersionNumber for LatestOnBranch
            if (_version.Contains(" "))
            {
                string branchNumber;
                // A space is known to be present, so Split yields at least two parts and
                // tempStr[1] always exists. With "latest 1.2" it is "1.2". With a trailing space,
                // as in "latest ", it is empty, splits into zero elements, passes the even-count
                // check and becomes an empty branch string.
                string[] tempStr = _version.Split(" ".ToCharArray());
                try
                {
                    branchNumber = tempStr[1];
                    CheckBranchNumber(ref branchNumber);
                }
                catch
                {
                    throw new InvalidParameterException(ObjectName, _version, "Invalid version number.");
                }
                VersionNumber = new IshVersionNumber(versionKeyword, branchNumber);
                return;
            }

            VersionNumber = new IshVersionNumber(versionKeyword);
        }

        private VersionKeyword InitializeVersionKeyword()
        {
            string tempVersion = _version.ToLower();
            if (tempVersion.StartsWith("new"))
            {
                return VersionKeyword.New;
            }

            // The longer keywords are tested before "latest", because "latest" is a prefix of each
            // of them and would otherwise claim them. A value such as "latestonbranch 1.1" matches
            // none of the longer checks and falls through to Latest, with "1.1" then read as its
            // branch.
            if (tempVersion.StartsWith("latestonbranchafterfilter"))
            {
                return VersionKeyword.LatestAfterFilter;
            }

            // Keyword matching uses StartsWith, so any suffix after the keyword is accepted here;
            // a branch number is only read when the value contains a space. "latestafterfilter"
            // also maps to LatestAfterFilter.
            if (tempVersion.StartsWith("latestafterfilter"))
            {
                return VersionKeyword.LatestAfterFilter;
            }

            if (tempVersion.StartsWith("latest"))
            {
                return VersionKeyword.Latest;
            }

            return VersionKeyword.None;
        }

        private void CheckVersionNumber()
        {
            //If only contains primary version number:
            if (!_version.Contains("."))
            {
                // Convert version ID to Long
                _version = Convert.ToString(NumericStandard.Conform(ObjectName, IshConverter.ToLong("Version", _version), false, false));
                return;
            }

            // Empty entries are dropped, so "1..2.3" splits into three elements and is accepted
            // just like "1.2.3".
            string[] versionElements = _version.Split(new string[] { "." }, StringSplitOptions.RemoveEmptyEntries);

            // A dotted version must have an odd number of elements. "1.2.3" passes with three,
            // while "1.2" and "1..2" each give two and are rejected.
            if ((versionElements.Length % 2) == 0)
                throw new InvalidParameterException(ObjectName, _version, "Invalid version number.");

            List<string> conformedVersionElements = new List<string>();
            for (int i = 0; i < versionElements.Length; i++)
            {
                try
                {
                    long versionElement = NumericStandard.Conform(ObjectName, IshConverter.ToLong("Value", versionElements[i]), false, false);
                    conformedVersionElements.Add(versionElement.ToString());
                }
                catch (Exception ex)
                {
                    // Conversion or conforming errors for a single element are rethrown against
                    // the whole version string, keeping the inner message.
                    throw new InvalidParameterException(ObjectName, _version, ex.Message);
                }
            }
            _version = string.Join(".", conformedVersionElements.ToArray());
        }

        private void CheckBranchNumber(ref string branchNumber)
        {
            // A branch must have an even number of elements, the reverse of CheckVersionNumber.
            // "1.1" passes with two elements and "1" fails with one. The conformed value is
            // returned through the ref parameter.
            string[] versionElements = branchNumber.Split(new string[] { "." }, StringSplitOptions.RemoveEmptyEntries);

            if ((versionElements.Length % 2) != 0)
            {
                throw new InvalidParameterException(ObjectName, branchNumber, "Invalid branch number.");
            }

            List<string> tempVersionElements = new List<string>();
            for (int i = 0; i < versionElements.Length; i++)
            {
                try
                {
                    long iVersion = NumericStandard.Conform(ObjectName, IshConverter.ToLong("Value", versionElements[i]), false, false);
                    tempVersionElements.Add(iVersion.ToString());
                }
                catch (Exception ex)
                {
                    throw new InvalidParameterException(ObjectName, branchNumber, ex.Message);
                }
            }
            branchNumber = string.Join(".", tempVersionElements.ToArray());
        }
        #endregion

        #region Predefined fields
        /// <summary>
        /// Built during type initialization by the normal constructor. Empty leaves VersionNumber
        /// null, and Latest holds a keyword-only IshVersionNumber with no branch.
        /// </summary>
        public static readonly IshVersion Empty = new IshVersion("VersionNumber", string.Empty, true);
        public static readonly IshVersion Latest = new IshVersion("VersionNumber", "latest", allowEmpty: false);
        #endregion
    }

    public class IshType : BaseIshType
    {
        #region Properties
        public Configuration.Setup.CardTypeSetup.CardType CardType { get; private set; }
        public CardTypeElement     CardTypeElement { get; private set; }
        /// <summary>
        /// Reads through CardType, which InitializeCardType sets to null for ISHNone, ISHEDT and
        /// ISHStructureEntry.
        /// </summary>
        public virtual ISHLevel IshLevel
        {
            get { return CardType.IshLevel; }
        }

        #endregion
        /// <summary>
        /// An empty or missing type (when allowed) becomes ISHNone, which has no card type.
        /// </summary>
        public IshType(string objectName, string ishType, bool allowEmpty, IProjectConfiguration configuration = null) : base(configuration)
        {
            if (string.IsNullOrEmpty(StringParser.ParseString(objectName, ishType, allowEmpty, true)))
            {
                ISHType = ISHType.ISHNone; // Object = default
            }
            else
            {
                // Converts the caller's original ishType text. The parsed result above is used
                // only to decide whether the value is empty.
                ISHType = RalreRa.Configuration.Enumerations.ToISHTypeEnum(ishType);
            }

            InitializeCardType();
        }

        public IshType(string objectName, ISHType? ishType,
                        bool allowEmpty, IProjectConfiguration configuration = null)
            : base(configuration)
        {
            // A null type is treated the same as ISHNone and is rejected unless allowEmpty is
            // true.
            ISHType = ishType.GetValueOrDefault(ISHType.ISHNone);

            if (ISHType == ISHType.ISHNone)
            {
                if (!allowEmpty)
                    throw new RequiredParameterNotFoundException("ishType", string.Empty);
            }

            InitializeCardType();
        }

        /// <summary>
        /// Takes the card type from configuration by id and derives ISHType and CardTypeElement
        /// from it, bypassing InitializeCardType.
        /// </summary>
        public IshType(string objectName, long cardTypeId, IProjectConfiguration configuration = null)
            : base(configuration)
        {
            CardType = Configuration.GetCardType(cardTypeId);
            ISHType = CardType.IshType;
            CardTypeElement = CardType.CardTypeElement;
        }

        public IshType(string objectName, Configuration.Setup.CardTypeSetup.CardType cardType, IProjectConfiguration configuration = null)
            : base(configuration)
        {
            CardType = cardType;
            ISHType = CardType.IshType;
            CardTypeElement = CardType.CardTypeElement;
        }

        private void InitializeCardType()
        {
            if (ISHType == ISHType.ISHNone ||
                ISHType == ISHType.ISHEDT ||
                ISHType == ISHType.ISHStructureEntry)
            {
                CardTypeElement = CardTypeElement.None;
                CardType = null;
                return;
            }

            try
            {
                // The card type element is always resolved at the Logical level. Any lookup or
                // conversion failure surfaces as an InvalidParameterException on "ishType".
                CardTypeElement = RalreRa.Configuration.Enumerations.ToCardTypeElement(ISHType, ISHLevel.Logical);
                CardType = Configuration.GetCardType(CardTypeElement);
            }
            catch (Exception e)
            {
                throw new InvalidParameterException("ishType", ISHType.ToString(), e.Message);
            }
        }
    }

    public class IshTableType : BaseIshType
    {
        public IshTableType(ISHType ishType, IProjectConfiguration configuration = null)
            : base(configuration)
        {
            ISHType = ishType;
        }
    }

    public abstract class IshTableRowCollection<TRow, TComponent> 
        where TRow : IshTableRow<TComponent>, new() 
        where TComponent : TableRow, IIdentifiable
    {
        /// <summary>
        /// InitializeFromXml runs here, and it calls the abstract members, which dispatch to the
        /// subclass before the subclass constructor body has run. Their implementations must not
        /// depend on state that constructor sets. The _rows field initializer has already run, so
        /// Add works at this point.
        /// </summary>
        public IshTableRowCollection(string xmlRowList = null)
        {
            this._xmlRowList = xmlRowList;
            if (this._xmlRowList != null)
                InitializeFromXml();
        }

        /// <summary>
        /// Keyed by ObjectId, with a list per key, so rows sharing an id are all kept in insertion
        /// order rather than replaced.
        /// </summary>
        private Dictionary<long, List<TRow>> _rows = new Dictionary<long, List<TRow>>();

        private string _xmlRowList;

        protected abstract string CollectionElementName { get; }

        protected abstract string CollectionItemElementXPath { get; }

        protected abstract void InitializeCollectionFromXml(XPathNodeIterator iterator);

        protected abstract void WriteCollectionElementXml(IshXmlWriter xmlWriter);

        public TRow this[long id]
        {
            get
            {
                // Returns only the first row added for the id. An id with no rows throws
                // ObjectNotFoundException instead of returning null.
                if (!_rows.ContainsKey(id) || _rows[id].Count == 0)
                    throw new ObjectNotFoundException("IshTableRow", id.ToString(), "id", id.ToString());

                return _rows[id][0];
            }
        }

        public void Add(TRow obj)
        {
            if (!_rows.ContainsKey(obj.ObjectId))
                _rows.Add(obj.ObjectId, new List<TRow>());
            
            _rows[obj.ObjectId].Add(obj);
        }

        public IEnumerator<TRow> GetEnumerator()
        {
            // Flattens the per-id lists, so rows with duplicate ids are each yielded once.
            return _rows.Values.SelectMany(x => x).GetEnumerator();
        }

        public override string ToString()
        {
            using (IshXmlWriter xml = new IshXmlWriter(false /* xHtml32Compatible */))
            {
                this.WriteXml(xml);
                return xml.ToString();
            }
        }

        public void WriteXml(IshXmlWriter xmlWriter)
        {
            // Output order is the collection element, then whatever the subclass writes inside it,
            // then every row, and finally the closing tag. InitializeFromXml reads the same shape
            // back.
            xmlWriter.WriteStartElement(CollectionElementName);
            WriteCollectionElementXml(xmlWriter);
            foreach (IshTableRow<TComponent> row in _rows.Values.SelectMany(x => x))
            {
                row.WriteXml(xmlWriter);
            }
            xmlWriter.WriteEndElement();
        }

        private void InitializeFromXml()
        {
            using (XmlReader rowListReader = IshXmlHelper.CreateXmlReader(_xmlRowList))
            {
                XPathDocument rowListDocument = new XPathDocument(rowListReader);
                XPathNavigator nav = rowListDocument.CreateNavigator();

                // Selected relative to the document root, so the collection element must be the
                // top-level element. MoveNext positions the iterator on the first match before the
                // subclass reads it.
                XPathNodeIterator collectionNodes = nav.Select(CollectionElementName);
                collectionNodes.MoveNext();

                InitializeCollectionFromXml(collectionNodes);
                // The item XPath is evaluated from the document root, not from the collection
                // node, so subclasses must supply a path that is valid from the root.
                InitializeCollectionItemsFromXml(nav.Select(CollectionItemElementXPath));
            }
        }

        private void InitializeCollectionItemsFromXml(XPathNodeIterator items)
        {
            if (items.Count > 0)
            {
                while (items.MoveNext())
                {
                    // Each item gets a fresh row from the new() constraint, fills it from its own
                    // node and adds it under its ObjectId.
                    TRow row = new TRow();
                    row.InitializeFromXml(items.Current);
                    this.Add(row);
                }
            }
        }
    }
}
