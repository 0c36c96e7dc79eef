/*
 * Holds one untyped value for a field, with null as the only empty state, and tracks it against an
 * original value. The constructors take the value as a string but store it as object. SetValue
 * copies another instance's value and calls the base SetStatus, and SetOriginalValue makes the
 * current value the original that IsUpdated checks. Count, ToStringList and ToString all derive
 * from IsEmpty, so each treats an empty string as a present value.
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
    internal class ObjectFieldValue : FieldValue
    {
        public object Value { get; private set; }
        public object OriginalValue { get; private set; }

        public ObjectFieldValue(IFieldDefinition fieldDefinition)
            : base(fieldDefinition, false)
        {
            // A new instance starts with empty strings, not null, so IsEmpty is false and Count is
            // 1 until a null is set.
            Value = string.Empty;
            OriginalValue = string.Empty;
            InitializeStatus();
        }

        internal ObjectFieldValue(IFieldDefinition fieldDefinition, string value, bool isOriginalValue)
            : base(fieldDefinition, isOriginalValue)
        {
            Value = value;
            // Without isOriginalValue the original is an empty string, not null.
            OriginalValue = isOriginalValue ? value : string.Empty;
            InitializeStatus();
        }

        public override bool IsEmpty(bool original = false)
        {
            return ((original ? OriginalValue : Value) == null);
        }

        public override long Count()
        {
            // Gives 0 for null and 1 for anything else, including an empty string.
            return (IsEmpty(false) ? 0 : 1);
        }

        

        /// <summary>
        /// Holds at most one entry, so removeDuplicates has no effect.
        /// </summary>
        public override System.Collections.Generic.List<string> ToStringList(IshValueType ishValueType, bool removeDuplicates, bool original = false)
        {
            System.Collections.Generic.List<string> list = new System.Collections.Generic.List<string>();
            if (!this.IsEmpty(original))
            {
                list.Add(this.ToString(ishValueType, original));
            }
            return list;
        }

        public override string ToString(IshValueType ishValueType, bool original = false)
        {
            if (IsEmpty(original))
            {
                return string.Empty;
            }
            // ishValueType is not used; the stored object's own ToString gives the text.
            return (original ? OriginalValue : Value).ToString();
        }

        protected override FieldValueStatus SetValue(FieldValue fieldValue)
        {
            ObjectFieldValue other = (ObjectFieldValue)fieldValue;
            if (Value != other.Value)
            {
                this.Value = other.Value;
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
            var other = (ObjectFieldValue)obj;
            // A null Value is equal only to another null Value.
            return object.Equals(Value, other.Value);
        }

        public override int GetHashCode()
        {
            // Null hashes to 0; otherwise the stored object's own hash is used.
            return Value == null ? 0 : Value.GetHashCode();
        }

        public override object ToObject(IshValueType valueType, out Type type)
        {
            if (valueType != IshValueType.value)
            {
                throw new InvalidValueTypeForFieldTypeException(valueType.ToString(), FieldDefinition.Name, string.Format("IshValueType {0} is invalid for {1}", valueType, this.GetType()), FieldDefinition.Id.ToString(System.Globalization.CultureInfo.InvariantCulture), FieldDefinition.Element, FieldDefinition.Type.ToString());
            }
            // type is always object, whatever is stored.
            type = typeof(Object);
            return this.Value;
        }

        protected override bool IsValid()
        {
            // Every value is accepted, null included.
            return true;
        }

        public override bool IsUpdated()
        {
            if (HasOriginalValue)
            {
                if (this.Value == this.OriginalValue)
                {
                    return false;
                }
            }
            return true;
        }

        protected override void SetOriginalValue()
        {
            // The original now refers to the same object as the current value.
            OriginalValue = Value;
        }
    }
}
