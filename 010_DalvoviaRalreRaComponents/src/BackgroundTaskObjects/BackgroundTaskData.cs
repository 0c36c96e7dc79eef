using System;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Interfaces;
using Dalvovia.RalreRa.Configuration.Setup;
using Dalvovia.RalreRa.Configuration.Setup.Table;
using Dalvovia.RalreRa.Core.Table;
using Dalvovia.RalreRa.Core.Table.Selector;
using Dalvovia.RalreRa.Core.Table.FieldValues;
using Dalvovia.RalreRa.Core.Factories;

namespace Dalvovia.RalreRa.Components.BackgroundTaskObjects
{
    /// <summary>
    /// Represents the data of a background task.
    /// </summary>
    public class BackgroundTaskData : BlobTableRow, IBackgroundTaskData
    {
        /// <summary>Gets the background task data table definition from the table setup XML file.</summary>
        public static TableDefinition BackgroundTaskDataTableDefinition
        {
            get { return ProjectConfiguration.Current.TableSetup[@"ISH_BTDATA"]; }
        }

        /// <summary>Gets the data identifier.</summary>
        public Int64 DataId
        {
            get { return GetRequiredNumberValue(@"DATAID"); }
            private set { SetValue(@"DATAID", value); }
        }

        #region IIdentifiable Members
        /// <summary>Gets the unique object identifier.</summary>
        public Int64 ObjectId
        {
            get { return DataId; }
        }
        #endregion

        /// <summary>Initializes a new instance of the <see cref="BackgroundTaskData"/> class.</summary>
        public BackgroundTaskData()
            : base(BackgroundTaskDataTableDefinition)
        {
            // A new data record holds only the non-stream columns, and the blob content is handled
            // by BlobTableRow.
            Initialize();
        }
        /// <summary>Initializes a new instance of the <see cref="BackgroundTaskData"/> class.</summary>
        /// <param name="dataId">The data identifier.</param>
        public BackgroundTaskData(Int64 dataId)
            : base(BackgroundTaskDataTableDefinition)
        {
            Initialize();
            // Must follow Initialize, because SetValue needs the DATAID column to have been added.
            DataId = dataId;
        }
        private void Initialize()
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
        }
    }
}
