using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Core.EventMonitor.Selector
{
    /// <summary>
    /// Resulting set of IshEventMonitorObjects without knowing the base entity.
    /// </summary>
    public class EventMonitorFilterResultSet : IEnumerator<EventMonitorFilterResultSetEntry>
    {
        //parameters
        private ISHEventMonitorLevel _requestedLevel;
        //members
        private DataSet _dataSet;
        private IEnumerator _dataRows;
        private EventMonitorFilterResultSetColumns _columns;
        /// <summary>
        /// Total number of Rows 
        /// </summary>
        public int Count { get { 
                // Both null checks are needed because Add stores a DataSet only when it has at
                // least one table.
                if (_dataSet == null) return 0; 
                if (_dataSet.Tables.Count == 0) return 0; 
                return _dataSet.Tables[0].Rows.Count; 
                }
        }
        /// <summary>
        /// Index fetch of a row outside of enumeration, a .NET capability.
        /// </summary>
        /// <param name="index">row index number</param>
        /// <returns>IshEventMonitorObject</returns>
        public EventMonitorFilterResultSetEntry this[int index] {
            get {
                // Indexed access also needs the column cache, so it is built here on first use.
                InitializeFilterResultSetColumns();
                return new EventMonitorFilterResultSetEntry(_dataSet.Tables[0].Rows[index], _columns, _requestedLevel);
            }
        }
        /// <summary>
        /// Constructor for this EventMonitor enumeration
        /// </summary>
        /// <param name="requestedLevel">allow us to continue reading columns on progress vs details</param>
        public EventMonitorFilterResultSet(ISHEventMonitorLevel requestedLevel)
        {
            _requestedLevel = requestedLevel;
        }
        /// <summary>
        /// Enables us to hide the underlying griddy details and enumeration
        /// </summary>
        /// <param name="resultSet">DataSet to add to the result set</param>
        internal void Add(DataSet resultSet)
        {
            if (resultSet != null && resultSet.Tables.Count > 0)
            {
                // The first set with rows is kept as it is; later sets are merged into it only
                // when they bring rows, so empty sets never replace data.
                if (Count == 0)
                    _dataSet = resultSet;
                else if (resultSet.Tables[0].Rows.Count > 0)
                    _dataSet.Merge(resultSet);
            }
        }
        /// <summary>
        /// Return an enumerator to walk the result set
        /// </summary>
        /// <returns>IEnumerator</returns>
        public IEnumerator<EventMonitorFilterResultSetEntry> GetEnumerator()
        {
            // Returns this same instance after a reset, so two enumerations at once share one
            // cursor.
            Reset();
            return this;
        }
        /// <summary>
        /// Fetch the current IshEventMonitorObject
        /// </summary>
        public EventMonitorFilterResultSetEntry Current
        {
            get
            {
                // Valid only after MoveNext has returned true; before that the underlying row
                // enumerator throws.
                return new EventMonitorFilterResultSetEntry((DataRow)_dataRows.Current, _columns, _requestedLevel);
            }
        }
        /// <summary>
        /// Explicit disposer pattern
        /// </summary>
        public void Dispose()
        {
            //no-op
        }
        /// <summary>
        /// Retrieve the next row in the underlying IEnumerator
        /// </summary>
        /// <returns>bool, true if enough iterations are available</returns>
        public bool MoveNext()
        {
            return _dataRows.MoveNext();
        }
        /// <summary>
        /// Resets the iterator with a fresh datarows instance
        /// </summary>
        public void Reset()
        {
            // Enumerating before any DataSet has been added throws instead of producing an empty
            // sequence.
            if (_dataSet == null) throw new ObjectNotInitializedException("", "FilterResultSet");
            InitializeFilterResultSetColumns();
            _dataRows = _dataSet.Tables[0].Rows.GetEnumerator();
            _dataRows.Reset();
        }
        /// <summary>
        /// Current instance
        /// </summary>
        object IEnumerator.Current
        {
            get { throw new Exception("The method or operation is not implemented."); }
        }

        /// <summary>
        /// performs a one-time initialization of the access to the data columns
        /// </summary>
        private void InitializeFilterResultSetColumns()
        {
            if (_dataSet == null) throw new ObjectNotInitializedException("", "FilterResultSet");
            // The columns are built once from the first DataSet; merged sets are assumed to have
            // the same columns.
            if (_columns == null) _columns = new EventMonitorFilterResultSetColumns(_dataSet);
        }
    }
}
