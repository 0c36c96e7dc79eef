using System;
using System.Xml;

using Dalvovia.Utilities.ConditionFilter.Resources;

namespace Dalvovia.Utilities.ConditionFilter
{
    /// <summary>
    /// Unary node that is true only when its operand is false. The operand can be any node kind.
    /// </summary>
    internal class NotConditionTreeNode : ConditionTreeNode
    {
        #region Private fields

        private ConditionTreeNode _condition;

        #endregion

        #region Constructors and destructor

        internal NotConditionTreeNode()
        {
        }

        /// <summary>
        /// The operand is stored as given and must not be null.
        /// </summary>
        internal NotConditionTreeNode(ConditionTreeNode condition)
        {
            _condition = condition;
        }

        #endregion

        #region Object methods and operators

        /// <summary>
        /// The text layout comes from the invariant resource format with the operand as its
        /// argument.
        /// </summary>
        public override string ToString()
        {
            return String.Format(System.Globalization.CultureInfo.InvariantCulture, Invariant.ConditionTreeNodeXml_NotExpression, _condition);
        }

        #endregion

        #region ConditionTreeNode methods and operators

        internal override bool Evaluate(ProductDefinition productDefinition)
        {
            return !_condition.Evaluate(productDefinition);
        }

        /// <summary>
        /// Writes a Not element holding exactly one child element.
        /// </summary>
        internal override void WriteXml(XmlWriter writer)
        {
            writer.WriteStartElement("Not");

            _condition.WriteXml(writer);

            writer.WriteEndElement();
        }

        /// <summary>
        /// Reads the reverse of WriteXml. The reader must sit on a Not start element, and that
        /// element must contain exactly one operand element.
        /// </summary>
        internal override void ReadXml(XmlReader reader)
        {
            reader.ReadStartElement("Not");

            if (reader.IsStartElement("And"))
            {
                _condition = new AndConditionTreeNode();
            }
            else if (reader.IsStartElement("Or"))
            {
                _condition = new OrConditionTreeNode();
            }
            else if (reader.IsStartElement("Not"))
            {
                _condition = new NotConditionTreeNode();
            }
            else if (reader.IsStartElement("SingleExpression"))
            {
                _condition = new SingleExpressionConditionTreeNode();
            }
            else
            {
                throw new XmlException(LocalizedStrings.ConditionTreeNodeXml_Errors_InvalidOperand);
            }
            _condition.ReadXml(reader);

            reader.ReadEndElement();
        }

        /// <summary>
        /// A negated feature is still a feature the condition uses, so it is reported as is.
        /// </summary>
        internal override void ExtendFeatureReport(FeatureReport featureReport)
        {
            _condition.ExtendFeatureReport(featureReport);
        }

        #endregion
    }
}
