/*
 * Reports that a named object does not exist, under the InvalidObject resource id, with four
 * values stored under object, value, paramname and paramvalue. The first pair forms the sentence,
 * and the second pair is recorded as a name and a quoted value inside brackets. The second
 * constructor also forwards innerException.
 */
namespace Dalvovia.Utilities.Common.Exceptions {
    public class InvalidObjectException : DalvoviaException {
        public InvalidObjectException(string objectParameter, string valueParameter, string paramnameParameter, string paramvalueParameter)
          : base(ExceptionConstants.ResourceIds.InvalidObject) {
            // {object} and {value} are unquoted and sit next to each other. A kind such as
            // "publication" and an identifier such as "42" should therefore read as one phrase.
            this.BaseDescription = "The {object} {value} does not exist. [{paramname}:\"{paramvalue}\"]";
            this.SetParameter(@"object", objectParameter);
            this.SetParameter(@"value", valueParameter);
            this.SetParameter(@"paramname", paramnameParameter);
            this.SetParameter(@"paramvalue", paramvalueParameter);
        }

        public InvalidObjectException(System.Exception innerException, string objectParameter, string valueParameter, string paramnameParameter, string paramvalueParameter)
          : base(ExceptionConstants.ResourceIds.InvalidObject, innerException) {
            this.BaseDescription = "The {object} {value} does not exist. [{paramname}:\"{paramvalue}\"]";
            this.SetParameter(@"object", objectParameter);
            this.SetParameter(@"value", valueParameter);
            this.SetParameter(@"paramname", paramnameParameter);
            this.SetParameter(@"paramvalue", paramvalueParameter);
        }
    }
}
