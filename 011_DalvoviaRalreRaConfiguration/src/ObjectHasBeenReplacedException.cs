using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Configuration {
    /// <summary>
    /// Exception to be thrown when a concurrency operation has been executed on an object and it has been replaced by another object since then.
    /// </summary>
    internal class ObjectHasBeenReplacedException : ConfigurationException {
        /// <summary>
        /// Constructor.
        /// </summary>
        public ObjectHasBeenReplacedException(string objectParameter, string reasonParameter) : base(ExceptionConstants.ResourceIds.ObjectHasBeenReplaced) {
            // The reason placeholder is appended after the fixed sentence, so it should read as a
            // complete sentence of its own.
            this.BaseDescription = "Unable to complete your request, because the {object} has been replaced with another one. {reason}";
            base.SetParameter("object", objectParameter);
            base.SetParameter("reason", reasonParameter);
        }
        /// <summary>
        /// Constructor.
        /// </summary>
        public ObjectHasBeenReplacedException(System.Exception innerException, string objectParameter, string reasonParameter) : base(ExceptionConstants.ResourceIds.ObjectHasBeenReplaced, innerException) {
            // Same template and keys as the constructor above.
            this.BaseDescription = "Unable to complete your request, because the {object} has been replaced with another one. {reason}";
            base.SetParameter("object", objectParameter);
            base.SetParameter("reason", reasonParameter);
        }
    }
}
