/*
 * Builds the error for an event whose progress information may not be deleted because of its
 * status. It stores the progress id and the status text under the keys used in the template. The
 * constructor with innerException keeps the cause by handing it to the base along with the same
 * resource id.
 */
using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Configuration {
    /// <summary>
    /// Exception to be thrown when attempting to delete an event that cannot be deleted.
    /// </summary>
    internal class CannotDeleteEventException : ConfigurationException {
        /// <summary>
        /// Constructor.
        /// </summary>
        public CannotDeleteEventException(string progressidParameter, string statusParameter) : base(ExceptionConstants.ResourceIds.CannotDeleteEvent) {
            this.BaseDescription = "The progress information cannot be deleted, because the event \"{progressid}\" has status \"{status}\".";
            // The key spelled here must match {progressid} in the template exactly.
            base.SetParameter("progressid", progressidParameter);
            base.SetParameter("status", statusParameter);
        }
        /// <summary>
        /// Constructor.
        /// </summary>
        public CannotDeleteEventException(System.Exception innerException, string progressidParameter, string statusParameter) : base(ExceptionConstants.ResourceIds.CannotDeleteEvent, innerException) {
            this.BaseDescription = "The progress information cannot be deleted, because the event \"{progressid}\" has status \"{status}\".";
            base.SetParameter("progressid", progressidParameter);
            base.SetParameter("status", statusParameter);
        }
    }
}
