using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Configuration
{
    /// <summary>
    /// Invalid product definition exception defined as Exceptions.InvalidProductDefinition
    /// </summary>
    internal class InvalidProductDefinitionException : ConfigurationException
    {
        /// <summary>
        /// Invalid product definition exception with specific reason.
        /// </summary>
        /// <param name="reasonParameter">The reason of making the Product Definition invalid.</param>
        public InvalidProductDefinitionException(string reasonParameter) : base(ExceptionConstants.ResourceIds.InvalidProductDefinition)
        {
            // The reason is appended after the colon as given; an empty reason leaves the message
            // ending at the colon.
            base.BaseDescription = "The product definition is invalid: {reason}";
            base.SetParameter("reason", reasonParameter);
        }

        /// <summary>
        /// Invalid product definition exception with specific reason, and with added InnerException.
        /// </summary>
        /// <param name="innerException">Triggered inner exception</param>
        /// <param name="reasonParameter">The reason of making the Product Definition invalid.</param>
        public InvalidProductDefinitionException(System.Exception innerException, string reasonParameter) : base(ExceptionConstants.ResourceIds.InvalidProductDefinition, innerException)
        {
            // Same template and key as the first constructor.
            base.BaseDescription = "The product definition is invalid: {reason}";
            base.SetParameter("reason", reasonParameter);
        }
    }
}
