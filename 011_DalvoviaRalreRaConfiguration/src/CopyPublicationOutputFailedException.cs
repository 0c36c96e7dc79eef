/*
 * Reports that a copy of a publication output could not be created, storing the output's name
 * under the key object. Each constructor pairs one resource id with one message template that
 * holds only that placeholder.
 */
using Dalvovia.Utilities.Common.Exceptions;
namespace Dalvovia.RalreRa.Configuration
{
    internal class CopyPublicationOutputFailedException : ConfigurationException
    {
        public CopyPublicationOutputFailedException(string objectParameter) :
            base(ExceptionConstants.ResourceIds.CopyPublicationOutputFailed)
        {
            base.BaseDescription = @"The publication output ""{object}"" copy cannot be created.";
            base.SetParameter("object", objectParameter);
        }
        /// <summary>
        /// Does the same as the constructor above and also hands the inner exception to the base.
        /// </summary>
        public CopyPublicationOutputFailedException(System.Exception innerException, string objectParameter) :
            base(ExceptionConstants.ResourceIds.CopyPublicationOutputFailed, innerException)
        {
            base.BaseDescription = @"The publication output ""{object}"" copy cannot be created.";
            base.SetParameter("object", objectParameter);
        }
    }
}
