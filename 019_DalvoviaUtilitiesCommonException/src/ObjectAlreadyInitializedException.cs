/*
 * Reports an attempt to set an object that is already initialized, under the
 * ObjectAlreadyInitialized resource id. The object's name goes under the object key, which matches
 * the single placeholder. The second constructor also forwards innerException.
 */
namespace Dalvovia.Utilities.Common.Exceptions {
    public class ObjectAlreadyInitializedException : DalvoviaException {
        public ObjectAlreadyInitializedException(string objectParameter)
          : base(ExceptionConstants.ResourceIds.ObjectAlreadyInitialized) {
            this.BaseDescription = "The \"{object}\" cannot be set, because it is already initialized.";
            this.SetParameter(@"object", objectParameter);
        }

        public ObjectAlreadyInitializedException(System.Exception innerException, string objectParameter)
          : base(ExceptionConstants.ResourceIds.ObjectAlreadyInitialized, innerException) {
            this.BaseDescription = "The \"{object}\" cannot be set, because it is already initialized.";
            this.SetParameter(@"object", objectParameter);
        }
    }
}
