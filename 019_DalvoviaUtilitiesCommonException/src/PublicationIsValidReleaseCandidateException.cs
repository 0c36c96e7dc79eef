/*
 * Carries the PublicationIsValidReleaseCandidate resource id and a fixed statement that the
 * publication is a valid release candidate. No parameters are set, and the second constructor adds
 * only an inner exception.
 */
namespace Dalvovia.Utilities.Common.Exceptions {
    public class PublicationIsValidReleaseCandidateException : DalvoviaException {
        public PublicationIsValidReleaseCandidateException()
          : base(ExceptionConstants.ResourceIds.PublicationIsValidReleaseCandidate) {
            this.BaseDescription = "This publication is a valid release candidate.";
        }

        public PublicationIsValidReleaseCandidateException(System.Exception innerException)
          : base(ExceptionConstants.ResourceIds.PublicationIsValidReleaseCandidate, innerException) {
            this.BaseDescription = "This publication is a valid release candidate.";
        }
    }
}
