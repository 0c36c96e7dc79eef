/*
 * Reports a variable whose value is assigned in more than one place in a publication, under the
 * DuplicateVariableAssignmentInPublication resource id. Four strings go under variable, object,
 * version and language, matching the description's placeholders. Two related-info objects are also
 * appended to the inherited RelatedInfo collection. Both constructors do the same work, and the
 * second also forwards innerException to the base.
 */
using Dalvovia.Utilities.Common.Exceptions.RelatedInfo.Base;
using Dalvovia.Utilities.Common.Exceptions.RelatedInfo;

namespace Dalvovia.Utilities.Common.Exceptions {
    public class DuplicateVariableAssignmentInPublicationException : DalvoviaException {
        public DuplicateVariableAssignmentInPublicationException(string variableParameter, string objectParameter, string versionParameter, string languageParameter, RelatedInfoLanguageWithStatus relatedInfoLanguageWithStatus, RelatedInfoVariable relatedInfoVariable)
          : base(ExceptionConstants.ResourceIds.DuplicateVariableAssignmentInPublication) {
            // Uses the same layout as the duplicate key message, with variable in place of key.
            // Object, version and language sit together after a literal "object" and a literal
            // "v".
            this.BaseDescription = "The value for variable \"{variable}\" assigned in \"object {object} v {version} {language}\" is also assigned elsewhere.";
            this.SetParameter(@"variable", variableParameter);
            this.SetParameter(@"object", objectParameter);
            this.SetParameter(@"version", versionParameter);
            this.SetParameter(@"language", languageParameter);
            this.RelatedInfo.Add(relatedInfoLanguageWithStatus);
            // Added after the language-with-status item; both constructors keep this order.
            this.RelatedInfo.Add(relatedInfoVariable);
        }

        public DuplicateVariableAssignmentInPublicationException(System.Exception innerException, string variableParameter, string objectParameter, string versionParameter, string languageParameter, RelatedInfoLanguageWithStatus relatedInfoLanguageWithStatus, RelatedInfoVariable relatedInfoVariable)
          : base(ExceptionConstants.ResourceIds.DuplicateVariableAssignmentInPublication, innerException) {
            this.BaseDescription = "The value for variable \"{variable}\" assigned in \"object {object} v {version} {language}\" is also assigned elsewhere.";
            this.SetParameter(@"variable", variableParameter);
            this.SetParameter(@"object", objectParameter);
            this.SetParameter(@"version", versionParameter);
            this.SetParameter(@"language", languageParameter);
            this.RelatedInfo.Add(relatedInfoLanguageWithStatus);
            this.RelatedInfo.Add(relatedInfoVariable);
        }
    }
}
