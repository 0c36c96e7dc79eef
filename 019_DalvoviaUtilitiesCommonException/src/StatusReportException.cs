/*
 * Holds the StatusReport resource id and a fixed sentence saying the report covers only the
 * objects used in the output. No parameters are set, and the second constructor adds an inner
 * exception.
 */
namespace Dalvovia.Utilities.Common.Exceptions {
    public class StatusReportException : DalvoviaException {
        public StatusReportException()
          : base(ExceptionConstants.ResourceIds.StatusReport) {
            this.BaseDescription = "This report contains only information about the objects used in this output.";
        }

        public StatusReportException(System.Exception innerException)
          : base(ExceptionConstants.ResourceIds.StatusReport, innerException) {
            this.BaseDescription = "This report contains only information about the objects used in this output.";
        }
    }
}
