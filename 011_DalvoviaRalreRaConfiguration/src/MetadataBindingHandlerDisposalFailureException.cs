/*
 * Wraps an error returned by a named metadata binding handler while it was being disposed. It
 * stores the handler name and the reported reason as the two template parameters. The second
 * constructor also keeps the original exception by passing it to the base with the same resource
 * id.
 */
using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Configuration {
    /// <summary>
    /// Exception to be thrown when the metadatabinding handler cannot be disposed.
    /// </summary>
    internal class MetadataBindingHandlerDisposalFailureException : ConfigurationException {
        /// <summary>
        /// Constructor.
        /// </summary>
        public MetadataBindingHandlerDisposalFailureException(string handlernameParameter, string reasonParameter) : base(ExceptionConstants.ResourceIds.MetadataBindingHandlerDisposalFailure) {
            // The reason is shown in quotes after a colon, so the handler's own error text is set
            // apart from the fixed sentence.
            this.BaseDescription = "The metadata binding handler \"{handlername}\" returned the following error while disposing: \"{reason}\"";
            base.SetParameter("handlername", handlernameParameter);
            base.SetParameter("reason", reasonParameter);
        }
        /// <summary>
        /// Constructor.
        /// </summary>
        public MetadataBindingHandlerDisposalFailureException(System.Exception innerException, string handlernameParameter, string reasonParameter) : base(ExceptionConstants.ResourceIds.MetadataBindingHandlerDisposalFailure, innerException) {
            this.BaseDescription = "The metadata binding handler \"{handlername}\" returned the following error while disposing: \"{reason}\"";
            base.SetParameter("handlername", handlernameParameter);
            base.SetParameter("reason", reasonParameter);
        }
    }
}
