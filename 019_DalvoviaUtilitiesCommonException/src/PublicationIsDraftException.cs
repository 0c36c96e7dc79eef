/*
 * A parameterless type with the PublicationIsDraft resource id and a fixed description. The
 * inner-exception constructor differs only in what it passes to the base.
 */
namespace Dalvovia.Utilities.Common.Exceptions {
    public class PublicationIsDraftException : DalvoviaException {
        public PublicationIsDraftException()
          : base(ExceptionConstants.ResourceIds.PublicationIsDraft) {
            this.BaseDescription = "This publication is a draft.";
        }

        public PublicationIsDraftException(System.Exception innerException)
          : base(ExceptionConstants.ResourceIds.PublicationIsDraft, innerException) {
            this.BaseDescription = "This publication is a draft.";
        }
    }
}
