using System;
using System.Xml.XPath;
using Dalvovia.RalreRa.Components;
using Dalvovia.RalreRa.Components.BaselineObjects;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Core.Helpers;
using Dalvovia.RalreRa.Core.Identity;
using Dalvovia.Utilities.Common.Exceptions;
using Dalvovia.Utilities.Common.Helpers;

namespace Dalvovia.RalreRa.BorderControl.IshBaseline
{
    /// <summary>
    /// Changes requested for a baseline, read from a "baseline" element around an "objects" list
    /// of "object" elements: ref is the logical id, versionnumber the version to set; an object
    /// with an empty versionnumber is removed from the baseline. Which of the set versions are
    /// inserts and which updates is decided against the stored baseline (BaselineModifications).
    /// </summary>
    public class IshBaselineModifications
    {
        public BaselineContentEntries ToBeInserted { get; } = new BaselineContentEntries();
        public BaselineContentEntries ToBeUpdated { get; } = new BaselineContentEntries();
        public BaselineContentEntries ToBeDeleted { get; } = new BaselineContentEntries();

        public IshBaselineModifications()
        {
        }

        /// <summary>
        /// Reads the changes from their xml; the entries carry the current user as author.
        /// </summary>
        public IshBaselineModifications(string xmlChanges)
        {
            if (string.IsNullOrEmpty(xmlChanges)) return;

            XPathNavigator root;
            using (var reader = IshXmlHelper.CreateXmlReader(xmlChanges))
            {
                root = new XPathDocument(reader).CreateNavigator();
            }
            XPathNavigator baselineNavigator = root.SelectSingleNode("baseline");
            if (baselineNavigator == null)
            {
                throw new XMLParseErrorException("xmlChanges", "Node \"baseline\" was not found");
            }
            XPathNodeIterator objects = baselineNavigator.Select("objects/object");
            if (objects.Count == 0) return;

            CardValue author = User.GetCardValue(Authorization.Current.UserCardId);
            DateTime now = BlockTimeStampHelper.Get();
            while (objects.MoveNext())
            {
                string logicalId = objects.Current.GetAttribute("ref", string.Empty);
                string versionNumber = objects.Current.GetAttribute("versionnumber", string.Empty);
                var entry = new BaselineContentEntry(logicalId, versionNumber, author, now, now, BaselineEntrySource.Manual);
                if (versionNumber == string.Empty)
                {
                    ToBeDeleted.Add(entry);
                }
                else
                {
                    ToBeUpdated.Add(entry);
                }
            }
        }

        public bool HasBaselineItems()
        {
            return ToBeInserted.Count > 0 || ToBeUpdated.Count > 0 || ToBeDeleted.Count > 0;
        }
    }
}
