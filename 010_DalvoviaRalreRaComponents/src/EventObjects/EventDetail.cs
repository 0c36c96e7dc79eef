using System;
using System.Diagnostics;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Setup.Table;
using Dalvovia.RalreRa.Core;
using Dalvovia.RalreRa.Core.EventMonitor.Selector;
using Dalvovia.RalreRa.Core.Factories;
using Dalvovia.RalreRa.Core.Table;
using Dalvovia.RalreRa.Core.Table.FieldValues;
using Dalvovia.Utilities.Common;

namespace Dalvovia.RalreRa.Components.EventObjects
{
    /// <summary>
    /// Instance of EVENTDETAIL
    /// </summary>
    public class EventDetail : TableRow
    {
        ///<summary>
        /// Based on Column INT64 DETAILID
        ///</summary>
        public long DetailId
        {
            // This throws if DETAILID is not set, so it can only be read after one of the
            // constructors has filled it.
            get { return GetRequiredNumberValue("DETAILID"); }
            private set { SetValue("DETAILID", value); }
        }

        /// <summary>
        /// Based on Column INT64 PROGRESSID
        /// </summary>
        public long ProgressId
        {
            get { return GetRequiredNumberValue("PROGRESSID"); }
            private set { SetValue("PROGRESSID", value); }
        }

        /// <summary>
        /// Based on Column DATETIME_ISO_8601 CREATIONDATE
        /// </summary>
        /// <remarks>
        /// The required DateTime property value from the underlying DateTimeTableFieldValue
        /// 
        /// DateTimeTableFieldValue are stored as UTC, internally this is converted to a string ISO_8601 representation, but the property get returns a DateTime.
        /// Keep this in mind when using DatebaseLog or LogTableRows for instance, maybe call ToLocalTime here or even on set DateTime.
        /// 
        /// <para>
        /// See http://msdn.microsoft.com/en-us/library/system.datetime.touniversaltime.aspx header
        /// Remarks:
        /// Important
        /// The ToUniversalTime method performs the opposite conversion of DateTime.ToLocalTime. If you call the ToUniversalTime method on a DateTime object that represents a local time, 
        /// the ToLocalTime method can restore that DateTime object's original date and time value. If you call the ToUniversalTime method on a DateTime object that represents a Coordinated 
        /// Universal Time or on a DateTime object whose Kind property is Unspecified, the ToUniversalTime method simply returns the original DateTime object. 
        /// Although this is the correct behavior, it can cause code to behave inconsistently.
        /// </para>
        /// <para>
        /// Example to warn user using the ToUniversalTime method
        /// http://msdn.microsoft.com/en-us/library/system.datetime.touniversaltime.aspx#Y499
        /// </para>
        /// </remarks>
        public DateTime CreationDate
        {
            get { return GetRequiredDateTimeValue("CREATIONDATE"); }
            private set { SetValue("CREATIONDATE", value); }
        }
        /// <summary>
        /// The timestamp columns (<see cref="EventProgress.Description"/>, <see cref="EventProgress.CreationDate"/>, <see cref="EventProgress.ModificationDate"/>)
        /// are stored as string in the database.
        /// The string representation of the datatime is meaningless without knowing the kind of DateTime.
        /// This property contains the DateTimeKind of the <see cref="EventProgress.CreationDate"/>, because that one is always initialized.
        /// </summary>
        public DateTimeKind DateTimeKind
        {
            // Together with CREATIONDATE, this stores the kind of the timestamp strings, so that a
            // reader can rebuild the DateTime with its kind.
            get { return Dalvovia.RalreRa.Core.Enumerations.ConvertToDateTimeKind(GetRequiredStringValue("DATETIMEKIND")); }
            set { SetValue("DATETIMEKIND", Dalvovia.RalreRa.Core.Enumerations.ConvertDateTimeKindToString(value)); }
        }

