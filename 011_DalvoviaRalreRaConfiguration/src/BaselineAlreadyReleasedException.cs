/*
 * Defines the internal ConfigurationException raised when a Baseline is already frozen. It has no
 * parameters, so the text is the same on every throw.
 */
using System;
using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Configuration
{
    /// <summary>
    /// The Baseline is already frozen.
    /// </summary>
    internal class BaselineAlreadyReleasedException : ConfigurationException
    {
        public BaselineAlreadyReleasedException()
            : base(ExceptionConstants.ResourceIds.BaselineAlreadyReleased)
        {
            BaseDescription = "The Baseline is already frozen.";
        }

        /// <summary>
        /// Keeps the underlying cause. The description must stay word-for-word equal to the one in
        /// the parameterless constructor.
        /// </summary>
        public BaselineAlreadyReleasedException(Exception innerException)
            : base(ExceptionConstants.ResourceIds.BaselineAlreadyReleased, innerException)
        {
            BaseDescription = "The Baseline is already frozen.";
        }
    }
}
