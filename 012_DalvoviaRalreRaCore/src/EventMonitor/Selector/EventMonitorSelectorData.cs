/*
 * Base for the Oracle and SQL Server query builders of the event monitor. Create picks the
 * subclass from the current database type. Both subclasses start the select list with
 * InitializeSelectClause. They hand the requested columns, the filter conditions and unrestricted
 * execution to a TableSelectorData built around an EventMonitorSelectorAssist, which supplies the
 * table and column aliases.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Runtime.CompilerServices;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Database;
using Dalvovia.RalreRa.Configuration.Helpers;
using Dalvovia.RalreRa.Configuration.Setup.Table;
using Dalvovia.RalreRa.Core.Base;
using Dalvovia.RalreRa.Core.Table.FieldValues;
using Dalvovia.RalreRa.Core.Table.FilterFieldValues;
using Dalvovia.RalreRa.Core.Table.Selector;
using Dalvovia.RalreRa.Core.Table.Selector.Interfaces;
using Dalvovia.Utilities.Common;
using Dalvovia.Utilities.Common.Exceptions;




namespace Dalvovia.RalreRa.Core.EventMonitor.Selector
{
    internal abstract class EventMonitorSelectorData : BaseCoreData
    {
        readonly private TableSelectorData _tableSelectorData;
        protected ISHEventMonitorLevel RequestedLevel { get; }
        protected ITableSelectorAssist TableSelectorAssist { get; }


        protected EventMonitorSelectorData(ISHEventMonitorLevel requestedLevel) : base()
        {
            RequestedLevel = requestedLevel;
            // Must be set before _tableSelectorData is created, because that object is built with
            // this assist.
            TableSelectorAssist = new EventMonitorSelectorAssist();
            _tableSelectorData = Core.Table.Selector.TableSelectorData.Create(TableSelectorAssist);
        }

        public static EventMonitorSelectorData Create(ISHEventMonitorLevel requestedLevel)
        {
            // IsOracleDatabase(null) reads ProjectConfiguration.Current. Any other database type
            // gets the SQL Server class.
            if (IsOracleDatabase(null))
            {
                return new EventMonitorSelectorDataOracle(requestedLevel);
            }
            return new EventMonitorSelectorDataSqlServer(requestedLevel);
        }

        public abstract DatabaseQuery GenerateQuery(FilterTableFieldValues filterValues, TableFieldValues requestedValues);

        public DataSet Execute(DatabaseQuery databaseQuery)
        {
            return _tableSelectorData.Execute(databaseQuery);
        }

        /// <summary>
        /// The subclasses run the query restricted to ids on columnDefinition and return a DataSet,
        /// which is empty when ids is empty.
        /// </summary>
        public abstract DataSet Execute(DatabaseQuery databaseQuery, ColumnDefinition columnDefinition, List<long> ids);


        /// <summary>
        /// Always selects PROGRESSID and, for Detail and Data, also DETAILID, under those exact
        /// aliases, which EventMonitorFilterResultSetEntry matches by name. Example for Data:
        /// p.PROGRESSID as PROGRESSID, then , d.DETAILID as DETAILID, with p and d taken from the
        /// assist's table aliases.
        /// </summary>
        protected DatabaseQuery InitializeSelectClause()
        {
            DatabaseQuery databaseQuery = new DatabaseQuery();

            var columnDefinition = ProjectConfiguration.Current.TableSetup.GetTableDefinition(ISHEventMonitorLevel.Progress)["PROGRESSID"];
            databaseQuery.Select.Append(TableSelectorAssist.GetColumnName(columnDefinition), "PROGRESSID");

            if (RequestedLevel != ISHEventMonitorLevel.Progress)
            {
                var columnDefinition2 = ProjectConfiguration.Current.TableSetup.GetTableDefinition(ISHEventMonitorLevel.Detail)["DETAILID"];
                databaseQuery.Select.Append(", " + TableSelectorAssist.GetColumnName(columnDefinition2), "DETAILID");
            }
            return databaseQuery;
        }

        protected void AppendSelectClause(DatabaseQuery databaseQuery, TableFieldValues requestedValues)
        {
            _tableSelectorData.AppendSelectClause(databaseQuery, requestedValues);
        }

        protected void AppendWhereClause(DatabaseQuery databaseQuery, FilterTableFieldValues filterValues)
        {
            _tableSelectorData.AppendWhereClause(databaseQuery, filterValues);
        }
    }
}
