/*
 * Wraps an error that a named metadata binding handler reported during processing, keeping the
 * handler name and its reason under keys that match the template placeholders. The template
 * differs from the disposal variant only in lacking the words about disposing, so the two can be
 * told apart both by class and by text.
 */
using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Configuration {
    /// <summary>
    /// Exception to be thrown when an error is reported by the metadatabinding handler while executing the processing.
    /// </summary>
    internal class MetadataBindingHandlerExecutionFailureException : ConfigurationException {
        /// <summary>
        /// Constructor.
        /// </summary>
        public MetadataBindingHandlerExecutionFailureException(string handlernameParameter, string reasonParameter) : base(ExceptionConstants.ResourceIds.MetadataBindingHandlerExecutionFailure) {
            // Both constructors must use these same keys, handlername and reason, or a placeholder
            // has no value stored for it.
            this.BaseDescription = "The metadata binding handler \"{handlername}\" returned the following error: \"{reason}\"";
            base.SetParameter("handlername", handlernameParameter);
            base.SetParameter("reason", reasonParameter);
        }
        /// <summary>
        /// Constructor.
        /// </summary>
        public MetadataBindingHandlerExecutionFailureException(System.Exception innerException, string handlernameParameter, string reasonParameter) : base(ExceptionConstants.ResourceIds.MetadataBindingHandlerExecutionFailure, innerException) {
            this.BaseDescription = "The metadata binding handler \"{handlername}\" returned the following error: \"{reason}\"";
            base.SetParameter("handlername", handlernameParameter);
            base.SetParameter("reason", reasonParameter);
        }
    }
}
