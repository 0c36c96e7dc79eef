/*
 * A fixed-text error under the StoreResultInvalidContext resource id, for a result that cannot be
 * stored because of an invalid context. The second constructor adds an inner exception.
 */
namespace Dalvovia.Utilities.Common.Exceptions {
    public class StoreResultInvalidContextException : DalvoviaException {
        public StoreResultInvalidContextException()
          : base(ExceptionConstants.ResourceIds.StoreResultInvalidContext) {
            this.BaseDescription = @"Unable to store the result: Invalid context.";
        }

        public StoreResultInvalidContextException(System.Exception innerException)
          : base(ExceptionConstants.ResourceIds.StoreResultInvalidContext, innerException) {
            this.BaseDescription = @"Unable to store the result: Invalid context.";
        }
    }
}
