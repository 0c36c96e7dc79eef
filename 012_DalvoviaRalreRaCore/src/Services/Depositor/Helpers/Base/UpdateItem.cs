/*
 * Holds the card id, the field value and its records for one field update, and hands the records
 * out through both the generic and the non-generic enumerator.
 */
using System.Collections;
using System.Collections.Generic;
using Dalvovia.RalreRa.Configuration.Interfaces;
using Dalvovia.RalreRa.Core.FieldValueObjects.Base;

namespace Dalvovia.RalreRa.Core.Services.Depositor.Helpers.Base
{
    /// <summary>
    /// The values of one field of one card, as records to store; it enumerates its records.
    /// </summary>
    internal abstract class UpdateItem<T> : IEnumerable<FieldValueRecord<T>>
    {
        private readonly List<FieldValueRecord<T>> _values;

        public long CardId { get; }
        public FieldValue FieldValue { get; }
        /// <summary>
        /// Read through FieldValue on each access.
        /// </summary>
        public IFieldDefinition FieldDefinition => FieldValue.FieldDefinition;

        protected UpdateItem(long cardId, FieldValue fieldValue, List<FieldValueRecord<T>> values)
        {
            CardId = cardId;
            FieldValue = fieldValue;
            // A null list becomes an empty one, so enumerating yields no records instead of
            // failing.
            _values = values ?? new List<FieldValueRecord<T>>();
        }

        public IEnumerator<FieldValueRecord<T>> GetEnumerator()
        {
            return _values.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
