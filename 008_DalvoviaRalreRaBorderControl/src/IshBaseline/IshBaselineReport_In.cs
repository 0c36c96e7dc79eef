using System.Xml.XPath;
using Dalvovia.RalreRa.Components;
using Dalvovia.RalreRa.Components.BaselineObjects;
using Dalvovia.Utilities.Common.Exceptions;
using Dalvovia.Utilities.Common.Helpers;

namespace Dalvovia.RalreRa.BorderControl.IshBaseline
{
    /// <summary>
    /// A baseline report given to the API: the baseline reference and the chosen version per
    /// logical id, read from a "baseline" element with a "ref" attribute around an "objects" list
    /// of "object" elements (ref = logical id, versionnumber = version), the form
    /// IshBaselineReport_Out writes.
    /// </summary>
    public class IshBaselineReport_In
    {
        public string BaselineReference { get; } = string.Empty;

        /// <summary>
        /// The version chosen per logical id; an empty version counts as no version chosen.
        /// </summary>
        public BaselineContentEntries BaselineEntries { get; } = new BaselineContentEntries();

        /// <summary>
        /// A report holding one object at the given version.
        /// </summary>
        public IshBaselineReport_In(string logicalId, IshVersion ishVersion)
        {
            BaselineEntries.Add(new BaselineContentEntry(logicalId, ishVersion.ToString(), null, BaselineEntrySource.Manual));
        }

        /// <summary>
        /// Reads the report from its xml.
        /// </summary>
        public IshBaselineReport_In(string xmlBaselineReport)
        {
            if (string.IsNullOrEmpty(xmlBaselineReport)) return;

            XPathNavigator root;
            using (var reader = IshXmlHelper.CreateXmlReader(xmlBaselineReport))
            {
                root = new XPathDocument(reader).CreateNavigator();
            }
            XPathNavigator baselineNavigator = root.SelectSingleNode("baseline");
            if (baselineNavigator == null)
            {
                throw new XMLParseErrorException("xmlBaselineReport", "Node \"baseline\" was not found");
            }
            BaselineReference = baselineNavigator.GetAttribute("ref", string.Empty);
            XPathNodeIterator objects = baselineNavigator.Select("objects/object");
            while (objects.MoveNext())
            {
                string logicalId = objects.Current.GetAttribute("ref", string.Empty);
                string versionNumber = objects.Current.GetAttribute("versionnumber", string.Empty);
                BaselineEntries.Add(new BaselineContentEntry(logicalId, versionNumber, null, BaselineEntrySource.Manual));
            }
        }
    }
}
