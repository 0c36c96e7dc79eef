/*
 * Reports a request for an object that is not initialized, under the ObjectNotInitialized resource
 * id. Two values go under objecttype and object, matching the description's placeholders. The
 * second constructor also forwards innerException.
 */
namespace Dalvovia.Utilities.Common.Exceptions {
    public class ObjectNotInitializedException : DalvoviaException {
        public ObjectNotInitializedException(string objecttypeParameter, string objectParameter)
          : base(ExceptionConstants.ResourceIds.ObjectNotInitialized) {
            // objecttype is unquoted and object is quoted, so a kind such as "connection" comes
            // before a quoted name.
            this.BaseDescription = "The {objecttype} \"{object}\" cannot be returned, because it is not initialized.";
            this.SetParameter(@"objecttype", objecttypeParameter);
            this.SetParameter(@"object", objectParameter);
        }

        public ObjectNotInitializedException(System.Exception innerException, string objecttypeParameter, string objectParameter)
          : base(ExceptionConstants.ResourceIds.ObjectNotInitialized, innerException) {
            this.BaseDescription = "The {objecttype} \"{object}\" cannot be returned, because it is not initialized.";
            this.SetParameter(@"objecttype", objecttypeParameter);
            this.SetParameter(@"object", objectParameter);
        }
    }
}
