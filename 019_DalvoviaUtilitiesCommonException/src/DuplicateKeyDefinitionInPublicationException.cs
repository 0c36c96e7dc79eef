/*
 * Reports a key definition whose value is assigned in more than one place within a publication,
 * under the DuplicateKeyDefinitionInPublication resource id. Each constructor stores four strings
 * under key, object, version and language. It also appends one RelatedInfoLanguageWithStatus item
 * to the inherited RelatedInfo collection. The second constructor also hands innerException to the
 * base.
 */
using Dalvovia.Utilities.Common.Exceptions.RelatedInfo.Base;
using Dalvovia.Utilities.Common.Exceptions.RelatedInfo;

namespace Dalvovia.Utilities.Common.Exceptions {
    public class DuplicateKeyDefinitionInPublicationException : DalvoviaException {
        public DuplicateKeyDefinitionInPublicationException(string keyParameter, string objectParameter, string versionParameter, string languageParameter, RelatedInfoLanguageWithStatus relatedInfoLanguageWithStatus)
          : base(ExceptionConstants.ResourceIds.DuplicateKeyDefinitionInPublication) {
            // The text lays out object, version and language as one quoted identifier, with a
            // literal "object" before the first and a literal "v" before the version. All three
            // values should be supplied for that identifier to read sensibly.
            this.BaseDescription = "The value for key definition \"{key}\" assigned in \"object {object} v {version} {language}\" is also assigned elsewhere.";
            this.SetParameter(@"key", keyParameter);
            this.SetParameter(@"object", objectParameter);
            this.SetParameter(@"version", versionParameter);
            this.SetParameter(@"language", languageParameter);
            // This is the only related-info item attached here; the duplicate variable error
            // attaches a second one for the variable.
            this.RelatedInfo.Add(relatedInfoLanguageWithStatus);
        }

        public DuplicateKeyDefinitionInPublicationException(System.Exception innerException, string keyParameter, string objectParameter, string versionParameter, string languageParameter, RelatedInfoLanguageWithStatus relatedInfoLanguageWithStatus)
          : base(ExceptionConstants.ResourceIds.DuplicateKeyDefinitionInPublication, innerException) {
            this.BaseDescription = "The value for key definition \"{key}\" assigned in \"object {object} v {version} {language}\" is also assigned elsewhere.";
            this.SetParameter(@"key", keyParameter);
            this.SetParameter(@"object", objectParameter);
            this.SetParameter(@"version", versionParameter);
            this.SetParameter(@"language", languageParameter);
            this.RelatedInfo.Add(relatedInfoLanguageWithStatus);
        }
    }
}
