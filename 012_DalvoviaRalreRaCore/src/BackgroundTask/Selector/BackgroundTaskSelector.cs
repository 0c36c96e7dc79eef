using Dalvovia.RalreRa.Core.Table.FilterFieldValues;
using Dalvovia.RalreRa.Core.Table.FieldValues;
using Dalvovia.Utilities.Logging.Tokens;
using TimerToken = Dalvovia.Utilities.Logging.Tokens.TimerToken;
using Dalvovia.RalreRa.Configuration.Database;
using ILogService = Dalvovia.Utilities.Logging.ILogService;
using LogService = Dalvovia.Utilities.Logging.LogService;
using Dalvovia.RalreRa.Configuration;
namespace Dalvovia.RalreRa.Core.BackgroundTask.Selector
{
    /// <summary>
    /// Based on a filter query result against base table ISH_BACKGROUND_TASK or ISH_BACKGROUND_TASK_HISTORY.
    /// Parametrized with a filter query or 'FilterTableFieldValues'.
    /// Parametrized with a requested requested resultset or 'TableFieldValues'.
    /// </summary>
    public class BackgroundTaskSelector
    {
        #region Fields

        /// <summary>
        /// Picked for Oracle or SQL Server once, in the constructor, and reused for every Retrieve
        /// call.
        /// </summary>
        private BackgroundTaskSelectorData _selectorData;
        private ISHBackgroundTaskLevel _requestedLevel;
        //LOGGING
        private static ILogService _logService = LogService.Create(null);

        #endregion

        /// <summary>Constructor.</summary>
        public BackgroundTaskSelector(ISHBackgroundTaskLevel requestedLevel)
        {
            _requestedLevel = requestedLevel;
            this._selectorData = BackgroundTaskSelectorData.Create(requestedLevel);
        }

        #region Public Methods

        /// <summary>Executes the setup query.</summary>
        /// <param name="filterValues">Values that need to be filtered</param>
        /// <returns>BackgroundTaskFilterResultSet</returns>
        public BackgroundTaskFilterResultSet Retrieve(FilterTableFieldValues filterValues, TableFieldValues requestedValues)
        {
            // The timer is always ended in the finally block. The record count is logged only when
            // the result set was created.
            TimerToken tokenTotal = _logService.TimerBegin();
            BackgroundTaskFilterResultSet backgroundTaskFilterResultSet = null;
            try
            {
                // Setting up the query, if any goes wrong this will thrown the exception.
                DatabaseQuery query = this._selectorData.GenerateQuery(filterValues, requestedValues);

                // Start with the resultset 
                backgroundTaskFilterResultSet = new BackgroundTaskFilterResultSet(_requestedLevel);

                // Add data to resultset
                backgroundTaskFilterResultSet.Add(this._selectorData.Execute(query));

                return backgroundTaskFilterResultSet;
            }
            finally
            {
                if (backgroundTaskFilterResultSet == null)
                    _logService.TimerEnd(tokenTotal);
                else
                    _logService.TimerEnd(tokenTotal, "FilterResultSet contains " + backgroundTaskFilterResultSet.Count.ToString() + " records");
            }
        }

        #endregion
    }
}
