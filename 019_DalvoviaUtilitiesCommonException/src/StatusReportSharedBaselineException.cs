/*
 * A parameterless notice under the StatusReportSharedBaseline resource id. It states that the
 * Baseline is shared with other publications and that its draft objects left out of this output
 * will block release. The second constructor only adds an inner exception.
 */
namespace Dalvovia.Utilities.Common.Exceptions {
    public class StatusReportSharedBaselineException : DalvoviaException {
        public StatusReportSharedBaselineException()
          : base(ExceptionConstants.ResourceIds.StatusReportSharedBaseline) {
            this.BaseDescription = "The Baseline is shared with other publications. Draft objects that are part of the Baseline but not included in this output will prevent the release of this output.";
        }

        public StatusReportSharedBaselineException(System.Exception innerException)
          : base(ExceptionConstants.ResourceIds.StatusReportSharedBaseline, innerException) {
            this.BaseDescription = "The Baseline is shared with other publications. Draft objects that are part of the Baseline but not included in this output will prevent the release of this output.";
        }
    }
}
