/*
 * Reports that a given version lacks either its language or its resolution object, storing the
 * version under value. It widens the language-only version exception to either missing object and
 * gives the same advice to delete and recreate the version.
 */
using Dalvovia.Utilities.Common.Exceptions;
namespace Dalvovia.RalreRa.Configuration
{
    internal class LanguageOrResolutionNotFoundInVersionException : ConfigurationException
    {
        public LanguageOrResolutionNotFoundInVersionException(string valueParameter) :
            base(ExceptionConstants.ResourceIds.LanguageOrResolutionNotFoundInVersion)
        {
            base.BaseDescription = @"Object version is invalid. Language or Resolution object was not found in version {value}. Please delete the version and create a new one.";
            base.SetParameter("value", valueParameter);
        }
        /// <summary>
        /// Takes the inner exception first and the version parameter second, the same argument
        /// order as every other two-constructor class here.
        /// </summary>
        public LanguageOrResolutionNotFoundInVersionException(System.Exception innerException, string valueParameter) :
            base(ExceptionConstants.ResourceIds.LanguageOrResolutionNotFoundInVersion, innerException)
        {
            base.BaseDescription = @"Object version is invalid. Language or Resolution object was not found in version {value}. Please delete the version and create a new one.";
            base.SetParameter("value", valueParameter);
        }
    }
}
