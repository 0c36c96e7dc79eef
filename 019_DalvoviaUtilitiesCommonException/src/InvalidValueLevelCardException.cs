/*
 * Reports a value that was rejected for one field of an object, under the InvalidValueLevelCard
 * resource id. Callers pass twelve strings. The first four are the value, field name, object and
 * reason for the readable sentence, and the other eight are card and field details for a bracketed
 * trailer. Each is stored under the key named in its placeholder. The second constructor repeats
 * all of this and also forwards innerException.
 */
namespace Dalvovia.Utilities.Common.Exceptions {
    public class InvalidValueLevelCardException : DalvoviaException {
        /// <summary>
        /// Every argument is a string, including the ids and the field minimum and maximum, so the
        /// caller formats any numbers. With twelve positional strings, check the argument order
        /// against the parameter names.
        /// </summary>
        public InvalidValueLevelCardException(string valueParameter, string fieldnameParameter, string objectParameter, string reasonParameter, string cardidParameter, string cardelementParameter, string cardtypeParameter, string fieldidParameter, string fieldelementParameter, string fieldtypeParameter, string fieldminParameter, string fieldmaxParameter)
          : base(ExceptionConstants.ResourceIds.InvalidValueLevelCard) {
            // Inside the brackets, each short label comes before one placeholder: c before cardid,
            // ce before cardelement, ct before cardtype, f before fieldid, fe before fieldelement
            // and ft before fieldtype. The labels fmin and fmax come before fieldmin and fieldmax.
            this.BaseDescription = "Value \"{value}\" is invalid for the \"{fieldname}\" field of object \"{object}\". {reason} [c:{cardid} ce:{cardelement} ct:{cardtype} f:{fieldid} fe:{fieldelement} ft:{fieldtype} fmin:{fieldmin} fmax:{fieldmax}]";
            this.SetParameter(@"value", valueParameter);
            this.SetParameter(@"fieldname", fieldnameParameter);
            this.SetParameter(@"object", objectParameter);
            // {reason} follows a full stop without quotes, so the reason should read as a sentence
            // of its own.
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

        public InvalidValueLevelCardException(System.Exception innerException, string valueParameter, string fieldnameParameter, string objectParameter, string reasonParameter, string cardidParameter, string cardelementParameter, string cardtypeParameter, string fieldidParameter, string fieldelementParameter, string fieldtypeParameter, string fieldminParameter, string fieldmaxParameter)
          : base(ExceptionConstants.ResourceIds.InvalidValueLevelCard, innerException) {
            this.BaseDescription = "Value \"{value}\" is invalid for the \"{fieldname}\" field of object \"{object}\". {reason} [c:{cardid} ce:{cardelement} ct:{cardtype} f:{fieldid} fe:{fieldelement} ft:{fieldtype} fmin:{fieldmin} fmax:{fieldmax}]";
            this.SetParameter(@"value", valueParameter);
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
