/*
 * Data access for the background-task selector. The static Create picks the Oracle or the SQL
 * Server subclass, and that subclass's GenerateQuery builds the query. The base class keeps one
 * BackgroundTaskSelectorAssist and a TableSelectorData built on it, and it routes select-clause,
 * where-clause and execution calls to that shared object, so every part of a query uses the same
 * aliases. InitializeSelectClause starts a new query with the id columns that
 * BackgroundTaskFilterResultSetEntry reads into TaskId and HistoryId.
 */
using System.Data;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Database;
using Dalvovia.RalreRa.Configuration.Setup.Table;
using Dalvovia.RalreRa.Core.Base;
using Dalvovia.RalreRa.Core.Table.FilterFieldValues;
using Dalvovia.RalreRa.Core.Table.FieldValues;
using Dalvovia.RalreRa.Core.Table.Selector;
using Dalvovia.RalreRa.Core.Table.Selector.Interfaces;
using Dalvovia.Utilities.Common.Exceptions;
using TimerToken = Dalvovia.Utilities.Logging.Tokens.TimerToken;
namespace Dalvovia.RalreRa.Core.BackgroundTask.Selector
{
    /// <summary>
    /// Data access layer for TableSelector.
    /// </summary>
    internal abstract class BackgroundTaskSelectorData : BaseCoreData
    {
        #region Fields

        private readonly TableSelectorData _tableSelectorData;

        #endregion

        #region Public Methods

        /// <summary>
        /// IsOracleDatabase comes from BaseCoreData. When it returns false, SQL Server is used.
        /// </summary>
        public static BackgroundTaskSelectorData Create(ISHBackgroundTaskLevel requestedLevel)
        {
            if (IsOracleDatabase())
                return new BackgroundTaskSelectorDataOracle(requestedLevel);
            else
                return new BackgroundTaskSelectorDataSqlServer(requestedLevel);
        }

        #endregion

        public abstract DatabaseQuery GenerateQuery(FilterTableFieldValues filterValues, TableFieldValues requestedValues);
        #region Properties
        protected ISHBackgroundTaskLevel RequestedLevel { get; }
        protected ITableSelectorAssist TableSelectorAssist { get; }
        #endregion

        protected BackgroundTaskSelectorData(ISHBackgroundTaskLevel requestedLevel)
        {
            RequestedLevel = requestedLevel;
            TableSelectorAssist = new BackgroundTaskSelectorAssist();
            // The assist is created first because TableSelectorData.Create takes it as its
            // argument.
            this._tableSelectorData = TableSelectorData.Create(TableSelectorAssist);
        }

        #region Public Methods

        public DataSet Execute(DatabaseQuery databaseQuery)
        {
            return this._tableSelectorData.Execute(databaseQuery);
        }

        #endregion

        protected DatabaseQuery InitializeSelectClause()
        {
            DatabaseQuery databaseQuery = new DatabaseQuery();

            // Add the Id columns to select
            ColumnDefinition taskIdColDef = ProjectConfiguration.Current.TableSetup.GetTableDefinition(ISHBackgroundTaskLevel.Task)["TASKID"];
            // The ids are selected under the bare aliases TASKID and HISTORYID, which
            // BackgroundTaskFilterResultSetColumn recognises without a level prefix.
            databaseQuery.Select.Append(TableSelectorAssist.GetColumnName(taskIdColDef), "TASKID");
            if (RequestedLevel == ISHBackgroundTaskLevel.History)
            {
                ColumnDefinition historyIdColDef = ProjectConfiguration.Current.TableSetup.GetTableDefinition(ISHBackgroundTaskLevel.History)["HISTORYID"];
                // The separating comma is written into the text because this is the second select
                // item. HISTORYID is selected only for History requests, so Task-level entries
                // leave HistoryId null.
                databaseQuery.Select.Append(", " + TableSelectorAssist.GetColumnName(historyIdColDef), "HISTORYID");
            }

            return databaseQuery;
        }
        protected void AppendSelectClause(DatabaseQuery databaseQuery, TableFieldValues requestedValues)
        {
            this._tableSelectorData.AppendSelectClause(databaseQuery, requestedValues);
        }
        protected void AppendWhereClause(DatabaseQuery databaseQuery, FilterTableFieldValues filterValues)
        {
            this._tableSelectorData.AppendWhereClause(databaseQuery, filterValues);
        }


    }
}
