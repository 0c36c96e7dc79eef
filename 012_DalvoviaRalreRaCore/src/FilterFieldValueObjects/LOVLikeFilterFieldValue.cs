using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Interfaces;
using Dalvovia.Utilities.Common;
using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Core.FilterFieldValueObjects {
    /// <summary>DTO class for filtering values of LOV fields on like operator</summary>
    public class LOVLikeFilterFieldValue : FilterFieldValue {
        /// <summary>Constructor with the full set of parameters.</summary>
        /// <param name="fieldDefinition">The fieldDefinition part of the id_field.id_field_id combination, i.e. MetadataViewbaleName</param>
        /// <param name="ishLevel">The level of the id_field_log table that holds the value. i.e. Logical, Lng, Version</param>
        /// <param name="filterFieldValueOperator">The operator to be used in SQL, i.e. equals not_equals like not_like, for the #=#</param>
        /// <param name="filterValues">The values to test against and combine using the operator, i.e. string of 1...n values</param>
        /// <param name="ishValueType">The ishValueType used to determine valueType and validate filter value format</param>
        public LOVLikeFilterFieldValue(IFieldDefinition fieldDefinition, ISHLevel ishLevel, FilterFieldValueOperator filterFieldValueOperator, UniqueStringList filterValues, IshValueType ishValueType)
            : base(fieldDefinition, ishLevel, filterFieldValueOperator, filterValues, ishValueType) {
        }

        /// <summary>
        /// Empty means no values at all, or a single value equal to string.Empty.
        /// </summary>
        public override bool IsEmpty() {
            int filterValuesCount = this.FilterValues.Count;
            if (filterValuesCount <= 0) {
                return true;
            }

            // A lone whitespace value, or a blank among several values, is not empty.
            return filterValuesCount == 1 && this.FilterValues[0] == string.Empty;
        }

        protected override void ValidateFieldOperatorCombination() {
            // Like is the only accepted operator here; any other, NotLike included, throws with
            // the field's name, id, element and type.
            if (this.IshOperator != FilterFieldValueOperator.Like) {
                // The operator name is lower-cased for the message, so NotLike is reported as
                // "notlike".
                throw new InvalidOperatorForFieldTypeException(this.IshOperator.ToString().ToLower(), this.FieldDefinition.Name, "", this.FieldDefinition.Id.ToString(), this.FieldDefinition.Element, this.FieldDefinition.Type.ToString());
            }
        }
    }
}
