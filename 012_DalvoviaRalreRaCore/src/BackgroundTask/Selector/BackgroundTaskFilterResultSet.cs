/*
 * Collects the DataSet returned by a background-task filter query and exposes the rows of its
 * first table as BackgroundTaskFilterResultSetEntry objects, either by index or by enumeration.
 * Add stores the first DataSet that has rows and merges later DataSets that also have rows; Count
 * reads the first table. Column metadata is built once, on first use, from whichever DataSet is
 * held at that moment. Each entry is rebuilt from its DataRow every time it is read. The object is
 * its own enumerator, so GetEnumerator resets and hands out one shared cursor, and Reset or
 * GetEnumerator must run before MoveNext.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using ProjectConfiguration = Dalvovia.RalreRa.Configuration.ProjectConfiguration;
using Dalvovia.RalreRa.Core.Table;
using Dalvovia.RalreRa.Core.Factories;
using Dalvovia.RalreRa.Core.Table.FieldValues;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Setup.Table;
using Dalvovia.Utilities;
using Dalvovia.Utilities.Common;
using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Core.BackgroundTask.Selector
{
    /// <summary>Encapsulates the resulting dataset of FilterResultSet.</summary>
    public class BackgroundTaskFilterResultSet : IEnumerator<BackgroundTaskFilterResultSetEntry>
    {
        /// <summary>
        /// Stays null until Add receives a DataSet with at least one table. While it is null, Reset
        /// and the indexer throw ObjectNotInitializedException and Count returns 0.
        /// </summary>
        private DataSet _dataSet = null;
        /// <summary>
        /// Row cursor over the first table. Reset creates it, so it is null before the first Reset
        /// and MoveNext cannot be called earlier.
        /// </summary>
        private IEnumerator _dataRows;
        /// <summary>
        /// Built on first use and then reused by every entry, so columns stay as they were read
        /// from the DataSet held at that time.
        /// </summary>
        private BackgroundTaskFilterResultSetColumns _columns;

        /// <summary>
        /// Specifies which resultset fields are being requested at level.
        /// </summary>
        public ISHBackgroundTaskLevel RequestedLevel { get; }

        /// <summary>Count of resultset rows.</summary>
        public Int32 Count
        {
            get
            {
                if (_dataSet == null)
                    return 0;
                else if (_dataSet.Tables.Count == 0)
                    return 0;
                else
                    return _dataSet.Tables[0].Rows.Count;
            }
        }
        /// <summary>Get resultset enrty.</summary>
        public BackgroundTaskFilterResultSetEntry this[int index]
        {
            get
            {
                InitializeFilterResultSetColumns();
                // Rows come only from the first table. An index outside 0 to Count-1 is left for
                // DataRowCollection to reject.
                return new BackgroundTaskFilterResultSetEntry(_dataSet.Tables[0].Rows[index], _columns, RequestedLevel);
            }
        }

        /// <summary>
        /// Instantiates a new BackgroundTaskFilterResultSet.
        /// </summary>
        /// <param name="requestedLevel"></param>
        public BackgroundTaskFilterResultSet(ISHBackgroundTaskLevel requestedLevel)
        {
            this.RequestedLevel = requestedLevel;
        }
        public void Add(DataSet resultSet)
        {
            if (resultSet == null)
                return;
            if (resultSet.Tables.Count <= 0)
                return;

            // Count is 0 both when no DataSet is held and when the held first table is empty, so
            // in either case the new DataSet replaces it instead of being merged.
            if (Count == 0)
            {
                _dataSet = resultSet;
            }
            else
            {
                // A later DataSet whose first table has no rows is dropped without merging.
                if (resultSet.Tables[0].Rows.Count > 0)
                {
                    _dataSet.Merge(resultSet);
                }
            }
        }

        #region IEnumerator<BackgroundTaskFilterResultSetEntry> Members
        public IEnumerator<BackgroundTaskFilterResultSetEntry> GetEnumerator()
        {
            this.Reset();
            return this;
        }

        public BackgroundTaskFilterResultSetEntry Current
        {
            // Uses _columns as Reset left it, so an entry can only be built after Reset has run.
            get { return new BackgroundTaskFilterResultSetEntry((DataRow)this._dataRows.Current, this._columns, RequestedLevel); }
        }

        public void Dispose() { }

        public bool MoveNext()
        {
            return this._dataRows.MoveNext();
        }

        public void Reset()
        {
            if (_dataSet == null)
                throw new ObjectNotInitializedException("", "FilterResultSet");
            InitializeFilterResultSetColumns();
            _dataRows = _dataSet.Tables[0].Rows.GetEnumerator();
            _dataRows.Reset();
        }
        object IEnumerator.Current { get { throw new Exception("The method or operation is not implemented."); } }

        #endregion

        private void InitializeFilterResultSetColumns()
        {
            if (_dataSet == null)
                throw new ObjectNotInitializedException("", "FilterResultSet");

            if (_columns == null)
            {
                _columns = new BackgroundTaskFilterResultSetColumns(_dataSet);
            }
        }
    }
}
