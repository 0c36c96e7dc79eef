/*
 * A fixed-text, parameterless notice under the StatusReportCondionalFiltering resource id. It
 * states that conditional filtering removed objects and that draft objects left out will block
 * release of the output. The second constructor only adds an inner exception.
 */
namespace Dalvovia.Utilities.Common.Exceptions {
    public class StatusReportCondionalFilteringException : DalvoviaException {
        public StatusReportCondionalFilteringException()
          : base(ExceptionConstants.ResourceIds.StatusReportCondionalFiltering) {
            this.BaseDescription = "Conditional filtering removed some objects from this output. Draft objects not included in this output will prevent the release of this output.";
        }

        public StatusReportCondionalFilteringException(System.Exception innerException)
          : base(ExceptionConstants.ResourceIds.StatusReportCondionalFiltering, innerException) {
            this.BaseDescription = "Conditional filtering removed some objects from this output. Draft objects not included in this output will prevent the release of this output.";
        }
    }
}
