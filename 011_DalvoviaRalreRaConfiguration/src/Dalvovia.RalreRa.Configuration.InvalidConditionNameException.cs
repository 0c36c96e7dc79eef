using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Configuration
{
    /// <summary>
    /// Invalid condition name exception defined as Exceptions.InvalidConditionName
    /// </summary>
    internal class InvalidConditionNameException : ConfigurationException
    {
        /// <summary>
        /// Invalid condition name exception with regarded to conditionnameParameter, and specific reason.
        /// </summary>
        /// <param name="conditionnameParameter">The name with validation issue</param>
        /// <param name="reasonParameter">The reason of validation failure</param>
        public InvalidConditionNameException(string conditionnameParameter, string reasonParameter) : base(ExceptionConstants.ResourceIds.InvalidConditionName)
        {
            // The reason follows a full stop and a space, so a reason written as a sentence reads
            // naturally.
            base.BaseDescription = "Condition name \"{conditionname}\" is invalid. {reason}";
            base.SetParameter("conditionname", conditionnameParameter);
            base.SetParameter("reason", reasonParameter);
        }

        /// <summary>
        /// Invalid condition name exception with regarded to conditionnameParameter, and specific reason and with added InnerException.
        /// </summary>
        /// <param name="innerException">Triggered inner exception</param>
        /// <param name="conditionnameParameter">The name with validation issue</param>
        /// <param name="reasonParameter">The reason of validation failure</param>
        public InvalidConditionNameException(System.Exception innerException, string conditionnameParameter, string reasonParameter) : base(ExceptionConstants.ResourceIds.InvalidConditionName, innerException)
        {
            // Same template and keys as the first constructor.
            base.BaseDescription = "Condition name \"{conditionname}\" is invalid. {reason}";
            base.SetParameter("conditionname", conditionnameParameter);
            base.SetParameter("reason", reasonParameter);
        }
    }
}
