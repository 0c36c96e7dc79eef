using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Interfaces;
using Dalvovia.RalreRa.Core.FieldValueObjects.Base;
using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Core.FieldValueObjects
{
	/// <summary>
	/// Represents a LOVFieldValue, represents a values from List Of Values admin lists.
	/// </summary>
	public class LOVFieldValue : SingleFieldValue
    {
		#region Fields

		private LOVValue _value;
		private LOVValue _originalValue;

		#endregion

		#region Constructors

		internal LOVFieldValue(IFieldDefinition fieldDefinition, LOVValue value, bool isOriginalValue)
            : base(fieldDefinition, isOriginalValue)
        {
            _value = value;
            if (isOriginalValue)
            {
                _originalValue = value;
            }
            else
            {
                // Without an original, OriginalValue is null, which IsEmpty(true) treats as empty.
                _originalValue = null;
            }
            InitializeStatus();
        }

        /// <summary>
        /// Create a new empty FieldValue based on the given fieldDefinition
        /// </summary>
        /// <param name="fieldDefinition"></param>
        public LOVFieldValue(IFieldDefinition fieldDefinition)
            : base(fieldDefinition, false)
        {
            _originalValue = null;
            _value = null;
            InitializeStatus();
        }

        #endregion Constructors

        #region Public Properties

        /// <summary>
        /// Value of the field
        /// </summary>
        public LOVValue Value
        {
            get => _value;
	        // The setter writes _value directly and does not call SetStatus, unlike SetValue.
	        set => _value = value;
		}

        /// <summary>
        /// Original Value of the field
        /// </summary>
        public LOVValue OriginalValue => _originalValue;

        #endregion Public Properties

        #region Public Methods

        /// <summary>
        /// See <see cref="CompositeFieldValue.ToString()"/>.
        /// </summary>
        /// <param name="ishValueType">How you would like the value to represent, see <see cref="IshValueType"/></param>
        /// <param name="original">The Original value or the LOVValue. If the Original value is requested but not set, the LOVValue is returned</param>
        /// <returns>A textual representation of the object.</returns>
        public override string ToString(IshValueType ishValueType, bool original = false)
        {
            if (IsEmpty(original)) { return string.Empty; }
            var value = original ? _originalValue : _value;

            // Only reached when the chosen value is non-null, because IsEmpty checks the same
            // side.
            return value.ToString(ishValueType);
        }

        /// <summary>
        /// Returns true when the value is considered empty.
        /// </summary>
        /// <param name="original">Check if the given field is empty</param>
        /// <returns>true when field is not set</returns>
        public override bool IsEmpty(bool original = false)
        {
            if (original)
            {
                return _originalValue == null;
            }
            else
            {
                return _value == null;
            }
        }

		/// <summary>
		/// Sets the field with the values of another
		/// </summary>
		/// <param name="fieldValue">The new field to get value from</param>
		/// <returns>The status of the set value</returns>
		protected override FieldValueStatus SetValue(FieldValue fieldValue)
		{
			var lovFieldValue = (LOVFieldValue)fieldValue;
			// Assigns when either side is null or the ids differ; two values with the same Id are
			// treated as unchanged.
			if (_value == null)
			{
				_value = lovFieldValue.Value;
				SetStatus();
			}
			else if (lovFieldValue.Value == null)
			{
				_value = lovFieldValue.Value;
				SetStatus();
			}
			else if (_value.Id != lovFieldValue.Value.Id)
			{
				_value = lovFieldValue.Value;
				SetStatus();
			}
			return Status;
		}

		/// <summary>
		/// Is the other object equal to the current object
		/// </summary>
		/// <param name="obj"> Object to compare </param>
		/// <returns> True when other is equal </returns>
		public override bool Equals(object obj)
        {
            if (obj == null || GetType() != obj.GetType()) { return false; }
            LOVFieldValue otherValue = (LOVFieldValue)obj;
            return (!IsDifferent(_value, otherValue._value));
        }

        /// <summary>
        /// HashCode of the field
        /// </summary>
        /// <returns> Hashcode </returns>
        public override int GetHashCode()
        {
            return _value?.GetHashCode() ?? 0;
        }

        #endregion Public Methods

        #region Protected Methods

        /// <summary>
        /// Gets the DisplayText in the specified IshValueType.
        /// </summary>
        /// <param name="valueType">The prefered valuetype for the LOV</param>
        /// <param name="type">The type the value should be converted to</param>
        /// <returns>Requested value.</returns>
        public override object ToObject(IshValueType valueType, out System.Type type)
        {
            switch (valueType)
            {
                case IshValueType.id:
                    type = typeof(System.Int64);
                    // Label returns the same Value text as IshValueType.value.
                    return IsEmpty() ? null : Value.Id as object;
                case IshValueType.value:
                    type = typeof(System.String);
                    return IsEmpty() ? null : Value.Value as object;
                case IshValueType.label:
                    type = typeof(System.String);
                    return IsEmpty() ? null : Value.Value as object;
                case IshValueType.element:
                    type = typeof(System.String);
                    return IsEmpty() ? null : Value.Element as object;
                default:
                    throw new InvalidValueTypeForFieldTypeException(valueType.ToString(), FieldDefinition.Name, $"IshValueType {valueType.ToString()} is invalid for {GetType()}", FieldDefinition.Id.ToString(), FieldDefinition.Element, FieldDefinition.Type.ToString());
            }
        }

		#endregion Protected Methods

		#region Private Methods

		/// <summary>
		/// Checks if the value is valid for a LOV FieldValue
		/// </summary>
		/// <returns>True when the LOVFieldValue is valid</returns>
		protected override bool IsValid()
        {
            if (_value == null)
            {
                return true;
            }
            // A value from another list of values than the field definition's is invalid; null is
            // always valid.
            if (_value.LovId != FieldDefinition.LovId)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns true when state is not equal to New.
        /// </summary>
        /// <returns>If true then field is updated.</returns>
        public override bool IsUpdated()
        {
            // A value without an original always counts as updated.
            return (!HasOriginalValue || (IsDifferent(_originalValue, _value)));
        }

        private bool IsDifferent(LOVValue value, LOVValue otherValue)
        {
            if (value == null)
            {
                if (otherValue == null)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
            // Uses LOVValue.Equals, whereas SetValue compares only Id.
            return !value.Equals(otherValue);

        }

        /// <summary>
        /// Sets the OriginalValue property
        /// </summary>
        protected override void SetOriginalValue()
        {
            _originalValue = _value;
        }

        #endregion Private Methods
    }
}
