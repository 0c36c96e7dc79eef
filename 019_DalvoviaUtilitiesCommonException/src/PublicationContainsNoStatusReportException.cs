/*
 * Carries only the PublicationContainsNoStatusReport resource id and a fixed sentence, and has no
 * parameters to set. The second constructor attaches an inner exception and is otherwise the same.
 */
namespace Dalvovia.Utilities.Common.Exceptions {
    public class PublicationContainsNoStatusReportException : DalvoviaException {
        public PublicationContainsNoStatusReportException()
          : base(ExceptionConstants.ResourceIds.PublicationContainsNoStatusReport) {
            this.BaseDescription = "This publication contains no status report.";
        }

        public PublicationContainsNoStatusReportException(System.Exception innerException)
          : base(ExceptionConstants.ResourceIds.PublicationContainsNoStatusReport, innerException) {
            this.BaseDescription = "This publication contains no status report.";
        }
    }
}
