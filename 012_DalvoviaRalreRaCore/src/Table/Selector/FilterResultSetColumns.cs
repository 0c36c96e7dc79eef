using System.Collections.Generic;
using System.Data;

namespace Dalvovia.RalreRa.Core.Table.Selector
{
    /// <summary>
    /// Contains a collection of <see cref="FilterResultSetColumn">FilterResultSetColumns</see>
    /// </summary>
    public class FilterResultSetColumns
    {
        private List<FilterResultSetColumn> _columns = new List<FilterResultSetColumn>();

        /// <summary>
        /// Creates an instance of FilterResultSetColumns
        /// </summary>
        public FilterResultSetColumns(DataSet dataSet)
        {
            Initialize(dataSet);
        }

        #region IEnumerator interface

        /// <summary>
        /// Gets enumerator for collection <see cref="FilterResultSetColumn"/>
        /// </summary>
        /// <returns>A new enumerator</returns>
        public IEnumerator<FilterResultSetColumn> GetEnumerator()
        {
            // The cast works because List<T>.Enumerator implements IEnumerator<T>; it boxes the
            // struct enumerator.
            return (IEnumerator<FilterResultSetColumn>)_columns.GetEnumerator();
        }

        #endregion IEnumerator interface

        private void Initialize(DataSet dataSet)
        {
            // Only the first table of the data set is described; columns keep the DataTable's
            // column order.
            foreach (DataColumn dataColumn in dataSet.Tables[0].Columns)
            {
                _columns.Add(new FilterResultSetColumn(dataSet.Tables[0], dataColumn));
            }
        }
    }
}
