using System;
using System.Collections.Generic;
using Dalvovia.RalreRa.BorderControl.Helpers;
using Dalvovia.RalreRa.BorderControl.Validation;
using Dalvovia.RalreRa.Components.EventObjects;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Core.Table;
using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.BorderControl
{
    /// <summary>
    /// A container representing a specific event.
    /// </summary>
    public class IshEvent
    {
        private readonly BlobTableRow _data;

        public long ProgressId { get; }
        public long DetailId { get; }
        /// <summary>
        /// The ishfields returned for this event.
        /// </summary>
        /// <value>
        /// A list of the ish fields included with the event, this can include all the fields on all the levels.
        /// </value>
        public IshEventFields IshFields { get; }
        /// <summary>
        /// Gets or sets the available actions through which the user can navigate.
        /// </summary>
        /// <value>
        /// The available actions.
        /// </value>
        public IList<IshAction> AvailableActions { get; set; }
        /// <summary>
        /// Initializes a new instance of the <see cref="IshEvent"/> class with just the progress information.
        /// </summary>
        /// <param name="eventProgress">The event progress.</param>
        public IshEvent(EventProgress eventProgress)
        {
            this.ProgressId = eventProgress.ProgressId;
            // A DetailId of -1 means there is no detail level, and InitializeXml omits
            // ishdetailref for any negative value.
            this.DetailId = -1;
            IshFields = new IshEventFields();
            IshFields.AddRange(eventProgress.GetValues(), ISHEventMonitorLevel.Progress);
            // _data stays null for progress-only and progress-with-detail events, so includeData
            // writes no ishdata element for them.
            _data = null;
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="IshEvent" /> class with the progress and detail information.
        /// </summary>
        /// <param name="eventProgress">The event progress.</param>
        public IshEvent(EventProgressDetail eventProgress)
        {
            this.ProgressId = eventProgress.Progress.ProgressId;
            this.DetailId = eventProgress.Detail.DetailId;
            IshFields = new IshEventFields();
            IshFields.AddRange(eventProgress.Progress.GetValues(), ISHEventMonitorLevel.Progress);
            // The field keys include the level, so a column name present on both progress and
            // detail is kept separately for each level.
            IshFields.AddRange(eventProgress.Detail.GetValues(), ISHEventMonitorLevel.Detail);
            _data = null;
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="IshEvent" /> class with the progress detail and data information.
        /// </summary>
        /// <param name="eventProgress">The event progress.</param>
        public IshEvent(EventProgressData eventProgress)
        {
            this.ProgressId = eventProgress.Progress.ProgressId;
            this.DetailId = eventProgress.Detail.DetailId;
            IshFields = new IshEventFields();
            IshFields.AddRange(eventProgress.Progress.GetValues(), ISHEventMonitorLevel.Progress);
            IshFields.AddRange(eventProgress.Detail.GetValues(), ISHEventMonitorLevel.Detail);
            IshFields.AddRange(eventProgress.Data.GetValues(), ISHEventMonitorLevel.Data);
            _data = eventProgress.Data;
        }
        /// <summary>
        ///   Writes an XML representation of this event to the xmlWriter.
        ///   Only the requested fields that are available on this event are written.
        /// </summary>
        /// <param name="writer">The push writer that optimizes for stream.</param>
        /// <param name="requestedMetadata">Specific metadata which the user requested.</param>
        /// <param name="includeData">if set to <c>true</c> [include data].</param>
        public void WriteXml(IshXmlWriter writer, IshEventRequestedFields requestedMetadata, bool includeData)
        {
            InitializeXml(writer);
            // A null or empty request writes no ishfields element at all, not an empty one.
            if (requestedMetadata != null && requestedMetadata.Count > 0)
            {
                AppendIshFieldsXml(writer, requestedMetadata);
            }
            if (includeData)
            {
                AppendIshDataXml(writer);
            }
            // This closes the ishevent element opened in InitializeXml, with ishfields and ishdata
            // nested inside it.
            writer.WriteEndElement();
        }
        
        private void InitializeXml(IshXmlWriter writer)
        {
            writer.WriteStartElement("ishevent");
            // XmlConvert writes the id without culture formatting.
            writer.WriteAttributeString("ishprogressref", System.Xml.XmlConvert.ToString(ProgressId));
            if (DetailId >= 0)
            {
                writer.WriteAttributeString("ishdetailref", System.Xml.XmlConvert.ToString(DetailId));
            }
        }

        private void AppendIshFieldsXml(IshXmlWriter writer, IshEventRequestedFields requestedMetadata)
        {
            writer.WriteStartElement("ishfields");
            foreach (IshEventRequestedField requestedField in requestedMetadata)
            {
                IshEventField ishfield;
                // A requested field that is absent at its level is skipped silently, and output
                // follows the order of the request.
                if (IshFields.TryGetValue(requestedField.Element, requestedField.Level, out ishfield))
                {
                    ishfield.WriteXml(writer, requestedField.ValueType);
                }
            }
            writer.WriteEndElement();
        }

        private void AppendIshDataXml(IshXmlWriter writer)
        {
            if (_data == null)
                return;
            // The using block disposes the database stream after writing, even when writing
            // throws.
            using (var databaseStream = _data.CreateStream())
            {
                // A null stream produces no ishdata element, just as a null data row does.
                if (databaseStream == null)
                    return;
                writer.WriteStartElement("ishdata");
                // The size attribute holds the stream's length and is written before the content,
                // formatted with the invariant culture.
                writer.WriteAttributeString("size", databaseStream.Stream.Length.ToString(System.Globalization.CultureInfo.InvariantCulture));
                writer.WriteData(databaseStream.Stream);
                writer.WriteEndElement();
            }
        }
    }
}
