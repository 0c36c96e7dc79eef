/*
 * Reports a required parameter whose value is wrong, with a free-text reason, under the
 * ConfigurationRequiredParameterValueNotCorrect resource id. The three values go under parameter,
 * value and reason, which are the names of the description's placeholders. Both constructors set
 * identical text, and the second also forwards innerException.
 */
namespace Dalvovia.Utilities.Common.Exceptions {
    public class ConfigurationRequiredParameterValueNotCorrectException : DalvoviaException {
        public ConfigurationRequiredParameterValueNotCorrectException(string parameterParameter, string valueParameter, string reasonParameter)
          : base(ExceptionConstants.ResourceIds.ConfigurationRequiredParameterValueNotCorrect) {
            // {reason} sits unquoted after a full stop, so the reason argument should be a
            // complete sentence of its own, such as "Must be a positive number."
            this.BaseDescription = "The required parameter \"{parameter}\" contains an incorrect value \"{value}\". {reason}";
            this.SetParameter(@"parameter", parameterParameter);
            this.SetParameter(@"value", valueParameter);
            this.SetParameter(@"reason", reasonParameter);
        }

        public ConfigurationRequiredParameterValueNotCorrectException(System.Exception innerException, string parameterParameter, string valueParameter, string reasonParameter)
          : base(ExceptionConstants.ResourceIds.ConfigurationRequiredParameterValueNotCorrect, innerException) {
            this.BaseDescription = "The required parameter \"{parameter}\" contains an incorrect value \"{value}\". {reason}";
            this.SetParameter(@"parameter", parameterParameter);
            this.SetParameter(@"value", valueParameter);
            this.SetParameter(@"reason", reasonParameter);
        }
    }
}
