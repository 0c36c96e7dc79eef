/*
 * Defines the internal ConfigurationException for a file name that is not valid. The rejected name
 * is stored under the parameter key "object".
 */
using System;
using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Configuration
{
    /// <summary>
    /// Invalid file name "{0}".
    /// </summary>
    internal class InvalidFileNameException : ConfigurationException
    {
        public InvalidFileNameException(string objectParameter)
            : base(ExceptionConstants.ResourceIds.InvalidFileName)
        {
            // The key is "object", not "filename". It has to match the {object} brace in this
            // text.
            BaseDescription = "Invalid file name \"{object}\".";
            SetParameter("object", objectParameter);

        }

        /// <summary>
        /// Takes the causing exception first, then the rejected file name.
        /// </summary>
        public InvalidFileNameException(Exception innerException, string objectParameter)
            : base(ExceptionConstants.ResourceIds.InvalidFileName, innerException)
        {
            BaseDescription = "Invalid file name \"{object}\".";
            SetParameter("object", objectParameter);

        }
    }
}
