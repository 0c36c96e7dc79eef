/*
 * Builds and runs event monitor queries for Oracle. GenerateQuery lists the progress, detail and
 * data tables as far as the requested level goes, using comma joins whose conditions go into the
 * where clause before the filter conditions. Execute adds an id restriction to a copy of the query
 * and fills a DataSet.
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
    internal class EventMonitorSelectorDataOracle : EventMonitorSelectorData
    {
        public EventMonitorSelectorDataOracle(ISHEventMonitorLevel requestedLevel)
            : base(requestedLevel)
        {
        }

        public override DatabaseQuery GenerateQuery(FilterTableFieldValues filterValues, TableFieldValues requestedValues)
        {
            DatabaseQuery databaseQuery = InitializeSelectClause();

            AppendSelectClause(databaseQuery, requestedValues);

            string progressAlias = TableSelectorAssist.GetTableAlias("ISH_EVENTPROGRESS");
            string detailAlias = TableSelectorAssist.GetTableAlias("ISH_EVENTPROGRESSDETAILS");
            databaseQuery.From.Append($"ISH_EVENTPROGRESS {progressAlias}");

            // Example for Data: FROM ISH_EVENTPROGRESS p, ISH_EVENTPROGRESSDETAILS d,
            // ISH_EVENTPROGRESSDATA data with WHERE p.PROGRESSID=d.PROGRESSID and
            // d.DETAILID=data.DETAILID. The leading ' and ' of the second condition relies on the
            // first, which every non-Progress level adds.
            if (RequestedLevel != ISHEventMonitorLevel.Progress)
            {
                databaseQuery.From.Append($", ISH_EVENTPROGRESSDETAILS {detailAlias}");
                databaseQuery.Where.Append($"{progressAlias}.PROGRESSID={detailAlias}.PROGRESSID");
            }
            if (RequestedLevel == ISHEventMonitorLevel.Data)
            {
                string dataAlias = TableSelectorAssist.GetTableAlias("ISH_EVENTPROGRESSDATA");
                databaseQuery.From.Append($", ISH_EVENTPROGRESSDATA {dataAlias}");
                databaseQuery.Where.Append($" and {detailAlias}.DETAILID={dataAlias}.DETAILID");
            }
            AppendWhereClause(databaseQuery, filterValues);

            return databaseQuery;
        }

        public override DataSet Execute(DatabaseQuery databaseQuery, ColumnDefinition columnDefinition, List<long> ids)
        {
            DataSet dataSet = new DataSet();
            long totalCount = ids.Count;

            // An empty ids list returns an empty DataSet without touching the database.
            if (totalCount > 0)
            {
                // The restriction is appended to the object returned by GenerateCopy, not to the
                // passed databaseQuery, which the selector hands in again on later passes.
                DatabaseQuery databaseQueryExecution = databaseQuery.GenerateCopy();

                // ' and ' is only prepended when the where clause already has text. Progress-level
                // queries add no join condition, so their where clause can be empty.
                if (totalCount == 1)
                {
                    //Single value can not be handled by NumberTable, override it to direct match in query
                    if (databaseQueryExecution.Where.Length > 0)
                        databaseQueryExecution.Where.Append(" and ");
                    databaseQueryExecution.Where.Append($"{TableSelectorAssist.GetColumnName(columnDefinition)}=:Id ");
                    long singleValue = ids[0];
                    databaseQueryExecution.Where.DatabaseParameters.Add(
                        DatabaseCommand.CreateParameter("Id", singleValue, (byte)20, 0));
                    // Removing the id from the caller's list is what lets the selector's while
                    // loop end after this pass.
                    ids.Remove(singleValue);
                }
                else
                {
                    // Idea borrowed from SQL Server 2008 executing the query using a join with 
                    // the NumberTable. NumberTable acts as the number Table-Valued Parameter
                    DatabaseCommand.AppendListToNumberTable(databaseQueryExecution, TableSelectorAssist.GetColumnName(columnDefinition), "nt");
                    // With two or more ids, the column is joined against the number table under
                    // the alias nt, and the ids are supplied as list parameters.
                    DatabaseCommand.FillListParameters(databaseQueryExecution, ids, out List<long> remainderIds);
                }

                DatabaseCommand.ExecuteQuery(databaseQueryExecution, dataSet, DatabaseCommentHelper.Generate());
            }

            return dataSet;
        }
    }
}
