/*
 * Runs event monitor queries for one level fixed at construction and returns the rows as an
 * EventMonitorFilterResultSet. Each public method asks the database-specific
 * EventMonitorSelectorData for a query built from the filter and requested values. Most methods
 * then restrict it to ids on a chosen column. Each adds the returned DataSet to a new result set
 * for the level and times the whole call. The finally blocks end the timer in every case, adding
 * the record count only when the result set was created.
 */
using System;
using System.Collections.Generic;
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
using Dalvovia.Utilities.Logging;
using Dalvovia.Utilities.Logging.Tokens;




namespace Dalvovia.RalreRa.Core.EventMonitor.Selector
{
    public class EventMonitorSelector
    {
        /// <summary>
        /// Shared by all selectors and used only for the per-call timing.
        /// </summary>
        private static ILogService _logService = LogService.Create();
        /// <summary>
        /// Created once per selector through EventMonitorSelectorData.Create, so the Oracle or SQL
        /// Server choice follows the project configuration current at construction time.
        /// </summary>
        private EventMonitorSelectorData _selectorData;
        private ISHEventMonitorLevel _requestedLevel;
        
        public EventMonitorSelector(ISHEventMonitorLevel requestedLevel)
        {
            _requestedLevel = requestedLevel;
            _selectorData = EventMonitorSelectorData.Create(requestedLevel);
        }

        /// <summary>
        /// Restricts the query to the given PROGRESSID values, taken from the progress table
        /// definition. It runs through Execute, which keeps querying while ids remain in its
        /// working list.
        /// </summary>
        public EventMonitorFilterResultSet RetrieveByProgressIds(UniqueLongList progressIds, FilterTableFieldValues filterValues, TableFieldValues requestedValues)
        {
            TimerToken timerToken = _logService.TimerBegin();
            EventMonitorFilterResultSet filterResultSet = null;
            try
            {
                DatabaseQuery databaseQuery = _selectorData.GenerateQuery(filterValues, requestedValues);
                ColumnDefinition columnDefinition = ProjectConfiguration.Current.TableSetup.GetTableDefinition(ISHEventMonitorLevel.Progress)["PROGRESSID"];
                // Created before Execute so that the rows from every pass land in one result set
                // for the requested level.
                filterResultSet = new EventMonitorFilterResultSet(_requestedLevel);                

                Execute(ref filterResultSet, progressIds, columnDefinition, databaseQuery);

                return filterResultSet;
            }
            finally
            {
                // filterResultSet is still null when query generation or the column lookup threw,
                // so no count is logged in that case.
                if (filterResultSet == null)
                {
                    _logService.TimerEnd(timerToken);
                }
                else
                {
                    _logService.TimerEnd(timerToken, $"FilterResultSet contains {filterResultSet.Count} records");
                }
            }
        }

        /// <summary>
        /// Same flow as RetrieveByProgressIds, but it matches the ids against PARENTPROGRESSID,
        /// returning rows whose PARENTPROGRESSID is one of the given ids.
        /// </summary>
        public EventMonitorFilterResultSet RetrieveByParentProgressIds(UniqueLongList parentProgressIds, FilterTableFieldValues filterValues, TableFieldValues requestedValues)
        {
            TimerToken timerToken = _logService.TimerBegin();
            EventMonitorFilterResultSet filterResultSet = null;
            try
            {
                DatabaseQuery databaseQuery = _selectorData.GenerateQuery(filterValues, requestedValues);
                ColumnDefinition columnDefinition = ProjectConfiguration.Current.TableSetup.GetTableDefinition(ISHEventMonitorLevel.Progress)["PARENTPROGRESSID"];
                filterResultSet = new EventMonitorFilterResultSet(_requestedLevel);

                Execute(ref filterResultSet, parentProgressIds, columnDefinition, databaseQuery);

                return filterResultSet;
            }
            finally
            {
                if (filterResultSet == null)
                {                   
                    _logService.TimerEnd(timerToken);
                }
                else
                {
                    _logService.TimerEnd(timerToken, $"FilterResultSet contains {filterResultSet.Count} records");
                }
            }
        }

