using System;
using System.Collections.Generic;
using System.Xml;

namespace Dalvovia.Utilities.ConditionFilter
{
    /// <summary>
    /// The features of a product that conditions are evaluated against: each condition name
    /// with the values the product has for it. A name can have several values, for example a
    /// language given both by its value and by its element.
    /// <para>
    /// In XML a product definition is a root element holding one condition element per name,
    /// each with a name attribute and one value element per value:
    /// </para>
    /// <code>
    /// &lt;productdefinition&gt;
    ///   &lt;condition name="ISHType"&gt;&lt;value&gt;ISHModule&lt;/value&gt;&lt;/condition&gt;
    ///   &lt;condition name="DOC-LANGUAGE"&gt;&lt;value&gt;en&lt;/value&gt;&lt;value&gt;VLANGUAGEEN&lt;/value&gt;&lt;/condition&gt;
    /// &lt;/productdefinition&gt;
    /// </code>
    /// </summary>
    public class ProductDefinition
    {
        #region Private constants

        private const String ConditionElement = "condition";
        private const String NameAttribute = "name";
        private const String ValueElement = "value";

        #endregion

        #region Private fields

        private readonly Dictionary<String, List<ConditionValue>> _conditions = new Dictionary<String, List<ConditionValue>>(StringComparer.Ordinal);

        #endregion

        #region Constructors and destructor

        /// <summary>
        /// Initializes a product definition from condition names and their values. A name with an
        /// empty list is defined but has no value; null values are left out.
        /// </summary>
        /// <param name="conditions">The values of the product per condition name.</param>
        public ProductDefinition(Dictionary<String, List<String>> conditions)
        {
            if (conditions == null)
            {
                throw new NoProductDefintionSpecifiedException();
            }

            foreach (KeyValuePair<String, List<String>> condition in conditions)
            {
                Add(condition.Key, condition.Value);
            }
        }

        /// <summary>
        /// Initializes a product definition from its XML form (see the class description). A
        /// name given in more than one condition element gets the values of all of them.
        /// </summary>
        /// <param name="xmlProductDefinition">The product definition as XML.</param>
        public ProductDefinition(String xmlProductDefinition)
        {
            if (String.IsNullOrEmpty(xmlProductDefinition))
            {
                throw new NoProductDefintionSpecifiedException();
            }

            XmlDocument xmlDocument = new XmlDocument();
            try
            {
                xmlDocument.LoadXml(xmlProductDefinition);
            }
            catch (XmlException ex)
            {
                throw new InvalidProductDefinitionException(ex, ex.Message);
            }

            foreach (XmlNode node in xmlDocument.DocumentElement.ChildNodes)
            {
                XmlElement conditionElement = node as XmlElement;
                if (conditionElement == null || conditionElement.LocalName != ConditionElement)
                {
                    continue;
                }

                String conditionName = conditionElement.GetAttribute(NameAttribute);
                if (String.IsNullOrEmpty(conditionName))
                {
                    throw new InvalidProductDefinitionException("a " + ConditionElement + " element has no " + NameAttribute + " attribute");
                }

                List<String> values = new List<String>();
                foreach (XmlNode valueNode in conditionElement.ChildNodes)
                {
                    if (valueNode is XmlElement && valueNode.LocalName == ValueElement)
                    {
                        values.Add(valueNode.InnerText);
                    }
                }
                Add(conditionName, values);
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Checks whether this product matches the specified condition. An empty condition is met.
        /// </summary>
        /// <param name="condition">The condition used for evaluating.</param>
        /// <returns>True if the condition is met.</returns>
        public bool EvaluateCondition(String condition)
        {
            return ConditionFilter.EvaluateCondition(this, condition);
        }

        /// <summary>
        /// The values of the product for a condition name, or null when the name is not defined.
        /// </summary>
        internal List<ConditionValue> GetConditionValues(String conditionName)
        {
            List<ConditionValue> conditionValues;
            return _conditions.TryGetValue(conditionName, out conditionValues) ? conditionValues : null;
        }

        #endregion

        #region Private methods

        private void Add(String conditionName, List<String> values)
        {
            List<ConditionValue> conditionValues;
            if (!_conditions.TryGetValue(conditionName, out conditionValues))
            {
                conditionValues = new List<ConditionValue>();
                _conditions.Add(conditionName, conditionValues);
            }

            if (values == null)
            {
                return;
            }

            foreach (String value in values)
            {
                if (value != null)
                {
                    conditionValues.Add(new ConditionValue(TokenReader.ToValueType(value), value));
                }
            }
        }

        #endregion
    }
}
