/*
 * Reports a failure while resolving a named variable, storing the variable's name under name and a
 * reason text under reason. It follows the same id-plus-reason pattern as the form and list
 * metadata exceptions.
 */
using Dalvovia.Utilities.Common.Exceptions;
namespace Dalvovia.RalreRa.Configuration
{
    internal class ResolvingVariableFailedException : ConfigurationException
    {
        public ResolvingVariableFailedException(string nameParameter, string reasonParameter) :
            base(ExceptionConstants.ResourceIds.ResolvingVariableFailed)
        {
            base.BaseDescription = @"An error occurred while resolving the variable ""{name}"". {reason}";
            base.SetParameter("name", nameParameter);
            base.SetParameter("reason", reasonParameter);
        }
        /// <summary>
        /// Forwards the inner exception to the base together with the resource id, and sets name
        /// and reason exactly as the first constructor does.
        /// </summary>
        public ResolvingVariableFailedException(System.Exception innerException, string nameParameter, string reasonParameter) :
            base(ExceptionConstants.ResourceIds.ResolvingVariableFailed, innerException)
        {
            base.BaseDescription = @"An error occurred while resolving the variable ""{name}"". {reason}";
            base.SetParameter("name", nameParameter);
            base.SetParameter("reason", reasonParameter);
        }
    }
}
