using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Configuration {
    /// <summary>
    /// Exception to be thrown when a card specifies no bindings for a field.
    /// </summary>
    internal class MissingMetadataBindingException : ConfigurationException {
        /// <summary>
        /// Constructor.
        /// </summary>
        public MissingMetadataBindingException(string fieldParameter) : base(ExceptionConstants.ResourceIds.MissingMetadataBinding) {
            // Single placeholder naming the field that has no binding.
            this.BaseDescription = "There is no metadata binding specified for field \"{field}\"";
            base.SetParameter("field", fieldParameter);
        }
        /// <summary>
        /// Constructor.
        /// </summary>
        public MissingMetadataBindingException(System.Exception innerException, string fieldParameter) : base(ExceptionConstants.ResourceIds.MissingMetadataBinding, innerException) {
            // Same template and key as the constructor above.
            this.BaseDescription = "There is no metadata binding specified for field \"{field}\"";
            base.SetParameter("field", fieldParameter);
        }
    }
}
