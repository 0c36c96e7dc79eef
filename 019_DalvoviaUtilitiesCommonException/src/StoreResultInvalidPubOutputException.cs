/*
 * Another store result error, using the StoreResultInvalidPubOutput resource id and fixed text
 * about an invalid publication output. The text has no placeholders, so no SetParameter calls
 * follow. The second constructor adds an inner exception.
 */
namespace Dalvovia.Utilities.Common.Exceptions {
    public class StoreResultInvalidPubOutputException : DalvoviaException {
        public StoreResultInvalidPubOutputException()
          : base(ExceptionConstants.ResourceIds.StoreResultInvalidPubOutput) {
            this.BaseDescription = @"Unable to store the result: Invalid publication output.";
        }

        public StoreResultInvalidPubOutputException(System.Exception innerException)
          : base(ExceptionConstants.ResourceIds.StoreResultInvalidPubOutput, innerException) {
            this.BaseDescription = @"Unable to store the result: Invalid publication output.";
        }
    }
}
