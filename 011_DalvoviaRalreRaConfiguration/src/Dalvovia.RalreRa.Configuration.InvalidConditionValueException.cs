using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Configuration
{
    /// <summary>
    /// Invalid condition value exception defined as Exceptions.InvalidConditionValue
    /// </summary>
    internal class InvalidConditionValueException : ConfigurationException
    {
        /// <summary>
        /// Invalid condition value exception with regarded to conditionvalueParameter, and specific reason.
        /// </summary>
        /// <param name="conditionvalueParameter">The value with validation issue</param>
        /// <param name="reasonParameter">The reason of validation failure</param>
        public InvalidConditionValueException(string conditionvalueParameter, string reasonParameter) : base(ExceptionConstants.ResourceIds.InvalidConditionValue)
        {
            // Mirrors the condition name template, with the "conditionvalue" key.
            base.BaseDescription = "Condition value \"{conditionvalue}\" is invalid. {reason}";
            base.SetParameter("conditionvalue", conditionvalueParameter);
            base.SetParameter("reason", reasonParameter);
        }

        /// <summary>
        /// Invalid condition value exception with regarded to conditionvalueParameter, and specific reason and with added InnerException.
        /// </summary>
        /// <param name="innerException">Triggered inner exception</param>
        /// <param name="conditionvalueParameter">The value with validation issue</param>
        /// <param name="reasonParameter">The reason of validation failure</param>
        public InvalidConditionValueException(System.Exception innerException, string conditionvalueParameter, string reasonParameter) : base(ExceptionConstants.ResourceIds.InvalidConditionValue, innerException)
        {
            // Same template and keys as the constructor above.
            base.BaseDescription = "Condition value \"{conditionvalue}\" is invalid. {reason}";
            base.SetParameter("conditionvalue", conditionvalueParameter);
            base.SetParameter("reason", reasonParameter);
        }
    }
}
