using System.Collections;
using System.Collections.Generic;
using Dalvovia.RalreRa.Core.FieldValueObjects.Base;

namespace Dalvovia.RalreRa.Core.Services.Depositor.Helpers.Base
{
    /// <summary>
    /// Update items of one value table; the container builds each item through <see cref="Create"/>.
    /// </summary>
    internal abstract class UpdateItems<T, TU> : IEnumerable<T> where T : UpdateItem<TU>
    {
        private readonly List<T> _items = new List<T>();

        /// <summary>
        /// The table the values of these items are stored in.
        /// </summary>
        public string ValueTable { get; }
        public int Count => _items.Count;

        protected UpdateItems(string valueTable)
        {
            ValueTable = valueTable;
        }

        protected abstract T Create(long cardId, FieldValue fieldValue, List<FieldValueRecord<TU>> values);

        public void Add(long cardId, FieldValue fieldValue, List<FieldValueRecord<TU>> values)
        {
            _items.Add(Create(cardId, fieldValue, values));
        }

        public IEnumerator<T> GetEnumerator()
        {
            return _items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
