using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Configuration {
    /// <summary>
    /// Exception to be thrown when a folder supplied by the user to determine the current folder does not match the actual value.
    /// </summary>
    internal class InvalidCurrentFolderException : ConfigurationException {
        /// <summary>
        /// Constructor.
        /// </summary>
        public InvalidCurrentFolderException(string requiredvalueParameter, string actualvalueParameter) : base(ExceptionConstants.ResourceIds.InvalidCurrentFolder) {
            // Required value is what the caller supplied as the source folder; actual value is the
            // folder currently holding the object.
            this.BaseDescription = "The supplied from folder \"{requiredvalue}\" does not match the current folder \"{actualvalue}\".";
            base.SetParameter("requiredvalue", requiredvalueParameter);
            base.SetParameter("actualvalue", actualvalueParameter);
        }
        /// <summary>
        /// Constructor.
        /// </summary>
        public InvalidCurrentFolderException(System.Exception innerException, string requiredvalueParameter, string actualvalueParameter) : base(ExceptionConstants.ResourceIds.InvalidCurrentFolder, innerException) {
            // Identical to the first constructor apart from the inner exception.
            this.BaseDescription = "The supplied from folder \"{requiredvalue}\" does not match the current folder \"{actualvalue}\".";
            base.SetParameter("requiredvalue", requiredvalueParameter);
            base.SetParameter("actualvalue", actualvalueParameter);
        }
    }
}
