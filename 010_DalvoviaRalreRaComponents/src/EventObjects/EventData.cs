using System;
using System.IO;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Database;
using Dalvovia.RalreRa.Core.EventMonitor.Selector;
using Dalvovia.RalreRa.Core.Factories;
using Dalvovia.RalreRa.Core.Table;
using Dalvovia.RalreRa.Core.Table.FieldValues;
using Dalvovia.RalreRa.Configuration.Setup.Table;

namespace Dalvovia.RalreRa.Components.EventObjects
{
    /// <summary>
    /// Instance of EVENTDATA
    /// </summary>
    public class EventData : BlobTableRow
    {
        ///<summary>
        /// Based on Column INT64 DETAILID
        ///</summary>
        public long DetailId
        {
            // This throws rather than returning a default if the row has no DETAILID value.
            get { return GetRequiredNumberValue("DETAILID"); }
            private set { SetValue("DETAILID", value); }
        }
        /// <summary>
        /// Instantiates a new EventData instance based on the <see cref="EventMonitorFilterResultSetEntry"/>
        /// preformatted for insert of tableRows
        /// </summary>
        /// <param name="filterResultSetEntry">The filter result to base the EventData on.</param>
        public EventData(EventMonitorFilterResultSetEntry filterResultSetEntry)
            : base(ProjectConfiguration.Current.TableSetup.GetTableDefinition(ISHEventMonitorLevel.Data))
        {
            // The detail id is set before the field values are copied. If the entry also carries
            // DETAILID among its Data-level values, that added value follows this one.
            DetailId = filterResultSetEntry.DetailId;
            foreach (TableFieldValue value in filterResultSetEntry[ISHEventMonitorLevel.Data])
            {
                // The blob column is left out, so the row only holds scalar fields. The blob
                // content is reached through OpenStream instead.
                if (value.ColumnDefinition.Type != ColumnType.Blob) // skip the blob column
                    Add(value);
            }
        }
        /// <summary>
        /// Instantiates a new EventData instance preformatted for insert of tableRows
        /// </summary>
        public EventData(long detailId)
            : base(ProjectConfiguration.Current.TableSetup.GetTableDefinition(ISHEventMonitorLevel.Data))
        {
            // Each non-blob column gets an empty field value first, so that SetValue below has a
            // field to write into. The detail id is assigned only after the loop for that reason.
            foreach (Configuration.Setup.Table.ColumnDefinition columnDefinition in ProjectConfiguration.Current.TableSetup.GetTableDefinition(ISHEventMonitorLevel.Data))
            {
                if (columnDefinition.Type != ColumnType.Blob) // skip the blob column
                {
                    TableFieldValue tableFieldValue = TableFieldValueFactory.GenerateTableFieldValue(columnDefinition);
                    Add(tableFieldValue);
                }
            }
            DetailId = detailId;
        }
        /// <summary>
        /// Opens a database stream on the blob data of this event.
        /// </summary>
        public Stream OpenStream()
        {
            // The cast throws InvalidCastException if CreateStream returns a stream that is not a
            // DatabaseStream.
            return (DatabaseStream)CreateStream();
        }
    }
}
