/*
 * Reports a required XML element missing from an object, naming the element and the object. It is
 * the element-level counterpart of the attribute exception, with one fewer parameter. The second
 * constructor also forwards the causing exception.
 */
using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Configuration {
    /// <summary>
    /// Exception to be thrown when a required xml element cannot be found.
    /// </summary>
    internal class MissingXmlElementException : ConfigurationException {
        /// <summary>
        /// Constructor.
        /// </summary>
        public MissingXmlElementException(string elementNameParameter, string objectParameter) : base(ExceptionConstants.ResourceIds.MissingXmlElement) {
            // Both values appear in quotes, and the keys elementName and object must match these
            // placeholders exactly.
            this.BaseDescription = "The required element \"{elementName}\" was not found in \"{object}\".";
            base.SetParameter("elementName", elementNameParameter);
            base.SetParameter("object", objectParameter);
        }
        /// <summary>
        /// Constructor.
        /// </summary>
        public MissingXmlElementException(System.Exception innerException, string elementNameParameter, string objectParameter) : base(ExceptionConstants.ResourceIds.MissingXmlElement, innerException) {
            this.BaseDescription = "The required element \"{elementName}\" was not found in \"{object}\".";
            base.SetParameter("elementName", elementNameParameter);
            base.SetParameter("object", objectParameter);
        }
    }
}
