using System;
using System.Collections.Generic;
using System.Diagnostics;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Dalvovia.RalreRa.Configuration.Extensions;
using Dalvovia.RalreRa.Configuration.Interfaces;
using Dalvovia.Utilities.Common.Exceptions;
using Xunit;

namespace Dalvovia.Tests.Configuration
{
    /// <summary>
    /// Building ProjectConfiguration from the options reads the setups from the database. With
    /// nothing listening on the configured port, the connection attempts are retried and then end
    /// in the part's own DBNoConnectionException naming the database and the server.
    /// </summary>
    public class ProjectConfigurationTests
    {
        [Fact]
        public void FromOptions_NoDatabaseListening_FailsWithConnectionErrorAfterRetries()
        {
            IConfiguration configuration = ConfigurationTestSupport.Build(new Dictionary<string, string>
            {
                ["Application:Name"] = "RalreRaTests",
                ["Database:DatabaseType"] = "SQLServer",
                ["Database:ConnectionString"] = ConfigurationTestSupport.SqlServerClosedPort,
                ["Database:ConnectionRetries"] = "2",
                ["Database:ConnectionLoopSleepTime"] = "00:00:00.050",
                ["FileSystem:AppDir"] = "",
                ["FileSystem:DataDir"] = "",
            });
            using ServiceProvider provider = new ServiceCollection().AddDalvoviaRalreRaConfiguration(configuration).BuildServiceProvider();

            Stopwatch stopwatch = Stopwatch.StartNew();
            DalvoviaException exception = Assert.ThrowsAny<DalvoviaException>(() => provider.GetRequiredService<IProjectConfiguration>());
            stopwatch.Stop();

            Assert.Equal(ExceptionConstants.ResourceIds.DBNoConnection, exception.ResourceId);
            Assert.StartsWith("Establishing a connection to database \"RalreRaDb\" on server \"127.0.0.1,1\" failed: ", exception.GetParameter("reason"));
            // Two attempts with a 50 ms pause between them.
            Assert.True(stopwatch.Elapsed >= TimeSpan.FromMilliseconds(50), "took " + stopwatch.Elapsed);
            Assert.True(stopwatch.Elapsed < TimeSpan.FromSeconds(30), "took " + stopwatch.Elapsed);
        }
    }
}
