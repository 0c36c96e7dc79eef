using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Configuration {
    /// <summary>
    /// Exception to be thrown when an attempt is done to unpublish a publication that has never been deployed before.
    /// </summary>
    internal class PublicationNotDeployedException : ConfigurationException {
        /// <summary>
        /// Constructor.
        /// </summary>
        public PublicationNotDeployedException(string objectNameParameter) : base(ExceptionConstants.ResourceIds.PublicationNotDeployed) {
            // Only publications that are deployed may be unpublished.
            this.BaseDescription = "You are not allowed to unpublish publication \"{objectName}\", because it is not deployed.";
            base.SetParameter("objectName", objectNameParameter);
        }
        /// <summary>
        /// Constructor.
        /// </summary>
        public PublicationNotDeployedException(System.Exception innerException, string objectNameParameter) : base(ExceptionConstants.ResourceIds.PublicationNotDeployed, innerException) {
            // Identical to the first constructor apart from the inner exception.
            this.BaseDescription = "You are not allowed to unpublish publication \"{objectName}\", because it is not deployed.";
            base.SetParameter("objectName", objectNameParameter);
        }
    }
}
