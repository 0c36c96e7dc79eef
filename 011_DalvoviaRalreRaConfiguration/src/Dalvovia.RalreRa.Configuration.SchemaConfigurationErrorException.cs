using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Configuration
{
    /// <summary>
    /// Schema Configuration Error exception defined as Exceptions.SchemaError
    /// </summary>
    internal class SchemaConfigurationErrorException : ConfigurationException
    {
        /// <summary>
        /// Schema Configuration Error exception with specific reason.
        /// </summary>
        /// <param name="reasonParameter">The reason of schema context.</param>
        public SchemaConfigurationErrorException(string reasonParameter) : base(ExceptionConstants.ResourceIds.SchemaConfigurationError)
        {
            // The resource identifier is SchemaError, not named after this class; the reason
            // follows the colon.
            base.BaseDescription = "Error while reading schema: {reason}";
            base.SetParameter("reason", reasonParameter);
        }

        /// <summary>
        /// Schema Configuration Error exception with specific reason, and with added InnerException.
        /// </summary>
        /// <param name="innerException">Triggered inner exception</param>
        /// <param name="reasonParameter">The reason of schema context.</param>
        public SchemaConfigurationErrorException(System.Exception innerException, string reasonParameter) : base(ExceptionConstants.ResourceIds.SchemaConfigurationError, innerException)
        {
            // Same template and key as the constructor above.
            base.BaseDescription = "Error while reading schema: {reason}";
            base.SetParameter("reason", reasonParameter);
        }
    }
}
