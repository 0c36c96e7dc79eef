/*
 * Reports that initializing the metadata binding handler failed, using a single reason parameter.
 * Unlike the execution and disposal variants, it carries no handler name. The second constructor
 * also forwards the causing exception to the base.
 */
using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Configuration {
    /// <summary>
    /// Exception to be thrown when the metadatabinding handler cannot be initialized.
    /// </summary>
    internal class MetadataBindingHandlerInitializationFailureException : ConfigurationException {
        /// <summary>
        /// Constructor.
        /// </summary>
        public MetadataBindingHandlerInitializationFailureException(string reasonParameter) : base(ExceptionConstants.ResourceIds.MetadataBindingHandlerInitializationFailure) {
            // The reason follows the fixed sentence in quotes, so each constructor needs only one
            // SetParameter call.
            this.BaseDescription = "The initialization of the metadata binding handler failed. \"{reason}\"";
            base.SetParameter("reason", reasonParameter);
        }
        /// <summary>
        /// Constructor.
        /// </summary>
        public MetadataBindingHandlerInitializationFailureException(System.Exception innerException, string reasonParameter) : base(ExceptionConstants.ResourceIds.MetadataBindingHandlerInitializationFailure, innerException) {
            this.BaseDescription = "The initialization of the metadata binding handler failed. \"{reason}\"";
            base.SetParameter("reason", reasonParameter);
        }
    }
}
