using System.Collections.Generic;
using System.Data;
using Dalvovia.Utilities.Common;

namespace Dalvovia.RalreRa.Core.EventMonitor.Selector
{
    /// <summary>
    /// Cached DataColumns based on DataSet, meaning fast per-row IshEventMonitor enumeration by avoiding these DataColumn expensive calls
    /// </summary>
    public class EventMonitorFilterResultSetColumns
    {        
        private Dictionary<string, EventMonitorFilterResultSetColumn> _columns;

        public EventMonitorFilterResultSetColumns(DataSet dataSet)
        {
            Initialize(dataSet);
        }
        /// <summary>
        /// Returns an enumerator over the columns in this collection
        /// </summary>
        /// <returns>IEnumerator</returns>
        public IEnumerator<EventMonitorFilterResultSetColumn> GetEnumerator()
        {
            return new DictionaryEnumerator<string, EventMonitorFilterResultSetColumn>(_columns);
        }
        /// <summary>
        /// Ensures all columns can quickly be found without any per-row hit
        /// </summary>
        /// <param name="dataSet">DataSet whose first table holds the columns</param>
        private void Initialize(DataSet dataSet)
        {
            _columns = new Dictionary<string, EventMonitorFilterResultSetColumn>();
            foreach (DataColumn datacolumn in dataSet.Tables[0].Columns)
                _columns.Add(datacolumn.ColumnName, new EventMonitorFilterResultSetColumn(datacolumn));
        }
    }
}
