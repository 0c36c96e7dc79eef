/*
 * Filter condition for numeric fields that keeps the filter strings together with their decimal
 * values. The decimals are parsed once, after base validation, using the current user's decimal
 * and group separators. The copy constructor reuses the parsed list instead of parsing again.
 * Every operator except Empty and NotEmpty is accepted.
 */
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Interfaces;
using Dalvovia.RalreRa.Core.Identity;
using Dalvovia.Utilities.Common;

namespace Dalvovia.RalreRa.Core.FilterFieldValueObjects
{
    /// <summary>Represents a concrete NumberFilterFieldValue class with a FilterFieldValue of the type Number</summary>
    public class NumberFilterFieldValue : FilterFieldValue
    {
        #region Properties
        private UniqueList<decimal> _numericValues;

        /// <summary>The decimal values based on the filter value</summary>
        public UniqueList<decimal> NumericValues => this._numericValues;
        #endregion

        #region Internal Construction

        /// <summary>
        /// Parsing runs after the base constructor, so it sees the values as already normalized.
        /// </summary>
        internal NumberFilterFieldValue(IFieldDefinition fieldDefinition, ISHLevel ishLevel, FilterFieldValueOperator filterFieldValueOperator, UniqueStringList filterValues)
            : base(fieldDefinition, ishLevel, filterFieldValueOperator, filterValues, Configuration.IshValueType.value)
        {
            InitializeNumericValues();
        }

        /// <summary>
        /// Shares the source's decimal list rather than parsing the strings again.
        /// </summary>
        internal NumberFilterFieldValue(NumberFilterFieldValue filterFieldValue, FilterFieldValueOperator filterFieldValueOperator)
            : base(filterFieldValue, filterFieldValueOperator)
        {
            this._numericValues = filterFieldValue.NumericValues;
        }

        #endregion

        /// <summary>
        /// Empty means no values or a single empty string.
        /// </summary>
        public override bool IsEmpty()
        {
            int filterValuesCount = FilterValues.Count;
            if (filterValuesCount <= 0)
                return true;
            if (filterValuesCount == 1 && FilterValues[0] == string.Empty)
                return true;
            return false;
        }

        /// <summary>
        /// Empty and NotEmpty fall to the default branch and throw for number fields.
        /// </summary>
        protected override void ValidateFieldOperatorCombination()
        {
            switch (this.IshOperator)
            {
                case FilterFieldValueOperator.Equal:
                case FilterFieldValueOperator.NotEqual:
                case FilterFieldValueOperator.In:
                case FilterFieldValueOperator.NotIn:
                case FilterFieldValueOperator.Like:
                case FilterFieldValueOperator.CiLike:
                case FilterFieldValueOperator.GreaterThan:
                case FilterFieldValueOperator.GreaterThanOrEqual:
                case FilterFieldValueOperator.LessThan:
                case FilterFieldValueOperator.LessThanOrEqual:
                case FilterFieldValueOperator.Between:
                    break;
                default:
                    throw new Utilities.Common.Exceptions.InvalidOperatorForFieldTypeException(this.IshOperator.ToString().ToLower(), FieldDefinition.Name, "", FieldDefinition.Id.ToString(), FieldDefinition.Element, FieldDefinition.Type.ToString());
            }
        }

        private void InitializeNumericValues()
        {
            // Adds one conversion per filter string, in the order of FilterValues.
            this._numericValues = new UniqueList<decimal>();
            foreach (string filterValue in this.FilterValues)
            {
                this._numericValues.Add(IshConverter.ToDecimal(filterValue, Authorization.Current.NumberDecimalSeparator, Authorization.Current.NumberGroupSeparator));
            }
        }
    }
}
