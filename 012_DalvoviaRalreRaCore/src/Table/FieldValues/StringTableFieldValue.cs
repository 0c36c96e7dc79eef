/*
 * Field value for a string column. The one-argument constructor starts with an empty string, which
 * IsNull does not count as null; only an explicit null does. SetValue marks the value Updated only
 * when the text differs.
 */
using System;
using Dalvovia.RalreRa.Configuration.Setup.Table;

namespace Dalvovia.RalreRa.Core.Table.FieldValues
{
    /// <summary>
    /// Derived class for String Table Field Values
    /// </summary>
    public class StringTableFieldValue : TableFieldValue
    {
        public string Value { get; private set; }

        public StringTableFieldValue(ColumnDefinition columnDefinition,string value) : base(columnDefinition) => this.Value = value;

        public StringTableFieldValue(ColumnDefinition columnDefinition) : base(columnDefinition) => this.Value = string.Empty;

        public override bool IsNull() => this.Value == null;

        public override string ToString() => this.Value;

        public override void SetValue(TableFieldValue value)
        {
            // A value of another field type throws InvalidCastException from this cast.
            var stringTableFieldValue = (StringTableFieldValue) value;
            if (stringTableFieldValue.Value != this.Value)
            {
                this.Value = stringTableFieldValue.Value;
                this.Status = TableFieldValueStatus.Updated;
            }
        }
    }
}
