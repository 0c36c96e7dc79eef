using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Configuration
{
    /// <summary>
    /// Schema Validation Error exception defined as Exceptions.SchemaValidationError
    /// </summary>
    internal class SchemaValidationErrorException : ConfigurationException
    {
        /// <summary>
        /// Schema Validation Error exception with specific reason.
        /// </summary>
        /// <param name="reasonParameter">The reason of validation failure</param>
        public SchemaValidationErrorException(string reasonParameter) : base(ExceptionConstants.ResourceIds.SchemaValidationError)
        {
            // Same pattern as the schema error, with a separate identifier, SchemaValidationError.
            base.BaseDescription = "XML validation failed: {reason}";
            base.SetParameter("reason", reasonParameter);
        }

        /// <summary>
        /// Schema Validation Error exception with specific reason, and with added InnerException.
        /// </summary>
        /// <param name="innerException">Triggered inner exception</param>
        /// <param name="reasonParameter">The reason of validation failure</param>
        public SchemaValidationErrorException(System.Exception innerException, string reasonParameter) : base(ExceptionConstants.ResourceIds.SchemaValidationError, innerException)
        {
            // Same template and key as the first constructor.
            base.BaseDescription = "XML validation failed: {reason}";
            base.SetParameter("reason", reasonParameter);
        }
    }
}
