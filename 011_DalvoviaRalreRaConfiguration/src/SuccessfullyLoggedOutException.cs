/*
 * Reports a completed logout as a ConfigurationException instead of a return value. It has a fixed
 * message and no parameters.
 */
using System;
using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Configuration
{
    /// <summary>
    /// You have successfully been logged out.
    /// </summary>
    internal class SuccessfullyLoggedOutException : ConfigurationException
    {
        public SuccessfullyLoggedOutException()
            : base(ExceptionConstants.ResourceIds.SuccessfullyLoggedOut)
        {
            BaseDescription = "You have successfully been logged out.";
        }

        /// <summary>
        /// Keeps an inner exception. The wording matches the parameterless constructor.
        /// </summary>
        public SuccessfullyLoggedOutException(Exception innerException)
            : base(ExceptionConstants.ResourceIds.SuccessfullyLoggedOut, innerException)
        {
            BaseDescription = "You have successfully been logged out.";
        }
    }
}
