using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Configuration
{
    /// <summary>
    /// Condition value contains invalid chars exception defined as Exceptions.ConditionValueContainsInvalidChars
    /// </summary>
    internal class ConditionValueContainsInvalidCharsException : ConfigurationException
    {
        /// <summary>
        /// Condition value contains invalid chars exception with regarded to conditionvalueParameter, and invalidcharsParameter.
        /// </summary>
        /// <param name="conditionvalueParameter">The value with validation issue</param>
        /// <param name="invalidcharsParameter">A list of invalid characters for condition value</param>
        public ConditionValueContainsInvalidCharsException(string conditionvalueParameter, string invalidcharsParameter) : base(ExceptionConstants.ResourceIds.ConditionValueContainsInvalidChars)
        {
            // Value counterpart of the name check; the characters list again arrives as a single
            // string.
            base.BaseDescription = "Condition value \"{conditionvalue}\" contains one of the following invalid characters: {invalidchars}";
            base.SetParameter("conditionvalue", conditionvalueParameter);
            base.SetParameter("invalidchars", invalidcharsParameter);
        }

        /// <summary>
        /// Condition value contains invalid chars exception with regarded to conditionvalueParameter, and invalidcharsParameter with added InnerException.
        /// </summary>
        /// <param name="innerException">Triggered inner exception</param>
        /// <param name="conditionvalueParameter">The value with validation issue</param>
        /// <param name="invalidcharsParameter">A list of invalid characters for condition value</param>
        public ConditionValueContainsInvalidCharsException(System.Exception innerException, string conditionvalueParameter, string invalidcharsParameter) : base(ExceptionConstants.ResourceIds.ConditionValueContainsInvalidChars, innerException)
        {
            // Same template and keys as the constructor above.
            base.BaseDescription = "Condition value \"{conditionvalue}\" contains one of the following invalid characters: {invalidchars}";
            base.SetParameter("conditionvalue", conditionvalueParameter);
            base.SetParameter("invalidchars", invalidcharsParameter);
        }
    }
}
