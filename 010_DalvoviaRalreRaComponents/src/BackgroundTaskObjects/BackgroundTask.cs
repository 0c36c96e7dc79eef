using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Interfaces;
using Dalvovia.RalreRa.Configuration.Setup;
using Dalvovia.RalreRa.Configuration.Setup.Table;
using Dalvovia.RalreRa.Core;
using Dalvovia.RalreRa.Core.Management;
using Dalvovia.RalreRa.Core.Table;
using Dalvovia.RalreRa.Core.Table.FieldValues;
using Dalvovia.RalreRa.Core.Factories;
using Dalvovia.RalreRa.Core.Helpers;
using Dalvovia.RalreRa.Core.Identity;
using Dalvovia.RalreRa.Core.Table.Selector;
using Dalvovia.RalreRa.Core.BackgroundTask.Selector;
using Dalvovia.Utilities.Common;

namespace Dalvovia.RalreRa.Components.BackgroundTaskObjects
{
    /// <summary>
    /// Represents a background task.
    /// </summary>
    public class BackgroundTask : TableRow, IIdentifiable
    {
        /// <summary>Gets the background task table definition from the table setup XML file.</summary>
        public static TableDefinition BackgroundTaskTableDefinition
        {
            get { return ProjectConfiguration.Current.TableSetup[@"ISH_BTTASK"]; }
        }

        /// <summary>Initializes a new instance of the <see cref="BackgroundTask"/> class.</summary>
        /// <param name="eventType">The event type <see cref="LOVValue"/>.</param>
        /// <param name="progressId">The progress identifier.</param>
        /// <param name="hashId">The hash identifier.</param>
        /// <param name="executeAfterDate">The execute after date.</param>
        public BackgroundTask(LOVValue eventType, Int64 progressId, string hashId, DateTime? executeAfterDate = null)
            : base(BackgroundTaskTableDefinition)
        {
            // New records always start as pending, owned by the current user, with the tracking
            // identifier equal to the progress identifier and the attempt counter at 1.
            InitializeNewRecord(eventType, progressId, hashId, executeAfterDate);
        }

        /// <summary>Initializes a new instance of the <see cref="BackgroundTask"/> class.</summary>
        /// <param name="filterResultSetEntry">The filter result set entry.</param>
        public BackgroundTask(FilterResultSetEntry filterResultSetEntry)
           : base(BackgroundTaskTableDefinition)
        {
            // Fills the row from an existing result set entry; only columns present in the entry
            // are added, so reading a column the query did not request can fail.
            InitializeTableFieldValues(filterResultSetEntry.Values);
        }

        /// <summary>Initializes a new instance of the <see cref="BackgroundTask"/> class.</summary>
        /// <param name="filterResultSetEntry">The background task filter result set entry.</param>
        public BackgroundTask(BackgroundTaskFilterResultSetEntry filterResultSetEntry)
           : base(BackgroundTaskTableDefinition)
        {
            // TaskId is set before the task-level values are added, so the TASKID column in the
            // entry is skipped by the duplicate check.
            TaskId = filterResultSetEntry.TaskId;
            InitializeTableFieldValues(filterResultSetEntry[ISHBackgroundTaskLevel.Task]);
        }

        /// <summary>Gets the task identifier.</summary>
        public Int64 TaskId
        {
            get { return GetRequiredNumberValue(@"TASKID"); }
            private set { SetValue(@"TASKID", value); }
        }

        /// <summary>Gets the event type identifier.</summary>
        public Int64 EventTypeId
        {
            get { return GetRequiredNumberValue(@"EVENTTYPE"); }
            private set { SetValue(@"EVENTTYPE", value); }
        }

        /// <summary>Gets or sets the type of the event.</summary>
        public LOVValue EventType
        {
            get { return GetLOVValue(@"DEVENTTYPE", @"EVENTTYPE"); }
            set { EventTypeId = value.Id; }
        }

        /// <summary>Gets the user identifier.</summary>
        public Int64 UserId
        {
            get { return GetRequiredNumberValue(@"USERID"); }
            private set { SetValue(@"USERID", value); }
        }

        /// <summary>Gets or sets the user.</summary>
        public CardValue User
        {
            // Each read looks the card up again through a new CardValueManagement instance; cache
            // the result when it is used more than once.
            get { return CardValueManagement.Create().GetCardValue(UserId); }
            set { UserId = value.Id; }
        }

        /// <summary>Gets the progress identifier.</summary>
        public Int64 ProgressId
        {
            get { return GetRequiredNumberValue(@"PROGRESSID"); }
            private set { SetValue(@"PROGRESSID", value); }
        }

        /// <summary>Gets the tracking identifier.</summary>
        public Int64 TrackingId
        {
            get { return GetRequiredNumberValue(@"TRACKINGID"); }
            private set { SetValue(@"TRACKINGID", value); }
        }

        /// <summary>Gets the hash identifier.</summary>
        public string HashId
        {
            get { return GetStringValue(@"HASHID"); }
            // A null hash is stored as an empty string, so the column is never left null by this
            // setter.
            private set { SetValue(@"HASHID", value ?? string.Empty); }
        }

