using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Configuration
{
    /// <summary>
    /// No condition name exception defined as Exceptions.MissingConditionName
    /// </summary>
    internal class MissingConditionNameException : ConfigurationException
    {
        /// <summary>
        /// No condition name exception with regarded to tokenParameter, positionParameter and conditionparselocationParameter.
        /// </summary>
        /// <param name="tokenParameter">The token that is missing</param>
        /// <param name="positionParameter">At what point of the condition text the deviation occured</param>
        /// <param name="conditionparselocationParameter">Where the condition is from</param>
        public MissingConditionNameException(string tokenParameter, string positionParameter, string conditionparselocationParameter) : base(ExceptionConstants.ResourceIds.MissingConditionName)
        {
            // The "token" is what was found in place of the missing name, not the name itself.
            base.BaseDescription = "Missing condition name, found \"{token}\" at position {position} in condition \"{conditionparselocation}\".";
            // Three keys fill the three placeholders shared by the other missing-token exceptions.
            base.SetParameter("token", tokenParameter);
            base.SetParameter("position", positionParameter);
            base.SetParameter("conditionparselocation", conditionparselocationParameter);
        }

        /// <summary>
        /// No condition name exception with regarded to tokenParameter, positionParameter and conditionparselocationParameter with added InnerException.
        /// </summary>
        /// <param name="innerException">Triggered inner exception</param>
        /// <param name="tokenParameter">The token that is missing</param>
        /// <param name="positionParameter">At what point of the condition text the deviation occured</param>
        /// <param name="conditionparselocationParameter">Where the condition is from</param>
        public MissingConditionNameException(System.Exception innerException, string tokenParameter, string positionParameter, string conditionparselocationParameter) : base(ExceptionConstants.ResourceIds.MissingConditionName, innerException)
        {
            // Same template and keys as the constructor above.
            base.BaseDescription = "Missing condition name, found \"{token}\" at position {position} in condition \"{conditionparselocation}\".";
            base.SetParameter("token", tokenParameter);
            base.SetParameter("position", positionParameter);
            base.SetParameter("conditionparselocation", conditionparselocationParameter);
        }
    }
}
