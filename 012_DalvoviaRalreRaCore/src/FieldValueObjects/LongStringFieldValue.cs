using System.Collections;
using System.Collections.Generic;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Interfaces;
using Dalvovia.RalreRa.Core.FieldValueObjects.Base;
using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Core.FieldValueObjects
{
	/// <summary>
	/// Represents a LongString field.
	/// </summary>
	public class LongStringFieldValue : SingleFieldValue
    {
		#region Fields

		/// <summary>
		/// The text is stored as a list of segments; the full text is the segments joined with
		/// nothing between them.
		/// </summary>
		private List<string> _value;
		private List<string> _originalValue;

		#endregion

		#region Constructors

		/// <summary>
		/// Create a new empty FieldValue based on the given fieldDefinition
		/// </summary>
		/// <param name="fieldDefinition"></param>
		public LongStringFieldValue(IFieldDefinition fieldDefinition) : base(fieldDefinition, false)
		{
			_value = new List<string>();
			_originalValue = new List<string>();
			InitializeStatus();
		}

		internal LongStringFieldValue(IFieldDefinition fieldDefinition, List<string> value, bool isOriginalValue)
            : base(fieldDefinition, isOriginalValue)
        {
            _value = value;
            if (isOriginalValue)
            {
                // The same list instance backs both value and original, so changing it in place
                // changes both.
                _originalValue = value;
            }
            else
            {
                _originalValue = new List<string>();
            }
            InitializeStatus();
        }

        internal LongStringFieldValue(IFieldDefinition fieldDefinition, string value, bool isOriginalValue)
            : base(fieldDefinition, isOriginalValue)
        {
            _value = new List<string>();

            if (!string.IsNullOrEmpty(value))
            {
                int index = 0;
                // Splits into MaximumLongTextSegmentSize chunks; with size 4, "abcdefghij" becomes
                // "abcd", "efgh", "ij".
                int subLength = MaximumLongTextSegmentSize;

                // Strictly less than, so text of exactly one segment length yields one segment and
                // never an empty trailing one.
                while (index + subLength < value.Length)
                {
                    _value.Add(value.Substring(index, subLength));
                    index += subLength;
                }

                _value.Add(value.Substring(index));
            }

            if (isOriginalValue)
            {
                // Shares the segment list with _value, as in the list constructor.
                _originalValue = _value;
            }
            else
            {
                _originalValue = new List<string>();
            }
            InitializeStatus();
        }

        #endregion Constructors

        #region Public Properties

        /// <summary>
        /// Gets the value of the LongString.
        /// </summary>
        public List<string> Value => _value;

		/// <summary>
		/// Value of the field
		/// </summary>
		public List<string> OriginalValue => _originalValue;

		#endregion Public Properties

		#region Public Methods

		/// <summary>
		/// Returns a textual representation of the object.
		/// </summary>
		/// <param name="ishValueType">How you would like the value to represent, see <see cref="IshValueType"/></param>
		/// <param name="original">The Original value or the LOVValue. If the Original value is requested but not set, the LOVValue is returned</param>
		/// <returns>A textual representation of the object.</returns>
		public override string ToString(IshValueType ishValueType, bool original = false)
        {
            if (IsEmpty(original)) { return string.Empty; }
            var value = original ? _originalValue : _value;

            return string.Join(string.Empty, value);
        }

		/// <summary>
		/// Returns if a field is considered empty.
		/// </summary>
		/// <param name="original">Check if the given field is empty</param>
		/// <returns>true when not set</returns>
		public override bool IsEmpty(bool original = false)
        {
            var value = original ? _originalValue : _value;
            int count = value.Count;
            if (count <= 0)
            {
                return true;
            }

            // A single null or empty segment also counts as empty.
            return count == 1 && string.IsNullOrEmpty(value[0]);
        }

		/// <summary>
		/// Sets the field with the values of another
		/// </summary>
		/// <param name="fieldValue">The new field to get value from</param>
		/// <returns>The status of the set value</returns>
		protected override FieldValueStatus SetValue(FieldValue fieldValue)
		{
			var longString = (LongStringFieldValue)fieldValue;
			// Segments are compared one by one in order, so the same text split differently counts
			// as different.
			if (IsDifferent(_value, longString.Value))
			{
				// Takes over the other instance's list instead of copying it.
				_value = longString.Value;
				SetStatus();
			}
			return Status;
		}

		/// <summary>
		/// Gets an enumerator to iterate through the list.
		/// </summary>
		/// <returns>List Enumerator</returns>
		public IEnumerator<string> GetEnumerator()
        {
            return _value.GetEnumerator();
        }

        /// <summary>
        /// Is the other object equal to the current object
        /// </summary>
        /// <param name="obj"> Object to compare </param>
        /// <returns> True when other is equal </returns>
        public override bool Equals(object obj)
        {
            if (obj == null || GetType() != obj.GetType())
            {
                return false;
            }

            LongStringFieldValue lsValue = (LongStringFieldValue)obj;

            return !IsDifferent(_value, lsValue._value);
        }

        /// <summary>
        /// HashCode
        /// </summary>
        /// <returns> Hashcode </returns>
        public override int GetHashCode()
        {
            // Hashes the joined text while Equals compares segments; equal segment lists always
            // join to the same text, so the two stay consistent.
            return ToString().GetHashCode();
        }

        #endregion Public Methods

        #region Protected Methods

        /// <summary>
        /// Gets the DisplayText in the specified IshValueType.
        /// </summary>
        /// <param name="valueType">The value type for the LongString</param>
        /// <param name="type">The type the value should be converted to</param>
        /// <returns>Requested value.</returns>
        public override object ToObject(IshValueType valueType, out System.Type type)
        {
            switch (valueType)
            {
                case IshValueType.value:
                    type = typeof(System.String);
                    return ToString();
                default:
                    throw new InvalidValueTypeForFieldTypeException(valueType.ToString(), FieldDefinition.Name, $"IshValueType {valueType} is invalid for {GetType()}", FieldDefinition.Id.ToString(System.Globalization.CultureInfo.InvariantCulture), FieldDefinition.Element, FieldDefinition.Type.ToString());
            }
        }

		#endregion Protected Methods

		#region Private Methods

		/// <summary>
		/// Checks for field value validation.
		/// </summary>
		/// <returns>True when field is valid for post value.</returns>
		protected override bool IsValid()
        {
            // No Min/Max or Values.Count Constraints 
            return true;
        }

        /// <summary>
        /// Returns true when state is not equal to New.
        /// </summary>
        /// <returns>If true then field is updated.</returns>
        public override bool IsUpdated()
        {
            // A value without an original always counts as updated.
            return (!HasOriginalValue || (IsDifferent(_value, _originalValue)));
        }

        /// <summary>
        /// Sets the OriginalValue property.
        /// </summary>
        protected override void SetOriginalValue()
        {
            // Shares the list, so later changes to Value in place also change OriginalValue.
            _originalValue = _value;
        }

        /// <summary>
        /// Is the given list of strings different from the other given list of strings.
        /// </summary>
        /// <param name="values">List of strings to compare</param>
        /// <param name="newValues">New values to compare with</param>
        /// <returns> True when List is different </returns>
        private bool IsDifferent(List<string> values, List<string> newValues)
        {
            if (values.Count != newValues.Count)
            {
                return true;
            }

            for (int index = 0; index < values.Count; index++)
            {
                if (!string.Equals(values[index], newValues[index]))
                {
                    return true;
                }
            }

            return false;
        }

        #endregion Private Methods
    }
}
