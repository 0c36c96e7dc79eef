using System;
using System.Collections.Generic;

using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Interfaces;
using Dalvovia.RalreRa.Core.Identity;
using Dalvovia.Utilities.Common;
using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Core.FilterFieldValueObjects
{
    /// <summary>
    /// FilterFieldValue with a DateTime value
    /// </summary>
    public class DateFilterFieldValue : FilterFieldValue
    {
        #region Private members
        /// <summary>
        /// One entry per filter value, in the same order, filled once at construction.
        /// </summary>
        private List<DateTime> _dateTimeValues;
        #endregion

        #region Public properties
        /// <summary>
        /// A list of DateTimeValues
        /// </summary>
        public List<DateTime> DateTimeValues
        {
            get
            {
                return _dateTimeValues;
            }
        }
        #endregion

        #region Constructors
        internal DateFilterFieldValue(IFieldDefinition fieldDefinition, ISHLevel ishLevel, FilterFieldValueOperator filterFieldValueOperator, UniqueStringList filterValues)
            : base(fieldDefinition, ishLevel, filterFieldValueOperator, filterValues, IshValueType.value)
        {
            InitializeDateTimeValues();
        }
        #endregion

        #region Public methods
        /// <summary>
        /// Indicates whether there is a value for the FilterFieldValue.
        /// There is none if the FilterValues.Count is 0 or if the number of filtervalues is 1 and the only value is an empty string.
        /// </summary>
        /// <returns>False if there is a value</returns>
        public override bool IsEmpty()
        {
            int count = FilterValues.Count;
            if (count <= 0)
            {
                return true;
            }

            // Only a single empty string counts as empty; ["", "x"] is not empty.
            return count == 1 && FilterValues[0] == string.Empty;
        }

        /// <summary>
        /// Validates if a combination of FilterFieldValueOperator and FieldType is valid
        /// </summary>
        protected override void ValidateFieldOperatorCombination()
        {
            // Unlike card fields, dates allow ordering comparisons and Between, but not NotEqual,
            // In or NotIn.
            switch (IshOperator)
            {
                case FilterFieldValueOperator.Equal:
                case FilterFieldValueOperator.GreaterThan:
                case FilterFieldValueOperator.LessThan:
                case FilterFieldValueOperator.GreaterThanOrEqual:
                case FilterFieldValueOperator.LessThanOrEqual:
                case FilterFieldValueOperator.Between:
                case FilterFieldValueOperator.Empty:
                case FilterFieldValueOperator.NotEmpty:
                    break;
                default:
                    throw new InvalidOperatorForFieldTypeException(IshOperator.ToString().ToLower(), FieldDefinition.Name, string.Empty, FieldDefinition.Id.ToString(), FieldDefinition.Element, FieldDefinition.Type.ToString());
            }
        }

        #endregion

        #region Initialization methods
        private void InitializeDateTimeValues()
        {
            _dateTimeValues = new List<DateTime>();
            foreach (string filterValue in FilterValues)
            {
                // Uses the input formats of Authorization.Current at construction time; a later
                // change of those formats does not re-parse these values.
                _dateTimeValues.Add(IshConverter.ToDateTime(filterValue, Authorization.Current.InputDateTimeFormat, Authorization.Current.InputShortDateFormat));
            }
        }
        #endregion
    }
}
