/*
 * Has the same shape as the resource directory error but covers a single file. It uses the
 * ConfigurationResourceFileDoesNotExist resource id and stores values under resourcefile and
 * location, matching the description's placeholders. The second constructor also passes
 * innerException to the base.
 */
namespace Dalvovia.Utilities.Common.Exceptions {
    public class ConfigurationResourceFileDoesNotExistException : DalvoviaException {
        public ConfigurationResourceFileDoesNotExistException(string resourcefileParameter, string locationParameter)
          : base(ExceptionConstants.ResourceIds.ConfigurationResourceFileDoesNotExist) {
            // The description covers a file that cannot be read as well as one that does not
            // exist, so one exception serves both cases.
            this.BaseDescription = "Resource file \"{resourcefile}\" cannot be read or does not exist in \"{location}\".";
            this.SetParameter(@"resourcefile", resourcefileParameter);
            this.SetParameter(@"location", locationParameter);
        }

        public ConfigurationResourceFileDoesNotExistException(System.Exception innerException, string resourcefileParameter, string locationParameter)
          : base(ExceptionConstants.ResourceIds.ConfigurationResourceFileDoesNotExist, innerException) {
            this.BaseDescription = "Resource file \"{resourcefile}\" cannot be read or does not exist in \"{location}\".";
            this.SetParameter(@"resourcefile", resourcefileParameter);
            this.SetParameter(@"location", locationParameter);
        }
    }
}
