/*
 * Reports a missing value for one field of an object, under the MissingValueLevelCard resource id.
 * It takes the same details as the invalid value error, minus the value itself. That makes eleven
 * strings: three for the sentence and eight for the bracketed card and field trailer. Each is
 * stored under the key named by its placeholder. The second constructor does the same and forwards
 * innerException.
 */
namespace Dalvovia.Utilities.Common.Exceptions {
    public class MissingValueLevelCardException : DalvoviaException {
        /// <summary>
        /// Here fieldname comes first, whereas the invalid value error starts with value. Reusing
        /// an argument list from one for the other would shift every argument by one position.
        /// </summary>
        public MissingValueLevelCardException(string fieldnameParameter, string objectParameter, string reasonParameter, string cardidParameter, string cardelementParameter, string cardtypeParameter, string fieldidParameter, string fieldelementParameter, string fieldtypeParameter, string fieldminParameter, string fieldmaxParameter)
          : base(ExceptionConstants.ResourceIds.MissingValueLevelCard) {
            // The bracketed trailer is identical to the invalid value error's, so both messages
            // carry the same card and field labels.
            this.BaseDescription = "Value is missing for the \"{fieldname}\" field of object \"{object}\". {reason} [c:{cardid} ce:{cardelement} ct:{cardtype} f:{fieldid} fe:{fieldelement} ft:{fieldtype} fmin:{fieldmin} fmax:{fieldmax}]";
            this.SetParameter(@"fieldname", fieldnameParameter);
            this.SetParameter(@"object", objectParameter);
            // reason follows a full stop without quotes, so pass a complete sentence.
            this.SetParameter(@"reason", reasonParameter);
            this.SetParameter(@"cardid", cardidParameter);
            this.SetParameter(@"cardelement", cardelementParameter);
            this.SetParameter(@"cardtype", cardtypeParameter);
            this.SetParameter(@"fieldid", fieldidParameter);
            this.SetParameter(@"fieldelement", fieldelementParameter);
            this.SetParameter(@"fieldtype", fieldtypeParameter);
            // fieldmin and fieldmax are strings, so limits such as 1 and 99 are passed as "1" and
            // "99".
            this.SetParameter(@"fieldmin", fieldminParameter);
            this.SetParameter(@"fieldmax", fieldmaxParameter);
        }

        public MissingValueLevelCardException(System.Exception innerException, string fieldnameParameter, string objectParameter, string reasonParameter, string cardidParameter, string cardelementParameter, string cardtypeParameter, string fieldidParameter, string fieldelementParameter, string fieldtypeParameter, string fieldminParameter, string fieldmaxParameter)
          : base(ExceptionConstants.ResourceIds.MissingValueLevelCard, innerException) {
            this.BaseDescription = "Value is missing for the \"{fieldname}\" field of object \"{object}\". {reason} [c:{cardid} ce:{cardelement} ct:{cardtype} f:{fieldid} fe:{fieldelement} ft:{fieldtype} fmin:{fieldmin} fmax:{fieldmax}]";
            this.SetParameter(@"fieldname", fieldnameParameter);
            this.SetParameter(@"object", objectParameter);
            this.SetParameter(@"reason", reasonParameter);
            this.SetParameter(@"cardid", cardidParameter);
            this.SetParameter(@"cardelement", cardelementParameter);
            this.SetParameter(@"cardtype", cardtypeParameter);
            this.SetParameter(@"fieldid", fieldidParameter);
            this.SetParameter(@"fieldelement", fieldelementParameter);
            this.SetParameter(@"fieldtype", fieldtypeParameter);
            this.SetParameter(@"fieldmin", fieldminParameter);
            this.SetParameter(@"fieldmax", fieldmaxParameter);
        }
    }
}
