/*
 * Field value for a number column, stored as a nullable long. IsNull, ToString and SetValue follow
 * the date version. It can also resolve the number to a CardValue or LOVValue when the column
 * definition names a card value type or a reference list, treating zero and negative numbers as no
 * reference. Each property access performs a new lookup through the management classes; nothing is
 * cached.
 */
using System;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Setup.Table;
using Dalvovia.RalreRa.Core.Management;
using Dalvovia.Utilities.Common;
using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Core.Table.FieldValues
{
    /// <summary>
    /// Derived class for Number Field Values
    /// </summary>
    public class NumberTableFieldValue : TableFieldValue
    {

        public long? Value { get; private set; }

        public CardValue CardValue
        {
            get
            {
                var cardValueType = this.ColumnDefinition.CardValueType;
                // Returns null without a lookup when the column has no card value type, the value
                // is null, or the value is 0 or below; for example, Value 42 with a type set looks
                // up card value 42 of that type.
                if (!cardValueType.HasValue || !this.Value.HasValue || this.Value.Value <= 0L)
                    return null;
                var cardValueId = this.Value.Value;
                CardValueType cardValueType1 = cardValueType.Value;
                return CardValueManagement.Create(false, cardValueType1).GetCardValue(cardValueId, false);
            }
        }

        public LOVValue LovValue
        {
            get
            {
                // Same rule as CardValue, with a null or empty ReferenceLovId meaning the column
                // refers to no list of values.
                if (string.IsNullOrEmpty(this.ColumnDefinition.ReferenceLovId) || !this.Value.HasValue ||
                    this.Value.Value <= 0L)
                    return null;
                var lovValueValueId = this.Value.Value;
                return new LOVValueManagement(null).GetLOVValue(this.ColumnDefinition.ReferenceLovId, lovValueValueId);
            }
        }

        public NumberTableFieldValue(ColumnDefinition columnDefinition, long? value) : base(columnDefinition) => this.Value = value;
        
        public NumberTableFieldValue(ColumnDefinition columnDefinition) : base(columnDefinition)
        {
        }

        public override bool IsNull() => !this.Value.HasValue;

        public override string ToString()
        {
            if (!this.Value.HasValue)
                return string.Empty;
            return IshConverter.ToString(this.Value.Value);
        }

        public override void SetValue(TableFieldValue value)
        {
            NumberTableFieldValue tableFieldValue;
            try
            {
                // A value of another field type fails this cast, and the error is rethrown as
                // InvalidParameterException.
                tableFieldValue = (NumberTableFieldValue)value;
            }
            catch (Exception ex)
            {
                throw new InvalidParameterException(ex, "value", value.ToString(), "Invalid number '" + value.ToString() + "'");
            }
            // Status becomes Updated only when the number differs; null against null counts as
            // equal.
            if (tableFieldValue.Value != this.Value)
            {
                var keyColumn = this.ColumnDefinition.KeyColumn;
                this.Status = TableFieldValueStatus.Updated;
                this.Value = tableFieldValue.Value;
            }
        }
    }
}
