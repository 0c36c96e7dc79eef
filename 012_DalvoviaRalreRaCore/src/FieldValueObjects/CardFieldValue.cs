/*
 * Holds one card-typed field value and the card it started with, so callers can tell whether the
 * field was changed. Both constructors set Value and OriginalValue before calling
 * InitializeStatus. SetValue swaps in a new card only when the current or new card is empty or the
 * card Ids differ, then refreshes the status. Equals and IsUpdated share IsDifferent, a null-safe
 * comparison that defers to CardValue.Equals. ToString and ToObject return one view of the card,
 * and an empty card gives an empty string or null.
 */
using System;

using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Interfaces;
using Dalvovia.RalreRa.Core.FieldValueObjects.Base;
using Dalvovia.Utilities.Common;
using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Core.FieldValueObjects
{
    public class CardFieldValue : SingleFieldValue
    {
        /// <summary>The value of the card itself</summary>
        public CardValue OriginalValue { get; private set; }
        public CardValue Value { get; private set; }

        /// <summary>
        /// When isOriginalValue is true, the same card is stored as OriginalValue, so the two start
        /// out equal. Otherwise OriginalValue stays null and the field counts as new.
        /// </summary>
        internal CardFieldValue(IFieldDefinition fieldDefinition, CardValue value, bool isOriginalValue)
            : base(fieldDefinition, isOriginalValue)
        {
            this.Value = value;
            if (isOriginalValue)
            {
                this.OriginalValue = value;
            }
            else
            {
                this.OriginalValue = null;
            }
            // Runs only after both Value and OriginalValue have been assigned.
            InitializeStatus();
        }

        /// <summary>
        /// Creates an empty field that has no original card, for a value that does not exist yet.
        /// </summary>
        public CardFieldValue(IFieldDefinition fieldDefinition)
            : base(fieldDefinition, false)
        {
            this.Value = null;
            this.OriginalValue = null;
            InitializeStatus();
        }

        #region Public methods - FieldValue implementation

        /// <summary>Determines any string representation</summary>
        public override string ToString(IshValueType ishValueType, bool original = false)
        {
            if (IsEmpty(original))
            {
                return string.Empty;
            }
            // The IsEmpty check above keeps ToString from being called on a null card.
            return ((original ? OriginalValue : Value).ToString(ishValueType));
        }

        /// <summary>Determines if a value is empty</summary>
        public override bool IsEmpty(bool original = false)
        {
            return (original ? OriginalValue : Value) == null;
        }

        /// <summary>
        /// The cast throws InvalidCastException if a different FieldValue subclass is passed. For
        /// example, if the current card has Id 5 and the new card has Id 7, Value is replaced and
        /// the status is recomputed. If both have Id 5, nothing changes, even when other card
        /// properties differ.
        /// </summary>
        protected override FieldValueStatus SetValue(FieldValue fieldValue)
        {
            CardFieldValue newValue = (CardFieldValue)fieldValue;
            if (this.Value == null)
            {
                this.Value = newValue.Value;
                SetStatus();
                return Status;
            }
            if (newValue.Value == null)
            {
                // New value is empty card
                this.Value = newValue.Value;
                SetStatus();
                return Status;
            }
            // Only Ids are compared here, so a card with the same Id is treated as no change.
            if (Value.Id != newValue.Value.Id)
            {
                this.Value = newValue.Value;
                SetStatus();
                return Status;
            }
            return Status;
        }

        /// <summary>
        /// Only Value takes part in equality, not OriginalValue. Two empty fields are equal because
        /// IsDifferent treats null against null as not different.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null || this.GetType() != obj.GetType())
            {
                return false;
            }

            var cardToCompare = (CardFieldValue)obj;
            return !IsDifferent(this.Value, cardToCompare.Value);
        }

        public override int GetHashCode()
        {
            // An empty field hashes to 0, which matches Equals treating all empty fields as equal.
            return Value == null ? 0 : Value.GetHashCode();
        }

        /// <summary>
        /// Maps a requested view to a CLR object and reports its type through the out parameter.
        /// </summary>
        public override object ToObject(IshValueType valueType, out Type type)
        {
            switch (valueType)
            {
                case IshValueType.element:
                    type = typeof(string);
                    // Each view of the value is null when empty, and id returns a boxed
                    // nullable long.
                    return (IsEmpty() ? null : Value.Element);
                case IshValueType.id:
                    type = typeof(long);
                    return (IsEmpty() ? null : new long?(Value.Id));
                case IshValueType.value:
                    type = typeof(string);
                    return (IsEmpty() ? null : Value.Value);
                case IshValueType.label:
                    type = typeof(string);
                    return (IsEmpty() ? null : Value.Label);
                case IshValueType.none:
                default:
                    // IshValueType.none and any unlisted value type are rejected for card fields.
                    throw new InvalidValueTypeForFieldTypeException(valueType.ToString(), FieldDefinition.Name, String.Format("IshValueType {0} is invalid for {1}", valueType, GetType()), IshConverter.ToString(this.FieldDefinition.Id), this.FieldDefinition.Element, this.FieldDefinition.Type.ToString());
            }
        }

        /// <summary>Validates the value based on the field defintiion</summary>
        protected override bool IsValid()
        {
            // An empty card is always valid. Otherwise the card's CardTypeId must be one of the
            // field definition's possible members.
            if (this.Value == null)
                return true;
            return (this.FieldDefinition.PossibleMembers.List.Contains(this.Value.CardTypeId));
        }

        /// <summary>Determines if a value is updated compared to its original value</summary>
        public override bool IsUpdated()
        {
            // A field without an original value always counts as updated.
            if (!HasOriginalValue)
                return true;
            if (IsDifferent(this.OriginalValue, this.Value))
                return true;
            return false;
        }

        /// <summary>
        /// null vs null gives false and null vs a card gives true. When the first argument is
        /// non-null, the result depends on CardValue.Equals, which then also receives a possibly
        /// null otherValue.
        /// </summary>
        private bool IsDifferent(CardValue value, CardValue otherValue)
        {
            if (value == null)
            {
                if (otherValue == null)
                    return false;
                else
                    return true;
            }
            else
                return !value.Equals(otherValue);
        }

        protected override void SetOriginalValue()
        {
            // Copies the current card reference, so the field reads as not updated until the next
            // change.
            OriginalValue = this.Value;
        }
        #endregion
    }
}
