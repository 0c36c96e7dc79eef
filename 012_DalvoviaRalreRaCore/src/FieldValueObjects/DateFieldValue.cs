/*
 * Holds a nullable DateTime field value and its original value, and reports whether the value
 * changed. Empty means the nullable has no value. Text output uses the current user's display
 * format together with the DateTimeKind that FieldValueFactory derives from the field definition.
 * SetValue assigns and refreshes the status only when the date actually differs. ToObject supports
 * only the plain value view.
 */
using System;
using System.Globalization;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Interfaces;
using Dalvovia.RalreRa.Core.FieldValueObjects.Base;
using Dalvovia.RalreRa.Core.Factories;
using Dalvovia.RalreRa.Core.Identity;
using Dalvovia.Utilities.Common;
using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Core.FieldValueObjects
{
    public class DateFieldValue : SingleFieldValue
    {
        /// <summary>The original value of the property</summary>
        public DateTime? OriginalValue { get; private set; }

        /// <summary>The current value of the property</summary>
        public DateTime? Value { get; private set; }


        /// <summary>
        /// Creates an empty date field with no original value.
        /// </summary>
        public DateFieldValue(IFieldDefinition fieldDefinition)
            : base(fieldDefinition, false)
        {
            this.Value = null;
            this.OriginalValue = null;
            InitializeStatus();
        }

        /// <summary>
        /// When isOriginalValue is true, the date is also stored as OriginalValue. Otherwise
        /// OriginalValue stays null and the field reads as updated.
        /// </summary>
        internal DateFieldValue(IFieldDefinition fieldDefinition, DateTime? value, bool isOriginalValue)
            : base(fieldDefinition, isOriginalValue)
        {
            this.Value = value;
            if (!isOriginalValue)
            {
                this.OriginalValue = null;
            }
            else
            {
                this.OriginalValue = value;
            }
            InitializeStatus();
        }

        #region Public methods - FieldValue implementation

        /// <summary>Determines if a value is empty</summary>
        public override bool IsEmpty(bool original = false)
        {
            return !(original ? OriginalValue : Value).HasValue;
        }

        /// <summary>Determines any string representation</summary>
        public override string ToString(IshValueType ishValueType, bool original = false)
        {
            if (IsEmpty(original))
                return string.Empty;

            DateTime? dateTimeValue = (original ? OriginalValue : Value);
            // The kind comes from the field definition rather than from the stored DateTime, so
            // formatting follows how the field is configured.
            DateTimeKind dateTimeValueKind = FieldValueFactory.GetDateTimeKind(FieldDefinition);
            return IshConverter.ToString(dateTimeValue.Value, Authorization.Current.DisplayDateTimeFormat, dateTimeValueKind);
        }

        protected override FieldValueStatus SetValue(FieldValue fieldValue)
        {
            var newFieldValue = (DateFieldValue)fieldValue;

            // Nullable inequality treats null and null as equal, so setting an empty field to
            // empty leaves the status untouched. A change from null to a date, or from one date to
            // another, triggers SetStatus.
            if (Value != newFieldValue.Value)
            {
                Value = newFieldValue.Value;
                SetStatus();
            }

            return Status;
        }

        public override bool Equals(object obj)
        {
            if (obj == null || this.GetType() != obj.GetType())
            {
                return false;
            }

            var dateFieldvalue = (DateFieldValue)obj;
            // Nullable<DateTime>.Equals works even when Value is null, so two empty fields compare
            // equal.
            return Value.Equals(dateFieldvalue.Value);
        }

        public override int GetHashCode()
        {
            // An empty date hashes to 0 through Nullable.GetHashCode.
            return Value.GetHashCode();
        }

        public override object ToObject(IshValueType valueType, out Type type)
        {
            switch (valueType)
            {
                case IshValueType.value:
                    type = typeof(DateTime);
                    // May return null when the field is empty, even though the reported type is
                    // DateTime.
                    return Value;
                case IshValueType.element:
                case IshValueType.id:
                case IshValueType.label:
                case IshValueType.none:
                default:
                    throw new InvalidValueTypeForFieldTypeException(valueType.ToString(), this.FieldDefinition.Name, String.Format("IshValueType {0} is invalid for {1}", valueType, GetType()), this.FieldDefinition.Id.ToString(CultureInfo.InvariantCulture), this.FieldDefinition.Element, this.FieldDefinition.Type.ToString());
            }
        }

        /// <summary>Validates the value based on the field defintion</summary>
        protected override bool IsValid()
        {
            // Every date, including an empty one, is accepted.
            return true;
        }

        public override bool IsUpdated()
        {
            // Without an original value the field always counts as updated. With one, equal dates,
            // including both being null, mean it is not updated.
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
            // Snapshots the current date as the baseline for IsUpdated.
            OriginalValue = Value;
        }

        #endregion

    }
}
