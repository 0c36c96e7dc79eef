/*
 * Reports a value whose type is not allowed on a field. It carries the value type, the field name,
 * a free-text reason and three field identifiers. Both constructors pass a fixed resource id to
 * ConfigurationException and fill the six named parameters in the same order; the one taking
 * innerException also forwards the cause.
 */
using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Configuration {
    /// <summary>
    /// Exception to be thrown when a value of an invalid value type is found for a field.
    /// </summary>
    internal class InvalidValueTypeForFieldTypeException : ConfigurationException {
        /// <summary>
        /// Constructor.
        /// </summary>
        public InvalidValueTypeForFieldTypeException(string valuetypeParameter, string fieldnameParameter, string reasonParameter, string fieldidParameter, string fieldelementParameter, string fieldtypeParameter) : base(ExceptionConstants.ResourceIds.InvalidValueTypeForFieldType) {
            // The reason placeholder sits unquoted between the main sentence and the bracketed
            // tail, so a caller can supply a full sentence of its own. The identifiers stay
            // together after their short tags at the end.
            this.BaseDescription = "Value type \"{valuetype}\" is not allowed on field \"{fieldname}\". {reason} [f:{fieldid} fe:{fieldelement} ft:{fieldtype}]";
            base.SetParameter("valuetype", valuetypeParameter);
            base.SetParameter("fieldname", fieldnameParameter);
            base.SetParameter("reason", reasonParameter);
            base.SetParameter("fieldid", fieldidParameter);
            base.SetParameter("fieldelement", fieldelementParameter);
            base.SetParameter("fieldtype", fieldtypeParameter);
        }
        /// <summary>
        /// Constructor.
        /// </summary>
        public InvalidValueTypeForFieldTypeException(System.Exception innerException, string valuetypeParameter, string fieldnameParameter, string reasonParameter, string fieldidParameter, string fieldelementParameter, string fieldtypeParameter) : base(ExceptionConstants.ResourceIds.InvalidValueTypeForFieldType, innerException) {
            // Kept word for word equal to the template in the first constructor.
            this.BaseDescription = "Value type \"{valuetype}\" is not allowed on field \"{fieldname}\". {reason} [f:{fieldid} fe:{fieldelement} ft:{fieldtype}]";
            base.SetParameter("valuetype", valuetypeParameter);
            base.SetParameter("fieldname", fieldnameParameter);
            base.SetParameter("reason", reasonParameter);
            base.SetParameter("fieldid", fieldidParameter);
            base.SetParameter("fieldelement", fieldelementParameter);
            base.SetParameter("fieldtype", fieldtypeParameter);
        }
    }
}
