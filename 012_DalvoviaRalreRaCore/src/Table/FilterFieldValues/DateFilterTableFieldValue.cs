/*
 * Turns the string values of a date-column filter into DateTime values and limits which operators
 * a date filter accepts. The constructor hands the column, values and operator to the base class,
 * then parses each string with the current user's input date-time and short-date formats. It
 * converts a parsed value when its kind differs from the column's configured kind. DateTimeValues
 * keeps the order of FilterValues, so callers read the first entry for single-value operators and
 * the first two for Between.
 */
using System;
using System.Collections.Generic;
using Dalvovia.RalreRa.Configuration.Setup.Table;
using Dalvovia.Utilities.Common;
using Dalvovia.RalreRa.Core.Factories;
using Dalvovia.Utilities.Common.Exceptions;
using Dalvovia.RalreRa.Core.Identity;

namespace Dalvovia.RalreRa.Core.Table.FilterFieldValues
{
    public class DateFilterTableFieldValue : FilterTableFieldValue
    {
        private List<DateTime> _dateTimeValues;
        public List<DateTime> DateTimeValues
        {
            get { return _dateTimeValues; }
        }

        public DateFilterTableFieldValue(ColumnDefinition columnDefinition, UniqueStringList filterValues, FilterFieldValueOperator ishOperator)
            : base(columnDefinition, filterValues, ishOperator)
        {
            InitializeDateTimeValues();
        }


        protected override void ValidateOperatorCombination()
        {
            switch (IshOperator)
            {
                case FilterFieldValueOperator.Equal:
                case FilterFieldValueOperator.Between:
                case FilterFieldValueOperator.GreaterThan:
                case FilterFieldValueOperator.LessThan:
                case FilterFieldValueOperator.GreaterThanOrEqual:
                case FilterFieldValueOperator.LessThanOrEqual:
                    break;
                // Everything else, such as NotEqual, In, Like or Empty, is rejected, and the
                // operator name is passed lowercased, e.g. 'notequal'.
                default:
                    throw new InvalidOperatorForColumnTypeException(IshOperator.ToString().ToLower(), ColumnDefinition.Name, "", TableDefinition.Name, ColumnDefinition.Type.ToString());
            }
        }


        private void InitializeDateTimeValues()
        {
            _dateTimeValues = new List<DateTime>();

            foreach (string dateTimeValue in FilterValues)
            {
                DateTime localKindDateTime = IshConverter.ToDateTime(dateTimeValue, Authorization.Current.InputDateTimeFormat, Authorization.Current.InputShortDateFormat);
                DateTimeKind columnKind = TableFieldValueFactory.GetDateTimeKind(ColumnDefinition);
                // Converting only on a mismatch leaves a value untouched when parsing already
                // produced the column's kind.
                if (columnKind == localKindDateTime.Kind)
                {
                    _dateTimeValues.Add(localKindDateTime);
                }
                else
                {
                    _dateTimeValues.Add(IshConverter.ToDateTime(localKindDateTime, columnKind));
                }
            }
        }
    }
}
