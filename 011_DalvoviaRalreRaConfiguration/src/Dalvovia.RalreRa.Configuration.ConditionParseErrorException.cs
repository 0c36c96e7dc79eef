using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Configuration
{
    /// <summary>
    /// Condition parse error exception defined as Exceptions.ConditionParseError
    /// </summary>
    internal class ConditionParseErrorException : ConfigurationException
    {
        /// <summary>
        /// Condition parse  error exception.
        /// </summary>
        public ConditionParseErrorException() : base(ExceptionConstants.ResourceIds.ConditionParseError)
        {
            // Fixed text; for position details the parser's specific exceptions carry "position"
            // and "conditionparselocation".
            base.BaseDescription = "Error during condition parsing.";
        }

        /// <summary>
        /// Condition parse error exception with added InnerException.
        /// </summary>
        /// <param name="innerException">Triggered inner exception</param>
        public ConditionParseErrorException(System.Exception innerException) : base(ExceptionConstants.ResourceIds.ConditionParseError, innerException)
        {
            // Same text as the constructor above.
            base.BaseDescription = "Error during condition parsing.";
        }
    }
}
