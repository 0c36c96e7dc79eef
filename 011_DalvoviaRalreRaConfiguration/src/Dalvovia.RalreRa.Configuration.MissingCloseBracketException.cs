using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Configuration
{
    /// <summary>
    /// No close bracket exception defined as Exceptions.MissingCloseBracket
    /// </summary>
    internal class MissingCloseBracketException : ConfigurationException
    {
        /// <summary>
        /// No close bracket exception with regarded to tokenParameter, positionParameter and conditionparselocationParameter.
        /// </summary>
        /// <param name="tokenParameter">The token that is missing</param>
        /// <param name="positionParameter">At what point of the condition text the deviation occured</param>
        /// <param name="conditionparselocationParameter">Where the condition is from</param>
        public MissingCloseBracketException(string tokenParameter, string positionParameter, string conditionparselocationParameter) : base(ExceptionConstants.ResourceIds.MissingCloseBracket)
        {
            // Counterpart of the open bracket case, with a literal closing bracket in the text.
            base.BaseDescription = "Missing \")\", found \"{token}\" at position {position} in condition \"{conditionparselocation}\".";
            // Same three keys; each must match its placeholder.
            base.SetParameter("token", tokenParameter);
            base.SetParameter("position", positionParameter);
            base.SetParameter("conditionparselocation", conditionparselocationParameter);
        }

        /// <summary>
        /// No close bracket exception with regarded to tokenParameter, positionParameter and conditionparselocationParameter with added InnerException.
        /// </summary>
        /// <param name="innerException">Triggered inner exception</param>
        /// <param name="tokenParameter">The token that is missing</param>
        /// <param name="positionParameter">At what point of the condition text the deviation occured</param>
        /// <param name="conditionparselocationParameter">Where the condition is from</param>
        public MissingCloseBracketException(System.Exception innerException, string tokenParameter, string positionParameter, string conditionparselocationParameter) : base(ExceptionConstants.ResourceIds.MissingCloseBracket, innerException)
        {
            // Same template and keys as the first constructor.
            base.BaseDescription = "Missing \")\", found \"{token}\" at position {position} in condition \"{conditionparselocation}\".";
            base.SetParameter("token", tokenParameter);
            base.SetParameter("position", positionParameter);
            base.SetParameter("conditionparselocation", conditionparselocationParameter);
        }
    }
}
