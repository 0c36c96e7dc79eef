using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Configuration
{
    /// <summary>
    /// Condition evaluation error exception defined as Exceptions.ConditionEvaluationError
    /// </summary>
    internal class ConditionEvaluationErrorException : ConfigurationException
    {
        /// <summary>
        /// Condition evaluation error exception.
        /// </summary>
        public ConditionEvaluationErrorException() : base(ExceptionConstants.ResourceIds.ConditionEvaluationError)
        {
            // Fixed text; details of the failure can only come from the inner exception in the
            // second constructor.
            base.BaseDescription = "Error during condition evaluation.";
        }

        /// <summary>
        /// Condition evaluation error exception with added InnerException.
        /// </summary>
        /// <param name="innerException">Triggered inner exception</param>
        public ConditionEvaluationErrorException(System.Exception innerException) : base(ExceptionConstants.ResourceIds.ConditionEvaluationError, innerException)
        {
            // Same text as the parameterless constructor.
            base.BaseDescription = "Error during condition evaluation.";
        }
    }
}
