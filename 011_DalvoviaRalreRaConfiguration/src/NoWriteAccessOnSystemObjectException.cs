using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Configuration {
    /// <summary>
    /// Exception to be thrown when a user has no write access on an object that requires write access for an operation.
    /// </summary>
    internal class NoWriteAccessOnSystemObjectException : ConfigurationException {
        /// <summary>
        /// Constructor.
        /// </summary>
        public NoWriteAccessOnSystemObjectException(string objecttypeParameter, string objectParameter, string reasonParameter) : base(ExceptionConstants.ResourceIds.NoWriteAccessOnSystemObject) {
            // The object type placeholder is inserted after the word "system", so it should be a
            // noun such as a kind of object.
            this.BaseDescription = "You have no write access to system {objecttype} \"{object}\". {reason}";
            base.SetParameter("objecttype", objecttypeParameter);
            base.SetParameter("object", objectParameter);
            base.SetParameter("reason", reasonParameter);
        }
        /// <summary>
        /// Constructor.
        /// </summary>
        public NoWriteAccessOnSystemObjectException(System.Exception innerException, string objecttypeParameter, string objectParameter, string reasonParameter) : base(ExceptionConstants.ResourceIds.NoWriteAccessOnSystemObject, innerException) {
            // Keep template and keys identical to the first constructor.
            this.BaseDescription = "You have no write access to system {objecttype} \"{object}\". {reason}";
            base.SetParameter("objecttype", objecttypeParameter);
            base.SetParameter("object", objectParameter);
            base.SetParameter("reason", reasonParameter);
        }
    }
}
