using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Dalvovia.Utilities.Common
{
    /// <summary>
    /// Ordered list that holds every value at most once. Adding a value that is already present
    /// is ignored, so the first occurrence keeps its position.
    /// </summary>
    public class UniqueList<T> : Collection<T>
    {
        private readonly HashSet<T> _items = new HashSet<T>();

        public UniqueList()
        { }

        public UniqueList(T item)
        {
            Add(item);
        }

        public UniqueList(IEnumerable<T> collection)
        {
            AddRange(collection);
        }

        /// <summary>
        /// Adds the values in their order, skipping the ones already present.
        /// </summary>
        public void AddRange(IEnumerable<T> collection)
        {
            foreach (T item in collection)
            {
                Add(item);
            }
        }

        /// <summary>
        /// Joins the string representation of the values with the given separator.
        /// </summary>
        public string ToString(string separator)
        {
            return string.Join(separator, this);
        }

        /// <summary>
        /// Returns the string representation of the values as a new list.
        /// </summary>
        public List<string> ToStringList()
        {
            List<string> stringList = new List<string>(Count);
            foreach (T item in this)
            {
                stringList.Add(item.ToString());
            }
            return stringList;
        }

        protected override void InsertItem(int index, T item)
        {
            if (_items.Add(item))
            {
                base.InsertItem(index, item);
            }
        }

        protected override void SetItem(int index, T item)
        {
            T oldItem = this[index];
            if (EqualityComparer<T>.Default.Equals(oldItem, item))
            {
                return;
            }
            if (_items.Add(item))
            {
                _items.Remove(oldItem);
                base.SetItem(index, item);
            }
        }

        protected override void RemoveItem(int index)
        {
            _items.Remove(this[index]);
            base.RemoveItem(index);
        }

        protected override void ClearItems()
        {
            _items.Clear();
            base.ClearItems();
        }
    }
}
