/*
 * Reports that initializing the target XML file handler failed, with one reason parameter and no
 * handler name. The constructor taking innerException forwards the cause to the base alongside the
 * same resource id.
 */
using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Configuration {
    /// <summary>
    /// Exception to be thrown when the targetxmlfilehandler cannot be initialized.
    /// </summary>
    internal class TargetXmlFileHandlerInitializationFailureException : ConfigurationException {
        /// <summary>
        /// Constructor.
        /// </summary>
        public TargetXmlFileHandlerInitializationFailureException(string reasonParameter) : base(ExceptionConstants.ResourceIds.TargetXmlFileHandlerInitializationFailure) {
            // The reason is placed in quotes after the fixed sentence, so one SetParameter call
            // per constructor covers the whole template.
            this.BaseDescription = "The initialization of the target xml file handler failed. \"{reason}\"";
            base.SetParameter("reason", reasonParameter);
        }
        /// <summary>
        /// Constructor.
        /// </summary>
        public TargetXmlFileHandlerInitializationFailureException(System.Exception innerException, string reasonParameter) : base(ExceptionConstants.ResourceIds.TargetXmlFileHandlerInitializationFailure, innerException) {
            this.BaseDescription = "The initialization of the target xml file handler failed. \"{reason}\"";
            base.SetParameter("reason", reasonParameter);
        }
    }
}
