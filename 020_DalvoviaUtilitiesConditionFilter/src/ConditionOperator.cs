using System;
using System.Xml.XPath;
using Dalvovia.Utilities.ConditionFilter.Resources;

namespace Dalvovia.Utilities.ConditionFilter {
    #region ConditionOperator

    /// <summary>
    /// Type operator used in a condition expression.
    /// </summary>
    enum ConditionOperator {
        /// <summary>
        /// Values are implicit and start at zero, so inserting or reordering members changes the
        /// numbers of the ones after it.
        /// </summary>
        Equal,
        NotEqual,
        Less,
        Greater,
        LessOrEqual,
        GreaterOrEqual,
        /// <summary>
        /// In takes a list of values rather than a single one.
        /// </summary>
        In
    };
    #endregion
}
