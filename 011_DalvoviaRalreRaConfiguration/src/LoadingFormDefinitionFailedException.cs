/*
 * Reports that a form definition could not be loaded and carries two parameters: the form id under
 * formid and a free-text reason under reason. In the template, the reason placeholder sits
 * unquoted after the first sentence.
 */
using Dalvovia.Utilities.Common.Exceptions;
namespace Dalvovia.RalreRa.Configuration
{
    internal class LoadingFormDefinitionFailedException : ConfigurationException
    {
        public LoadingFormDefinitionFailedException(string formidParameter, string reasonParameter) :
            base(ExceptionConstants.ResourceIds.LoadingFormDefinitionFailed)
        {
            base.BaseDescription = @"The form ""{formid}"" could not be loaded. {reason}";
            base.SetParameter("formid", formidParameter);
            // Each constructor sets both keys in the order their placeholders appear in the
            // template.
            base.SetParameter("reason", reasonParameter);
        }
        public LoadingFormDefinitionFailedException(System.Exception innerException, string formidParameter, string reasonParameter) :
            base(ExceptionConstants.ResourceIds.LoadingFormDefinitionFailed, innerException)
        {
            base.BaseDescription = @"The form ""{formid}"" could not be loaded. {reason}";
            base.SetParameter("formid", formidParameter);
            base.SetParameter("reason", reasonParameter);
        }
    }
}
