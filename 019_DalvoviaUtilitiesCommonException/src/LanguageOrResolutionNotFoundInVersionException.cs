using System;

namespace Dalvovia.Utilities.Common.Exceptions
{
    /// <summary xml:lang="en">
    /// Object version is invalid. Language or Resolution object was not found in version {value}. Please delete the version and create a new one.
    /// </summary>
    /// <assemblyName>Dalvovia.Utilities.Common.Exceptions</assemblyName>
    public class LanguageOrResolutionNotFoundInVersionException : DalvoviaException
    {
        /// <summary>
        /// Like the language-only variant, but the text covers a missing language or a missing
        /// resolution.
        /// </summary>
        public LanguageOrResolutionNotFoundInVersionException(string valueParameter) : base(ExceptionConstants.ResourceIds.LanguageOrResolutionNotFoundInVersion)
        {
            BaseDescription = @"Object version is invalid. Language or Resolution object was not found in version {value}. Please delete the version and create a new one.";
            SetParameter("value", valueParameter);
        }
        /// <summary>
        /// Same single value, with the inner exception first.
        /// </summary>
        public LanguageOrResolutionNotFoundInVersionException(Exception innerException, string valueParameter) : base(ExceptionConstants.ResourceIds.LanguageOrResolutionNotFoundInVersion, innerException)
        {
            BaseDescription = @"Object version is invalid. Language or Resolution object was not found in version {value}. Please delete the version and create a new one.";
            SetParameter("value", valueParameter);
        }
    }
}
