using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Configuration
{
    /// <summary>
    /// Unexpected token exception defined as Exceptions.UnexpectedToken
    /// </summary>
    internal class UnexpectedTokenException : ConfigurationException
    {
        /// <summary>
        /// Unexpected token exception with regarded to tokenParameter, expectedParameter, positionParameter and conditionparselocationParameter.
        /// </summary>
        /// <param name="tokenParameter">The token with value issue</param>
        /// <param name="expectedParameter">The expected token</param>
        /// <param name="positionParameter">At what point of the condition text the deviation occured</param>
        /// <param name="conditionparselocationParameter">Where the condition is from</param>
        public UnexpectedTokenException(string tokenParameter, string expectedParameter, string positionParameter, string conditionparselocationParameter) : base(ExceptionConstants.ResourceIds.UnexpectedToken)
        {
            // Position is a string, so callers choose its base; "conditionparselocation" names
            // where the condition came from, such as a given element.
            base.BaseDescription = "Found unexpected token \"{token}\", expected \"{expected}\" at position {position} in condition \"{conditionparselocation}\".";
            // All four keys must be set for the four placeholders; keep their names exactly as in
            // the template.
            base.SetParameter("token", tokenParameter);
            base.SetParameter("expected", expectedParameter);
            base.SetParameter("position", positionParameter);
            base.SetParameter("conditionparselocation", conditionparselocationParameter);
        }

        /// <summary>
        /// Unexpected token exception with regarded to tokenParameter, expectedParameter, positionParameter and conditionparselocationParameter with added InnerException. 
        /// </summary>
        /// <param name="innerException">Triggered inner exception</param>
        /// <param name="tokenParameter">The token with value issue</param>
        /// <param name="expectedParameter">The expected token</param>
        /// <param name="positionParameter">At what point of the condition text the deviation occured</param>
        /// <param name="conditionparselocationParameter">Where the condition is from</param>
        public UnexpectedTokenException(System.Exception innerException, string tokenParameter, string expectedParameter, string positionParameter, string conditionparselocationParameter) : base(ExceptionConstants.ResourceIds.UnexpectedToken, innerException)
        {
            // Same template and four keys as the first constructor.
            base.BaseDescription = "Found unexpected token \"{token}\", expected \"{expected}\" at position {position} in condition \"{conditionparselocation}\".";
            base.SetParameter("token", tokenParameter);
            base.SetParameter("expected", expectedParameter);
            base.SetParameter("position", positionParameter);
            base.SetParameter("conditionparselocation", conditionparselocationParameter);
        }
    }
}
