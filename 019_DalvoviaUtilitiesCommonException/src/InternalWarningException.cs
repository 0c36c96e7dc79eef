/*
 * The warning counterpart of the internal error. It stores one reason string under the reason key,
 * uses the InternalWarning resource id, and can carry an inner exception through the second
 * constructor.
 */
namespace Dalvovia.Utilities.Common.Exceptions {
    public class InternalWarningException : DalvoviaException {
        public InternalWarningException(string reasonParameter)
          : base(ExceptionConstants.ResourceIds.InternalWarning) {
            this.BaseDescription = "Internal warning: {reason}";
            this.SetParameter(@"reason", reasonParameter);
        }

        public InternalWarningException(System.Exception innerException, string reasonParameter)
          : base(ExceptionConstants.ResourceIds.InternalWarning, innerException) {
            this.BaseDescription = "Internal warning: {reason}";
            this.SetParameter(@"reason", reasonParameter);
        }
    }
}