        /// <summary>Gets the status identifier.</summary>
        public Int64 StatusId
        {
            get { return GetRequiredNumberValue(@"STATUS"); }
            private set { SetValue(@"STATUS", value); }
        }

        /// <summary>Gets or sets the status.</summary>
        public LOVValue Status
        {
            get { return GetLOVValue(@"DBACKGROUNDTASKSTATUS", @"STATUS"); }
            set { StatusId = value.Id; }
        }

        /// <summary>Gets the input data identifier.</summary>
        public Int64? InputDataId
        {
            get { return GetNumberValue(@"INPUTDATAID"); }
            set { SetValue(@"INPUTDATAID", value); }
        }

        /// <summary>Gets the input data.</summary>
        public BackgroundTaskData InputData
        {
            get
            {
                // Zero and negative identifiers are treated as "no data", the same as a null
                // column, and the getter returns null.
                if (InputDataId.HasValue && InputDataId.Value > 0)
                    return new BackgroundTaskData(InputDataId.Value);
                return null;
            }
        }

        /// <summary>Gets the output data identifier.</summary>
        public Int64? OutputDataId
        {
            get { return GetNumberValue(@"OUTPUTDATAID"); }
            set { SetValue(@"OUTPUTDATAID", value); }
        }

        /// <summary>Gets the output data.</summary>
        public BackgroundTaskData OutputData
        {
            get
            {
                // Same rule as InputData: only a positive identifier yields a data object.
                if (OutputDataId.HasValue && OutputDataId.Value > 0)
                    return new BackgroundTaskData(OutputDataId.Value);
                return null;
            }
        }

        /// <summary>Gets the creation date.</summary>
        public DateTime CreationDate
        {
            get { return GetRequiredDateTimeValue(@"CREATIONDATE"); }
            private set { SetValue(@"CREATIONDATE", value); }
        }

        /// <summary>Gets the modification date.</summary>
        public DateTime ModificationDate
        {
            get { return GetRequiredDateTimeValue(@"MODIFICATIONDATE"); }
            set { SetValue(@"MODIFICATIONDATE", value); }
        }

        /// <summary>Gets the (lazy) execution time.</summary>
        public DateTime ExecuteAfterDate
        {
            // New records store this in UTC; see InitializeNewRecord.
            get { return GetRequiredDateTimeValue(@"EXECUTEAFTERDATE"); }
            set { SetValue(@"EXECUTEAFTERDATE", value); }
        }

        /// <summary>
        // This reflects the current progress attempt
        // Value for CURRENTATTEMPT column in ISH_BTTASK and ISH_BTPROGRESS tables
        // Each start of the task processing the CURRENTATTEMPT column value is incremented
        // THIS IMPLEMENTATION ASSUMES HORIZONTAL SCALING SINGLE SITE PROCESSING OTHERWISE DATA CONSISTENCY ISSUES WILL BE ENCOUNTERED
        /// </summary>
        public Int64 CurrentAttempt
        {
            get { return GetRequiredNumberValue(@"CURRENTATTEMPT"); }
            set { SetValue(@"CURRENTATTEMPT", value); }
        }

        /// <summary>
        /// This reflects the time when an attempt to process this task was lease (only one attempt allowed)
        /// Value for LEASEDON column in ISH_BTTASK and ISH_BTPROGRESS tables
        /// THIS IMPLEMENTATION ASSUMES HORIZONTAL SCALING SINGLE SITE PROCESSING OTHERWISE DATA CONSISTENCY ISSUES WILL BE ENCOUNTERED
        /// </summary>
        public DateTime? LeasedOn
        {
            get { return GetDateTimeValue(@"LEASEDON"); }
            set { SetValue(@"LEASEDON", value); }
        }

        /// <summary>
        /// Value for LEASEDBY column in ISH_BTTASK and ISH_BTPROGRESS tables
        /// This reflects which site the task is attempted (only one site)
        /// THIS IMPLEMENTATION ASSUMES HORIZONTAL SCALING SINGLE SITE PROCESSING OTHERWISE DATA CONSISTENCY ISSUES WILL BE ENCOUNTERED
        /// </summary>
        public string LeasedBy
        {
            get { return GetStringValue(@"LEASEDBY"); }
            set { SetValue(@"LEASEDBY", value); }
        }

        #region IIdentifiable Members
        /// <summary>Gets the unique object identifier.</summary>
        public Int64 ObjectId
        {
            get { return TaskId; }
        }
        #endregion

