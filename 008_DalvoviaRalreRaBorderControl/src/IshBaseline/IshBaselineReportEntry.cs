/*
 * Wraps one processed baseline entry and writes it as an "object" element. The element always
 * carries the logical id, the ish type, the entry type and the source. It carries the version
 * number only when that is non-empty, and the version card id only for valid entries. One
 * "reportitem" child follows for each report item. Every property reads straight through to the
 * wrapped entry, so the element reflects the entry's state at the moment GetXml runs.
 */
using Dalvovia.RalreRa.BorderControl.Helpers;
using Dalvovia.RalreRa.Components;
using Dalvovia.RalreRa.Components.BaselineObjects;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.Utilities.Common;

namespace Dalvovia.RalreRa.BorderControl.IshBaseline
{
    /// <summary>
    /// One processed baseline entry of a baseline report, written as an "object" element.
    /// </summary>
    public class IshBaselineReportEntry
    {
        /// <summary>
        /// The processed entry this report entry was made from
        /// </summary>
        public BaselineProcessedEntry BaselineEntry { get; }

        public string LogicalId => BaselineEntry.LogicalId;

        public ISHType IshType => BaselineEntry.IshType;

        public BaselineProcessedEntryType BaselineEntryType => BaselineEntry.BaselineEntryType;

        /// <summary>
        /// The version of the entry; empty for entries without a version (unresolved)
        /// </summary>
        public string VersionNumber
        {
            get
            {
                // Three entry subclasses each carry their own VersionNumber. Any other processed
                // entry type falls to the default empty string, which GetXml treats as having no
                // version.
                switch (BaselineEntry)
                {
                    case ValidBaselineEntry valid: return valid.VersionNumber;
                    case InvalidBaselineEntry invalid: return invalid.VersionNumber;
                    case UnusedBaselineEntry unused: return unused.VersionNumber;
                    default: return string.Empty;
                }
            }
        }

        /// <summary>
        /// The version card id, only known for valid entries
        /// </summary>
        public long? VersionCardId => (BaselineEntry as ValidBaselineEntry)?.VersionCardId;

        public IshBaselineReportEntry(BaselineProcessedEntry baselineProcessedEntry)
        {
            BaselineEntry = baselineProcessedEntry;
        }

        /// <summary>
        /// The writer is passed by ref and is left after the closing tag of "object". Start and end
        /// calls must stay paired: one pair for "object" and one pair per report item.
        /// </summary>
        public void GetXml(ref IshXmlWriter xmlWriter)
        {
            xmlWriter.WriteStartElement("object");
            xmlWriter.WriteAttributeString("ref", LogicalId);
            xmlWriter.WriteAttributeString("type", Dalvovia.RalreRa.Configuration.Enumerations.ToStringFast(IshType));
            xmlWriter.WriteAttributeString("entrytype", BaselineEntryType.ToString());
            xmlWriter.WriteAttributeString("source", BaselineEntry.Source.ToString());
            string versionNumber = VersionNumber;
            // An empty or null version leaves the versionnumber attribute out entirely instead of
            // writing an empty value.
            if (!string.IsNullOrEmpty(versionNumber)) { xmlWriter.WriteAttributeString("versionnumber", versionNumber); }
            long? versionCardId = VersionCardId;
            // Only a ValidBaselineEntry yields a card id. For example, an InvalidBaselineEntry
            // with version "2" writes versionnumber="2" but no ishversionref.
            if (versionCardId.HasValue) { xmlWriter.WriteAttributeString("ishversionref", IshConverter.ToString(versionCardId.Value)); }
            // Report items are nested inside "object" in the order the entry holds them, before
            // the final end call closes the object element.
            foreach (BaselineReportItem reportItem in BaselineEntry.ReportItems)
            {
                xmlWriter.WriteStartElement("reportitem");
                xmlWriter.WriteAttributeString("type", reportItem.BaselineReportItemType.ToString());
                xmlWriter.WriteAttributeString("language", reportItem.ReportLanguage);
                xmlWriter.WriteAttributeString("resolution", reportItem.ReportResolution);
                xmlWriter.WriteEndElement();
            }
            xmlWriter.WriteEndElement();
        }
    }
}
