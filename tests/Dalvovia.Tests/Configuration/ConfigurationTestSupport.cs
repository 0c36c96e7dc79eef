/*
 * DatabaseOptions passes four settings through Build, binds the Database section onto
 * DatabaseOptions with Configure, and resolves the monitor from a new service provider, so each
 * call gets its own provider.
 */
using System.Collections.Generic;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;
using Dalvovia.RalreRa.Configuration.Options;

namespace Dalvovia.Tests.Configuration
{
    /// <summary>
    /// Builds configurations and option monitors the way a host would, from in-memory settings.
    /// Port 1 on the loopback address is used as the database server: nothing listens there, so
    /// connecting fails at once.
    /// </summary>
    internal static class ConfigurationTestSupport
    {
        /// <summary>
        /// Connect Timeout=1 caps each failed attempt at one second, and Pooling=false makes every
        /// open try a new connection instead of reusing a pooled one.
        /// </summary>
        public const string SqlServerClosedPort = "Data Source=127.0.0.1,1;Initial Catalog=RalreRaDb;User ID=ralrera;Password=secret;Connect Timeout=1;Pooling=false";
        public const string OracleClosedPort = "Data Source=127.0.0.1:1/RALRERA;User Id=ralrera;Password=secret;Connection Timeout=1;Pooling=false";

        public static IConfiguration Build(IDictionary<string, string> settings)
        {
            return new ConfigurationBuilder().AddInMemoryCollection(settings).Build();
        }

        public static IOptionsMonitor<DatabaseOptions> DatabaseOptions(string databaseType, string connectionString)
        {
            // One retry and a 10 millisecond sleep keep any connection loop that reads these
            // options short.
            IConfiguration configuration = Build(new Dictionary<string, string>
            {
                ["Database:DatabaseType"] = databaseType,
                ["Database:ConnectionString"] = connectionString,
                ["Database:ConnectionRetries"] = "1",
                ["Database:ConnectionLoopSleepTime"] = "00:00:00.010",
            });
            ServiceCollection services = new ServiceCollection();
            // The keys above reach DatabaseOptions only if Section names their "Database" prefix;
            // otherwise the options keep their defaults.
            services.Configure<DatabaseOptions>(configuration.GetSection(Dalvovia.RalreRa.Configuration.Options.DatabaseOptions.Section));
            return services.BuildServiceProvider().GetRequiredService<IOptionsMonitor<DatabaseOptions>>();
        }
    }
}
