/*
 * Reports that an image in a given resolution is unavailable, under the ResolutionUnavailable
 * resource id. Four values go under object, version, language and resolution, which are the names
 * of the placeholders. The second constructor also forwards innerException.
 */
namespace Dalvovia.Utilities.Common.Exceptions {
    public class ResolutionUnavailableException : DalvoviaException {
        public ResolutionUnavailableException(string objectParameter, string versionParameter, string languageParameter, string resolutionParameter)
          : base(ExceptionConstants.ResourceIds.ResolutionUnavailable) {
            // The four placeholders sit inside one pair of quotes, with a literal "v" before the
            // version. This follows the object, version and language layout of the duplicate key
            // and variable errors, with the resolution added at the end.
            this.BaseDescription = "Image \"{object} v {version} {language} {resolution}\" is unavailable.";
            this.SetParameter(@"object", objectParameter);
            this.SetParameter(@"version", versionParameter);
            this.SetParameter(@"language", languageParameter);
            this.SetParameter(@"resolution", resolutionParameter);
        }

        public ResolutionUnavailableException(System.Exception innerException, string objectParameter, string versionParameter, string languageParameter, string resolutionParameter)
          : base(ExceptionConstants.ResourceIds.ResolutionUnavailable, innerException) {
            this.BaseDescription = "Image \"{object} v {version} {language} {resolution}\" is unavailable.";
            this.SetParameter(@"object", objectParameter);
            this.SetParameter(@"version", versionParameter);
            this.SetParameter(@"language", languageParameter);
            this.SetParameter(@"resolution", resolutionParameter);
        }
    }
}
