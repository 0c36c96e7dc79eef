/*
 * Reports that an object contains no version, using a fixed message with no parameters that
 * advises deleting and recreating the object. The second constructor differs only in passing an
 * inner exception to the base.
 */
using Dalvovia.Utilities.Common.Exceptions;
namespace Dalvovia.RalreRa.Configuration
{
    internal class VersionObjectNotFoundInObjectException : ConfigurationException
    {
        public VersionObjectNotFoundInObjectException() :
            base(ExceptionConstants.ResourceIds.VersionObjectNotFoundInObject)
        {
            base.BaseDescription = @"Object is invalid. Version was not found in object. Please delete the object and create a new one.";
        }
        public VersionObjectNotFoundInObjectException(System.Exception innerException) :
            base(ExceptionConstants.ResourceIds.VersionObjectNotFoundInObject, innerException)
        {
            base.BaseDescription = @"Object is invalid. Version was not found in object. Please delete the object and create a new one.";
        }
    }
}
