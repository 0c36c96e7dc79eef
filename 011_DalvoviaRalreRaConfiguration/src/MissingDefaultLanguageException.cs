/*
 * Reports that an object cannot be created without a default language, storing the expected
 * default language under value. The template puts that value in square brackets after the refusal
 * and then asks the user to select a default language.
 */
using Dalvovia.Utilities.Common.Exceptions;
namespace Dalvovia.RalreRa.Configuration
{
    internal class MissingDefaultLanguageException : ConfigurationException
    {
        public MissingDefaultLanguageException(string valueParameter) :
            base(ExceptionConstants.ResourceIds.MissingDefaultLanguage)
        {
            base.BaseDescription = @"You are not allowed to create new object without default language [Default language: {value}]. Please make sure that default language is selected.";
            base.SetParameter("value", valueParameter);
        }
        public MissingDefaultLanguageException(System.Exception innerException, string valueParameter) :
            base(ExceptionConstants.ResourceIds.MissingDefaultLanguage, innerException)
        {
            // Identical to the first constructor apart from forwarding the inner exception.
            base.BaseDescription = @"You are not allowed to create new object without default language [Default language: {value}]. Please make sure that default language is selected.";
            base.SetParameter("value", valueParameter);
        }
    }
}
