/*
 * Raised when a required configuration parameter is absent from a location, under the
 * ConfigurationRequiredParameterNotFound resource id. The parameter name goes under the key object
 * and the place searched under location, matching the description's placeholders. The second
 * constructor also passes innerException to the base.
 */
namespace Dalvovia.Utilities.Common.Exceptions {
    public class ConfigurationRequiredParameterNotFoundException : DalvoviaException {
        public ConfigurationRequiredParameterNotFoundException(string objectParameter, string locationParameter)
          : base(ExceptionConstants.ResourceIds.ConfigurationRequiredParameterNotFound) {
            this.BaseDescription = "The required parameter \"{object}\" was not found in \"{location}\".";
            this.SetParameter(@"object", objectParameter);
            this.SetParameter(@"location", locationParameter);
        }

        /// <summary>
        /// Sets the same text and keys as the first constructor, so keep the two in step when
        /// editing.
        /// </summary>
        public ConfigurationRequiredParameterNotFoundException(System.Exception innerException, string objectParameter, string locationParameter)
          : base(ExceptionConstants.ResourceIds.ConfigurationRequiredParameterNotFound, innerException) {
            this.BaseDescription = "The required parameter \"{object}\" was not found in \"{location}\".";
            this.SetParameter(@"object", objectParameter);
            this.SetParameter(@"location", locationParameter);
        }
    }
}
