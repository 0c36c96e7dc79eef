/*
 * Registers the configuration services in a dependency injection container. With a null
 * configuration, only IProjectConfiguration is registered, resolving to
 * ProjectConfiguration.Current. Otherwise five options sections are bound, and database-specific
 * services are chosen from the "Database:DatabaseType" value. Shared setup singletons,
 * ProjectConfiguration and the PostStartup hosted service are then added. In both database
 * branches, every vendor data class is registered twice, as its concrete type and as its base type
 * forwarding to that same instance.
 */
using System;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Options;
using Dalvovia.RalreRa.Configuration.Database;
using Dalvovia.RalreRa.Configuration.Interfaces;
using Dalvovia.RalreRa.Configuration.Options;
using Dalvovia.RalreRa.Configuration.Setup.CardTypeSetup;
using Dalvovia.RalreRa.Configuration.Setup.Folder;
using Dalvovia.RalreRa.Configuration.Setup.LOV;
using Dalvovia.RalreRa.Configuration.Setup.Privilege;
using Dalvovia.RalreRa.Configuration.Setup.Search;
using Dalvovia.RalreRa.Configuration.Setup.Table;
using Dalvovia.Utilities.Common;
using Dalvovia.Utilities.Logging;

namespace Dalvovia.RalreRa.Configuration.Extensions
{
    /// <summary>
    /// Extension methods whose calls each return the same IServiceCollection, so registrations can
    /// be chained into one expression.
    /// </summary>
    public static class ServiceCollectionExtensions
    {
        /// <summary>
        /// Registers <see cref="IProjectConfiguration"/> singleton.
        /// </summary>
        /// <param name="services">DI container/configuration.</param>
        /// <param name="configuration">Contains sources like web.config, environment variables, argurments, ...</param>
        public static IServiceCollection AddDalvoviaRalreRaConfiguration(this IServiceCollection services, IConfiguration configuration)
        {
            // Checking for null first keeps configuration.GetSection from being called on a null
            // instance, which would throw a NullReferenceException.
            if (configuration == null)
            {
                // Without configuration only the legacy singleton is supported
                services.AddSingleton<IProjectConfiguration>(provider => ProjectConfiguration.Current);
                // Returning here skips every options binding, setup service and the hosted
                // service, so only IProjectConfiguration is resolvable from this branch.
                return services;
            }

            // GetValue<BaseDatabaseType> converts the configured string to the enum, and a missing
            // key yields the enum's default value, which is passed on unchanged. The
            // ExceptionResources and XmlResolverUsingCatalog factories capture configuration and
            // read their file paths only when first resolved.
            return services
                // The options sections read by the services below
                .Configure<DatabaseOptions>(configuration.GetSection(DatabaseOptions.Section))
                .Configure<ApplicationOptions>(configuration.GetSection(ApplicationOptions.Section))
                .Configure<AuthenticationOptions>(configuration.GetSection(AuthenticationOptions.Section))
                .Configure<FileSystemOptions>(configuration.GetSection(FileSystemOptions.Section))
                .Configure<SolrLuceneOptions>(configuration.GetSection(SolrLuceneOptions.Section))
                // The if/else to now choose the appropriate Database services
                .AddDatabaseSpecificServices(configuration.GetValue<BaseDatabaseType>("Database:DatabaseType"))
                // Then all the sub configuration files/classes
                .AddSingleton<IDalvoviaPasswordSettings, DalvoviaPasswordSettings>()
                .AddSingleton<IConfigurationFileSetup, Setup.ConfigurationFileSetup>()
                // Register two singletons to break circular dependency
                .AddSingleton<IExceptionResources, ExceptionResources>(provider => new ExceptionResources(configuration.GetValue<string>("FileSystem:ResourceDir")))
                .AddSingleton<IXmlResolverUsingCatalog, XmlResolverUsingCatalog>(provider => new XmlResolverUsingCatalog(configuration.GetValue<string>("FileSystem:XMLCatalogFile")))
                // Now we decide which services/classes are shared amongst all BaseDatbaseTypes
                .AddSingleton<ITableSetup, TableSetup>()
                .AddSingleton<IFolderSetup, FolderSetup>()
                .AddSingleton<ILOVSetup, LOVSetup>()
                .AddSingleton<ICardTypeFieldSetup, CardTypeFieldSetup>()
                .AddSingleton<IPrivilegeSetup, PrivilegeSetup>()
                .AddSingleton<ISearchSetup, SearchSetup>()
                // Finally we declare the Configuration class which consumes all the services:
                .AddSingleton<IProjectConfiguration, ProjectConfiguration>()
                .AddHostedService<PostStartup>();
        }

        /// <summary>
        /// Registers specific database services depending on database type
        /// </summary>
        private static IServiceCollection AddDatabaseSpecificServices(this IServiceCollection services, BaseDatabaseType databaseType)
        {
            // This switch is the only place the vendor is chosen, so supporting another
            // BaseDatabaseType needs a new case here, or registration throws.
            switch (databaseType)
            {
                case BaseDatabaseType.Oracle:
                    // Each base type is mapped through GetRequiredService to the Oracle type, so
                    // injecting either FolderSetupData or FolderSetupDataOracle returns one shared
                    // singleton rather than two separate instances.
                    return services
                        .AddSingleton<IDatabaseConfiguration, DatabaseConfigurationOracle>()
                        .AddSingleton<FolderSetupDataOracle>()
                        .AddSingleton<FolderSetupData>(provider => provider.GetRequiredService<FolderSetupDataOracle>())
                        .AddSingleton<PrivilegeSetupDataOracle>()
                        .AddSingleton<PrivilegeSetupData>(provider => provider.GetRequiredService<PrivilegeSetupDataOracle>())
                        .AddSingleton<CardTypeFieldSetupDataOracle>()
                        .AddSingleton<CardTypeFieldSetupData>(provider => provider.GetRequiredService<CardTypeFieldSetupDataOracle>())
                        .AddSingleton<LOVSetupDataOracle>()
                        .AddSingleton<LOVSetupData>(provider => provider.GetRequiredService<LOVSetupDataOracle>());
                case BaseDatabaseType.SQLServer:
                    // Same pattern with the SQL Server types. Both branches register the same four
                    // base types plus IDatabaseConfiguration, so consumers of those types resolve
                    // whichever vendor is configured.
                    return services
                        .AddSingleton<IDatabaseConfiguration, DatabaseConfigurationSqlServer>()
                        .AddSingleton<FolderSetupDataSqlServer>()
                        .AddSingleton<FolderSetupData>(provider => provider.GetRequiredService<FolderSetupDataSqlServer>())
                        .AddSingleton<PrivilegeSetupDataSqlServer>()
                        .AddSingleton<PrivilegeSetupData>(provider => provider.GetRequiredService<PrivilegeSetupDataSqlServer>())
                        .AddSingleton<CardTypeFieldSetupDataSqlServer>()
                        .AddSingleton<CardTypeFieldSetupData>(provider => provider.GetRequiredService<CardTypeFieldSetupDataSqlServer>())
                        .AddSingleton<LOVSetupDataSqlServer>()
                        .AddSingleton<LOVSetupData>(provider => provider.GetRequiredService<LOVSetupDataSqlServer>());
                default:
                    // This throws while services are being registered, before the container is
                    // built, so a bad DatabaseType fails at startup. The exception names the
                    // parameter, not the configured value.
                    throw new ArgumentOutOfRangeException(nameof(databaseType));
            }
        }
    }
}
