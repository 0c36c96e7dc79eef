/*
 * Builds and runs event monitor queries for SQL Server. It works like the Oracle class, but uses
 * schema-qualified tables read under readcommitted hints, @-prefixed parameters and a length
 * limit. GenerateQuery rejects a query whose text, with its where parameters substituted, exceeds
 * MaximumSQLQueryLength. Execute restricts a copy of the query to the given ids, by a direct @Id
 * match for one id or by a number table join for several.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Database;
using Dalvovia.RalreRa.Configuration.Helpers;
using Dalvovia.RalreRa.Configuration.Setup.Table;
using Dalvovia.RalreRa.Core.Table.FieldValues;
using Dalvovia.RalreRa.Core.Table.FilterFieldValues;
using Dalvovia.RalreRa.Core.Table.Selector.Interfaces;
using Dalvovia.Utilities.Common;
using Dalvovia.Utilities.Common.Exceptions;




namespace Dalvovia.RalreRa.Core.EventMonitor.Selector
{
    internal class EventMonitorSelectorDataSqlServer : EventMonitorSelectorData
    {
        /// <summary>
        /// Limit in characters on the checked query text. A query of exactly 15000 characters still
        /// passes.
        /// </summary>
        private const int MaximumSQLQueryLength = 15000;

        public EventMonitorSelectorDataSqlServer(ISHEventMonitorLevel requestedLevel)
            : base(requestedLevel)
        {
        }

        public override DatabaseQuery GenerateQuery(FilterTableFieldValues filterValues, TableFieldValues requestedValues)
        {
            DatabaseQuery databaseQuery = InitializeSelectClause();

            AppendSelectClause(databaseQuery, requestedValues);

            string progressAlias = TableSelectorAssist.GetTableAlias("ISH_EVENTPROGRESS");
            string detailAlias = TableSelectorAssist.GetTableAlias("ISH_EVENTPROGRESSDETAILS");
            // Each table is prefixed with DatabaseCommand.SchemaName, as in
            // {SchemaName}.ISH_EVENTPROGRESS p with (readcommitted).
            databaseQuery.From.Append($"{DatabaseCommand.SchemaName}.ISH_EVENTPROGRESS {progressAlias} with (readcommitted)");

            if (RequestedLevel != ISHEventMonitorLevel.Progress)
            {
                databaseQuery.From.Append($" , {DatabaseCommand.SchemaName}.ISH_EVENTPROGRESSDETAILS {detailAlias} with (readcommitted)");
                databaseQuery.Where.Append($"{progressAlias}.PROGRESSID = {detailAlias}.PROGRESSID");
            }
            if (RequestedLevel == ISHEventMonitorLevel.Data)
            {
                string dataAlias = TableSelectorAssist.GetTableAlias("ISH_EVENTPROGRESSDATA");
                databaseQuery.From.Append($" , {DatabaseCommand.SchemaName}.ISH_EVENTPROGRESSDATA {dataAlias} with (readcommitted)");
                databaseQuery.Where.Append($" and {detailAlias}. DETAILID = {dataAlias}. DETAILID");
            }
            AppendWhereClause(databaseQuery, filterValues);

            // The length checked is that of the text returned by ReplaceParametersInCommandText
            // for the full query and its where parameters, not of databaseQuery.Query alone.
            int queryLengthValue = DatabaseCommand.ReplaceParametersInCommandText(databaseQuery.Query, databaseQuery.Where.DatabaseParameters).Length;
            // Example: 15001 characters throws. The error is logged first, then the same exception
            // is thrown to the caller.
            if (queryLengthValue > MaximumSQLQueryLength)
            {
                var exception = new SystemFailureException($"The filter query is too large (max length = {MaximumSQLQueryLength}).");
                LogService.ErrorException(null, exception);
                throw exception;
            }

            return databaseQuery;
        }

        public override DataSet Execute(DatabaseQuery databaseQuery, ColumnDefinition columnDefinition, List<long> ids)
        {
            DataSet dataSet = new DataSet();
            long totalCount = ids.Count;

            // No ids means no query is run and an empty DataSet is returned.
            if (totalCount > 0)
            {
                DatabaseQuery databaseQueryExecution = databaseQuery.GenerateCopy();

                // ' and ' joins the id match to the existing where text only when there is some.
                if (totalCount == 1)
                {
                    //Single value can not be handled by NumberTable, override it to direct match in query
                    if (databaseQueryExecution.Where.Length > 0)
                        databaseQueryExecution.Where.Append(" and ");
                    databaseQueryExecution.Where.Append($"{TableSelectorAssist.GetColumnName(columnDefinition)}= @Id ");
                    long singleValue = ids[0];
                    databaseQueryExecution.Where.DatabaseParameters.Add(
                        DatabaseCommand.CreateParameter("@Id", singleValue, (byte)20, 0));
                    // Removing the queried id from the caller's list lets the selector's loop stop
                    // after this single-id pass.
                    ids.Remove(singleValue);
                }
                else
                {
                    // Idea borrowed from SQL Server 2008 executing the query using a join with 
                    // the NumberTable. NumberTable acts as the number Table-Valued Parameter
                    DatabaseCommand.AppendListToNumberTable(databaseQueryExecution, TableSelectorAssist.GetColumnName(columnDefinition), "nt");
                    // For two or more ids, the column is joined to the number table under the
                    // alias nt, and the ids go in as list parameters.
                    DatabaseCommand.FillListParameters(databaseQueryExecution, ids, out List<long> remainderIds);
                }

                DatabaseCommand.ExecuteQuery(databaseQueryExecution, dataSet, DatabaseCommentHelper.Generate());
            }

            return dataSet;
        }
    }
}
