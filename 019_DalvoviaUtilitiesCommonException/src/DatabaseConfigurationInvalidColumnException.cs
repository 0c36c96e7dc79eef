/*
 * Reports a database configuration problem under the DatabaseConfigurationInvalidColumn resource
 * id, with a single value, the database error text, stored under databaseerror. The second
 * constructor forwards innerException, so the underlying database failure travels with the report.
 */
namespace Dalvovia.Utilities.Common.Exceptions {
    public class DatabaseConfigurationInvalidColumnException : DalvoviaException {
        public DatabaseConfigurationInvalidColumnException(string databaseerrorParameter)
          : base(ExceptionConstants.ResourceIds.DatabaseConfigurationInvalidColumn) {
            // The error text is already wrapped in quotes inside the description, so callers
            // should pass the raw message rather than one that is already quoted.
            this.BaseDescription = "Invalid database configuration: \"{databaseerror}\". Make sure that all necessary, upgrade script are executed successfully.";
            this.SetParameter(@"databaseerror", databaseerrorParameter);
        }

        public DatabaseConfigurationInvalidColumnException(System.Exception innerException, string databaseerrorParameter)
          : base(ExceptionConstants.ResourceIds.DatabaseConfigurationInvalidColumn, innerException) {
            this.BaseDescription = "Invalid database configuration: \"{databaseerror}\". Make sure that all necessary, upgrade script are executed successfully.";
            this.SetParameter(@"databaseerror", databaseerrorParameter);
        }
    }
}