        /// <summary>
        /// Applies only the filter values, with no id restriction. Execution goes through the
        /// shared table selector instead of the id-aware Execute overload.
        /// </summary>
        public EventMonitorFilterResultSet Retrieve(FilterTableFieldValues filterValues, TableFieldValues requestedValues)
        {
            TimerToken timerToken = _logService.TimerBegin();
            EventMonitorFilterResultSet filterResultSet = null;
            try
            {
                DatabaseQuery databaseQuery = _selectorData.GenerateQuery(filterValues, requestedValues);
                filterResultSet = new EventMonitorFilterResultSet(_requestedLevel);

                filterResultSet.Add(_selectorData.Execute(databaseQuery));

                return filterResultSet;
            }
            finally
            {
                if (filterResultSet == null)
                {
                    _logService.TimerEnd(timerToken);
                }
                else
                {
                    _logService.TimerEnd(timerToken, $"FilterResultSet contains {filterResultSet.Count} records");
                }
            }
        }

        public EventMonitorFilterResultSet Get(long detailId, FilterTableFieldValues filterValues, TableFieldValues requestedValues)
        {
            TimerToken timerToken = _logService.TimerBegin();
            EventMonitorFilterResultSet filterResultSet = null;
            try
            {
                DatabaseQuery databaseQuery = _selectorData.GenerateQuery(filterValues, requestedValues);
                ColumnDefinition columnDefinition = ProjectConfiguration.Current.TableSetup.GetTableDefinition(ISHEventMonitorLevel.Detail)["DETAILID"];
                filterResultSet = new EventMonitorFilterResultSet(_requestedLevel);

                filterResultSet.Add(_selectorData.Execute(databaseQuery, columnDefinition, new List<long>() { detailId }));

                return filterResultSet;
            }
            finally
            {
                if (filterResultSet == null)
                {
                    _logService.TimerEnd(timerToken);
                }
                else
                {
                    _logService.TimerEnd(timerToken, $"FilterResultSet contains {filterResultSet.Count} records");
                }
            }
        }


        /// <summary>
        /// Retrieve the entries whose parent is the given progress, without filter values
        /// </summary>
        /// <param name="parentProgressId">The progress id of the parent</param>
        /// <param name="requestedValues">The values to retrieve</param>
        /// <returns>The filter result set of the children</returns>
        public EventMonitorFilterResultSet RetrieveChildren(long parentProgressId, TableFieldValues requestedValues)
        {
            TimerToken timerToken = _logService.TimerBegin();
            EventMonitorFilterResultSet filterResultSet = null;
            try
            {
                // Null filter values are handed to GenerateQuery. The only restriction added here
                // is the one parent id.
                DatabaseQuery databaseQuery = _selectorData.GenerateQuery(null, requestedValues);
                List<long> ids = new List<long> { parentProgressId };
                ColumnDefinition columnDefinition = ProjectConfiguration.Current.TableSetup.GetTableDefinition(ISHEventMonitorLevel.Progress)["PARENTPROGRESSID"];
                filterResultSet = new EventMonitorFilterResultSet(_requestedLevel);

                filterResultSet.Add(_selectorData.Execute(databaseQuery, columnDefinition, ids));

                return filterResultSet;
            }
            finally
            {
                if (filterResultSet == null)
                {
                    _logService.TimerEnd(timerToken);
                }
                else
                {
                    _logService.TimerEnd(timerToken, $"FilterResultSet contains {filterResultSet.Count} records");
                }
            }
        }

        /// <summary>
        /// Works on a copy of ids, so the caller's UniqueLongList is not changed. The loop ends
        /// only when the data layer empties missingIds. Its single-id branch removes the id it
        /// queried, so one id takes one pass. Each pass adds its DataSet to the same result set.
        /// </summary>
        private void Execute(ref EventMonitorFilterResultSet filterResultSet, UniqueLongList ids, ColumnDefinition columnDefinition, DatabaseQuery databaseQuery)
        {
            var missingIds = new List<long>((IEnumerable<long>)ids);
            while (missingIds.Count > 0)
            {                
                filterResultSet.Add(_selectorData.Execute(databaseQuery, columnDefinition, missingIds));
            }
        }
    }
}
