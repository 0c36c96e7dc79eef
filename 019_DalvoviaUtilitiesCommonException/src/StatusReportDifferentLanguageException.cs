/*
 * A parameterless notice under the StatusReportDifferentLanguage resource id. It states that the
 * publication's working language is not used in the output and that draft objects in that language
 * will block release. The second constructor only adds an inner exception.
 */
namespace Dalvovia.Utilities.Common.Exceptions {
    public class StatusReportDifferentLanguageException : DalvoviaException {
        public StatusReportDifferentLanguageException()
          : base(ExceptionConstants.ResourceIds.StatusReportDifferentLanguage) {
            this.BaseDescription = "The working language of the publication is not used in the output. Draft objects in the working language will prevent the release of this output.";
        }

        public StatusReportDifferentLanguageException(System.Exception innerException)
          : base(ExceptionConstants.ResourceIds.StatusReportDifferentLanguage, innerException) {
            this.BaseDescription = "The working language of the publication is not used in the output. Draft objects in the working language will prevent the release of this output.";
        }
    }
}
