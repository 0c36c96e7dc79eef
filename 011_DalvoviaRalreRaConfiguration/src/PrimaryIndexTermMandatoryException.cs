/*
 * Defines the internal ConfigurationException for an index entry that lacks its primary term. It
 * has no parameters.
 */
using System;
using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Configuration
{
    /// <summary>
    /// The primary Index term is mandatory.
    /// </summary>
    internal class PrimaryIndexTermMandatoryException : ConfigurationException
    {
        public PrimaryIndexTermMandatoryException()
            : base(ExceptionConstants.ResourceIds.PrimaryIndexTermMandatory)
        {
            BaseDescription = "The primary Index term is mandatory.";
        }

        /// <summary>
        /// Overload with an inner exception. Keep this text identical to the one above.
        /// </summary>
        public PrimaryIndexTermMandatoryException(Exception innerException)
            : base(ExceptionConstants.ResourceIds.PrimaryIndexTermMandatory, innerException)
        {
            BaseDescription = "The primary Index term is mandatory.";
        }
    }
}
