/*
 * Collects baseline report entries keyed by logical id and writes them as XML: a baseline element
 * with a ref attribute wraps an objects element, and each entry writes itself inside it. Entries
 * come from processed baseline entries or from a ready list. A repeated logical id makes
 * construction throw, because entries are added with Dictionary.Add. Without a reference,
 * BaselineReference stays empty and the ref attribute is written empty.
 */
using System.Collections.Generic;
using System.Linq;
using Dalvovia.RalreRa.BorderControl.Helpers;
using Dalvovia.RalreRa.Components.BaselineObjects;

namespace Dalvovia.RalreRa.BorderControl.IshBaseline
{
    public class IshBaselineReport_Out
    {
        private readonly Dictionary<string, IshBaselineReportEntry> _baselineEntries = new Dictionary<string, IshBaselineReportEntry>();

        /// <summary>
        /// Each call returns a new list copied from the dictionary's values, so changing the list
        /// does not change the report.
        /// </summary>
        public List<IshBaselineReportEntry> IshBaselineReportEntries { get { return _baselineEntries.Values.ToList(); } }

        public string BaselineReference { get; } = string.Empty;

        public IshBaselineReport_Out(BaselineProcessedEntries baselineEntries)
        {
            PopulateIshBaselineReportEntries(baselineEntries);
        }

        public IshBaselineReport_Out(BaselineProcessedEntries baselineEntries, string baselineReference)
        {
            BaselineReference = baselineReference;
            PopulateIshBaselineReportEntries(baselineEntries);
        }

        public IshBaselineReport_Out(List<IshBaselineReportEntry> ishBaselineReportEntries)
        {
            foreach (IshBaselineReportEntry entry in ishBaselineReportEntries)
            {
                Add(entry);
            }
        }

        public override string ToString()
        {
            IshXmlWriter xmlWriter = new IshXmlWriter(false);
            GetXml(xmlWriter);
            // The writer is closed before its text is read.
            xmlWriter.Close();
            return xmlWriter.ToString();
        }

        public void GetXml(IshXmlWriter xmlWriter)
        {
            xmlWriter.WriteStartElement("baseline");
            xmlWriter.WriteAttributeString("ref", BaselineReference);
            xmlWriter.WriteStartElement("objects");
            foreach (IshBaselineReportEntry entry in _baselineEntries.Values)
            {
                // Each entry writes into the same writer, which is passed by ref.
                entry.GetXml(ref xmlWriter);
            }
            xmlWriter.WriteEndElement();
            xmlWriter.WriteEndElement();
        }

        public bool TryGetValue(string logicalId, out IshBaselineReportEntry ishBaselineReportEntry)
        {
            return _baselineEntries.TryGetValue(logicalId, out ishBaselineReportEntry);
        }

        private void PopulateIshBaselineReportEntries(BaselineProcessedEntries baselineEntries)
        {
            foreach (BaselineProcessedEntry baselineProcessedEntry in baselineEntries)
            {
                Add(new IshBaselineReportEntry(baselineProcessedEntry));
            }
        }

        private void Add(IshBaselineReportEntry ishBaselineReportEntry)
        {
            // Dictionary.Add throws ArgumentException for a repeated LogicalId and
            // ArgumentNullException for a null one.
            _baselineEntries.Add(ishBaselineReportEntry.LogicalId, ishBaselineReportEntry);
        }
    }
}
