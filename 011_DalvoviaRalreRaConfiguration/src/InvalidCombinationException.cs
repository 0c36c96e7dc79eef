/*
 * Reports an invalid pairing of two values, each tagged with the name of what it is, so one class
 * covers any two objects whose values clash. Both constructors set the same template and four
 * parameters, and the second also forwards a causing exception to the base.
 */
using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Configuration {
    /// <summary>
    /// Exception to be thrown when a wrong combination of two elements is supplied.
    /// </summary>
    internal class InvalidCombinationException : ConfigurationException {
        /// <summary>
        /// Constructor.
        /// </summary>
        public InvalidCombinationException(string object1Parameter, string value1Parameter, string object2Parameter, string value2Parameter) : base(ExceptionConstants.ResourceIds.InvalidCombination) {
            // Object names appear bare and values appear in quotes. Take object1 "format", value1
            // "pdf", object2 "layout" and value2 "wide", with each placeholder replaced by its
            // parameter: the text reads Invalid combination of format "pdf" and layout "wide".
            this.BaseDescription = "Invalid combination of {object1} \"{value1}\" and {object2} \"{value2}\".";
            base.SetParameter("object1", object1Parameter);
            base.SetParameter("value1", value1Parameter);
            base.SetParameter("object2", object2Parameter);
            base.SetParameter("value2", value2Parameter);
        }
        /// <summary>
        /// Constructor.
        /// </summary>
        public InvalidCombinationException(System.Exception innerException, string object1Parameter, string value1Parameter, string object2Parameter, string value2Parameter) : base(ExceptionConstants.ResourceIds.InvalidCombination, innerException) {
            this.BaseDescription = "Invalid combination of {object1} \"{value1}\" and {object2} \"{value2}\".";
            base.SetParameter("object1", object1Parameter);
            base.SetParameter("value1", value1Parameter);
            base.SetParameter("object2", object2Parameter);
            base.SetParameter("value2", value2Parameter);
        }
    }
}
