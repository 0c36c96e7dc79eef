/*
 * Field value for a date column, stored as a nullable DateTime where null means no value. ToString
 * formats it with the current user's display format and the column's DateTimeKind. SetValue copies
 * another date value in and marks this one Updated only when the date actually differs.
 */
using System;
using Dalvovia.RalreRa.Configuration.Setup.Table;
using Dalvovia.RalreRa.Core.Factories;
using Dalvovia.RalreRa.Core.Identity;
using Dalvovia.Utilities.Common;
using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Core.Table.FieldValues
{
    /// <summary>
    /// Derived class for Date Table Field Values
    /// </summary>
    public class DateTableFieldValue : TableFieldValue
    {
        public DateTime? Value { get; private set; }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="columnDefinition">The column definition of the value</param>
        /// <param name="value">A DateTime value.</param>
        public DateTableFieldValue(ColumnDefinition columnDefinition, DateTime? value) : base(columnDefinition) => this.Value = value;

        /// <summary>
        /// Constructor without a value
        /// </summary>
        /// <param name="columnDefinition">The column definition of the value</param>
        public DateTableFieldValue(ColumnDefinition columnDefinition) : base(columnDefinition)
        {
        }

        /// <summary>
        /// The one-argument constructor leaves Value null, so a value created that way is null
        /// until SetValue gives it a date.
        /// </summary>
        public override bool IsNull() => !this.Value.HasValue;

        public override string ToString()
        {
            if (this.IsNull())
                return string.Empty;
            return IshConverter.ToString(this.Value.Value, Authorization.Current.DisplayDateTimeFormat, TableFieldValueFactory.GetDateTimeKind(this.ColumnDefinition));
        }
        
        public override void SetValue(TableFieldValue value)
        {
            DateTableFieldValue dateTableFieldValue;
            // A value of another field type fails the cast with InvalidCastException, which is
            // rethrown as InvalidParameterException carrying the value's text.
            try { dateTableFieldValue = (DateTableFieldValue)value; }
            catch (Exception ex) { throw new InvalidParameterException(ex, "value", value.ToString(), "Invalid DateTime '" + value.ToString() + "'"); }
            // Lifted nullable comparison: null against null counts as equal, so setting null on a
            // null value leaves Status unchanged, while null against a date counts as different.
            if ((dateTableFieldValue.Value != this.Value))
            {
                this.Value = dateTableFieldValue.Value;
                this.Status = TableFieldValueStatus.Updated;
            }
        }
    }
}
