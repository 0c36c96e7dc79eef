using System;
using System.Xml;

using Dalvovia.Utilities.ConditionFilter.Resources;

namespace Dalvovia.Utilities.ConditionFilter
{
    /// <summary>
    /// Binary node that is true when at least one operand is true. Either operand can be any node
    /// kind, so trees nest to any depth.
    /// </summary>
    internal class OrConditionTreeNode : ConditionTreeNode
    {
        #region Private fields

        private ConditionTreeNode _leftCondition;
        private ConditionTreeNode _rightCondition;

        #endregion

        #region Constructors and destructor

        internal OrConditionTreeNode()
        {
        }

        /// <summary>
        /// Both operands are stored as given. Evaluate, ToString, WriteXml and ExtendFeatureReport
        /// dereference them without checks, so neither may be null.
        /// </summary>
        internal OrConditionTreeNode(ConditionTreeNode leftCondition, ConditionTreeNode rightCondition)
        {
            _leftCondition = leftCondition;
            _rightCondition = rightCondition;
        }

        #endregion

        #region Object methods and operators

        /// <summary>
        /// The text layout comes from the invariant resource format with the two operands as its
        /// arguments. Each operand renders through its own ToString, so nested nodes render
        /// recursively.
        /// </summary>
        public override string ToString()
        {
            return String.Format(System.Globalization.CultureInfo.InvariantCulture, Invariant.ConditionTreeNodeXml_OrExpression, _leftCondition, _rightCondition);
        }

        #endregion

        #region ConditionTreeNode methods and operators

        /// <summary>
        /// The || short-circuits. When the left operand is true, the right one is never
        /// evaluated, and neither are any exceptions it would throw.
        /// </summary>
        internal override bool Evaluate(ProductDefinition productDefinition)
        {
            return _leftCondition.Evaluate(productDefinition) || _rightCondition.Evaluate(productDefinition);
        }

        /// <summary>
        /// Writes an Or element holding exactly two child elements, left first. ReadXml expects
        /// this same layout and order.
        /// </summary>
        internal override void WriteXml(XmlWriter writer)
        {
            writer.WriteStartElement("Or");

            _leftCondition.WriteXml(writer);
            _rightCondition.WriteXml(writer);

            writer.WriteEndElement();
        }

        /// <summary>
        /// Reads the reverse of WriteXml. The reader must sit on an Or start element, and that
        /// element must contain exactly two operand elements.
        /// </summary>
        internal override void ReadXml(XmlReader reader)
        {
            // Consumes the Or start tag, so the reader moves to the first child. This must happen
            // before the first IsStartElement check.
            reader.ReadStartElement("Or");

            // Get left operand:
            if (reader.IsStartElement("And"))
            {
                _leftCondition = new AndConditionTreeNode();
            }
            else if (reader.IsStartElement("Or"))
            {
                _leftCondition = new OrConditionTreeNode();
            }
            else if (reader.IsStartElement("Not"))
            {
                _leftCondition = new NotConditionTreeNode();
            }
            else if (reader.IsStartElement("SingleExpression"))
            {
                _leftCondition = new SingleExpressionConditionTreeNode();
            }
            else
            {
                // Any child that is not And, Or, Not or SingleExpression fails here, and so does a
                // missing child. An Or with only one operand cannot be read.
                throw new XmlException(LocalizedStrings.ConditionTreeNodeXml_Errors_InvalidOperand);
            }
            // The child node reads its own element completely. That leaves the reader on the next
            // sibling, which is where the right operand is expected.
            _leftCondition.ReadXml(reader);

            // Get right operand:
            if (reader.IsStartElement("And"))
            {
                _rightCondition = new AndConditionTreeNode();
            }
            else if (reader.IsStartElement("Or"))
            {
                _rightCondition = new OrConditionTreeNode();
            }
            else if (reader.IsStartElement("Not"))
            {
                _rightCondition = new NotConditionTreeNode();
            }
            else if (reader.IsStartElement("SingleExpression"))
            {
                _rightCondition = new SingleExpressionConditionTreeNode();
            }
            else
            {
                throw new XmlException(LocalizedStrings.ConditionTreeNodeXml_Errors_InvalidOperand);
            }
            _rightCondition.ReadXml(reader);

            // Fails if a third child or anything else comes before the closing Or tag.
            reader.ReadEndElement();
        }

        /// <summary>
        /// Both operands add to the same report, left first. Nothing here removes duplicate
        /// features.
        /// </summary>
        internal override void ExtendFeatureReport(FeatureReport featureReport)
        {
            _leftCondition.ExtendFeatureReport(featureReport);
            _rightCondition.ExtendFeatureReport(featureReport);
        }

        #endregion
    }
}
