using System;

namespace Dalvovia.Utilities.Common.Exceptions
{
    /// <summary xml:lang="en">
    /// The language is mandatory.
    /// </summary>
    /// <assemblyName>Dalvovia.Utilities.Common.Exceptions</assemblyName>
    public class LanguageIsMandatoryException : DalvoviaException
    {
        /// <summary>
        /// Raised when an object is created or changed without a language.
        /// </summary>
        public LanguageIsMandatoryException() : base(ExceptionConstants.ResourceIds.LanguageIsMandatory)
        {
            BaseDescription = @"The language is mandatory.";
        }
    }
}
