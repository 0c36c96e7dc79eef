/*
 * Defines the internal ConfigurationException for an XSL load failure on an object. It records
 * which object failed and why, as the named parameters "object" and "reason".
 */
using System;
using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Configuration
{
    /// <summary>
    /// Error loading XSL for the object "{0}": {1}
    /// </summary>
    internal class ErrorLoadingXSLException : ConfigurationException
    {
        public ErrorLoadingXSLException(string objectParameter, string reasonParameter)
            : base(ExceptionConstants.ResourceIds.ErrorLoadingXSL)
        {
            // The text has two named braces, {object} and {reason}. They match the two
            // SetParameter keys that follow, which must keep these exact names.
            BaseDescription = "Error loading XSL for the object \"{object}\": {reason}";
            SetParameter("object", objectParameter);
            SetParameter("reason", reasonParameter);

        }

        /// <summary>
        /// Same as the two-string constructor, but the inner exception is passed first and handed
        /// to the base class.
        /// </summary>
        public ErrorLoadingXSLException(Exception innerException, string objectParameter, string reasonParameter)
            : base(ExceptionConstants.ResourceIds.ErrorLoadingXSL, innerException)
        {
            BaseDescription = "Error loading XSL for the object \"{object}\": {reason}";
            SetParameter("object", objectParameter);
            SetParameter("reason", reasonParameter);

        }
    }
}
