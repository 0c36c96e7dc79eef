/*
 * Defines the internal ConfigurationException for a result that is incomplete. It has no
 * parameters and a fixed description.
 */
using System;
using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Configuration
{
    /// <summary>
    /// The result is incomplete.
    /// </summary>
    internal class InCompleteResultException : ConfigurationException
    {
        public InCompleteResultException()
            : base(ExceptionConstants.ResourceIds.InCompleteResult)
        {
            BaseDescription = "The result is incomplete.";
        }

        /// <summary>
        /// Overload that keeps an inner exception. Its description string must match the
        /// parameterless constructor's.
        /// </summary>
        public InCompleteResultException(Exception innerException)
            : base(ExceptionConstants.ResourceIds.InCompleteResult, innerException)
        {
            BaseDescription = "The result is incomplete.";
        }
    }
}
