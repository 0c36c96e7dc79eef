using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Configuration {
    /// <summary>
    /// Exception to be thrown when a baseline cannot be deleted because it is still in use by a publication.
    /// </summary>
    internal class BaselineStillInUseException : ConfigurationException {
        /// <summary>
        /// Constructor.
        /// </summary>
        public BaselineStillInUseException(string reasonParameter) : base(ExceptionConstants.ResourceIds.BaselineStillInUse) {
            // Only the reason is variable; the rest of the sentence is fixed for every baseline.
            this.BaseDescription = "The Baseline cannot be deleted, because it is still used by one or more publication. {reason}";
            base.SetParameter("reason", reasonParameter);
        }
        /// <summary>
        /// Constructor.
        /// </summary>
        public BaselineStillInUseException(System.Exception innerException, string reasonParameter) : base(ExceptionConstants.ResourceIds.BaselineStillInUse, innerException) {
            // Same template as the constructor above.
            this.BaseDescription = "The Baseline cannot be deleted, because it is still used by one or more publication. {reason}";
            base.SetParameter("reason", reasonParameter);
        }
    }
}
