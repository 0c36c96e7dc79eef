using System;
using System.Xml.XPath;
using Dalvovia.Utilities.ConditionFilter.Resources;

namespace Dalvovia.Utilities.ConditionFilter {
    #region ValueType
    /// <summary>
    /// Type of value used in a condition expression.
    /// </summary>
    enum ValueType {
        /// <summary>
        /// Kept distinct from ConditionValueType: this one separates whole and decimal numbers and
        /// has no list forms.
        /// </summary>
        StringValue,
        NumberValue,
        DecimalNumberValue,
        VersionNumberValue
    };
    #endregion
}
