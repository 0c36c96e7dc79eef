/*
 * A general-purpose error under the InternalError resource id, with a single free-text reason
 * stored under the reason key. The second constructor also attaches the underlying exception.
 */
namespace Dalvovia.Utilities.Common.Exceptions {
    public class InternalErrorException : DalvoviaException {
        public InternalErrorException(string reasonParameter)
          : base(ExceptionConstants.ResourceIds.InternalError) {
            this.BaseDescription = "Internal error: {reason}";
            this.SetParameter(@"reason", reasonParameter);
        }

        public InternalErrorException(System.Exception innerException, string reasonParameter)
          : base(ExceptionConstants.ResourceIds.InternalError, innerException) {
            this.BaseDescription = "Internal error: {reason}";
            this.SetParameter(@"reason", reasonParameter);
        }
    }
}