        /// <summary>
        /// Based on Column STRING(100) HOSTNAME
        /// </summary>
        public string HostName
        {
            get { return GetRequiredStringValue("HOSTNAME"); }
            set
            {
                // The limit comes from the configured column length, not from the length given in
                // the summary. A change to the configuration changes where the value is cut.
                ColumnDefinition columnDefinition = ProjectConfiguration.Current.GetColumnDefinition(TableDefinition.Name, "HOSTNAME");
                int columnLength = (int) columnDefinition.Length;
                // A null value throws NullReferenceException here, before anything is stored.
                if (value.Length > columnLength)
                {
                    LogService.Debug("Truncated the incoming value '" + value + "' of length " + value.Length + " to defined length " + columnLength);
                    // The value is cut without a warning to the caller and only logged at debug
                    // level. For example, a 120-character host with a length of 100 keeps its
                    // first 100 characters.
                    value = value.Substring(0, columnLength);
                }
                SetValue("HOSTNAME", value);
            }
        }

        /// <summary>
        /// Based on Column STRING(255) ACTION
        /// </summary>
        public string Action
        {
            get { return GetRequiredStringValue("ACTION"); }
            set
            {
                ColumnDefinition columnDefinition = ProjectConfiguration.Current.GetColumnDefinition(TableDefinition.Name, "ACTION");
                int columnLength = (int) columnDefinition.Length;
                // A null value throws here. Values longer than the configured ACTION length are
                // cut to fit.
                if (value.Length > columnLength)
                {
                    LogService.Debug("Truncated the incoming value '" + value + "' of length " + value.Length + " to defined length " + columnLength);
                    value = value.Substring(0, columnLength);
                }
                SetValue("ACTION", value);
            }
        }
        /// <summary>
        /// Event status, used to indicate the status of the current event
        /// </summary>
        public DetailStatus Status
        {
            get { return Dalvovia.RalreRa.Core.Enumerations.ConvertToDetailStatus(GetRequiredStringValue("STATUS")); }
            set
            {
                // The database holds the short status code, while the XmlValue set below holds the
                // enum name shown to readers. Both have to be written for the two to stay in line.
                SetValue("STATUS", Dalvovia.RalreRa.Core.Enumerations.ConvertDetailStatusToString(value));
                this["STATUS"].XmlValue = value.ToString();
            }
        }

        /// <summary>
        /// Description of the event
        /// </summary>
        public string Description
        {
            get { return GetRequiredStringValue("DESCRIPTION"); }
            set
            {
                ColumnDefinition columnDefinition = ProjectConfiguration.Current.GetColumnDefinition(TableDefinition.Name, "DESCRIPTION");
                int columnLength = (int)columnDefinition.Length;
                // A null value throws here. Values longer than the configured DESCRIPTION length
                // are cut to fit.
                if (value.Length > columnLength)
                {
                    LogService.Debug("Truncated the incoming value '" + value + "' of length " + value.Length + " to defined length " + columnLength);
                    value = value.Substring(0, columnLength);
                }
                SetValue("DESCRIPTION", value);
            }
        }
        /// <summary>
        /// Defines the level of the event
        /// </summary>
        public EventLevel Level
        {
            // The stored number is parsed back through its text form. A number with no matching
            // member still parses and gives an unnamed EventLevel value.
            get { return (EventLevel)Enum.Parse(typeof(EventLevel), GetRequiredNumberValue("EVENTLEVEL").ToString()); }
            set
            {
                SetValue("EVENTLEVEL", (long) value);
                this["EVENTLEVEL"].XmlValue = value.ToString(); // makes sure the numeric values get converted to names 
            }
        }
        /// <summary>
        /// Id of the process that cread the event
        /// </summary>
        public int ProcessId
        {
            // The stored value is 64-bit and is narrowed without a check. A value above
            // int.MaxValue would wrap around.
            get { return (int) GetRequiredNumberValue("PROCESSID"); }
            private set { SetValue("PROCESSID", value); }
        }

