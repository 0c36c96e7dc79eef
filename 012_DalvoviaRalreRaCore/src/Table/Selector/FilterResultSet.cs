using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Setup.Table;
using Dalvovia.Utilities.Common.Exceptions;
using Dalvovia.Utilities.Logging;

namespace Dalvovia.RalreRa.Core.Table.Selector
{
    /// <summary>
    /// Result of one or more <see cref="FilterTableValues">filterqueries</see>
    /// </summary>
    /// <remarks>
    /// it's basically an IEnumerable wrapper for a dataset
    /// </remarks>
    public class FilterResultSet : IEnumerator<FilterResultSetEntry>, IEnumerable<FilterResultSetEntry>
    {
        private static ILogService _logService = LogService.Create();

        private DataSet _dataSet;

        private IEnumerator _dataRows;

        private FilterResultSetColumns _columns;

        /// <summary>
        /// Gets count of <see cref="FilterResultSetEntry"/> items
        /// </summary>
        public int Count
        {
            get
            {
                // A result set that was never filled, or has no tables, counts as zero rows.
                if (_dataSet == null) return 0;
                if (_dataSet.Tables.Count == 0) return 0;
                return _dataSet.Tables[0].Rows.Count;
            }
        }

        /// <summary>
        /// Gets the entry at the given index
        /// </summary>
        /// <param name="index">index</param>
        /// <returns>Returns an item of the result set</returns>
        public FilterResultSetEntry this[int index]
        {
            get
            {
                // The column descriptions are built once from the first table and reused for every
                // entry.
                InitializeFilterResultSetColumns();
                return new FilterResultSetEntry(_dataSet.Tables[0].Rows[index], _columns);
            }
        }

        /// <summary>
        /// Initialize the filterresult
        /// </summary>
        /// <param name="tableDefinition">The tabledefinition of the requested fieldvalues</param>
        /// <param name="resultSet">A dataset containing a single result set</param>
        public FilterResultSet(TableDefinition tableDefinition, DataSet resultSet)
        {
            // Exactly one table is required, and it is renamed to the table definition name
            // because FilterResultSetColumn looks up its table definition by the DataTable name.
            if (resultSet.Tables.Count != 1) throw new SystemFailureException("The DataSet should contain exactly one DataTable");
            if (resultSet.Tables[0].TableName != tableDefinition.Name) resultSet.Tables[0].TableName = tableDefinition.Name;
            // A newly constructed set always takes the branch that adopts the data set itself,
            // even when it has no rows.
            Add(resultSet);
        }

        /// <summary>
        /// Add a new result to me
        /// </summary>
        /// <param name="resultSet">The result to be added</param>
        internal void Add(DataSet resultSet)
        {
            // First check if there is something to add at all
            if ((resultSet != null) && (resultSet.Tables.Count > 0))
            {
                // Check if I am still empty
                if (this.Count == 0)
                {
                    // Initialize me with the result
                    _dataSet = resultSet;
                    return;
                }
                
                // Check if the resultset contains items
                if (resultSet.Tables[0].Rows.Count > 0)
                {
                    // Merge the resultset into the current dataset
                    _dataSet.Merge(resultSet);
                    return;
                }
            }
        }

        #region IEnumerable interface

        public System.Collections.Generic.IEnumerator<FilterResultSetEntry> GetEnumerator()
        {
            // The result set is its own enumerator, so every call to GetEnumerator rewinds the
            // shared position and two loops over the same set interfere.
            Reset();
            return this;
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public FilterResultSetEntry Current
        {
            get
            {
                return new FilterResultSetEntry((DataRow)_dataRows.Current, _columns);
            }
        }

        #endregion IEnumerable interface

        #region IEnumerator interface

        public void Dispose()
        {
        }

        object IEnumerator.Current
        {
            get
            {
                // Only the generic Current returns an entry; the non-generic one always throws.
                throw new Exception("The method or operation is not implemented.");
            }
        }

        public bool MoveNext()
        {
            // Reset or GetEnumerator must run first, because _dataRows stays null until then.
            return _dataRows.MoveNext();
        }

        public void Reset()
        {
            if (_dataSet == null) throw new ObjectNotInitializedException("", "FilterResultSet");
            InitializeFilterResultSetColumns();
            // A fresh row enumerator is taken on every reset, so rows merged after an earlier
            // reset are included.
            _dataRows = _dataSet.Tables[0].Rows.GetEnumerator();
            _dataRows.Reset();
        }

        private void InitializeFilterResultSetColumns()
        {
            if (_dataSet == null) throw new ObjectNotInitializedException("", "FilterResultSet");
            if (_columns == null) _columns = new FilterResultSetColumns(_dataSet);
        }

        #endregion IEnumerator interface
    }
}
