/*
 * Defines the internal ConfigurationException for a StartBaseline that exists but is not released.
 * It has a fixed message and no parameters.
 */
using System;
using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Configuration
{
    /// <summary>
    /// The given StartBaseline is not released.
    /// </summary>
    internal class StartBaselineNotReleasedException : ConfigurationException
    {
        public StartBaselineNotReleasedException()
            : base(ExceptionConstants.ResourceIds.StartBaselineNotReleased)
        {
            BaseDescription = "The given StartBaseline is not released.";
        }

        /// <summary>
        /// Overload that stores the inner exception. Both description strings must stay the same.
        /// </summary>
        public StartBaselineNotReleasedException(Exception innerException)
            : base(ExceptionConstants.ResourceIds.StartBaselineNotReleased, innerException)
        {
            BaseDescription = "The given StartBaseline is not released.";
        }
    }
}
