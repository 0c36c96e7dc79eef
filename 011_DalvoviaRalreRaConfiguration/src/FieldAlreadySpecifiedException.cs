using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Configuration {
    /// <summary>
    /// Exception to be thrown when a certain field is specified multiple times, while this is not allowed.
    /// </summary>
    internal class FieldAlreadySpecifiedException : ConfigurationException {
        /// <summary>
        /// Constructor.
        /// </summary>
        public FieldAlreadySpecifiedException(string fieldelementParameter, string levelParameter) : base(ExceptionConstants.ResourceIds.FieldAlreadySpecified) {
            // Both placeholders are required; the level parameter names where the duplicate was
            // found, since the same field may appear once per level.
            this.BaseDescription = "The field \"{fieldelement}\" can only be specified once on level \"{level}\".";
            base.SetParameter("fieldelement", fieldelementParameter);
            base.SetParameter("level", levelParameter);
        }
        /// <summary>
        /// Constructor.
        /// </summary>
        public FieldAlreadySpecifiedException(System.Exception innerException, string fieldelementParameter, string levelParameter) : base(ExceptionConstants.ResourceIds.FieldAlreadySpecified, innerException) {
            // Keep this template and its keys identical to the other constructor.
            this.BaseDescription = "The field \"{fieldelement}\" can only be specified once on level \"{level}\".";
            base.SetParameter("fieldelement", fieldelementParameter);
            base.SetParameter("level", levelParameter);
        }
    }
}
