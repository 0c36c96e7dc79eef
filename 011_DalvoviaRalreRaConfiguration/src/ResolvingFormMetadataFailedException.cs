/*
 * Reports a failure while resolving a form's metadata, with the form id under formid and a reason
 * text under reason. It narrows the general metadata-resolution exception to one form, and its
 * list counterpart follows the same two-parameter pattern.
 */
using Dalvovia.Utilities.Common.Exceptions;
namespace Dalvovia.RalreRa.Configuration
{
    internal class ResolvingFormMetadataFailedException : ConfigurationException
    {
        public ResolvingFormMetadataFailedException(string formidParameter, string reasonParameter) :
            base(ExceptionConstants.ResourceIds.ResolvingFormMetadataFailed)
        {
            base.BaseDescription = @"An error occurred while resolving metadata for the form ""{formid}"". {reason}";
            base.SetParameter("formid", formidParameter);
            base.SetParameter("reason", reasonParameter);
        }
        /// <summary>
        /// The inner exception comes first, followed by the form id and reason in the same order as
        /// the first constructor.
        /// </summary>
        public ResolvingFormMetadataFailedException(System.Exception innerException, string formidParameter, string reasonParameter) :
            base(ExceptionConstants.ResourceIds.ResolvingFormMetadataFailed, innerException)
        {
            base.BaseDescription = @"An error occurred while resolving metadata for the form ""{formid}"". {reason}";
            base.SetParameter("formid", formidParameter);
            base.SetParameter("reason", reasonParameter);
        }
    }
}
