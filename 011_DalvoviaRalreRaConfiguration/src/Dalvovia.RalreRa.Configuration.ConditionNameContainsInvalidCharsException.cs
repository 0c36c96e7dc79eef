using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Configuration
{
    /// <summary>
    /// Condition name contains invalid chars exception defined as Exceptions.ConditionNameContainsInvalidChars
    /// </summary>
    internal class ConditionNameContainsInvalidCharsException : ConfigurationException
    {
        /// <summary>
        /// Condition name contains invalid chars exception with regarded to conditionnameParameter, and invalidcharsParameter.
        /// </summary>
        /// <param name="conditionnameParameter">The name with validation issue</param>
        /// <param name="invalidcharsParameter">A list of invalid characters for condition names</param>
        public ConditionNameContainsInvalidCharsException(string conditionnameParameter, string invalidcharsParameter) : base(ExceptionConstants.ResourceIds.ConditionNameContainsInvalidChars)
        {
            // The invalid characters are passed as one preformatted string and placed after the
            // colon unchanged.
            base.BaseDescription = "Condition name \"{conditionname}\" contains one of the following invalid characters: {invalidchars}";
            base.SetParameter("conditionname", conditionnameParameter);
            base.SetParameter("invalidchars", invalidcharsParameter);
        }

        /// <summary>
        /// Condition name contains invalid chars exception with regarded to conditionnameParameter, and invalidcharsParameter with added InnerException.
        /// </summary>
        /// <param name="innerException">Triggered inner exception</param>
        /// <param name="conditionnameParameter">The name with validation issue</param>
        /// <param name="invalidcharsParameter">A list of invalid characters for condition names</param>
        public ConditionNameContainsInvalidCharsException(System.Exception innerException, string conditionnameParameter, string invalidcharsParameter) : base(ExceptionConstants.ResourceIds.ConditionNameContainsInvalidChars, innerException)
        {
            // Same template and keys as the first constructor.
            base.BaseDescription = "Condition name \"{conditionname}\" contains one of the following invalid characters: {invalidchars}";
            base.SetParameter("conditionname", conditionnameParameter);
            base.SetParameter("invalidchars", invalidcharsParameter);
        }
    }
}
