/*
 * Holds a baseline's reference and its entries and writes them as XML. GetXml appends to a writer
 * that the caller owns and leaves it open. ToString makes its own writer, closes it and returns
 * the text.
 */
using System;
using Dalvovia.RalreRa.BorderControl.Helpers;
using Dalvovia.RalreRa.Components.BaselineObjects;
using Dalvovia.RalreRa.Core.Identity;
using Dalvovia.Utilities.Common;

namespace Dalvovia.RalreRa.BorderControl.IshBaseline
{
    /// <summary>
    /// The entries of a baseline, written as a "baseline" element with a "ref" attribute around
    /// an "objects" list: per logical id the version, author, dates and source of the entry.
    /// </summary>
    public class IshBaselineContent
    {
        public string BaselineReference { get; }

        public BaselineContentEntries BaselineEntries { get; }

        public IshBaselineContent(Baseline baseline, BaselineContentEntries baselineContentEntries)
        {
            // Only the baseline's Element is kept, so later changes to the Baseline object do not
            // show in the output.
            BaselineReference = baseline.Element;
            BaselineEntries = baselineContentEntries;
        }

        public void GetXml(ref IshXmlWriter xmlWriter)
        {
            // Read once before the loop, so every entry's dates use the same current display
            // format.
            string dateTimeFormat = Authorization.Current.DisplayDateTimeFormat;
            xmlWriter.WriteStartElement("baseline");
            xmlWriter.WriteAttributeString("ref", BaselineReference);
            xmlWriter.WriteStartElement("objects");
            // Entries are written in the order BaselineEntries enumerates them, one "object"
            // element each.
            foreach (BaselineContentEntry entry in BaselineEntries)
            {
                xmlWriter.WriteStartElement("object");
                xmlWriter.WriteAttributeString("ref", entry.LogicalId);
                xmlWriter.WriteAttributeString("versionnumber", entry.VersionNumber);
                // An entry with a null Author, or an author whose Value is null, is written as
                // author="" instead of the attribute being dropped.
                xmlWriter.WriteAttributeString("author", entry.Author?.Value ?? string.Empty);
                // Dates are converted with DateTimeKind.Local in the user's display format, so the
                // text depends on that user's setting.
                xmlWriter.WriteAttributeString("creationdate", IshConverter.ToString(entry.CreationDate, dateTimeFormat, DateTimeKind.Local));
                xmlWriter.WriteAttributeString("modificationdate", IshConverter.ToString(entry.ModificationDate, dateTimeFormat, DateTimeKind.Local));
                xmlWriter.WriteAttributeString("source", entry.Source.ToString());
                xmlWriter.WriteEndElement();
            }
            // The first call closes "objects" and the second closes "baseline", leaving the writer
            // at the depth it had before GetXml.
            xmlWriter.WriteEndElement();
            xmlWriter.WriteEndElement();
        }

        /// <inheritdoc />
        public override string ToString()
        {
            // Makes a fresh writer, so the result holds only this baseline element and must be
            // closed before its text is read.
            IshXmlWriter xmlWriter = new IshXmlWriter();
            GetXml(ref xmlWriter);
            xmlWriter.Close();
            return xmlWriter.ToString();
        }
    }
}
