using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Configuration
{
    /// <summary>
    /// No condition value exception defined as Exceptions.MissingConditionValue
    /// </summary>
    internal class MissingConditionValueException : ConfigurationException
    {
        /// <summary>
        /// No condition value exception with regarded to tokenParameter, positionParameter and conditionparselocationParameter.
        /// </summary>
        /// <param name="tokenParameter">The token that is missing</param>
        /// <param name="positionParameter">At what point of the condition text the deviation occured</param>
        /// <param name="conditionparselocationParameter">Where the condition is from</param>
        public MissingConditionValueException(string tokenParameter, string positionParameter, string conditionparselocationParameter) : base(ExceptionConstants.ResourceIds.MissingConditionValue)
        {
            // As with a missing name, "token" holds what was found where the value should be.
            base.BaseDescription = "Missing condition value, found \"{token}\" at position {position} in condition \"{conditionparselocation}\".";
            // Keys match those of the other parser exceptions, so callers can pass the same three
            // values.
            base.SetParameter("token", tokenParameter);
            base.SetParameter("position", positionParameter);
            base.SetParameter("conditionparselocation", conditionparselocationParameter);
        }

        /// <summary>
        /// No condition value exception with regarded to tokenParameter, positionParameter and conditionparselocationParameter with added InnerException.
        /// </summary>
        /// <param name="innerException">Triggered inner exception</param>
        /// <param name="tokenParameter">The token that is missing</param>
        /// <param name="positionParameter">At what point of the condition text the deviation occured</param>
        /// <param name="conditionparselocationParameter">Where the condition is from</param>
        public MissingConditionValueException(System.Exception innerException, string tokenParameter, string positionParameter, string conditionparselocationParameter) : base(ExceptionConstants.ResourceIds.MissingConditionValue, innerException)
        {
            // Same template and keys as the first constructor.
            base.BaseDescription = "Missing condition value, found \"{token}\" at position {position} in condition \"{conditionparselocation}\".";
            base.SetParameter("token", tokenParameter);
            base.SetParameter("position", positionParameter);
            base.SetParameter("conditionparselocation", conditionparselocationParameter);
        }
    }
}
