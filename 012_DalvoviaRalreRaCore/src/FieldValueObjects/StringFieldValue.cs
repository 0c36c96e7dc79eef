/*
 * Holds one string for a single-valued text field, treating null and the empty string alike as
 * empty. SetValue copies another instance's value and calls the base SetStatus when the strings
 * differ. SetOriginalValue makes the current value the original that IsUpdated compares against.
 * Equals and IsUpdated both count two empty values as matching, so a null and an empty string are
 * neither unequal nor an update.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Interfaces;
using Dalvovia.RalreRa.Core.FieldValueObjects.Base;
using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Core.FieldValueObjects
{
    /// <summary>
    /// FieldValueStatus "Status.Matches", "Status.Updated" and "Status.NewValue" are about changes, the actual value is provided in
    /// "Current" and "Original" which expose the actual values
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1001:TypesThatOwnDisposableFieldsShouldBeDisposable", Justification = "Base already implements IDisposable")]
    public class StringFieldValue : SingleFieldValue
    {
        public string Value { get; private set; }
        public string OriginalValue { get; private set; }

        public StringFieldValue(IFieldDefinition fieldDefinition)
            : base(fieldDefinition, false)
        {
            // A new instance starts empty, with null in both properties.
            Value = null;
            OriginalValue = null;
            InitializeStatus();
        }

        internal StringFieldValue(IFieldDefinition fieldDefinition, string value, bool isOriginalValue)
            : base(fieldDefinition, isOriginalValue)
        {
            Value = value;
            // Without isOriginalValue the original is null, which counts as empty.
            OriginalValue = isOriginalValue ? value : null;
            InitializeStatus();
        }

        public override bool IsEmpty(bool original = false)
        {
            string result = original ? OriginalValue : Value;
            return (result == null || result.Length == 0);
        }

        public override string ToString(IshValueType ishValueType, bool original = false)
        {
            if (IsEmpty(original))
            {
                return string.Empty;
            }
            // Returns the stored string itself; ishValueType is not used.
            return original ? OriginalValue : Value;
        }


        protected override FieldValueStatus SetValue(FieldValue fieldValue)
        {
            StringFieldValue other = (StringFieldValue)fieldValue;
            // This is an ordinal, case-sensitive comparison, so "a" to "A" is a change.
            if (this.Value != other.Value)
            {
                this.Value = other.Value;
                SetStatus();
            }
            return Status;
        }

        public override bool Equals(object obj)
        {
            if (obj == null || GetType() != obj.GetType())
            {
                return false;
            }
            StringFieldValue other = (StringFieldValue)obj;
            // Two empty values count as equal before the ordinal comparison; for example, null
            // against an empty string gives true.
            if (IsEmpty() && other.IsEmpty())
            {
                return true;
            }
            return this.Value == other.Value;
        }

        public override int GetHashCode()
        {
            return Value != null ? Value.GetHashCode() : 0;
        }

        public override object ToObject(IshValueType valueType, out Type type)
        {
            if (valueType != IshValueType.value)
            {
                throw new InvalidValueTypeForFieldTypeException(valueType.ToString(), FieldDefinition.Name, string.Format("IshValueType {0} is invalid for {1}", valueType, this.GetType()), FieldDefinition.Id.ToString(System.Globalization.CultureInfo.InvariantCulture), FieldDefinition.Element, FieldDefinition.Type.ToString());
            }
            // type is string even when the returned value is null.
            type = typeof(String);
            return this.Value;
        }

        protected override bool IsValid()
        {
            // The empty check guards Value.Length against null; otherwise the length must not
            // exceed the base MaximumInStringValue.
            return IsEmpty() || Value.Length <= MaximumInStringValue;
        }

        public override bool IsUpdated()
        {
            // Without an original value this always reports true.
            if (HasOriginalValue)
            {
                if (IsEmpty(true) && IsEmpty()) //both empty
                {
                    return false;
                }
                if (Value == OriginalValue) //or both have values but they are equal
                {
                    return false;
                }
            }
            return true;
        }

        protected override void SetOriginalValue()
        {
            // Strings are immutable, so sharing the reference keeps the original fixed until the
            // next call.
            OriginalValue = Value;
        }
    }
}
