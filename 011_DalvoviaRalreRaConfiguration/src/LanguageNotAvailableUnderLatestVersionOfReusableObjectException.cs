/*
 * Defines the internal ConfigurationException for a language that is not found on the latest
 * version of a reused element. It carries no parameters naming the language or the element.
 */
using System;
using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Configuration
{
    /// <summary>
    /// Language not found for the reused element.
    /// </summary>
    internal class LanguageNotAvailableUnderLatestVersionOfReusableObjectException : ConfigurationException
    {
        public LanguageNotAvailableUnderLatestVersionOfReusableObjectException()
            : base(ExceptionConstants.ResourceIds.LanguageNotAvailableUnderLatestVersionOfReusableObject)
        {
            BaseDescription = "Language not found for the reused element.";
        }

        /// <summary>
        /// Overload with a cause. The text and resource id are the same as in the parameterless
        /// constructor.
        /// </summary>
        public LanguageNotAvailableUnderLatestVersionOfReusableObjectException(Exception innerException)
            : base(ExceptionConstants.ResourceIds.LanguageNotAvailableUnderLatestVersionOfReusableObject, innerException)
        {
            BaseDescription = "Language not found for the reused element.";
        }
    }
}
