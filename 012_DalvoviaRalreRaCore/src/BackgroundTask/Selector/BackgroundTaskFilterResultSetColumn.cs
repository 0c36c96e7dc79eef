/*
 * Describes one column of the result DataTable by working out, from the column's name, which
 * background-task level it belongs to and which configured ColumnDefinition it maps to. The id
 * columns TASKID and HISTORYID are recognised as they stand. Every other name must be a level
 * prefix and a column name joined by one underscore, the form that
 * BackgroundTaskSelectorAssist.GetColumnAlias produces. The level then selects the TableDefinition
 * from ProjectConfiguration.Current, and the plain name is used to look up the column in it.
 */
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Setup.Table;
using Dalvovia.Utilities;
using Dalvovia.Utilities.Common;
using Dalvovia.Utilities.Common.Exceptions;
using ProjectConfiguration = Dalvovia.RalreRa.Configuration.ProjectConfiguration;
using System;
using System.Data;

namespace Dalvovia.RalreRa.Core.BackgroundTask.Selector
{
    /// <summary>
    /// Defines the returned column from the generic column returned in the resultset while providing all info about the meta data attached to that column.
    /// </summary>
    public class BackgroundTaskFilterResultSetColumn
    {
        /// <summary>Columns alias in the generated resultset of FilterResultSet.GetResultSet</summary>
        public string ColumnAlias { get; }
        /// <summary>Columns level.</summary>
        public ISHBackgroundTaskLevel Level { get; private set; }
        /// <summary>Columns table definition.</summary>
        public TableDefinition TableDefinition { get; }
        /// <summary>Columns column definition.</summary>
        public ColumnDefinition ColumnDefinition { get; }
        /// <summary>Name of the column in _TABLENAME.columnname_</summary>
        public string Name { get { return this.ColumnDefinition.Name; } }

        /// <summary>Constructor.</summary>
        public BackgroundTaskFilterResultSetColumn(DataColumn dataColumn)
        {
            ColumnAlias = dataColumn.ColumnName;

            string name;
            // Example: the alias "HISTORYID" gives level History and name HISTORYID, while an
            // alias such as "TASK_STATUS" goes to SplitColumnAlias and gives level Task and name
            // STATUS.
            switch (ColumnAlias)
            {
                case "TASKID":
                    Level = ISHBackgroundTaskLevel.Task;
                    name = ColumnAlias;
                    break;
                case "HISTORYID":
                    Level = ISHBackgroundTaskLevel.History;
                    name = ColumnAlias;
                    break;
                default:
                    SplitColumnAlias(out name);
                    break;
            }
            // Level has been set by this point on every path, because both cases and
            // SplitColumnAlias assign it or throw.
            TableDefinition = ProjectConfiguration.Current.TableSetup.GetTableDefinition(this.Level);
            this.ColumnDefinition = TableDefinition[name];
        }

        private void SplitColumnAlias(out string name)
        {
            // Empty parts are removed, so "TASK__X" still splits into two parts. A column name
            // that itself contains an underscore yields three or more parts and is rejected.
            string[] elements = ColumnAlias.Split(new string[] { "_" }, StringSplitOptions.RemoveEmptyEntries);
            if (elements.Length != 2)
                throw new InvalidValueException(ColumnAlias, "No valid 'ISHBackgroundTaskLevel' postfix found.");
            // Only the prefixes TASK and HIST are accepted, and each maps to one level; any other
            // prefix throws InvalidValueException.
            switch (elements[0])
            {
                case "TASK":
                    Level = ISHBackgroundTaskLevel.Task;
                    break;
                case "HIST":
                    Level = ISHBackgroundTaskLevel.History;
                    break;
                default:
                    throw new InvalidValueException(ColumnAlias, "No valid 'ISHBackgroundTaskLevel' postfix found.");
            }
            name = elements[1];
        }
    }
}
