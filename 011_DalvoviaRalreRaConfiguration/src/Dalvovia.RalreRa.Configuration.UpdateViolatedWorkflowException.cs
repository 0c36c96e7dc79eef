using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Configuration
{
    /// <summary>
    /// Update violated workflow exception defined as ExceptionConstants.ResourceIds.UpdateViolatedWorkflow
    /// </summary>
    internal class UpdateViolatedWorkflowException : ConfigurationException
    {
        /// <summary>
        /// Update violated workflow exception with regared to statusParameter.
        /// </summary>
        /// <param name="statusParameter">The violating status</param>
        public UpdateViolatedWorkflowException(string statusParameter) : base(ExceptionConstants.ResourceIds.UpdateViolatedWorkflow)
        {
            // The "status" key fills the trailing placeholder; passing null leaves the sentence
            // ending without a status name.
            base.BaseDescription = "You are not allowed to update this object in this stage of the workflow. The object is currently in the status {status}.";
            base.SetParameter("status", statusParameter);
        }

        /// <summary>
        /// Update violated workflow exception with regared to statusParameter, with added InnerException.
        /// </summary>
        /// <param name="innerException">Triggered inner exception</param>
        /// <param name="statusParameter">The violating status</param>
        public UpdateViolatedWorkflowException(System.Exception innerException, string statusParameter) : base(ExceptionConstants.ResourceIds.UpdateViolatedWorkflow, innerException)
        {
            // Same template and key as the constructor above, differing only by the wrapped inner
            // exception.
            base.BaseDescription = "You are not allowed to update this object in this stage of the workflow. The object is currently in the status {status}.";
            base.SetParameter("status", statusParameter);
        }

    }
}
