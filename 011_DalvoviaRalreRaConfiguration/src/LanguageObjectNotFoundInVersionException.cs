/*
 * Reports that one specific version of an object lacks its language object, storing the version
 * under the key value. It is the per-version counterpart of the parameterless any-version
 * exception, and its message advises deleting that version.
 */
using Dalvovia.Utilities.Common.Exceptions;
namespace Dalvovia.RalreRa.Configuration
{
    internal class LanguageObjectNotFoundInVersionException : ConfigurationException
    {
        public LanguageObjectNotFoundInVersionException(string valueParameter) :
            base(ExceptionConstants.ResourceIds.LanguageObjectNotFoundInVersion)
        {
            // Here the {value} placeholder is unquoted, unlike the quoted ids in the form and list
            // templates.
            base.BaseDescription = @"Object version is invalid. Language object was not found in version {value}. Please delete the version and create a new one.";
            base.SetParameter("value", valueParameter);
        }
        public LanguageObjectNotFoundInVersionException(System.Exception innerException, string valueParameter) :
            base(ExceptionConstants.ResourceIds.LanguageObjectNotFoundInVersion, innerException)
        {
            base.BaseDescription = @"Object version is invalid. Language object was not found in version {value}. Please delete the version and create a new one.";
            base.SetParameter("value", valueParameter);
        }
    }
}
