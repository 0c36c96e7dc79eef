using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Interfaces;
using Dalvovia.RalreRa.Core.Factories;
using Dalvovia.RalreRa.Core.FieldValueObjects.Base;
using Dalvovia.RalreRa.Core.Identity;
using Dalvovia.Utilities.Common;
using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Core.FieldValueObjects
{
	/// <summary>
	/// Represents a multivalue dateTime field
	/// </summary> 
	public class MultiDateFieldValue : MultiFieldValue
    {
		#region Fields

		private List<DateTime> _values;
        private List<DateTime> _originalValues;

		#endregion

		#region Constructors

		/// <summary>
        /// Create a new empty FieldValue based on the given fieldDefinition
        /// </summary>
        /// <param name="fieldDefinition"></param>
        public MultiDateFieldValue(IFieldDefinition fieldDefinition) : base(fieldDefinition, false)
        {
            _values = new List<DateTime>();
            _originalValues = new List<DateTime>();
            InitializeStatus();
        }

        internal MultiDateFieldValue(IFieldDefinition fieldDefinition, List<DateTime> value, bool isOriginalValue)
            : base(fieldDefinition, isOriginalValue)
        {
            // A null list is replaced by an empty one so Value is never null.
            if (value == null)
            {
                value = new List<DateTime>();
            }
            _values = value;
            if (isOriginalValue)
            {
                // Value and OriginalValue share one list when loaded as original.
                _originalValues = value;
            }
            else
            {
                _originalValues = new List<DateTime>();
            }
            InitializeStatus();
        }

        #endregion Constructors

        #region Public Properties

        /// <summary>
        /// Gets a multivalue list of DateTime..
        /// </summary>
        public List<DateTime> Value => _values;

		/// <summary>
		/// Gets the OriginalValue list of DateTime.
		/// </summary>
		public List<DateTime> OriginalValue => _originalValues;

		/// <summary>
		/// Getter for a DateTime at the specified index
		/// </summary>
		/// <param name="index">position of the DateTime to get </param>
		/// <returns>the DateTime at the requested position</returns>
		public DateTime this[int index] => _values[index];

		#endregion Public Properties

		#region Public Methods

		/// <summary>
		/// Count of the MultiDateFieldValue Field
		/// </summary>
		/// <returns value="ValuesCount">valuescount</returns>
		public override long Count() => _values.Count;

		/// <summary>
		/// Returns a textual representation of the object.
		/// </summary>
		/// <param name="ishValueType">How you would like the value to represent, see <see cref="IshValueType"/></param>
		/// <param name="removeDuplicates">If value should be removed when it is appearing multiple times.</param>
		/// <param name="original">The Original value or the LOVValue. If the Original value is requested but not set, the LOVValue is returned</param>
		/// <returns>A textual representation of the object.</returns>
		public override List<string> ToStringList(IshValueType ishValueType, bool removeDuplicates, bool original = false)
        {
            List<DateTime> values = original ? _originalValues : _values;
            List<string> retval = new List<string>();
            if (!IsEmpty(original))
            {
                // Each date is formatted with the user's display format and the field's
                // DateTimeKind, so duplicate removal compares formatted text and two dates showing
                // the same text are merged.
                DateTimeKind kind = FieldValueFactory.GetDateTimeKind(FieldDefinition);
                for (int index = 0; index < values.Count; index++)
                {
                    string value = IshConverter.ToString(values[index], Authorization.Current.DisplayDateTimeFormat, kind);
                    if (removeDuplicates)
                    {
                        if (!retval.Contains(value))
                        {
                            retval.Add(value);
                        }
                    }
                    else
                    {
                        retval.Add(value);
                    }
                }
            }
            return retval;
        }

		/// <summary>
		/// Indicates whether the specified field is present/set
		/// </summary>
		/// <param name="original">when true only check if original is empty, otherwise only check value</param>
		/// <returns>boolean true when the field has no value</returns>
		public override bool IsEmpty(bool original = false)
        {
            var values = original ? _originalValues : _values;
            int count = values.Count;
            if (count <= 0)
            {
                return true;
            }
            else if (count == 1)
            {
                // A single date always counts as set, even the empty-date value; only a count of 0
                // is empty.
                DateTime value = values[0];
                // FieldValueFactory.GetEmptyDateTimeValue() isn't checked. This will be handled as a valid value, since the user explicitly sets this value in a multivalue. When the multivalue is empty, the first check to see if the field is empty, checks for count == 0
                return false;
            }
            return false;
        }

		/// <summary>
		/// Sets the field with the values of another
		/// </summary>
		/// <param name="fieldValue">The field to set before</param>
		/// <returns>The status of the set value</returns>
		protected override FieldValueStatus SetValue(FieldValue fieldValue)
		{
			var multiDate = (MultiDateFieldValue)fieldValue;
			// Compares dates in order with ==, which ignores DateTimeKind.
			if (IsDifferent(_values, multiDate.Value))
			{
				_values = multiDate.Value;
				SetStatus();
			}
			return Status;
		}

		/// <summary>
		/// Gets an enumerator to iterate through the collection.
		/// </summary>
		/// <returns>Collection Enumerator</returns>
		public IEnumerator<DateTime> GetEnumerator() => _values.GetEnumerator();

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

            MultiDateFieldValue multiValue = (MultiDateFieldValue)obj;

            return !IsDifferent(_values, multiValue._values);
        }

        /// <summary>
        /// Gets the HashCode of the MultiDateTimeField
        /// </summary>
        /// <returns> Hashcode integer value</returns>
        public override int GetHashCode()
        {
            // Concatenates the ticks of each date without a separator and hashes the resulting
            // text; equal lists always give equal hashes.
            StringBuilder sb = new StringBuilder();
            for (int index = 0; index < _values.Count; index++)
            {
                sb.Append(_values[index].Ticks.ToString());
            }
            return sb.ToString().GetHashCode();
        }

		/// <summary>
		/// Returns whether the given value is contained in this FieldValue.
		/// </summary>
		/// <param name="value">The dateTime to find in the <see cref="MultiDateFieldValue"/></param>
		/// <returns> True when contains else false.</returns>
		public bool Contains(DateTime value) => _values.Contains(value);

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
            switch (valueType)
            {
                case IshValueType.value:
                    type = typeof(List<DateTime>);
                    return Value;
                default:
                    throw new InvalidValueTypeForFieldTypeException(valueType.ToString(), FieldDefinition.Name, $"IshValueType {valueType} is invalid for {GetType()}", FieldDefinition.Id.ToString(CultureInfo.InvariantCulture), FieldDefinition.Element, FieldDefinition.Type.ToString());
            }
        }

		#endregion Protected Methods

		#region Private Methods

		/// <summary>
		/// Checks if the value is valid for a MultiDateTimeField FieldValue
		/// </summary>
		/// <returns>True when the MultiDateTimeField is valid</returns>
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
            return (!HasOriginalValue || (IsDifferent(_values, _originalValues)));
        }

        /// <summary>
        /// Check if the multidatetimefield is different from an other set of multidatetimefield values
        /// </summary>
        /// <param name="values"> List of multidatetimefield </param>
        /// <param name="newValues"> Other list of multidatetimefield </param>
        /// <returns> True when the lists are different else false </returns>
        private bool IsDifferent(List<DateTime> values, List<DateTime> newValues)
        {
            if (values.Count != newValues.Count)
            {
                return true;
            }

            for (int index = 0; index < values.Count; index++)
            {
                if (values[index] != newValues[index])
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Sets the OriginalValue property.
        /// </summary>
        protected override void SetOriginalValue()
        {
            // Shares the list, so later in-place changes to Value also change OriginalValue.
            _originalValues = _values;
        }

        #endregion Private Methods
    }
}
