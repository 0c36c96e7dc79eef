using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Configuration
{
    /// <summary>
    /// Invalid configuration exception defined as ExceptionConstants.ResourceIds.InvalidConfigurationPart
    /// </summary>
    internal class InvalidConfigurationPartException : ConfigurationException
    {
        /// <summary>
        /// Invalid configuration exception with regared to objectParameter and valueParameter.
        /// </summary>
        /// <param name="objectParameter">Object containing the invalid configuration</param>
        /// <param name="valueParameter">Invalid configured value</param>
        public InvalidConfigurationPartException(string objectParameter, string valueParameter) : base(ExceptionConstants.ResourceIds.InvalidConfigurationPart)
        {
            // The placeholder names in braces must match the SetParameter keys exactly, so
            // "object" and "value" here pair with the two calls below; renaming one side leaves
            // the placeholder unfilled.
            base.BaseDescription = "The {object} \"{value}\" is configured incorrect. Please contact your system administrator.";
            // Keep this message identical to the one in the inner-exception constructor, since
            // both raise the same resource identifier and readers expect one wording per
            // identifier.
            base.SetParameter("object", objectParameter);
            base.SetParameter("value", valueParameter);
        }

        /// <summary>
        /// Invalid configuration exception with regared to objectParameter and valueParameter, with added InnerException.
        /// </summary>
        /// <param name="innerException">Triggered inner exception</param>
        /// <param name="objectParameter">Object containing the invalid configuration</param>
        /// <param name="valueParameter">Invalid configured value</param>
        public InvalidConfigurationPartException(System.Exception innerException, string objectParameter, string valueParameter) : base(ExceptionConstants.ResourceIds.InvalidConfigurationPart, innerException)
        {
            // Same template and keys as the constructor above; only the inner exception differs,
            // so edit both together.
            base.BaseDescription = "The {object} \"{value}\" is configured incorrect. Please contact your system administrator.";
            base.SetParameter("object", objectParameter);
            base.SetParameter("value", valueParameter);
        }

    }
}
