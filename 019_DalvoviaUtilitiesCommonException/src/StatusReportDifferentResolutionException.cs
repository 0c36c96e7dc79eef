/*
 * A parameterless notice under the StatusReportDifferentResolution resource id. It states that the
 * output resolution differs from the publication's working resolution and that draft images in the
 * working resolution will block release. The second constructor only adds an inner exception.
 */
namespace Dalvovia.Utilities.Common.Exceptions {
    public class StatusReportDifferentResolutionException : DalvoviaException {
        public StatusReportDifferentResolutionException()
          : base(ExceptionConstants.ResourceIds.StatusReportDifferentResolution) {
            this.BaseDescription = "The resolution used in the output format differs from the working resolution of the publication. Draft images in the working resolution will prevent the release of this output.";
        }

        public StatusReportDifferentResolutionException(System.Exception innerException)
          : base(ExceptionConstants.ResourceIds.StatusReportDifferentResolution, innerException) {
            this.BaseDescription = "The resolution used in the output format differs from the working resolution of the publication. Draft images in the working resolution will prevent the release of this output.";
        }
    }
}
