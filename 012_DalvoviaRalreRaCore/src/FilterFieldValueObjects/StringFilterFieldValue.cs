/*
 * Holds a filter condition on a plain string field. It passes the field definition, level,
 * operator and values to the FilterFieldValue base, with the value type fixed to
 * IshValueType.value. IsEmpty treats a filter with no values, or with only an empty string, as
 * empty. ValidateFieldOperatorCombination throws for any operator outside its listed set.
 */
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Interfaces;
using Dalvovia.Utilities.Common;
using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Core.FilterFieldValueObjects {
    /// <summary>DTO class for filtering values of string fields</summary>
    public class StringFilterFieldValue : FilterFieldValue {
        internal StringFilterFieldValue(IFieldDefinition fieldDefinition, ISHLevel ishLevel, FilterFieldValueOperator filterFieldValueOperator, UniqueStringList filterValues)
            : base(fieldDefinition, ishLevel, filterFieldValueOperator, filterValues, IshValueType.value) {
        }

        /// <summary>
        /// Builds a copy of an existing string filter with a different operator, through the base
        /// copy constructor.
        /// </summary>
        internal StringFilterFieldValue(StringFilterFieldValue filterFieldValue, FilterFieldValueOperator filterFieldValueOperator)
            : base(filterFieldValue, filterFieldValueOperator) {
        }

        public override bool IsEmpty() {
            int filterValuesCount = this.FilterValues.Count;
            if (filterValuesCount <= 0) {
                return true;
            }

            // A list holding only "" counts as empty, but {"", "a"} does not, because the count is
            // 2.
            return filterValuesCount == 1 && this.FilterValues[0] == string.Empty;
        }

        protected override void ValidateFieldOperatorCombination() {
            switch (this.IshOperator) {
                case FilterFieldValueOperator.Equal:
                case FilterFieldValueOperator.NotEqual:
                case FilterFieldValueOperator.LessThan:
                case FilterFieldValueOperator.LessThanOrEqual:
                case FilterFieldValueOperator.GreaterThanOrEqual:
                case FilterFieldValueOperator.GreaterThan:
                case FilterFieldValueOperator.Like:
                case FilterFieldValueOperator.CiLike:
                    break;
                // Any operator not in the cases above reports its lower-cased name together with
                // the field's name, id, element and type.
                default:
                    throw new InvalidOperatorForFieldTypeException(this.IshOperator.ToString().ToLower(), this.FieldDefinition.Name, "", this.FieldDefinition.Id.ToString(), this.FieldDefinition.Element, this.FieldDefinition.Type.ToString());
            }
        }
    }
}
