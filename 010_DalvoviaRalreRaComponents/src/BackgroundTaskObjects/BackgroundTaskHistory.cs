using System;
using System.Collections.Generic;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Interfaces;
using Dalvovia.RalreRa.Configuration.Setup;
using Dalvovia.RalreRa.Configuration.Setup.Table;
using Dalvovia.RalreRa.Core;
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
    /// Represents a history entry of a background task.
    /// </summary>
    public class BackgroundTaskHistory : TableRow, IIdentifiable
    {
        /// <summary>Gets the background task table definition from the table setup XML file.</summary>
        public static TableDefinition BackgroundTaskHistoryTableDefinition
        {
            get { return ProjectConfiguration.Current.TableSetup[@"ISH_BTHISTORY"]; }
        }

        /// <summary>Initializes a new instance of the <see cref="BackgroundTaskHistory"/> class.</summary>
        /// <param name="taskId">The task identifier.</param>
        public BackgroundTaskHistory(Int64 taskId)
            : base(BackgroundTaskHistoryTableDefinition)
        {
            // Adds every non-stream column so the setters below have fields to write to.
            foreach (ColumnDefinition columnDefinition in TableDefinition)
            {
                if (columnDefinition.Type != ColumnType.Blob)
                {
                    TableFieldValue tableFieldValue = TableFieldValueFactory.GenerateTableFieldValue(columnDefinition);
                    Add(tableFieldValue);
                }
            }

            TaskId = taskId;
            // The start time is UTC, and the host name records which machine ran this attempt.
            StartDate = BlockTimeStampHelper.GetUTC();
            HostName = ProjectConfiguration.Current.HostName;
        }

        /// <summary>Initializes a new instance of the <see cref="BackgroundTaskHistory"/> class.</summary>
        /// <param name="filterResultSetEntry">The filter result set entry.</param>
        public BackgroundTaskHistory(FilterResultSetEntry filterResultSetEntry)
           : base(BackgroundTaskHistoryTableDefinition)
        {
            InitializeTableFieldValues(filterResultSetEntry.Values);
        }

        /// <summary>Initializes a new instance of the <see cref="BackgroundTaskHistory"/> class.</summary>
        /// <param name="filterResultSetEntry">The background task filter result set entry.</param>
        public BackgroundTaskHistory(BackgroundTaskFilterResultSetEntry filterResultSetEntry)
           : base(BackgroundTaskHistoryTableDefinition)
        {
            TaskId = filterResultSetEntry.TaskId;
            // Throws when the entry carries no history identifier; BackgroundTasks.Add calls this
            // only after checking HasValue.
            HistoryId = filterResultSetEntry.HistoryId.Value;
            InitializeTableFieldValues(filterResultSetEntry[ISHBackgroundTaskLevel.History]);
        }
       
        /// <summary>Gets the task identifier.</summary>
        public Int64 TaskId
        {
            get { return GetRequiredNumberValue(@"TASKID"); }
            private set { SetValue(@"TASKID", value); }
        }

        /// <summary>Gets the history identifier.</summary>
        public Int64 HistoryId
        {
            get { return GetRequiredNumberValue(@"HISTORYID"); }
            private set { SetValue(@"HISTORYID", value); }
        }

        /// <summary>
        /// Gets a value indicating whether the task is finished.
        /// </summary>
        public bool Finished
        {
            // A history entry counts as finished as soon as an end date is set, whatever its exit
            // code.
            get { return EndDate.HasValue; }
        }

        /// <summary>Gets the exit code.</summary>
        public Int64? ExitCode
        {
            get { return GetNumberValue(@"EXITCODE"); }
            set { SetValue(@"EXITCODE", value); }
        }

        /// <summary>Gets the error number.</summary>
        public Int64? ErrorNumber
        {
            get { return GetNumberValue(@"ERRORNUMBER"); }
            set { SetValue(@"ERRORNUMBER", value); }
        }

        /// <summary>Gets the start date.</summary>
        public DateTime StartDate
        {
            get { return GetRequiredDateTimeValue(@"STARTDATE"); }
            protected set { SetValue(@"STARTDATE", value); }
        }

        /// <summary>Gets the end date.</summary>
        public DateTime? EndDate
        {
            get { return GetDateTimeValue(@"ENDDATE"); }
            set { SetValue(@"ENDDATE", value); }
        }

        /// <summary>Gets the output.</summary>
        public Int64? Output
        {
            get { return GetNumberValue(@"OUTPUT"); }
            set { SetValue(@"OUTPUT", value); }
        }

        /// <summary>Gets the error.</summary>
        public Int64? Error
        {
            get { return GetNumberValue(@"ERROR"); }
            set { SetValue(@"ERROR", value); }
        }

        /// <summary>Gets the name of the host.</summary>
        public string HostName
        {
            get { return GetStringValue(@"HOSTNAME"); }
            private set { SetValue(@"HOSTNAME", value); }
        }

        #region IIdentifiable members

        /// <summary> Get the unique object identifier</summary>
        public Int64 ObjectId
        {
            get { return this.HistoryId; }
        }

        #endregion

        /// <summary>Gets the xml value of the column.</summary>
        /// <param name="columnName">The table column name.</param>
        /// <param name="ishValueType">The in Ralrera used value type</param>
        /// <returns></returns>
        public string GetXmlValue(string columnName, IshValueType ishValueType)
        {
            TableFieldValue field = this[columnName];
            // Dates are shown in local time in the user's format, with an empty string for null;
            // ishValueType is not used here.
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

        #region Private methods
        /// <summary>Initializes the table field values.</summary>
        /// <param name="values">The table field values.</param>
        private void InitializeTableFieldValues(List<TableFieldValue> values)
        {
            // Columns already set by the constructor, such as TASKID and HISTORYID, keep their
            // values.
            foreach (TableFieldValue value in values)
            {
                // Check whether the value isn't already added (For example via the TaskId or HistoryId)
                if (!Values.ContainsKey(value.ColumnDefinition.Name))
                {
                    Add(value);
                }
            }
        }
        #endregion
    }
}
