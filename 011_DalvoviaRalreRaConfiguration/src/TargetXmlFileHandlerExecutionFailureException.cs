/*
 * Wraps an error that a named target XML file handler reported during processing, keeping the
 * handler name and the reason under keys that match the template. The second constructor adds the
 * causing exception, which it hands to the base together with the same resource id.
 */
using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Configuration {
    /// <summary>
    /// Exception to be thrown when an error is reported by the targetxmlfilehandler while executing the processing.
    /// </summary>
    internal class TargetXmlFileHandlerExecutionFailureException : ConfigurationException {
        /// <summary>
        /// Constructor.
        /// </summary>
        public TargetXmlFileHandlerExecutionFailureException(string handlernameParameter, string reasonParameter) : base(ExceptionConstants.ResourceIds.TargetXmlFileHandlerExecutionFailure) {
            // This text lacks the words about disposing, which is the only difference from the
            // template of the disposal variant.
            this.BaseDescription = "The target xml file handler \"{handlername}\" returned the following error: \"{reason}\"";
            base.SetParameter("handlername", handlernameParameter);
            base.SetParameter("reason", reasonParameter);
        }
        /// <summary>
        /// Constructor.
        /// </summary>
        public TargetXmlFileHandlerExecutionFailureException(System.Exception innerException, string handlernameParameter, string reasonParameter) : base(ExceptionConstants.ResourceIds.TargetXmlFileHandlerExecutionFailure, innerException) {
            this.BaseDescription = "The target xml file handler \"{handlername}\" returned the following error: \"{reason}\"";
            base.SetParameter("handlername", handlernameParameter);
            base.SetParameter("reason", reasonParameter);
        }
    }
}
