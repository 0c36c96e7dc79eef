/*
 * Reports that a requested form definition does not exist, recording the form id under the key
 * formid. Both constructors set an identical template and parameter and differ only in whether an
 * inner exception is handed to the base.
 */
using Dalvovia.Utilities.Common.Exceptions;
namespace Dalvovia.RalreRa.Configuration
{
    internal class FormDefinitionNotFoundException : ConfigurationException
    {
        public FormDefinitionNotFoundException(string formidParameter) :
            base(ExceptionConstants.ResourceIds.FormDefinitionNotFound)
        {
            base.BaseDescription = @"The form ""{formid}"" does not exist.";
            base.SetParameter("formid", formidParameter);
        }
        public FormDefinitionNotFoundException(System.Exception innerException, string formidParameter) :
            base(ExceptionConstants.ResourceIds.FormDefinitionNotFound, innerException)
        {
            base.BaseDescription = @"The form ""{formid}"" does not exist.";
            base.SetParameter("formid", formidParameter);
        }
    }
}
