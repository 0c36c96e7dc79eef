/*
 * Reports an invalid database configuration with a free-text reason, under the
 * InvalidDatabaseConfiguration resource id. The second constructor also forwards innerException.
 */
namespace Dalvovia.Utilities.Common.Exceptions {
    public class InvalidDatabaseConfigurationException : DalvoviaException {
        public InvalidDatabaseConfigurationException(string reasonParameter)
          : base(ExceptionConstants.ResourceIds.InvalidDatabaseConfiguration) {
            // Unlike the invalid column error, {reason} is not quoted and is followed by a full
            // stop. The reason should therefore be a phrase without its own closing period.
            this.BaseDescription = "Invalid database configuration: {reason}. Make sure that all necessary, upgrade script are executed successfully.";
            this.SetParameter(@"reason", reasonParameter);
        }

        public InvalidDatabaseConfigurationException(System.Exception innerException, string reasonParameter)
          : base(ExceptionConstants.ResourceIds.InvalidDatabaseConfiguration, innerException) {
            this.BaseDescription = "Invalid database configuration: {reason}. Make sure that all necessary, upgrade script are executed successfully.";
            this.SetParameter(@"reason", reasonParameter);
        }
    }
}
