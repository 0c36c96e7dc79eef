/*
 * Checks the service registrations added by AddDalvoviaRalreRaConfiguration from in-memory
 * settings. Register builds the settings and the collection. The tests then inspect the
 * descriptors, build a validating provider, or resolve the database configuration alone. They also
 * expect a missing or unknown database type to throw during registration.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Database;
using Dalvovia.RalreRa.Configuration.Extensions;
using Dalvovia.RalreRa.Configuration.Interfaces;
using Xunit;

namespace Dalvovia.Tests.Configuration
{
    /// <summary>
    /// AddDalvoviaRalreRaConfiguration wires the services for the database type named in the
    /// settings. The container is validated on build, so every dependency of IProjectConfiguration
    /// must be resolvable, without any service being created (creating them reads the database).
    /// </summary>
    public class ServiceCollectionExtensionsTests
    {
        /// <summary>
        /// Leaves DatabaseType out of the settings when null is passed, so the missing-key case can
        /// be tested. The connection string is set in every case.
        /// </summary>
        private static IServiceCollection Register(string databaseType, string connectionString)
        {
            var settings = new Dictionary<string, string> { ["Database:ConnectionString"] = connectionString };
            if (databaseType != null)
            {
                settings["Database:DatabaseType"] = databaseType;
            }
            IConfiguration configuration = ConfigurationTestSupport.Build(settings);
            return new ServiceCollection().AddDalvoviaRalreRaConfiguration(configuration);
        }

        [Theory]
        [InlineData("SQLServer", typeof(DatabaseConfigurationSqlServer))]
        [InlineData("Oracle", typeof(DatabaseConfigurationOracle))]
        public void Registration_ResolvesAllDependenciesOfProjectConfiguration(string databaseType, Type databaseConfigurationType)
        {
            // The SQL Server closed-port string is used for Oracle too. Only descriptors are
            // inspected and a provider built, and no database configuration is constructed.
            IServiceCollection services = Register(databaseType, ConfigurationTestSupport.SqlServerClosedPort);

            // Single requires exactly one IDatabaseConfiguration descriptor, and its
            // implementation type must follow the DatabaseType setting.
            Assert.Equal(databaseConfigurationType, services.Single(d => d.ServiceType == typeof(IDatabaseConfiguration)).ImplementationType);
            Assert.Equal(typeof(ProjectConfiguration), services.Single(d => d.ServiceType == typeof(IProjectConfiguration)).ImplementationType);
            // At least one hosted service must be registered.
            Assert.Contains(services, d => d.ServiceType == typeof(IHostedService));

            // Throws when any constructor parameter of a registered service has no registration.
            using ServiceProvider provider = services.BuildServiceProvider(new ServiceProviderOptions { ValidateOnBuild = true, ValidateScopes = true });
        }

        [Fact]
        public void Registration_SqlServer_DatabaseConfigurationComesFromTheDatabaseSection()
        {
            IServiceCollection services = Register("SQLServer", ConfigurationTestSupport.SqlServerClosedPort);
            using ServiceProvider provider = services.BuildServiceProvider();

            // Unlike IProjectConfiguration, this service can be resolved against the closed port:
            // constructing it parses the string but does not connect.
            IDatabaseConfiguration databaseConfiguration = provider.GetRequiredService<IDatabaseConfiguration>();

            Assert.IsType<DatabaseConfigurationSqlServer>(databaseConfiguration);
            Assert.Equal(BaseDatabaseType.SQLServer, databaseConfiguration.BaseDatabaseType);
            // From these settings, SQL Server reports dbo as its schema.
            Assert.Equal("dbo", databaseConfiguration.SchemaName);
            Assert.Equal(ConfigurationTestSupport.SqlServerClosedPort, databaseConfiguration.GetNormalizedConnectionString());
        }

        [Theory]
        [InlineData(null)]
        [InlineData("7")]
        public void Registration_UnknownDatabaseType_IsRefused(string databaseType)
        {
            // Both a missing type and the text 7 are refused while registering, before any
            // provider is built.
            Assert.Throws<ArgumentOutOfRangeException>(() => Register(databaseType, ConfigurationTestSupport.SqlServerClosedPort));
        }
    }
}
