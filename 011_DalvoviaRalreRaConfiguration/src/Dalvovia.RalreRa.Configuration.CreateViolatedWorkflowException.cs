using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Configuration
{
    /// <summary>
    /// Create violated workflow exception defined as ExceptionConstants.ResourceIds.CreateViolatedWorkflow
    /// </summary>
    internal class CreateViolatedWorkflowException : ConfigurationException
    {
        /// <summary>
        /// Create violated workflow exception.
        /// </summary>
        public CreateViolatedWorkflowException() : base(ExceptionConstants.ResourceIds.CreateViolatedWorkflow)
        {
            // The message covers two causes at once, rights and a missing initial status, because
            // the constructors take no argument to tell them apart.
            base.BaseDescription = "You have either insufficient rights to create new objects in this status or no initial status is defined.";
        }

        /// <summary>
        /// Create violated workflow exception with added InnerException.
        /// </summary>
        /// <param name="innerException">Triggered inner exception</param>
        public CreateViolatedWorkflowException(System.Exception innerException) : base(ExceptionConstants.ResourceIds.CreateViolatedWorkflow, innerException)
        {
            // Keep identical to the parameterless constructor's text for the same resource
            // identifier.
            base.BaseDescription = "You have either insufficient rights to create new objects in this status or no initial status is defined.";
        }

    }
}
