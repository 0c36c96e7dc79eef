/*
 * Holds one optional decimal for a single-valued numeric field, with null meaning no value. The
 * current and original values are compared with lifted nullable operators, so null equals null and
 * null differs from any number. SetValue copies another instance's value and calls the base
 * SetStatus only on a change. SetOriginalValue makes the current value the original that IsUpdated
 * compares against. ToString formats through IshConverter, using the decimal separator from
 * Authorization.Current.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Interfaces;
using Dalvovia.RalreRa.Core.FieldValueObjects.Base;
using Dalvovia.RalreRa.Core.Identity;
using Dalvovia.Utilities.Common;
using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Core.FieldValueObjects
{
    /// <summary>
    /// FieldValueStatus "Status.Matches", "Status.Updated" and "Status.NewValue" are about changes, the actual value is provided in
    /// "Current" and "Original" which expose the actual values
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1001:TypesThatOwnDisposableFieldsShouldBeDisposable", Justification = "Base already implements IDisposable")]
    public class NumberFieldValue : SingleFieldValue
    {
        private decimal? _value;
        private decimal? _originalValue;

        public decimal? Value
        {
            get
            {
                return _value;
            }
        }

        public decimal? OriginalValue
        {
            get
            {
                return _originalValue;
            }
        }

        public NumberFieldValue(IFieldDefinition fieldDefinition)
            : base(fieldDefinition, false)
        {
            _value = null;
            _originalValue = null;
            InitializeStatus();
        }

        /// <summary>
        /// The original is set only when isOriginalValue is true; otherwise it stays null.
        /// InitializeStatus runs after both fields are assigned.
        /// </summary>
        internal NumberFieldValue(IFieldDefinition fieldDefinition, decimal? value, bool isOriginalValue)
            : base(fieldDefinition, isOriginalValue)
        {
            _value = value;
            if (isOriginalValue)
            {
                _originalValue = value;
            }
            else
            {
                _originalValue = null;
            }

            InitializeStatus();
        }

        public override bool IsEmpty(bool original = false)
        {
            return ((original ? _originalValue : _value) == null);
        }

        public override string ToString(IshValueType ishValueType, bool original = false)
        {
            // An empty value gives an empty string instead of a formatted number.
            if (IsEmpty(original))
            {
                return String.Empty;
            }
            return IshConverter.ToString((original ? _originalValue : _value).Value, Authorization.Current.NumberDecimalSeparator);
        }

        protected override FieldValueStatus SetValue(FieldValue fieldValue)
        {
            NumberFieldValue other = (NumberFieldValue)fieldValue;
            // This is a lifted comparison: null to 5, or 5 to null, counts as a change, while null
            // to null does not.
            if (_value != other.Value)
            {
                _value = other.Value;
                SetStatus();
            }

            return this.Status;
        }

        public override bool Equals(object obj)
        {
            if (obj == null || GetType() != obj.GetType())
            {
                return false;
            }
            NumberFieldValue other = (NumberFieldValue)obj;
            // Nullable Equals treats two nulls as equal and compares numbers by value.
            return _value.Equals(other._value);
        }

        public override int GetHashCode()
        {
            // An empty value hashes to 0.
            return _value.GetHashCode();
        }

        public override object ToObject(IshValueType valueType, out Type type)
        {
            if (valueType != IshValueType.value)
            {
                throw new InvalidValueTypeForFieldTypeException(valueType.ToString(), FieldDefinition.Name, string.Format("IshValueType {0} is invalid for {1}", valueType, this.GetType()), FieldDefinition.Id.ToString(System.Globalization.CultureInfo.InvariantCulture), FieldDefinition.Element, FieldDefinition.Type.ToString());
            }
            // type is decimal even when the returned value is null.
            type = typeof(decimal);
            if (this.Value == null) return null;
            return this.Value.Value;
        }

        protected override bool IsValid()
        {
            // The empty check comes first, so _value.Value is never read on null; a non-null
            // number must pass the base IsValidNumber.
            return IsEmpty(false) || IsValidNumber(_value.Value);
        }

        public override bool IsUpdated()
        {
            if (HasOriginalValue)
            {
                // Without an original value this always reports true; with one, only a different
                // number, or a null against a number, counts.
                if (_value == _originalValue)
                {
                    return false;
                }
            }
            return true;
        }

        protected override void SetOriginalValue()
        {
            _originalValue = _value;
        }
    }
}
