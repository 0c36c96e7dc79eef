using System;

namespace Dalvovia.Utilities.Common.Exceptions
{
    /// <summary xml:lang="en">
    /// Object version is invalid. Language object was not found in version {value}. Please delete the version and create a new one.
    /// </summary>
    /// <assemblyName>Dalvovia.Utilities.Common.Exceptions</assemblyName>
    public class LanguageObjectNotFoundInVersionException : DalvoviaException
    {
        /// <summary>
        /// The value is the version label that lacks a language object.
        /// </summary>
        public LanguageObjectNotFoundInVersionException(string valueParameter) : base(ExceptionConstants.ResourceIds.LanguageObjectNotFoundInVersion)
        {
            BaseDescription = @"Object version is invalid. Language object was not found in version {value}. Please delete the version and create a new one.";
            SetParameter("value", valueParameter);
        }
        /// <summary>
        /// Same placeholder, with the inner exception first.
        /// </summary>
        public LanguageObjectNotFoundInVersionException(Exception innerException, string valueParameter) : base(ExceptionConstants.ResourceIds.LanguageObjectNotFoundInVersion, innerException)
        {
            BaseDescription = @"Object version is invalid. Language object was not found in version {value}. Please delete the version and create a new one.";
            SetParameter("value", valueParameter);
        }
    }
}
