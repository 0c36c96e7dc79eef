/*
 * Signals that an application name key could not be read or does not exist at a given location,
 * under the ConfigurationRegistryCannotReadApplicationNameKey resource id. The two values are
 * stored under the keys applicationname and location, which match the placeholders in the
 * description. The second constructor differs only in forwarding innerException to the base.
 */
namespace Dalvovia.Utilities.Common.Exceptions {
    public class ConfigurationRegistryCannotReadApplicationNameKeyException : DalvoviaException {
        public ConfigurationRegistryCannotReadApplicationNameKeyException(string applicationnameParameter, string locationParameter)
          : base(ExceptionConstants.ResourceIds.ConfigurationRegistryCannotReadApplicationNameKey) {
            this.BaseDescription = "Application name \"{applicationname}\" cannot be read or does not exist in \"{location}\".";
            // The key is all lowercase to match the {applicationname} placeholder exactly.
            // Renaming one without the other leaves them unmatched.
            this.SetParameter(@"applicationname", applicationnameParameter);
            this.SetParameter(@"location", locationParameter);
        }

        public ConfigurationRegistryCannotReadApplicationNameKeyException(System.Exception innerException, string applicationnameParameter, string locationParameter)
          : base(ExceptionConstants.ResourceIds.ConfigurationRegistryCannotReadApplicationNameKey, innerException) {
            this.BaseDescription = "Application name \"{applicationname}\" cannot be read or does not exist in \"{location}\".";
            this.SetParameter(@"applicationname", applicationnameParameter);
            this.SetParameter(@"location", locationParameter);
        }
    }
}
