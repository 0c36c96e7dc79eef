/*
 * Checks the SQL Server and Oracle database configurations built from options. A Provider entry is
 * removed and the remaining keywords come back upper-cased, with their values untouched. A string
 * without Provider passes through unchanged. A keyword the vendor parser rejects makes the
 * constructor throw an invalid-parameter error that names the Connect object. Each configuration
 * is built directly from the options helper, so these tests never contact a database.
 */
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Database;
using Dalvovia.Utilities.Common.Exceptions;
using Xunit;

namespace Dalvovia.Tests.Configuration
{
    /// <summary>
    /// The vendor configurations drop a Provider entry, writing the remaining keys upper-cased,
    /// leave a string without Provider as given, and reject a string their driver cannot parse.
    /// </summary>
    public class DatabaseConfigurationTests
    {
        [Fact]
        public void SqlServer_ProviderIsDroppedAndKeysUpperCased()
        {
            // Provider is an OLE DB keyword. The expected string below has it removed and keeps
            // the other entries in their given order.
            var configuration = new DatabaseConfigurationSqlServer(ConfigurationTestSupport.DatabaseOptions("SQLServer",
                "Provider=SQLOLEDB;Data Source=127.0.0.1,1;Initial Catalog=RalreRaDb;User ID=ralrera;Password=secret"));

            // Only the keys are upper-cased; values keep their case, so the catalog stays mixed
            // case and the user and password stay lower case.
            Assert.Equal("DATA SOURCE=127.0.0.1,1;INITIAL CATALOG=RalreRaDb;USER ID=ralrera;PASSWORD=secret", configuration.GetNormalizedConnectionString());
            // ToString gives three bracketed parts: server, catalog and user. The password is not
            // among them.
            Assert.Equal("[127.0.0.1,1][RalreRaDb][ralrera]", configuration.ToString());
            Assert.Equal(BaseDatabaseType.SQLServer, configuration.BaseDatabaseType);
        }

        [Fact]
        public void SqlServer_WithoutProvider_IsKeptAsGiven()
        {
            var configuration = new DatabaseConfigurationSqlServer(ConfigurationTestSupport.DatabaseOptions("SQLServer", ConfigurationTestSupport.SqlServerClosedPort));

            // Without a Provider entry the string is returned exactly as given, and its keys are
            // not upper-cased.
            Assert.Equal(ConfigurationTestSupport.SqlServerClosedPort, configuration.GetNormalizedConnectionString());
        }

        [Fact]
        public void SqlServer_UnknownKeyword_IsAnInvalidConnectParameter()
        {
            // The string is parsed in the constructor, so the error surfaces while the
            // configuration is being built, before any method is called.
            DalvoviaException exception = Assert.ThrowsAny<DalvoviaException>(() =>
                new DatabaseConfigurationSqlServer(ConfigurationTestSupport.DatabaseOptions("SQLServer", "Data Source=127.0.0.1,1;Bogus Keyword=1")));

            Assert.Equal(ExceptionConstants.ResourceIds.InvalidParameter, exception.ResourceId);
            Assert.Equal("Connect", exception.GetParameter("object"));
        }

        [Fact]
        public void Oracle_ProviderIsDroppedAndKeysUpperCased()
        {
            var configuration = new DatabaseConfigurationOracle(ConfigurationTestSupport.DatabaseOptions("Oracle",
                "Provider=OraOLEDB.Oracle;Data Source=127.0.0.1:1/RALRERA;User Id=ralrera;Password=secret;Connection Timeout=1;Pooling=false"));

            Assert.Equal("DATA SOURCE=127.0.0.1:1/RALRERA;USER ID=ralrera;PASSWORD=secret;CONNECTION TIMEOUT=1;POOLING=false", configuration.GetNormalizedConnectionString());
            // For Oracle the first bracket is empty. Host, port and service all sit in Data
            // Source, which fills the second bracket, and the user fills the third.
            Assert.Equal("[][127.0.0.1:1/RALRERA][ralrera]", configuration.ToString());
            Assert.Equal(BaseDatabaseType.Oracle, configuration.BaseDatabaseType);
        }

        [Fact]
        public void Oracle_UnknownKeyword_IsAnInvalidConnectParameter()
        {
            DalvoviaException exception = Assert.ThrowsAny<DalvoviaException>(() =>
                new DatabaseConfigurationOracle(ConfigurationTestSupport.DatabaseOptions("Oracle", "Data Source=127.0.0.1:1/RALRERA;Bogus Keyword=1")));

            Assert.Equal(ExceptionConstants.ResourceIds.InvalidParameter, exception.ResourceId);
            Assert.Equal("Connect", exception.GetParameter("object"));
        }

        [Fact]
        public void SqlServer_UnparsableString_DoesNotCarryThePassword()
        {
            DalvoviaException exception = Assert.ThrowsAny<DalvoviaException>(() =>
                new DatabaseConfigurationSqlServer(ConfigurationTestSupport.DatabaseOptions("SQLServer", "Data Source=127.0.0.1,1;Password=secret;Bogus Keyword=1")));

            // The rejected string is carried in the exception's value parameter. The input
            // contained a password, and this checks that the password text is absent from that
            // parameter.
            Assert.DoesNotContain("secret", exception.GetParameter("value"));
        }
    }
}
