/*
 * One field value row for the depositor: card id, field definition, value sequence and typed
 * value. Its get-only properties are set once and fill the CARD_ID, FIELD_ID, VALUE_SEQ and VALUE
 * columns.
 */
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Interfaces;

namespace Dalvovia.RalreRa.Core.Services.Depositor.Helpers
{
    internal class FieldValueRecord<T>
    {
        public long CardId { get; }
        public IFieldDefinition Field { get; }
        public T Value { get; }
        public long ValueSeq { get; }

        public FieldValueRecord(long cardId, IFieldDefinition fieldDefinition, long valueSeq, T value)
        {
            this.CardId = cardId;
            this.Field = fieldDefinition;
            this.ValueSeq = valueSeq;
            this.Value = value;
        }
    }
}
