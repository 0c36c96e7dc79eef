/*
 * Filter condition for number columns: it accepts every operator except Like. After the base
 * constructor has checked and normalized the values, it converts each string value to a long in
 * NumericValues.
 */
using System;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Core.Identity;
using Dalvovia.Utilities.Common;
using Dalvovia.RalreRa.Configuration.Setup.Table;
using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Core.Table.FilterFieldValues
{
    /// <summary>
    /// Derived class for Number Filters for table querying.
    /// </summary>
    public class NumberFilterTableFieldValue : FilterTableFieldValue
    {
        private UniqueLongList _numericValues;

        public UniqueLongList NumericValues => this._numericValues;

        public NumberFilterTableFieldValue(ColumnDefinition columnDefinition, UniqueStringList filterValues, FilterFieldValueOperator ishOperator)
            : base(columnDefinition, filterValues, ishOperator)
        {
            this.InitializeNumericValues();
        }

        /// <summary>
        /// Like is not listed, so a Like filter on a number column throws
        /// InvalidOperatorForColumnTypeException before any value count check runs.
        /// </summary>
        protected override void ValidateOperatorCombination()
        {
            switch (this.IshOperator)
            {
                case FilterFieldValueOperator.Equal:
                case FilterFieldValueOperator.NotEqual:
                case FilterFieldValueOperator.GreaterThan:
                case FilterFieldValueOperator.GreaterThanOrEqual:
                case FilterFieldValueOperator.LessThan:
                case FilterFieldValueOperator.LessThanOrEqual:
                case FilterFieldValueOperator.In:
                case FilterFieldValueOperator.NotIn:
                case FilterFieldValueOperator.Between:
                case FilterFieldValueOperator.Empty:
                case FilterFieldValueOperator.NotEmpty:
                    break;
                default:
                    throw new InvalidOperatorForColumnTypeException(this.IshOperator.ToString().ToLower(), this.ColumnDefinition.Name, "", base.TableDefinition.Name, this.ColumnDefinition.Type.ToString());
            }
        }

        private void InitializeNumericValues()
        {
            this._numericValues = new UniqueLongList();
            // Runs after the base constructor, so it reads the final value list. Convert.ToInt64
            // throws FormatException for text such as "abc" and OverflowException for numbers
            // outside the long range, and Empty or NotEmpty filters have no values and give an
            // empty list.
            foreach (string filterValue in this.FilterValues)
                this._numericValues.Add(Convert.ToInt64(filterValue));
        }
    }
}
