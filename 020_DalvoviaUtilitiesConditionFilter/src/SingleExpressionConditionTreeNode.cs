/*
 * Holds one comparison and carries it through evaluation, XML and feature reporting. Evaluate asks
 * ProductDefinition.GetConditionValues for the product's values under the name and compares each
 * with the node's value using ConditionValue's operators. The operator decides which field is in
 * play: the six comparison operators use the single value, while "in" and any other operator use
 * the list. WriteXml and ReadXml share one element layout, and the operator must be read before
 * the value because it decides what follows. A node made with the parameterless constructor has no
 * state until ReadXml fills it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;

using Dalvovia.Utilities.ConditionFilter.Resources;

namespace Dalvovia.Utilities.ConditionFilter
{
    /// <summary>
    /// Leaf node holding one comparison: a condition name, an operator and either one value or,
    /// for the "in" operator, a list of values.
    /// </summary>
    internal class SingleExpressionConditionTreeNode : ConditionTreeNode
    {
        #region Private fields

        private string _conditionName;
        private ConditionOperator _conditionOperator;
        /// <summary>
        /// Read by the six comparison operators. Each constructor sets only one of this field and
        /// the list, so the other stays null.
        /// </summary>
        private ConditionValue _conditionValue;
        private ConditionValues _conditionValues;

        #endregion

        #region Constructors and destructor

        /// <summary>
        /// Fields stay at their defaults until ReadXml sets them, as the parent node readers do.
        /// </summary>
        internal SingleExpressionConditionTreeNode()
        {
        }

        /// <summary>
        /// Meant for the comparison operators. With In, ToString, WriteXml, Evaluate and
        /// ExtendFeatureReport read the list, which this leaves null.
        /// </summary>
        internal SingleExpressionConditionTreeNode(string conditionName, ConditionOperator conditionOperator, ConditionValue conditionValue)
        {
            _conditionName = conditionName;
            _conditionOperator = conditionOperator;
            _conditionValue = conditionValue;
        }

        /// <summary>
        /// Meant for In. The single value stays null, which the comparison branches would read.
        /// </summary>
        internal SingleExpressionConditionTreeNode(string conditionName, ConditionOperator conditionOperator, ConditionValues conditionValues)
        {
            _conditionName = conditionName;
            _conditionOperator = conditionOperator;
            _conditionValues = conditionValues;
        }

        #endregion

        #region Object methods and operators

        /// <summary>
        /// The text layout comes from the invariant resource format of the operator, with the
        /// name and the value (or the list of values) as its arguments.
        /// </summary>
        public override string ToString()
        {
            switch (_conditionOperator)
            {
                case ConditionOperator.Equal:
                    return String.Format(CultureInfo.InvariantCulture, Invariant.ConditionTreeNodeXml_EqualExpression, _conditionName, _conditionValue);
                case ConditionOperator.NotEqual:
                    return String.Format(CultureInfo.InvariantCulture, Invariant.ConditionTreeNodeXml_NotEqualExpression, _conditionName, _conditionValue);
                case ConditionOperator.Less:
                    return String.Format(CultureInfo.InvariantCulture, Invariant.ConditionTreeNodeXml_LessThanExpression, _conditionName, _conditionValue);
                case ConditionOperator.Greater:
                    return String.Format(CultureInfo.InvariantCulture, Invariant.ConditionTreeNodeXml_GreaterThanExpression, _conditionName, _conditionValue);
                case ConditionOperator.LessOrEqual:
                    return String.Format(CultureInfo.InvariantCulture, Invariant.ConditionTreeNodeXml_LessThanOrEqualExpression, _conditionName, _conditionValue);
                case ConditionOperator.GreaterOrEqual:
                    return String.Format(CultureInfo.InvariantCulture, Invariant.ConditionTreeNodeXml_GreaterThanOrEqualExpression, _conditionName, _conditionValue);
                // Covers In and any operator not listed above.
                default:
                    return String.Format(CultureInfo.InvariantCulture, Invariant.ConditionTreeNodeXml_InExpression, _conditionName, _conditionValues);
            }
        }

        #endregion

        #region ConditionTreeNode methods and operators

        /// <summary>
        /// A name the product definition does not define never matches, whatever the operator.
        /// Otherwise the comparison holds when one of the product's values for the name meets it;
        /// "!=" holds when none of them equals the value.
        /// </summary>
        internal override bool Evaluate(ProductDefinition productDefinition)
        {
            // Null means the name is undefined, which differs from an empty list. With an empty
            // list, "!=" is still true because its loop finds nothing, while every other operator
            // is false.
            List<ConditionValue> productValues = productDefinition.GetConditionValues(_conditionName);
            if (productValues == null)
            {
                return false;
            }

            // Must be handled apart from the others, because "some value differs" would hold for
            // most multi-valued names. Example: with DOC-LANGUAGE = {en, VLANGUAGEEN},
            // "DOC-LANGUAGE != en" meets en and returns false, although VLANGUAGEEN differs.
            if (_conditionOperator == ConditionOperator.NotEqual)
            {
                foreach (ConditionValue productValue in productValues)
                {
                    if (productValue == _conditionValue)
                    {
                        return false;
                    }
                }
                return true;
            }

            // Stops at the first product value that meets the comparison. With the same values,
            // "DOC-LANGUAGE = VLANGUAGEEN" fails on en and succeeds on the second value.
            foreach (ConditionValue productValue in productValues)
            {
                bool matches;
                switch (_conditionOperator)
                {
                    case ConditionOperator.Equal:
                        matches = productValue == _conditionValue;
                        break;
                    case ConditionOperator.Less:
                        matches = productValue < _conditionValue;
                        break;
                    case ConditionOperator.Greater:
                        matches = productValue > _conditionValue;
                        break;
                    case ConditionOperator.LessOrEqual:
                        matches = productValue <= _conditionValue;
                        break;
                    case ConditionOperator.GreaterOrEqual:
                        matches = productValue >= _conditionValue;
                        break;
                    default:
                        // "in" holds when the list contains any one of the product's values.
                        matches = _conditionValues.Contains(productValue);
                        break;
                }
                if (matches)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Writes a SingleExpression element holding the condition name, the operator and then
        /// the value, or the list of values for "in". ReadXml expects this same layout and order.
        /// </summary>
        internal override void WriteXml(XmlWriter writer)
        {
            writer.WriteStartElement(XmlNames.SingleExpressionLocalName);

            writer.WriteElementString(XmlNames.ConditionNameLocalName, _conditionName);
            // The operator is stored as its enum name, and ReadXml turns that text back with
            // ToConditionOperator.
            writer.WriteElementString(XmlNames.OperatorLocalName, _conditionOperator.ToString());
            // Must use the same test as ReadXml so that the element written here is the one read
            // back.
            if (_conditionOperator == ConditionOperator.In)
            {
                _conditionValues.WriteXml(writer);
            }
            else
            {
                _conditionValue.WriteXml(writer);
            }

            writer.WriteEndElement();
        }

        /// <summary>
        /// Reads the reverse of WriteXml. The reader must sit on a SingleExpression start element.
        /// </summary>
        internal override void ReadXml(XmlReader reader)
        {
            reader.ReadStartElement(XmlNames.SingleExpressionLocalName);

            // Skips white space and comments between the child elements, so each read starts on an
            // element. The same holds for the later MoveToContent calls.
            reader.MoveToContent();
            _conditionName = reader.ReadElementContentAsString(XmlNames.ConditionNameLocalName, string.Empty);
            reader.MoveToContent();
            // Must be read before the value, because it decides whether a list or a single value
            // element follows.
            _conditionOperator = reader.ReadElementContentAsString(XmlNames.OperatorLocalName, string.Empty).ToConditionOperator();
            reader.MoveToContent();
            if (_conditionOperator == ConditionOperator.In)
            {
                _conditionValues = new ConditionValues();
                _conditionValues.ReadXml(reader);
            }
            else
            {
                // A missing or misnamed value element fails here with the same invalid-operand
                // error as a bad child in an And or Or. The In branch leaves such checks to the
                // list reader.
                if (!reader.IsStartElement(XmlNames.ConditionValueLocalName))
                {
                    throw new XmlException(LocalizedStrings.ConditionTreeNodeXml_Errors_InvalidOperand);
                }
                _conditionValue = new ConditionValue();
                _conditionValue.ReadXml(reader);
            }

            // Consumes the closing SingleExpression tag. Any extra element before it makes
            // ReadEndElement throw.
            reader.MoveToContent();
            reader.ReadEndElement();
        }

        /// <summary>
        /// Adds the condition name with each of its values.
        /// </summary>
        internal override void ExtendFeatureReport(FeatureReport featureReport)
        {
            // For In, every listed value is added under the one condition name. Otherwise only the
            // single value is added.
            if (_conditionOperator == ConditionOperator.In)
            {
                foreach (ConditionValue conditionValue in _conditionValues)
                {
                    featureReport.Add(_conditionName, conditionValue);
                }
            }
            else
            {
                featureReport.Add(_conditionName, _conditionValue);
            }
        }

        #endregion
    }
}
