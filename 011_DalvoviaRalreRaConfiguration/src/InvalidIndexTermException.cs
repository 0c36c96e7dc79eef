/*
 * Defines the internal ConfigurationException for an index term that is not valid. It uses a fixed
 * message and no parameters.
 */
using System;
using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Configuration
{
    /// <summary>
    /// Invalid Index Term.
    /// </summary>
    internal class InvalidIndexTermException : ConfigurationException
    {
        public InvalidIndexTermException()
            : base(ExceptionConstants.ResourceIds.InvalidIndexTerm)
        {
            BaseDescription = "Invalid Index Term.";
        }

        /// <summary>
        /// Overload that stores the inner exception. Keep its description identical to the first
        /// one.
        /// </summary>
        public InvalidIndexTermException(Exception innerException)
            : base(ExceptionConstants.ResourceIds.InvalidIndexTerm, innerException)
        {
            BaseDescription = "Invalid Index Term.";
        }
    }
}
