/*
 * Reports that an object's language object is absent from all of its versions. Unlike most of its
 * siblings it takes no parameter, so its message is fixed.
 */
using Dalvovia.Utilities.Common.Exceptions;
namespace Dalvovia.RalreRa.Configuration
{
    internal class LanguageObjectNotFoundInAnyVersionException : ConfigurationException
    {
        public LanguageObjectNotFoundInAnyVersionException() :
            base(ExceptionConstants.ResourceIds.LanguageObjectNotFoundInAnyVersion)
        {
            // The template has no placeholder, so no SetParameter call follows in either
            // constructor.
            base.BaseDescription = @"Object is invalid. Language object was not found in any version. Please delete the object and create a new one.";
        }
        public LanguageObjectNotFoundInAnyVersionException(System.Exception innerException) :
            base(ExceptionConstants.ResourceIds.LanguageObjectNotFoundInAnyVersion, innerException)
        {
            base.BaseDescription = @"Object is invalid. Language object was not found in any version. Please delete the object and create a new one.";
        }
    }
}
