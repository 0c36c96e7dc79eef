using System.Collections;
using System.Collections.Generic;

namespace Dalvovia.RalreRa.BorderControl.Search
{
    /// <summary>   
    /// Class representing a search sort query for an equivalent XML fragment.
    /// </summary>
    public class IshSearchSort
    {
        /// <summary>
        /// Fields are kept in insertion order, which is the sort priority order.
        /// </summary>
        private List<IshSearchSortField> _fields;

        public IshSearchSort()
        {
            this._fields = new List<IshSearchSortField>();
        }

        public void Add(IshSearchSortField ishSearchSortField)
        {
            this._fields.Add(ishSearchSortField);
        }

        /// <summary>
        /// Together with GetEnumerator, this makes foreach possible without implementing
        /// IEnumerable.
        /// </summary>
        public IEnumerator<IshSearchSortField> GetEnumerator()
        {
            return this._fields.GetEnumerator();
        }
    }
}
