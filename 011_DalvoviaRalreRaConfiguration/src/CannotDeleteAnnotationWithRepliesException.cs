/*
 * Carries the error for refusing to delete an annotation that still has replies. It records the
 * annotation id and the reply count as named string parameters that match the placeholders in the
 * message template. The two constructors differ only in whether a causing exception is forwarded
 * to the base.
 */
using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Configuration {
    /// <summary>
    /// Exception to be thrown when an attempt is done to delete an annotation while it still has replies.
    /// </summary>
    internal class CannotDeleteAnnotationWithRepliesException : ConfigurationException {
        /// <summary>
        /// Constructor.
        /// </summary>
        public CannotDeleteAnnotationWithRepliesException(string annotationidParameter, string relpyCountParameter) : base(ExceptionConstants.ResourceIds.CannotDeleteAnnotationWithReplies) {
            this.BaseDescription = "The annotation cannot be deleted, because the annotation \"{annotationid}\" has \"{relpyCount}\" replies.\"";
            base.SetParameter("annotationid", annotationidParameter);
            // The count arrives as a string, so a caller converts the number first: with 3
            // replies, the value stored under relpyCount is "3".
            base.SetParameter("relpyCount", relpyCountParameter);
        }
        /// <summary>
        /// Constructor.
        /// </summary>
        public CannotDeleteAnnotationWithRepliesException(System.Exception innerException, string annotationidParameter, string relpyCountParameter) : base(ExceptionConstants.ResourceIds.CannotDeleteAnnotationWithReplies, innerException) {
            this.BaseDescription = "The annotation cannot be deleted, because the annotation \"{annotationid}\" has \"{relpyCount}\" replies.\"";
            base.SetParameter("annotationid", annotationidParameter);
            base.SetParameter("relpyCount", relpyCountParameter);
        }
    }
}
