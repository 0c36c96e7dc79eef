/*
 * Wraps a filter field value that must use the 'like' operator. The constructor passes every
 * argument to the base class, IsEmpty decides whether the value filters anything, and the operator
 * check throws for any operator other than Like.
 */
using System.Globalization;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Interfaces;
using Dalvovia.Utilities.Common;
using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Core.FilterFieldValueObjects; 

/// <summary>
/// Filter field value that can only have 1 value and must be perform with operator 'like'
/// </summary>
public class CardLikeFilterFieldValue : FilterFieldValue {
    internal CardLikeFilterFieldValue(
        IFieldDefinition fieldDefinition, 
        ISHLevel ishLevel,
        FilterFieldValueOperator filterFieldValueOperator, 
        UniqueStringList filterValues, 
        IshValueType ishValueType
    ) : base(fieldDefinition, ishLevel, filterFieldValueOperator, filterValues, ishValueType) {
    }

    /// <summary>
    /// A list holding one empty string counts as empty, the same as a list with no values. For
    /// example, [""] gives true, while ["", "a"] gives false because its count is two.
    /// </summary>
    public override bool IsEmpty() {
        int filtervaluesCount = FilterValues.Count;
        if (filtervaluesCount <= 0) {
            return true;
        }
        else if (filtervaluesCount == 1 && FilterValues[0] == string.Empty) {
            return true;
        }
        return false;
    }

    protected override void ValidateFieldOperatorCombination() {
        if (IshOperator != FilterFieldValueOperator.Like) {
            // The operator name is lowercased with the invariant culture so the message reads the
            // same on every locale.
            throw new InvalidOperatorForFieldTypeException(IshOperator.ToString().ToLower(CultureInfo.InvariantCulture), FieldDefinition.Name, "", FieldDefinition.Id.ToString(CultureInfo.InvariantCulture), FieldDefinition.Element, FieldDefinition.Type.ToString());
        }
    }

}
