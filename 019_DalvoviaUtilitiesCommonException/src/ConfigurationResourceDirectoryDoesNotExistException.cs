/*
 * Raised when a resource directory cannot be read or does not exist at a location, under the
 * ConfigurationResourceDirectoryDoesNotExist resource id. The directory and location are stored
 * under the keys resourcedirectory and location, which match the placeholders. The two
 * constructors differ only in whether innerException reaches the base.
 */
namespace Dalvovia.Utilities.Common.Exceptions {
    public class ConfigurationResourceDirectoryDoesNotExistException : DalvoviaException {
        public ConfigurationResourceDirectoryDoesNotExistException(string resourcedirectoryParameter, string locationParameter)
          : base(ExceptionConstants.ResourceIds.ConfigurationResourceDirectoryDoesNotExist) {
            this.BaseDescription = "Resource directory \"{resourcedirectory}\" cannot be read or does not exist in \"{location}\".";
            this.SetParameter(@"resourcedirectory", resourcedirectoryParameter);
            this.SetParameter(@"location", locationParameter);
        }

        /// <summary>
        /// Use this form when a lower-level failure led to the report, so that the failure travels
        /// with it.
        /// </summary>
        public ConfigurationResourceDirectoryDoesNotExistException(System.Exception innerException, string resourcedirectoryParameter, string locationParameter)
          : base(ExceptionConstants.ResourceIds.ConfigurationResourceDirectoryDoesNotExist, innerException) {
            this.BaseDescription = "Resource directory \"{resourcedirectory}\" cannot be read or does not exist in \"{location}\".";
            this.SetParameter(@"resourcedirectory", resourcedirectoryParameter);
            this.SetParameter(@"location", locationParameter);
        }
    }
}
