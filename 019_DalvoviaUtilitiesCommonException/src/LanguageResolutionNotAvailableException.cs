/*
 * Defines a parameterless error for an unavailable language or resolution. It gives the base its
 * resource id and sets a fixed description.
 */
using System;

namespace Dalvovia.Utilities.Common.Exceptions
{
    /// <summary xml:lang="en">
    /// The language or resolution is not available.
    /// </summary>
    /// <assemblyName>Dalvovia.Utilities.Common.Exceptions</assemblyName>
    public class LanguageResolutionNotAvailableException : DalvoviaException
    {
        public LanguageResolutionNotAvailableException() : base(ExceptionConstants.ResourceIds.LanguageResolutionNotAvailable)
        {
            BaseDescription = @"The language or resolution is not available.";
        }
        /// <summary>
        /// Same text; the inner exception is passed to the base along with the resource id.
        /// </summary>
        public LanguageResolutionNotAvailableException(Exception innerException) : base(ExceptionConstants.ResourceIds.LanguageResolutionNotAvailable, innerException)
        {
            BaseDescription = @"The language or resolution is not available.";
        }
    }
}
