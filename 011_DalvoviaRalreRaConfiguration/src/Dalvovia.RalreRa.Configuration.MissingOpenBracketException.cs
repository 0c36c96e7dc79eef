using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Configuration
{
    /// <summary>
    /// No open bracket exception defined as Exceptions.MissingOpenBracket
    /// </summary>
    internal class MissingOpenBracketException : ConfigurationException
    {
        /// <summary>
        /// No open bracket exception with regarded to tokenParameter, positionParameter and conditionparselocationParameter.
        /// </summary>
        /// <param name="tokenParameter">The token that is missing</param>
        /// <param name="positionParameter">At what point of the condition text the deviation occured</param>
        /// <param name="conditionparselocationParameter">Where the condition is from</param>
        public MissingOpenBracketException(string tokenParameter, string positionParameter, string conditionparselocationParameter) : base(ExceptionConstants.ResourceIds.MissingOpenBracket)
        {
            // The opening bracket is written literally in the template; only token, position and
            // location vary.
            base.BaseDescription = "Missing \"(\", found \"{token}\" at position {position} in condition \"{conditionparselocation}\".";
            // Keys are the same three as the other missing-token exceptions.
            base.SetParameter("token", tokenParameter);
            base.SetParameter("position", positionParameter);
            base.SetParameter("conditionparselocation", conditionparselocationParameter);
        }

        /// <summary>
        /// No open bracket exception with regarded to tokenParameter, positionParameter and conditionparselocationParameter with added InnerException.
        /// </summary>
        /// <param name="innerException">Triggered inner exception</param>
        /// <param name="tokenParameter">The token that is missing</param>
        /// <param name="positionParameter">At what point of the condition text the deviation occured</param>
        /// <param name="conditionparselocationParameter">Where the condition is from</param>
        public MissingOpenBracketException(System.Exception innerException, string tokenParameter, string positionParameter, string conditionparselocationParameter) : base(ExceptionConstants.ResourceIds.MissingOpenBracket, innerException)
        {
            // Same template and keys as the constructor above.
            base.BaseDescription = "Missing \"(\", found \"{token}\" at position {position} in condition \"{conditionparselocation}\".";
            base.SetParameter("token", tokenParameter);
            base.SetParameter("position", positionParameter);
            base.SetParameter("conditionparselocation", conditionparselocationParameter);
        }
    }
}
