/*
 * Filter condition for long text fields that accepts only Like and CiLike with exactly one value.
 * The base class appends "%" to that value unless it already contains one.
 */
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Interfaces;

namespace Dalvovia.RalreRa.Core.FilterFieldValueObjects
{
    /// <summary>Represents a LongStringFilterFieldValue class with a FilterFieldValue of the type LongString</summary>
    public class LongStringFilterFieldValue : FilterFieldValue
    {
        #region Internal Construction
        internal LongStringFilterFieldValue(IFieldDefinition fieldDefinition, ISHLevel ishLevel, FilterFieldValueOperator filterFieldValueOperator, Utilities.Common.UniqueStringList filterValues) : base(fieldDefinition, ishLevel, filterFieldValueOperator, filterValues, Configuration.IshValueType.value)
        {
        }

        #endregion

        /// <summary>
        /// Empty means no values or a single empty string. Because the base constructor turns ""
        /// into "%", a filter built from [""] is no longer empty.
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

        protected override void ValidateFieldOperatorCombination()
        {
            // Every operator other than Like and CiLike throws, and this happens before the value
            // count is checked.
            FilterFieldValueOperator filterFieldValueOperator = this.IshOperator;
            if (filterFieldValueOperator != FilterFieldValueOperator.Like &&
                    filterFieldValueOperator != FilterFieldValueOperator.CiLike)
            {
                throw new Utilities.Common.Exceptions.InvalidOperatorForFieldTypeException(this.IshOperator.ToString().ToLower(), FieldDefinition.Name, "", FieldDefinition.Id.ToString(), FieldDefinition.Element, FieldDefinition.Type.ToString());
            }
        }
    }
}
