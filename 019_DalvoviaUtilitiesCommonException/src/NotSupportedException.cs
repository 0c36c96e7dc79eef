/*
 * Reports an unsupported object with one free-text reason stored under the reason key, under the
 * NotSupported resource id. The second constructor also forwards innerException.
 */
namespace Dalvovia.Utilities.Common.Exceptions {
    /// <summary>
    /// The name is the same as System.NotSupportedException, so code that imports both namespaces
    /// must state which one it means.
    /// </summary>
    public class NotSupportedException : DalvoviaException {
        public NotSupportedException(string reasonParameter)
          : base(ExceptionConstants.ResourceIds.NotSupported) {
            this.BaseDescription = "The object is not supported: {reason}";
            this.SetParameter(@"reason", reasonParameter);
        }

        public NotSupportedException(System.Exception innerException, string reasonParameter)
          : base(ExceptionConstants.ResourceIds.NotSupported, innerException) {
            this.BaseDescription = "The object is not supported: {reason}";
            this.SetParameter(@"reason", reasonParameter);
        }
    }
}
