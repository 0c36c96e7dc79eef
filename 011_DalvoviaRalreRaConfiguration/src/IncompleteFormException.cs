/*
 * Reports that a form is not complete, storing its id under formId. The two constructors differ
 * only in forwarding an inner exception to the base.
 */
using Dalvovia.Utilities.Common.Exceptions;
namespace Dalvovia.RalreRa.Configuration
{
    internal class IncompleteFormException : ConfigurationException
    {
        public IncompleteFormException(string formIdParameter) :
            base(ExceptionConstants.ResourceIds.IncompleteForm)
        {
            base.BaseDescription = @"The form ""{formId}"" is not complete.";
            // The key is spelled formId here to match this template's placeholder, while the
            // sibling form exceptions use formid.
            base.SetParameter("formId", formIdParameter);
        }
        public IncompleteFormException(System.Exception innerException, string formIdParameter) :
            base(ExceptionConstants.ResourceIds.IncompleteForm, innerException)
        {
            base.BaseDescription = @"The form ""{formId}"" is not complete.";
            base.SetParameter("formId", formIdParameter);
        }
    }
}