        /// <summary>
        /// Id of the thread that cread the event
        /// </summary>
        public int ThreadId
        {
            get { return (int) GetRequiredNumberValue("THREADID"); }
            private set { SetValue("THREADID", value); }
        }
        /// <summary>
        /// Type of data linked to the event
        /// </summary>
        public EventDataType DataType
        {
            // Like Level, the number is parsed back through its text form. An undefined number
            // gives an unnamed EventDataType value rather than an exception.
            get { return (EventDataType)Enum.Parse(typeof(EventDataType), GetRequiredNumberValue("EVENTDATATYPE").ToString()); }
            set
            {
                SetValue("EVENTDATATYPE", (long)value);
                this["EVENTDATATYPE"].XmlValue = value.ToString(); // makes sure the numeric values get converted to names 
            }
        }
        /// <summary>
        /// Size of the data
        /// </summary>
        public long Size
        {
            get { return GetRequiredNumberValue("EVENTDATASIZE"); }
            set { SetValue("EVENTDATASIZE", value); }
        }

        /// <summary>
        /// Instantiates a new EventDetail instance based on the <see cref="EventMonitorFilterResultSetEntry"/>
        /// preformatted for insert of tableRows
        /// </summary>
        /// <param name="filterResultSetEntry">The filter result to base the EventDetail on.</param>
        public EventDetail(EventMonitorFilterResultSetEntry filterResultSetEntry)
            : base(ProjectConfiguration.Current.TableSetup.GetTableDefinition(ISHEventMonitorLevel.Detail))
        {
            DetailId = filterResultSetEntry.DetailId;
            ProgressId = filterResultSetEntry.ProgressId;

            foreach (TableFieldValue value in filterResultSetEntry[ISHEventMonitorLevel.Detail])
            {
                // Each value is added before its display name is set. The Status, Level and
                // DataType getters read the field that was just added.
                Add(value);
                if (value.ColumnDefinition.Name == "STATUS")
                    this["STATUS"].XmlValue = Status.ToString();
                else if (value.ColumnDefinition.Name == "EVENTLEVEL")
                    this["EVENTLEVEL"].XmlValue = Level.ToString();
                else if (value.ColumnDefinition.Name == "EVENTDATATYPE")
                    this["EVENTDATATYPE"].XmlValue = DataType.ToString();
            }
        }

        /// <summary>
        /// Instantiates a new EventDetail instance preformatted for insert of tableRows
        /// </summary>
        public EventDetail(long progressId)
            : base(ProjectConfiguration.Current.TableSetup.GetTableDefinition(ISHEventMonitorLevel.Detail))
        {
            // Every column, the blob one included, gets an empty field first, so that the property
            // setters below find their fields.
            foreach (ColumnDefinition columnDefinition in ProjectConfiguration.Current.TableSetup.GetTableDefinition(ISHEventMonitorLevel.Detail))
            {
                TableFieldValue tableFieldValue = TableFieldValueFactory.GenerateTableFieldValue(columnDefinition);
                Add(tableFieldValue);
            }
            // The -1 marks a detail that has not been stored yet. Since the setter is private, the
            // row cannot get its real id through this property.
            DetailId = -1;
            ProgressId = progressId;
            HostName = ProjectConfiguration.Current.HostName;
            ProcessId = Process.GetCurrentProcess().Id;
            ThreadId = Environment.CurrentManagedThreadId;
            // DateTimeKind is taken from CreationDate after it is set, so both always describe the
            // same kind, which is Utc here.
            CreationDate = DateTime.UtcNow;
            DateTimeKind = CreationDate.Kind;
            Status = DetailStatus.Success;
            Level = EventLevel.Information;
            DataType = EventDataType.None;
            // A new detail starts with no attached data: its type is None and its size is 0.
            Size = 0;
        }
    }
}
