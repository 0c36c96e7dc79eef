/*
 * Reports two configuration settings whose values clash, under the ConfigurationInvalidCombination
 * resource id. The caller supplies two name/value pairs and a location, and each is stored under a
 * key that matches a placeholder in the description. The inner-exception constructor repeats the
 * same text and keys, so any edit must be made in both constructors.
 */
namespace Dalvovia.Utilities.Common.Exceptions {
    public class ConfigurationInvalidCombinationException : DalvoviaException {
        public ConfigurationInvalidCombinationException(string object1Parameter, string value1Parameter, string object2Parameter, string value2Parameter, string locationParameter)
          : base(ExceptionConstants.ResourceIds.ConfigurationInvalidCombination) {
            // The text puts value1 right after object1 and value2 right after object2. Arguments
            // must therefore be passed as pairs, in the order name, value, name, value, location.
            this.BaseDescription = "Invalid combination of \"{object1}\" \"{value1}\" and \"{object2}\" \"{value2}\" in \"{location}\".";
            this.SetParameter(@"object1", object1Parameter);
            this.SetParameter(@"value1", value1Parameter);
            this.SetParameter(@"object2", object2Parameter);
            this.SetParameter(@"value2", value2Parameter);
            this.SetParameter(@"location", locationParameter);
        }

        public ConfigurationInvalidCombinationException(System.Exception innerException, string object1Parameter, string value1Parameter, string object2Parameter, string value2Parameter, string locationParameter)
          : base(ExceptionConstants.ResourceIds.ConfigurationInvalidCombination, innerException) {
            this.BaseDescription = "Invalid combination of \"{object1}\" \"{value1}\" and \"{object2}\" \"{value2}\" in \"{location}\".";
            this.SetParameter(@"object1", object1Parameter);
            this.SetParameter(@"value1", value1Parameter);
            this.SetParameter(@"object2", object2Parameter);
            this.SetParameter(@"value2", value2Parameter);
            this.SetParameter(@"location", locationParameter);
        }
    }
}
