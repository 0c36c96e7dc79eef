/*
 * Defines the internal ConfigurationException for Translation Management that cannot start because
 * no released object exists in the source languages. It carries no parameters.
 */
using System;
using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Configuration
{
    /// <summary>
    /// Translation Management could not be started. No released object found in the source language(s).
    /// </summary>
    internal class NoReleasedSourceDocumentFoundException : ConfigurationException
    {
        public NoReleasedSourceDocumentFoundException()
            : base(ExceptionConstants.ResourceIds.NoReleasedSourceDocumentFound)
        {
            BaseDescription = "Translation Management could not be started. No released object found in the source language(s).";
        }

        /// <summary>
        /// Overload that stores the inner exception with the same resource id and text.
        /// </summary>
        public NoReleasedSourceDocumentFoundException(Exception innerException)
            : base(ExceptionConstants.ResourceIds.NoReleasedSourceDocumentFound, innerException)
        {
            BaseDescription = "Translation Management could not be started. No released object found in the source language(s).";
        }
    }
}
