/*
 * Turns one result DataRow into typed values grouped by background-task level. The requested level
 * decides which level lists exist: Task alone, or Task and History. Each column from
 * BackgroundTaskFilterResultSetColumns is then dispatched by its configured name. The TASKID and
 * HISTORYID columns fill the id properties, and every other column becomes a TableFieldValue
 * through TableFieldValueFactory and is added to the list for that column's own level. A column
 * whose level has no list makes construction fail.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Dalvovia.Utilities.Common;
using Dalvovia.Utilities.Common.Exceptions;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Core.Table.FieldValues;
using Dalvovia.RalreRa.Core.Factories;

namespace Dalvovia.RalreRa.Core.BackgroundTask.Selector
{
    /// <summary>Encapsulates the result of a FilterResultSet.</summary>
    public class BackgroundTaskFilterResultSetEntry
    {
        /// <summary>
        /// Holds one list per level that RequestedLevel allows. The keys are fixed in Initialize
        /// and are never added to later.
        /// </summary>
        private Dictionary<ISHBackgroundTaskLevel, List<TableFieldValue>> _values;

        /// <summary>TaskId, not null, value is retieved on level Task.</summary>
        public long TaskId { get; private set; }
        /// <summary>HistoryId, might be null, depending on ISHTaskLevel.</summary>
        public long? HistoryId { get; private set; }
        /// <summary>
        /// Specifies which resultset fields are being requested at level.
        /// </summary>
        public ISHBackgroundTaskLevel RequestedLevel { get; }
        
        /// <summary>
        /// Retrieve TableFieldValue list for ISHTaskLevel 'level';
        /// </summary>
        public List<TableFieldValue> this[ISHBackgroundTaskLevel level]
        {
            // Asking for a level that was never set up, such as History on a Task-level entry,
            // throws KeyNotFoundException from the dictionary.
            get { return _values[level]; }
        }
        
        /// <summary>Instantiates a new BackgroundTaskFilterResultSetEntry.</summary>
        /// <param name="resultSetEntry"></param>
        /// <param name="columns"></param>
        /// <param name="requestedLevel"></param>
        public BackgroundTaskFilterResultSetEntry(DataRow resultSetEntry, BackgroundTaskFilterResultSetColumns columns, ISHBackgroundTaskLevel requestedLevel)
        {
            RequestedLevel = requestedLevel;
            _values = new Dictionary<ISHBackgroundTaskLevel, List<TableFieldValue>>();
            Initialize(resultSetEntry, columns);
        }

        private void Initialize(DataRow resultSetEntry, BackgroundTaskFilterResultSetColumns columns)
        {
            // A History request also creates the Task list, so Task-level columns can be stored
            // next to history columns in the same entry.
            switch (RequestedLevel)
            {
                case ISHBackgroundTaskLevel.Task:
                    _values.Add(ISHBackgroundTaskLevel.Task, new List<TableFieldValue>());
                    break;
                case ISHBackgroundTaskLevel.History:
                    _values.Add(ISHBackgroundTaskLevel.Task, new List<TableFieldValue>());
                    _values.Add(ISHBackgroundTaskLevel.History, new List<TableFieldValue>());
                    break;
                default:
                    // Any other level is rejected before any value is read from the row.
                    throw new Dalvovia.Utilities.Common.Exceptions.NotImplementedException("Invalid ISHEventMonitorLevel");
            }

            foreach (var column in columns)
            {
                switch (column.Name)
                {
                    case "TASKID":
                        TaskId = IshConverter.ToLong("TaskId", resultSetEntry[column.Name]);
                        break;
                    case "HISTORYID":
                        // DBNull.Value is detected through its type name. A null HISTORYID leaves
                        // HistoryId null instead of being passed to IshConverter.
                        if (resultSetEntry[column.Name].GetType().Name.ToLower() == "dbnull")
                            HistoryId = null;
                        else
                            HistoryId = IshConverter.ToLong("HistoryId", resultSetEntry[column.Name]);
                        break;
                    default:
                        // The value is read from the row by the column's alias, because the alias
                        // is the DataTable column name. It is generated before the try block, so a
                        // failure in the factory is not rewrapped.
                        TableFieldValue value = TableFieldValueFactory.GenerateTableFieldValue(column.ColumnDefinition, resultSetEntry, column.ColumnAlias, DateTimeKind.Unspecified);
                        try
                        {
                            // Example: with RequestedLevel Task, a HIST_ column has no list here,
                            // so the lookup throws and is rethrown as a SystemFailureException
                            // that names the column and both levels.
                            _values[column.Level].Add(value);
                        }
                        catch (Exception ex)
                        {
                            throw new SystemFailureException(ex, "Retrieving value for column '" + column.Name + "' on level '" + column.Level.ToString() + "' conflicts with the requested level '" + RequestedLevel.ToString() + "'");
                        }
                        break;
                }
            }
        }
    }
}
