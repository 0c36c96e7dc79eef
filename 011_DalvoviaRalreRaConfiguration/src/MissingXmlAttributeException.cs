/*
 * Reports a required XML attribute that is absent from a given element, naming the attribute, the
 * element and the object being read. Each constructor sets one template and three matching
 * parameters, and the variant with innerException also passes the cause to the base.
 */
using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Configuration {
    /// <summary>
    /// Exception to be thrown when a required xml attribute cannot be found.
    /// </summary>
    internal class MissingXmlAttributeException : ConfigurationException {
        /// <summary>
        /// Constructor.
        /// </summary>
        public MissingXmlAttributeException(string attributeNameParameter, string elementNameParameter, string objectParameter) : base(ExceptionConstants.ResourceIds.MissingXmlAttribute) {
            // Take attributeName "id", elementName "field" and object "cards.xml", with each
            // placeholder replaced by its parameter: the message reads The required attribute "id"
            // was not found on the "field" element in "cards.xml".
            this.BaseDescription = "The required attribute \"{attributeName}\" was not found on the \"{elementName}\" element in \"{object}\".";
            base.SetParameter("attributeName", attributeNameParameter);
            base.SetParameter("elementName", elementNameParameter);
            base.SetParameter("object", objectParameter);
        }
        /// <summary>
        /// Constructor.
        /// </summary>
        public MissingXmlAttributeException(System.Exception innerException, string attributeNameParameter, string elementNameParameter, string objectParameter) : base(ExceptionConstants.ResourceIds.MissingXmlAttribute, innerException) {
            this.BaseDescription = "The required attribute \"{attributeName}\" was not found on the \"{elementName}\" element in \"{object}\".";
            base.SetParameter("attributeName", attributeNameParameter);
            base.SetParameter("elementName", elementNameParameter);
            base.SetParameter("object", objectParameter);
        }
    }
}
