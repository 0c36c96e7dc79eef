/*
 * Defines a parameterless error for a review whose end date has passed, with a resource id for the
 * base and fixed text.
 */
using System;

namespace Dalvovia.Utilities.Common.Exceptions
{
    /// <summary xml:lang="en">
    /// Review end date expired
    /// </summary>
    /// <assemblyName>Dalvovia.Utilities.Common.Exceptions</assemblyName>
    public class ReviewEndDateExpiredException : DalvoviaException
    {
        public ReviewEndDateExpiredException() : base(ExceptionConstants.ResourceIds.ReviewEndDateExpired)
        {
            // The text has no tokens, so no SetParameter calls follow.
            BaseDescription = @"Review end date expired";
        }
        /// <summary>
        /// Same text, plus the wrapped cause.
        /// </summary>
        public ReviewEndDateExpiredException(Exception innerException) : base(ExceptionConstants.ResourceIds.ReviewEndDateExpired, innerException)
        {
            BaseDescription = @"Review end date expired";
        }
    }
}
