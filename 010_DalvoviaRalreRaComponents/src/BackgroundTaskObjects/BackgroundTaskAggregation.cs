using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Setup;
using Dalvovia.RalreRa.Configuration.Setup.Table;
using Dalvovia.RalreRa.Configuration.Interfaces;
using Dalvovia.RalreRa.Core.Table;
using Dalvovia.RalreRa.Core.Helpers;
using Dalvovia.RalreRa.Core.Identity;
using Dalvovia.RalreRa.Core.Table.FieldValues;
using Dalvovia.RalreRa.Core.Table.Selector;
using Dalvovia.RalreRa.Core.Table.FilterFieldValues;
using Dalvovia.RalreRa.Core.Factories;

namespace Dalvovia.RalreRa.Components.BackgroundTaskObjects
{
    /// <summary>
    /// Represents a background task aggregation.
    /// </summary>
    public class BackgroundTaskAggregation : TableRow, IIdentifiable
    {
        /// <summary>Gets the background task table definition from the table setup XML file.</summary>
        public static TableDefinition BackgroundTaskAggregationTableDefinition
        {
            get { return ProjectConfiguration.Current.TableSetup[@"ISH_BTAGGREGATION"]; }
        }

        /// <summary>
        /// -1 marks "not yet loaded"; any value of 0 or below is read again from the
        /// AGGREGATIONITEMID column.
        /// </summary>
        private Int64 _aggregationItemId = -1;

        /// <summary>Gets the aggregation item identifier.</summary>
        public Int64 AggregationItemId
        {
            get
            {
                // Caches the column value on the first successful read, so later reads skip the
                // row lookup.
                if (this._aggregationItemId <= 0)
                    this._aggregationItemId = GetRequiredNumberValue(@"AGGREGATIONITEMID");
                return this._aggregationItemId;
            }
            private set
            {
                this._aggregationItemId = value;
                // Both the cache and the column are updated so they never disagree.
                SetValue(@"AGGREGATIONITEMID", value);
            }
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

        /// <summary>Gets the aggregation identifier.</summary>
        public string AggregationId
        {
            get { return GetRequiredStringValue(@"AGGREGATIONID"); }
            private set { SetValue(@"AGGREGATIONID", value); }
        }

        /// <summary>Gets the user identifier.</summary>
        public Int64 UserId
        {
            get { return GetRequiredNumberValue(@"USERID"); }
            private set { SetValue(@"USERID", value); }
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
                if (InputDataId.HasValue && InputDataId.Value > 0)
                    return new BackgroundTaskData(InputDataId.Value);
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

        /// <summary>Initializes a new instance of the <see cref="BackgroundTaskAggregation"/> class.</summary>
        public BackgroundTaskAggregation(string eventType, string aggregationId)
            : base(BackgroundTaskAggregationTableDefinition)
        {
            // Add all tablecolumns to give a new record
            foreach (ColumnDefinition columnDefinition in TableDefinition)
            {
                if (columnDefinition.Type != ColumnType.Blob)
                {
                    TableFieldValue tableFieldValue = TableFieldValueFactory.GenerateTableFieldValue(columnDefinition);
                    Add(tableFieldValue);
                }
            }

            // The event type is resolved from its element name in the DEVENTTYPE list of values.
            EventType = GetLOVValue(@"DEVENTTYPE", eventType);

            AggregationId = aggregationId;
            UserId = Authorization.Current.UserCardId;
            DateTime utcNow = BlockTimeStampHelper.GetUTC();
            CreationDate = utcNow;
            ModificationDate = utcNow;
            // Unlike BackgroundTask, no status and no execute-after date are set on a new
            // aggregation.
            CurrentAttempt = 1;
        }

        /// <summary>Initializes a new instance of the <see cref="BackgroundTaskAggregation" /> class.</summary>
        /// <param name="filterResultSetEntry">The filter result set entry.</param>
        public BackgroundTaskAggregation(FilterResultSetEntry filterResultSetEntry)
            : base(BackgroundTaskAggregationTableDefinition)
        {
            // Only the columns returned by the query are present; reading a column that was not
            // requested can fail.
            foreach (TableFieldValue value in filterResultSetEntry.Values)
            {
                // Check whether the value isn't already added (For example via the TaskId or BackgroundTasksAggregationId)
                if (!Values.ContainsKey(value.ColumnDefinition.Name))
                {
                    Add(value);
                }
            }
        }
        #region IIdentifiable Members
        /// <summary>Gets the unique object identifier.</summary>
        public Int64 ObjectId
        {
            get { return AggregationItemId; }
        }
        #endregion

        /// <summary>Gets the input data as a memory stream, will be null in no input data.</summary>
        /// <returns>MemoryStream</returns>
        public MemoryStream GetInputData()
        {
            BackgroundTaskData inputData = InputData;
            if (inputData == null)
            {
                return null;
            }

            // Returns null without input data; otherwise the caller owns the rewound MemoryStream
            // and must dispose it.
            using (IDatabaseStream databaseStream = inputData.CreateStream())
            {
                MemoryStream result;

                try
                {
                    // If the length cannot be read or cast, the copy still goes ahead into an
                    // unsized stream.
                    result = new MemoryStream((int)databaseStream.Stream.Length);
                }
                catch
                {
                    result = new MemoryStream();
                }

                databaseStream.Stream.CopyTo(result);
                // Rewinds so the caller reads from the start.
                result.Position = 0;

                return result;
            }
        }
    }
}
