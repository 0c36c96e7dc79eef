/*
 * Holds the local names matched against nodes of a condition expression in XML. The capitalised
 * names are And, Or, Not and SingleExpression, and the lowercase names cover condition name,
 * value, values, operator and value type.
 */
using System.Xml.XPath;
using Dalvovia.Utilities.ConditionFilter.Resources;

namespace Dalvovia.Utilities.ConditionFilter {
    #region XmlNames

    /// <summary>
    /// Constant XML names used in a condition expression.
    /// </summary>
    static class XmlNames {
        /// <summary>
        /// XML names are case-sensitive, so each spelling and its capitalisation must match the
        /// documents exactly.
        /// </summary>
        public const string AndLocalName = "And";
        public const string ConditionNameLocalName = "conditionname";
        public const string ConditionValueLocalName = "conditionvalue";
        public const string ConditionValuesLocalName = "conditionvalues";
        public const string NotLocalName = "Not";
        public const string OperatorLocalName = "operator";
        public const string OrLocalName = "Or";
        public const string SingleExpressionLocalName = "SingleExpression";
        public const string ValueTypeLocalName = "valuetype";
    }
    #endregion
}
