using System;

namespace Dalvovia.Utilities.Common.Exceptions
{
    /// <summary xml:lang="en">
    /// You are not allowed to create new object without default language [Default language: {value}]. Please make sure that default language is selected.
    /// </summary>
    /// <assemblyName>Dalvovia.Utilities.Common.Exceptions</assemblyName>
    public class MissingDefaultLanguageException : DalvoviaException
    {
        /// <summary>
        /// The value names the required default language inside the bracketed text.
        /// </summary>
        public MissingDefaultLanguageException(string valueParameter) : base(ExceptionConstants.ResourceIds.MissingDefaultLanguage)
        {
            BaseDescription = @"You are not allowed to create new object without default language [Default language: {value}]. Please make sure that default language is selected.";
            SetParameter("value", valueParameter);
        }
        /// <summary>
        /// Same single placeholder, with the inner exception attached.
        /// </summary>
        public MissingDefaultLanguageException(Exception innerException, string valueParameter) : base(ExceptionConstants.ResourceIds.MissingDefaultLanguage, innerException)
        {
            BaseDescription = @"You are not allowed to create new object without default language [Default language: {value}]. Please make sure that default language is selected.";
            SetParameter("value", valueParameter);
        }
    }
}
