/*
 * Defines the internal ConfigurationException for XML that failed to load for some object. It
 * stores the object and the reason as the named parameters "object" and "reason", next to the
 * ErrorLoadingXML resource id.
 */
using System;
using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Configuration
{
    /// <summary>
    /// Error loading the XML for the object "{0}": {1}
    /// </summary>
    internal class ErrorLoadingXMLException : ConfigurationException
    {
        public ErrorLoadingXMLException(string objectParameter, string reasonParameter)
            : base(ExceptionConstants.ResourceIds.ErrorLoadingXML)
        {
            // The braces {object} and {reason} carry the same names as the SetParameter keys
            // below. Rename both or neither.
            BaseDescription = "Error loading the XML for the object \"{object}\": {reason}";
            SetParameter("object", objectParameter);
            SetParameter("reason", reasonParameter);

        }

        /// <summary>
        /// The cause comes first, before the object and reason strings. Otherwise this overload
        /// matches the first one.
        /// </summary>
        public ErrorLoadingXMLException(Exception innerException, string objectParameter, string reasonParameter)
            : base(ExceptionConstants.ResourceIds.ErrorLoadingXML, innerException)
        {
            BaseDescription = "Error loading the XML for the object \"{object}\": {reason}";
            SetParameter("object", objectParameter);
            SetParameter("reason", reasonParameter);

        }
    }
}
