using System.IO;
using Dalvovia.RalreRa.Components.EventObjects;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Core.Table;
using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.BorderControl
{
    /// <summary>
    /// A data container containing properties of an EventData object.
    /// </summary>
    public class IshEventDataObject
    {
        private readonly EventData _eventData;
        /// <summary>
        /// Gets the size in bytes of the DataFormat.
        /// </summary>
        /// <value>
        /// Integer describing data size in bytes.
        /// </value>
        public long Size { get; }

        /// <summary>
        /// The event data type.
        /// </summary>
        /// <value>
        /// The event type of the data.
        /// </value>
        public EventDataType EventDataType { get; }

        /// <summary>
        /// The format the data is in. XML, Text or Other.
        /// </summary>
        /// <value>
        /// Format of the Data object.
        /// </value>
        public IshDataFormat DataFormat { get; }

        /// <summary>
        /// Reference to the details element associated with the Data object.
        /// </summary>
        /// <value>
        /// The detail id.
        /// </value>
        public long DetailId { get; }

        /// <summary>
        /// Gets the type of the mime.
        /// </summary>
        /// <value>
        /// The type of the mime.
        /// </value>
        public string MimeType { get; }

        /// <summary>
        /// Gets the file extension.
        /// </summary>
        /// <value>
        /// The file extension.
        /// </value>
        public string FileExtension { get; }

        /// <summary>
        /// Initializes a new instance of the <see cref="IshEventDataObject"/> class. Here is where data conversion is handled.
        /// </summary>
        /// <param name="eventData">The event data.</param>
        /// <param name="size">The size of the event .</param>
        /// <param name="eventDataType">Type of the event data.</param>
        public IshEventDataObject(EventData eventData, long size, EventDataType eventDataType)
        {
            _eventData = eventData;
            // The size comes from the caller and is not checked against the stream.
            Size = size;
            EventDataType = eventDataType; 
            // A null eventData throws here.
            DetailId = eventData.DetailId;

            // Any EventDataType that is not listed leaves DataFormat at its default and leaves
            // MimeType and FileExtension null.
            switch (EventDataType)
            {
                // Transformation log and result files are reported as XML, with text/xml and
                // ".xml".
                case EventDataType.Xml:
                case EventDataType.Transformation_LogFile:
                case EventDataType.Transformation_ResultFile:
                    DataFormat = IshDataFormat.Xml;
                    MimeType = "text/xml";
                    FileExtension = ".xml";
                    break;
                // HTML, work-queue and scheduler payloads are all reported as plain text, with
                // text/plain and ".txt".
                case EventDataType.String:
                case EventDataType.Html:
                case EventDataType.WorkQueueResponseObject:
                case EventDataType.SchedulerTaskInput:
                case EventDataType.SchedulerTaskOutput:
                    DataFormat = IshDataFormat.Text;
                    MimeType = "text/plain";
                    FileExtension = ".txt";
                    break;
                case EventDataType.None:
                case EventDataType.Other:
                    DataFormat = IshDataFormat.Other;
                    MimeType = "application/octet-stream";
                    // An empty string rather than null, so callers can append the extension
                    // without a null check.
                    FileExtension = string.Empty;
                    break;
            }
        }
        
        /// <summary>
        /// Opens the data object's stream.
        /// </summary>
        public Stream OpenStream()
        {
            // Each call asks the held event data for its stream, and this class never disposes it.
            return _eventData.OpenStream();
        }
    }
}
