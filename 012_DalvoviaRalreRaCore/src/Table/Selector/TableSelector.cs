using Dalvovia.RalreRa.Configuration.Database;
using Dalvovia.RalreRa.Configuration.Setup.Table;
using Dalvovia.RalreRa.Core.Table.FieldValues;
using Dalvovia.RalreRa.Core.Table.FilterFieldValues;
using Dalvovia.Utilities.Logging;
using Dalvovia.Utilities.Logging.Tokens;

namespace Dalvovia.RalreRa.Core.Table.Selector
{
    /// <summary>
    /// TableSelector is used to get values out of the database.
    /// </summary>
    public class TableSelector
    {
        private static ILogService _logService = LogService.Create();

        private TableSelectorData _selectorData;

        /// <summary>
        /// Initialize the tabelselector with the selector data
        /// </summary>
        public TableSelector()
        {
            _selectorData = TableSelectorData.Create(new TableSelectorAssist());
        }

        /// <summary>
        /// Retrieve the requested fieldValues from the database with the conditions
        /// which are defined in the filterValues array.
        /// </summary>
        /// <param name="tableDefinition">The tabledefinition of the requested fieldvalues</param>
        /// <param name="filterValues">The filtervalues for the conditions</param>
        /// <param name="requestedValues">The requested fieldvalues</param>
        /// <returns>The result of the query</returns>
        public FilterResultSet Retrieve(TableDefinition tableDefinition, FilterTableFieldValues filterValues, TableFieldValues requestedValues)
        {
            // The timer is ended in the finally block on both success and failure; the record
            // count is logged only when the result set was built.
            TimerToken token = _logService.TimerBegin();
            FilterResultSet filterResultSet = null;

            try
            {
                // Create the query to retrieve values from the database
                DatabaseQuery databaseQuery = _selectorData.GenerateQuery(tableDefinition, filterValues, requestedValues);

                // Execute the query and return the result
                filterResultSet = new FilterResultSet(tableDefinition, _selectorData.Execute(databaseQuery));
                return filterResultSet;
            }
            finally
            {
                if (filterResultSet == null)
                {
                    _logService.TimerEnd(token);
                }
                else
                {
                    _logService.TimerEnd(token, "FilterResultSet contains " + filterResultSet.Count.ToString() + " records");
                }
            }
        }
    }
}