        /// <summary>Gets the xml value of the column.</summary>
        /// <param name="columnName">The table column name.</param>
        /// <param name="ishValueType">The in Ralrera used value type</param>
        /// <returns></returns>
        public string GetXmlValue(string columnName, IshValueType ishValueType)
        {
            // STATUS, EVENTTYPE and USERID are resolved through their lists of values or user
            // card, so Element or Value is returned instead of the raw number; every other column
            // goes to the default branch.
            switch (columnName)
            {
                case @"STATUS":
                    if (ishValueType == IshValueType.id)
                        return StatusId.ToString();
                    else
                    {
                        LOVValue status = Status;
                        if (ishValueType == IshValueType.element)
                            return status.Element;
                        else
                            return status.Value;
                    }

                case @"EVENTTYPE":
                    if (ishValueType == IshValueType.id)
                        return EventTypeId.ToString();
                    else
                    {
                        LOVValue eventType = EventType;
                        if (ishValueType == IshValueType.element)
                            return eventType.Element;
                        else
                            return eventType.Value;
                    }

                case @"USERID":
                    if (ishValueType == IshValueType.id)
                        return UserId.ToString();
                    else
                    {
                        CardValue user = User;
                        if (ishValueType == IshValueType.element)
                            return user.Element;
                        else
                            return user.Value;
                    }

                // Date columns are formatted in the current user's display format and converted to
                // local time; a null date gives an empty string, not the XML of the field.
                default:
                    TableFieldValue field = this[columnName];
                    if (field.ColumnDefinition.Type == ColumnType.Date)
                    {
                        DateTime? value = GetDateTimeValue(columnName);
                        if (value.HasValue)
                            return IshConverter.ToString(value.Value, Authorization.Current.DisplayDateTimeFormat, DateTimeKind.Local);
                        else
                            return String.Empty;
                    }
                    else
                        return field.ToXmlString();
            }
        }

        /// <summary>Gets the input data as a memory stream, will be null in no input data.</summary>
        /// <returns></returns>
        public MemoryStream GetInputData()
        {
            // Returns null when there is no input data, and otherwise a stream rewound to position
            // 0 that the caller owns and must dispose.
            MemoryStream result = null;
            BackgroundTaskData inputData = InputData;
            if (inputData != null)
            {
                using (IDatabaseStream databaseStream = inputData.CreateStream())
                {
                    // Presizing the buffer is only an optimisation: if Length throws (for example
                    // on a stream that cannot seek) or the cast does not fit, an unsized stream is
                    // used instead.
                    try
                    {
                        result = new MemoryStream((int)databaseStream.Stream.Length);
                    }
                    catch
                    {
                        result = new MemoryStream();
                    }
                    databaseStream.Stream.CopyTo(result);
                    // Without the rewind, the caller would read from the end of the copied data
                    // and get nothing.
                    result.Position = 0;
                }
            }

            return result;
        }

        #region Private methods
        /// <summary>Initializes a new record.</summary>
        private void InitializeNewRecord(LOVValue eventType, Int64 progressId, string hashId, DateTime? executeAfterDate)
        {
            // Add all tablecolumns to give a new record
            foreach (ColumnDefinition columnDefinition in TableDefinition)
            {
                // Data stream columns get no field value here, so a new record holds only the
                // scalar columns.
                if (columnDefinition.Type != ColumnType.Blob)
                {
                    TableFieldValue tableFieldValue = TableFieldValueFactory.GenerateTableFieldValue(columnDefinition);
                    Add(tableFieldValue);
                }
            }

            EventType = eventType;
            
            ProgressId = progressId;
            HashId = hashId;

            UserId = Authorization.Current.UserCardId;
            // The final true argument is passed to GetLOVValue when the pending status is resolved
            // by its element name.
            Status = GetLOVValue(@"DBACKGROUNDTASKSTATUS", @"VBACKGROUNDTASKSTATUSPENDING", true);

            // Must follow ProgressId, because the tracking identifier is copied from it.
            TrackingId = ProgressId;
            var utcNow = BlockTimeStampHelper.GetUTC();
            CreationDate = utcNow;
            ModificationDate = utcNow;
            // A given date is converted to UTC so that every stored date is in UTC; for example
            // 14:00 local at UTC+2 is stored as 12:00.
            if(executeAfterDate!=null)
                ExecuteAfterDate = executeAfterDate.Value.ToUniversalTime();
            else
            {
                ExecuteAfterDate = utcNow;
            }
            CurrentAttempt = 1;
        }

        /// <summary>Initializes the table field values.</summary>
        /// <param name="values">The table field values.</param>
        private void InitializeTableFieldValues(List<TableFieldValue> values)
        {
            // Values already added are kept, and later entries with the same column name are
            // ignored.
            foreach (TableFieldValue value in values)
            {
                // Check whether the value isn't already added (For example via the TaskId or BackgroundTasksAggregationId)
                if (!Values.ContainsKey(value.ColumnDefinition.Name))
                {
                    Add(value);

                    // After adding, the XML value of these columns is replaced with a readable
                    // form; the property getters used here depend on the column just added, so it
                    // must be added first.
                    switch (value.ColumnDefinition.Name)
                    {
                        case "STATUS":
                            this["STATUS"].XmlValue = Status.Element;
                            break;
                        case "USERID":
                            this["USERID"].XmlValue = User.Element;
                            break;
                        case "EVENTTYPE":
                            this["EVENTTYPE"].XmlValue = EventType.Value;
                            break;
                    }
                }
            }
        }
        #endregion
    }
}
