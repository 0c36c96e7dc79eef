using System.Collections.Concurrent;
using System.Collections.Generic;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Interfaces;
using Dalvovia.RalreRa.Core.FieldValueObjects.Base;
using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Core.FieldValueObjects
{
	/// <summary>
	/// Represents a cardtype based MultiCard field value.
	/// </summary>
	public class MultiCardFieldValue : MultiFieldValue
    {
		#region Constructors

		/// <summary>
        /// Create a new empty FieldValue based on the given fieldDefinition
        /// </summary>
        /// <param name="fieldDefinition"></param>
        public MultiCardFieldValue(IFieldDefinition fieldDefinition) : base(fieldDefinition, false)
        {
            // Value and OriginalValue are never null; the constructors substitute an empty
            // CardValues.
            Value = new CardValues(true);
            OriginalValue = new CardValues(true);
            InitializeStatus();
        }

        internal MultiCardFieldValue(IFieldDefinition fieldDefinition, CardValues value, bool isOriginalValue)
            : base(fieldDefinition, isOriginalValue)
        {
            if (value == null) value = new CardValues(true);
            Value = value;
            if (isOriginalValue)
            {
                // Value and OriginalValue share one CardValues instance when loaded as original.
                OriginalValue = value;
            }
            else
            {
                OriginalValue = new CardValues(true);
            }
            InitializeStatus();
        }

		#endregion

		#region Public Properties

		/// <summary>
		/// Value of the field
		/// </summary>
		public CardValues Value { get; private set; }

		/// <summary>
		/// Value of the field
		/// </summary>
		public CardValues OriginalValue { get; private set; }

		#endregion Public Properties

		#region Public Methods

		/// <summary>
		/// Returns whether the given card is contained in this FieldValue.
		/// </summary>
		/// <param name="cardValue">The card the check should be done for</param>
		/// <returns>True when the card is found.</returns>
		public bool Contains(CardValue cardValue) => Value.ContainsKey(cardValue.Id);

		/// <summary>
		/// Count of the CardFieldValue Field
		/// </summary>
		/// <returns long >System.Int64"/> value</returns>
		public override long Count() => Value.Count;

		/// <summary>
		/// Indicates whether the specified field is present/set
		/// </summary>
		/// <param name="original">when true only check if original is empty, otherwise only check value</param>
		/// <returns>boolean true when the field has no value</returns>
		public override bool IsEmpty(bool original = false)
		{
			var values = original ? OriginalValue : Value;
			int count = values.Count;
			if (count <= 0)
			{
				return true;
			}

			// A single null card entry also counts as empty.
			return count == 1 && values[0] == null;
		}

		/// <summary>
		/// Returns a textual representation of the object.
		/// </summary>
		/// <param name="ishValueType">How you would like the value to represent, see <see cref="IshValueType"/></param>
		/// <param name="removeDuplicates">If value should be removed when it is appearing multiple times.</param>
		/// <param name="original">The Original value or the LOVValue. If the Original value is requested but not set, the LOVValue is returned</param>
		/// <returns>A textual representation of the object.</returns>
		public override List<string> ToStringList(IshValueType ishValueType, bool removeDuplicates, bool original = false)
			=> (original ? OriginalValue : Value).ToStringList(ishValueType, removeDuplicates);

		/// <summary>
		/// Sets the field with the values of another
		/// </summary>
		/// <param name="fieldValue">The new field to get value from</param>
		/// <returns>The status of the set value</returns>
		protected override FieldValueStatus SetValue(FieldValue fieldValue)
		{
			var cardValue = (MultiCardFieldValue)fieldValue;
			// Takes over the other field's CardValues instance instead of copying it.
			if (!Value.Equals(cardValue.Value))
			{
				Value = cardValue.Value;
				SetStatus();
			}
			return Status;
		}

		/// <summary>
		/// Gets an enumerator to iterate through the collection.
		/// </summary>
		/// <returns>Collection Enumerator</returns>
		public IEnumerator<CardValue> GetEnumerator() => Value.GetEnumerator();

		/// <summary>
		/// Is the other object equal to the current object
		/// </summary>
		/// <param name="obj"> Object to compare </param>
		/// <returns> True when other is equal </returns>
		public override bool Equals(object obj)
        {
            if (obj == null || GetType() != obj.GetType()) { return false; }

            var otherValue = (MultiCardFieldValue)obj;
            return Value.Equals(otherValue.Value);
        }

        /// <summary>
        /// HashCode of the field
        /// </summary>
        /// <returns> Hashcode </returns>
        public override int GetHashCode()
        {
            return Value.GetHashCode();
        }

        #endregion Public Methods

        #region Protected Methods

        /// <summary>
        /// Gets the MultiValue value in the specified IshValueType.
        /// </summary>
        /// <param name="valueType">Value that should be returned</param>
        /// <param name="type">The type the value should be converted to</param>
        /// <returns>Requested value.</returns>
        public override object ToObject(IshValueType valueType, out System.Type type)
        {
            // Returns a List of object boxes; type reports List of long or List of string, which
            // describes the items rather than the returned object.
            var values = new List<object>();
            foreach (var cardValue in Value)
            {
                object item;
                switch (valueType)
                {
                    case IshValueType.id:
                        item = cardValue.Id;
                        break;
                    case IshValueType.element:
                        item = cardValue.Element;
                        break;
                    case IshValueType.value:
                        item = cardValue.Value;
                        break;
                    case IshValueType.label:
                        item = cardValue.Label;
                        break;
                    default:
                        // An unsupported value type throws on the first card, so an empty field
                        // reaches the second switch and gets a null type instead.
                        throw new InvalidValueTypeForFieldTypeException(valueType.ToString(), FieldDefinition.Name, $"IshValueType {valueType.ToString()} is invalid for {GetType()}", FieldDefinition.Id.ToString(), FieldDefinition.Element, FieldDefinition.Type.ToString());
                }
                values.Add(item);
            }
            switch (valueType)
            {
                case IshValueType.id:
                    type = typeof(List<long>);
                    break;
                case IshValueType.value:
                case IshValueType.label:
                case IshValueType.element:
                    type = typeof(List<string>);
                    break;
                default:
                    type = null;
                    break;
            }
            return values;
        }

		#endregion Protected Methods

		#region Private Methods

		/// <summary>
		/// Checks if the value is valid for a MultiCard FieldValue
		/// </summary>
		/// <returns>True when the MultiCardFieldValue is valid</returns>
		protected override bool IsValid()
        {
            var possibleMembers = FieldDefinition.PossibleMembers;
            foreach (var cardValue in Value)
            {
                // Every card must have a card type in the field's possible members; an empty field
                // is valid.
                if (!possibleMembers.List.Contains(cardValue.CardTypeId)) return false;
            }
            return true;
        }

        /// <summary>
        /// Returns true when state is not equal to New.
        /// </summary>
        /// <returns>If true then field is updated.</returns>
        public override bool IsUpdated()
        {
            return (!HasOriginalValue || !Value.Equals(OriginalValue));
        }

        /// <summary>
        /// Sets the OriginalValue property.
        /// </summary>
        protected override void SetOriginalValue()
        {
            // Shares the instance, so later in-place changes to Value also change OriginalValue.
            OriginalValue = Value;
        }

		#endregion Private Methods
    }
}
