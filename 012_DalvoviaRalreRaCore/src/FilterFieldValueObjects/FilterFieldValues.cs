/*
 * An ordered set of filter conditions keyed by a caller-chosen long, enumerated in ascending key
 * order whatever order they were added in.
 */
using System.Collections.Generic;

namespace Dalvovia.RalreRa.Core.FilterFieldValueObjects
{
    /// <summary>List of FilterFieldValues</summary>
    public class FilterFieldValues
    {
        private readonly SortedList<long, FilterFieldValue> _filterValueList;

        #region Construction

        public FilterFieldValues()
        {
            this._filterValueList = new SortedList<long, FilterFieldValue>();
        }
        #endregion
        #region Properties

        public int Count => this._filterValueList.Count;
        /// <summary>An IEnumerable interface over the list</summary>
        public IEnumerable<FilterFieldValue> List => this._filterValueList.Values;

        #endregion

        /// <summary>
        /// SortedList.Add throws ArgumentException if sortKey is already present.
        /// </summary>
        public void Add(long sortKey, FilterFieldValue filterFieldValue)
        {
            this._filterValueList.Add(sortKey, filterFieldValue);
        }

        /// <summary>
        /// Provides the pattern that lets foreach run over the conditions in key order.
        /// </summary>
        public IEnumerator<FilterFieldValue> GetEnumerator()
        {
            return this.List.GetEnumerator();
        }

    }
}
