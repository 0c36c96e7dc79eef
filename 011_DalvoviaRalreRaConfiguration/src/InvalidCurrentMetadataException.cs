/*
 * Describes a concurrency check on a metadata field in which the value the caller expected differs
 * from the one currently stored. Each constructor records the expected and actual values, plus the
 * field id, element and type, under names that match the template placeholders; the second also
 * forwards a causing exception. Constructing the exception records text only and performs no
 * rollback itself.
 */
using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Configuration {
    /// <summary>
    /// Exception to be thrown when a value supplied by the user to determine the current metadata value does not match the actual value.
    /// </summary>
    internal class InvalidCurrentMetadataException : ConfigurationException {
        /// <summary>
        /// Constructor.
        /// </summary>
        public InvalidCurrentMetadataException(string requiredvalueParameter, string actualvalueParameter, string fieldidParameter, string fieldelementParameter, string fieldtypeParameter) : base(ExceptionConstants.ResourceIds.InvalidCurrentMetadata) {
            // The message tells the reader the operation was rolled back, so it fits only callers
            // that have undone their work before throwing. The bracketed tail lists the field id,
            // element and type after short tags.
            this.BaseDescription = "The supplied expected metadata value \"{requiredvalue}\" does not match the current database value \"{actualvalue}\" so we rolled back your operation. To make the operation work you should make sure your value matches the latest database value. [f:{fieldid} fe:{fieldelement} ft:{fieldtype}]";
            base.SetParameter("requiredvalue", requiredvalueParameter);
            base.SetParameter("actualvalue", actualvalueParameter);
            base.SetParameter("fieldid", fieldidParameter);
            base.SetParameter("fieldelement", fieldelementParameter);
            base.SetParameter("fieldtype", fieldtypeParameter);
        }
        /// <summary>
        /// Constructor.
        /// </summary>
        public InvalidCurrentMetadataException(System.Exception innerException, string requiredvalueParameter, string actualvalueParameter, string fieldidParameter, string fieldelementParameter, string fieldtypeParameter) : base(ExceptionConstants.ResourceIds.InvalidCurrentMetadata, innerException) {
            // Same template as the first constructor, kept identical so both paths produce the
            // same message.
            this.BaseDescription = "The supplied expected metadata value \"{requiredvalue}\" does not match the current database value \"{actualvalue}\" so we rolled back your operation. To make the operation work you should make sure your value matches the latest database value. [f:{fieldid} fe:{fieldelement} ft:{fieldtype}]";
            base.SetParameter("requiredvalue", requiredvalueParameter);
            base.SetParameter("actualvalue", actualvalueParameter);
            base.SetParameter("fieldid", fieldidParameter);
            base.SetParameter("fieldelement", fieldelementParameter);
            base.SetParameter("fieldtype", fieldtypeParameter);
        }
    }
}
