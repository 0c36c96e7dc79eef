using System;
using System.Collections.Generic;
using System.Data;




namespace Dalvovia.RalreRa.Core.Baseline.Selector
{
    /// <summary>
    /// SQL query results postporcessing with easier field oriented way to get values
    /// </summary>
    public class BaselineResultSet : IEnumerator<BaselineResultSetEntry>
    {
        /// <summary>
        /// Stays null until the first DataSet that has a table is added; Count then reports 0.
        /// </summary>
        private DataSet _resultSet;
        private System.Collections.IEnumerator _dataRows;

        /// <summary>
        /// Number of retrieved results
        /// </summary>
        public int Count
        {
            get
            {
                if (_resultSet == null)
                    return 0;
                if (_resultSet.Tables.Count == 0)
                    return 0;
                return _resultSet.Tables[0].Rows.Count;
            }
        }
        /// <summary>
        /// Find a result by index
        /// </summary>
        /// <param name="index">The index of the result</param>
        /// <returns>The result at the given index</returns>
        public BaselineResultSetEntry this[int index]
        {
            get
            {
                // Builds a new entry on each access, so entries are not cached and changes to them
                // are not kept.
                return new BaselineResultSetEntry(_resultSet.Tables[0].Rows[index]);
            }
        }
        /// <summary>
        /// Constructor initializes empty
        /// </summary>
        internal BaselineResultSet()
        {
            _resultSet = null;
        }

        /// <summary>
        /// Add a DataSet to the BaselineResultSet
        /// </summary>
        /// <param name="resultSet">The DataSet to add</param>
        internal void Add(DataSet resultSet)
        {
            // A null DataSet, or one without tables, is ignored.
            if (resultSet != null && resultSet.Tables.Count > 0)
            {
                if (_resultSet == null)
                {
                    // The first DataSet is kept as given, even when it has no rows.
                    _resultSet = resultSet;
                }
                else
                {
                    // Later DataSets with no rows are skipped, so an empty table never goes
                    // through Merge.
                    if (resultSet.Tables[0].Rows.Count > 0)
                    {
                        _resultSet.Merge(resultSet);
                    }
                }
            }
        }

     
        #region IEnumerator Members

        /// <summary>
        /// C# foreach convenience
        /// </summary>
        /// <returns>This result set, reset to its first result</returns>
        public IEnumerator<BaselineResultSetEntry> GetEnumerator()
        {
            // The set is its own enumerator, so each foreach restarts the single shared position.
            // Two loops over one set at the same time interfere.
            Reset();
            return this;
        }

        /// <summary>
        /// C# foreach convenience
        /// </summary>
        object System.Collections.IEnumerator.Current
        {
            get { throw new Exception("The method or operation is not implemented."); }
        }

        /// <summary>
        /// C# foreach convenience
        /// </summary>
        public BaselineResultSetEntry Current
        {
            // Reads the shared row enumerator, so MoveNext must have returned true first.
            get { return new BaselineResultSetEntry((DataRow)_dataRows.Current); }
        }

        /// <summary>
        /// C# foreach convenience
        /// </summary>
        public void Dispose()
        {
        }

        /// <summary>
        /// C# foreach convenience
        /// </summary>
        public bool MoveNext()
        {
            return _dataRows.MoveNext();
        }

        /// <summary>
        /// C# foreach convenience
        /// </summary>
        public void Reset()
        {
            // Only the first table is enumerated; rows from later DataSets reach it through Merge.
            _dataRows = _resultSet == null ? new DataRow[0].GetEnumerator() : _resultSet.Tables[0].Rows.GetEnumerator();
            _dataRows.Reset();
        }
        #endregion
    }
}
