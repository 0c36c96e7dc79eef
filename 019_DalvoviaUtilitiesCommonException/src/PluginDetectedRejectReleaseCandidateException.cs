/*
 * Takes no parameters. It carries only the PluginDetectedRejectReleaseCandidate resource id and a
 * fixed description saying that a publish post process plugin ended with RejectReleaseCandidate.
 * The second constructor adds an inner exception and nothing else.
 */
namespace Dalvovia.Utilities.Common.Exceptions {
    public class PluginDetectedRejectReleaseCandidateException : DalvoviaException {
        public PluginDetectedRejectReleaseCandidateException()
          : base(ExceptionConstants.ResourceIds.PluginDetectedRejectReleaseCandidate) {
            this.BaseDescription = "One of the publish post process plugins ended with RejectReleaseCandidate";
        }

        public PluginDetectedRejectReleaseCandidateException(System.Exception innerException)
          : base(ExceptionConstants.ResourceIds.PluginDetectedRejectReleaseCandidate, innerException) {
            this.BaseDescription = "One of the publish post process plugins ended with RejectReleaseCandidate";
        }
    }
}
