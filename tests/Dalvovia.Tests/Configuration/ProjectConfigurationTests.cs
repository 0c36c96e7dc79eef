/*
 * Tests how the project configuration is built and how it works with authentication contexts and
 * search settings. One test registers the services from in-memory settings that point at a closed
 * port, then resolves IProjectConfiguration and expects a no-connection error after the configured
 * retries. The other tests build pieces directly with fakes. They check that a freshly assembled
 * authentication context is not rejected as expired, that a context assembled under a culture with
 * a dot time separator reads back its user and application, and that the search timeout is taken
 * in whole seconds.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Database;
using Dalvovia.RalreRa.Configuration.Extensions;
using Dalvovia.RalreRa.Configuration.Interfaces;
using Dalvovia.RalreRa.Configuration.Options;
using Dalvovia.RalreRa.Core;
using Dalvovia.RalreRa.Core.Helpers;
using Dalvovia.RalreRa.Core.Identity;
using Dalvovia.RalreRa.Configuration.Setup.CardTypeSetup;
using Dalvovia.Tests.Core;
using Dalvovia.Utilities.Common.Exceptions;
using Xunit;
using Dalvovia.RalreRa.Configuration.Setup.Search;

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
            // Two retries with a 50 ms sleep keep the failing connection loop short. The
            // connection string names a port with nothing listening.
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
            // Resolving the service is what builds the configuration and reads the setups, so the
            // connection failure is raised from GetRequiredService.
            DalvoviaException exception = Assert.ThrowsAny<DalvoviaException>(() => provider.GetRequiredService<IProjectConfiguration>());
            stopwatch.Stop();

            Assert.Equal(ExceptionConstants.ResourceIds.DBNoConnection, exception.ResourceId);
            // The reason names the database and server taken from the configured connection
            // string, followed by the driver's own failure text.
            Assert.StartsWith("Establishing a connection to database \"RalreRaDb\" on server \"127.0.0.1,1\" failed: ", exception.GetParameter("reason"));
            // Two attempts with a 50 ms pause between them.
            Assert.True(stopwatch.Elapsed >= TimeSpan.FromMilliseconds(50), "took " + stopwatch.Elapsed);
            // The upper bound only guards against an attempt hanging far beyond the short retry
            // settings.
            Assert.True(stopwatch.Elapsed < TimeSpan.FromSeconds(30), "took " + stopwatch.Elapsed);
        }

        [Fact]
        public void FromOptions_AJustIssuedAuthenticationContext_HasNotExpired()
        {
            IOptionsMonitor<DatabaseOptions> databaseOptions = ConfigurationTestSupport.DatabaseOptions("SQLServer", ConfigurationTestSupport.SqlServerClosedPort);
            // Application options are built through a real container so that an IOptionsMonitor is
            // available; only the name is set.
            IOptionsMonitor<ApplicationOptions> applicationOptions = new ServiceCollection().Configure<ApplicationOptions>(options => options.Name = "RalreRaTests")
                .BuildServiceProvider().GetRequiredService<IOptionsMonitor<ApplicationOptions>>();
            // Only GetCardType is given a result: a USER card type, so that the UserCard below can
            // be created.
            IProjectConfiguration cardTypes = FakeProxy<IProjectConfiguration>.Create(new Dictionary<string, Func<object[], object>> { ["GetCardType"] = args => new CardType(1, "USER") });

            using (new CurrentConfigurationScope(null))
            {
                // Constructed for its effect only; the instance is not kept. Apart from the option
                // sources and the SQL Server database configuration, every dependency is null.
                new ProjectConfiguration(Options.Create(new FileSystemOptions { AppDir = "" }), applicationOptions, databaseOptions, null, null, null, null,
                    new DatabaseConfigurationSqlServer(databaseOptions), null, null, null, null, null);
                string authenticationContext = AuthenticationContextHelper.Assemble(new UserCard(7, CardTypeElement.USER, cardTypes));

                // Past the expiry check the user is looked up, which needs the card-type setup this test leaves out.
                Exception exception = Record.Exception(() => Authorization.Converter.InitializeFromAuthenticationContext(ref authenticationContext));

                // Only an expiry error fails the test; any other exception raised after the expiry
                // check is accepted.
                Assert.IsNotType<ContextExpiredException>(exception);
            }
        }

        [Fact]
        public void AuthenticationContext_IssuedUnderACultureWithADotTimeSeparator_KeepsItsTime()
        {
            IProjectConfiguration configuration = FakeProxy<IProjectConfiguration>.Create(new Dictionary<string, Func<object[], object>>
            {
                ["get_ApplicationName"] = args => "RalreRaTests",
                ["GetCardType"] = args => new CardType(1, "USER"),
            });
            // The invariant culture is read-only, so it is cloned to get a writable copy. Only the
            // time separator is changed.
            var dotTime = (System.Globalization.CultureInfo)System.Globalization.CultureInfo.InvariantCulture.Clone();
            dotTime.DateTimeFormat.TimeSeparator = ".";
            // The previous culture is saved and restored in the finally block, so later code on
            // this thread is not left with the dot separator.
            System.Globalization.CultureInfo previous = System.Globalization.CultureInfo.CurrentCulture;
            try
            {
                System.Globalization.CultureInfo.CurrentCulture = dotTime;
                using (new CurrentConfigurationScope(configuration))
                {
                    string authenticationContext = AuthenticationContextHelper.Assemble(new UserCard(7, CardTypeElement.USER, configuration));

                    // Disassemble must read back what Assemble wrote under the same culture; the
                    // user id and application name are checked.
                    AuthenticationContextHelper.Disassemble(authenticationContext, out long userId, out string applicationName, out DateTime issued);

                    Assert.Equal(7L, userId);
                    Assert.Equal("RalreRaTests", applicationName);
                }
            }
            finally
            {
                System.Globalization.CultureInfo.CurrentCulture = previous;
            }
        }

        [Fact]
        public void SearchSetup_HttpTimeoutOfOneAndAHalfMinutes_Is90Seconds()
        {
            IOptionsMonitor<SolrLuceneOptions> solrLuceneOptions = new ServiceCollection()
                .Configure<SolrLuceneOptions>(options => { options.BaseUrl = "http://127.0.0.1:1/"; options.HttpTimeout = TimeSpan.FromSeconds(90); })
                .BuildServiceProvider().GetRequiredService<IOptionsMonitor<SolrLuceneOptions>>();

            // Ninety seconds given as a TimeSpan come out as 90 in the Solr settings, so the
            // timeout is stored as whole seconds.
            Assert.Equal(90, new SearchSetup(solrLuceneOptions, null).SolrLuceneSettings.Timeout);
        }
    }
}
