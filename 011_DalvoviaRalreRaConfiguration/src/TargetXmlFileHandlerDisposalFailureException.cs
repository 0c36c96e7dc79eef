/*
 * Wraps an error returned by a named target XML file handler while it was being disposed, with the
 * handler name and the reason as template parameters. It has the same shape as the metadata
 * binding disposal exception but its own resource id and text, so callers can tell which kind of
 * handler failed.
 */
using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Configuration {
    /// <summary>
    /// Exception to be thrown when the targetxmlfilehandler cannot be disposed.
    /// </summary>
    internal class TargetXmlFileHandlerDisposalFailureException : ConfigurationException {
        /// <summary>
        /// Constructor.
        /// </summary>
        public TargetXmlFileHandlerDisposalFailureException(string handlernameParameter, string reasonParameter) : base(ExceptionConstants.ResourceIds.TargetXmlFileHandlerDisposalFailure) {
            // The reason is quoted after a colon, so the handler's own error text appears as
            // given.
            this.BaseDescription = "The target xml file handler \"{handlername}\" returned the following error while disposing: \"{reason}\"";
            base.SetParameter("handlername", handlernameParameter);
            base.SetParameter("reason", reasonParameter);
        }
        /// <summary>
        /// Constructor.
        /// </summary>
        public TargetXmlFileHandlerDisposalFailureException(System.Exception innerException, string handlernameParameter, string reasonParameter) : base(ExceptionConstants.ResourceIds.TargetXmlFileHandlerDisposalFailure, innerException) {
            this.BaseDescription = "The target xml file handler \"{handlername}\" returned the following error while disposing: \"{reason}\"";
            base.SetParameter("handlername", handlernameParameter);
            base.SetParameter("reason", reasonParameter);
        }
    }
}
