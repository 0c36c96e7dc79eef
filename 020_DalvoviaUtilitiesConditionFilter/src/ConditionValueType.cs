using System;
using System.Xml.XPath;
using Dalvovia.Utilities.ConditionFilter.Resources;

namespace Dalvovia.Utilities.ConditionFilter {
    #region ConditionValueType
    /// <summary>
    /// Type of value used in a condition expression.
    /// </summary>
    enum ConditionValueType {
        /// <summary>
        /// Each scalar kind is followed by its list form, so reordering breaks that pairing along
        /// with the implicit numbering.
        /// </summary>
        SingleString,
        StringList,
        Number,
        NumberList,
        VersionNumber,
        VersionNumberList
    };
    #endregion
}
