/*
 * Tests DeletePluginEngine running the CustomDeletePlugin from the shared plugin folder. A plugin
 * configuration is built as XML, and the engine is driven in the order initialize, run, submit
 * tasks, dispose. The plugin appends records to a log file in the LogDirectoryPath parameter, so
 * each test instance gets a fresh temporary directory and deletes it afterwards. The tests also
 * check that a condition that does not match skips its plugin, and that initialization fails
 * without the directory parameter or for an action other than delete.
 */
using System;
using System.IO;
using System.Xml;
using Dalvovia.RalreRa.Plugins.Host;
using Dalvovia.RalreRa.Plugins.SDK;
using Dalvovia.Utilities.Common.Exceptions;
using Xunit;

namespace Dalvovia.Tests.PluginsHost
{
    [Collection(PluginHostCollection.Name)]
    public class DeletePluginEngineTests : IDisposable
    {
        private readonly string _logDirectory;

        /// <summary>
        /// Fails early if the fixture did not place the plugin assembly. The GUID in the name keeps
        /// runs from sharing a log file.
        /// </summary>
        public DeletePluginEngineTests(PluginFolderFixture fixture)
        {
            Assert.True(File.Exists(Path.Combine(fixture.PluginDir, "CustomDeletePlugin.dll")));
            _logDirectory = Path.Combine(Path.GetTempPath(), "ralrera-deletelog-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(_logDirectory);
        }

        public void Dispose()
        {
            // Recursive delete, so directories created inside the log directory are removed as
            // well.
            Directory.Delete(_logDirectory, true);
        }

        private static XmlDocument Configuration(string parameters, string extraPlugins = "")
        {
            var document = new XmlDocument();
            // One AuditDelete plugin with a working set of FTITLE at the logical level.
            // extraPlugins is inserted as raw XML next to it in the same body.
            document.LoadXml(
                "<ralreRaPluginConfig>" +
                "  <delete>" +
                "    <body>" +
                "      <plugin name=\"AuditDelete\" handler=\"CustomDeletePlugin\">" +
                "        <workingset><ishfields><ishfield name=\"FTITLE\" level=\"logical\"/></ishfields></workingset>" +
                "        <initialize><parameters>" + parameters + "</parameters></initialize>" +
                "      </plugin>" +
                extraPlugins +
                "    </body>" +
                "  </delete>" +
                "</ralreRaPluginConfig>");
            return document;
        }

        private static FakePluginEngineContext DeleteContext(string logicalId)
        {
            // Delete on a module. The refs and the user name are the values the log record is
            // expected to contain.
            return new FakePluginEngineContext(CurrentAction.Delete, IshType.ISHModule, logicalId)
            {
                IshLogicalRef = 11,
                IshVersionRef = 12,
                IshLngRef = 13,
                CurrentUserName = "Admin"
            };
        }

        private static void RunDelete(XmlDocument configuration, FakePluginEngineContext context, out string workingSet)
        {
            // Disposing the engine ends each run, so the second run in the first test starts with
            // a new engine and plugin instance.
            using (var engine = new DeletePluginEngine(configuration))
            {
                engine.InitializePlugins(context, out workingSet);
                engine.RunPlugins();
                engine.SubmitAddedTasks();
            }
        }

        [Fact]
        public void Delete_LoadsCustomDeletePluginFromPluginFolder_AndAppendsRecordToLog()
        {
            string parameters = "<parameter name=\"LogDirectoryPath\">" + _logDirectory + "</parameter>";

            RunDelete(Configuration(parameters), DeleteContext("GUID-FIRST"), out string workingSet);
            RunDelete(Configuration(parameters), DeleteContext("GUID-SECOND"), out _);

            // The working set comes back as the serialized ishfields XML, with a space before
            // "/>".
            Assert.Equal("<ishfields><ishfield name=\"FTITLE\" level=\"logical\" /></ishfields>", workingSet);
            string log = File.ReadAllText(Path.Combine(_logDirectory, "CustomDeletePlugin.log"));
            // Two runs give exactly two delete events in one file, so the plugin appends instead
            // of overwriting.
            Assert.Equal(2, CountOf(log, "\"event\": \"Delete\""));
            Assert.Contains("\"userName\": \"Admin\"", log);
            Assert.Contains("\"action\": \"Delete\"", log);
            Assert.Contains("\"logicalId\": \"GUID-FIRST\"", log);
            Assert.Contains("\"ishVersionRef\": \"12\"", log);
            Assert.Contains("\"ishLngRef\": \"13\"", log);
            Assert.Contains("\"ishType\": \"ISHModule\"", log);
            // The first record comes before the second, which confirms that records are written in
            // run order.
            Assert.True(log.IndexOf("GUID-FIRST", StringComparison.Ordinal) < log.IndexOf("GUID-SECOND", StringComparison.Ordinal));
        }

        [Fact]
        public void Delete_SkipsPluginWhoseConditionDoesNotMatch()
        {
            string otherDirectory = Path.Combine(_logDirectory, "publications");
            Directory.CreateDirectory(otherDirectory);
            // A second plugin with its own log directory inside the temporary directory, active
            // only when the type is ISHPublication.
            string extra =
                "<plugin name=\"PublicationsOnly\" handler=\"CustomDeletePlugin\" ishcondition=\"ISHType='ISHPublication'\">" +
                "  <initialize><parameters><parameter name=\"LogDirectoryPath\">" + otherDirectory + "</parameter></parameters></initialize>" +
                "</plugin>";

            RunDelete(Configuration("<parameter name=\"LogDirectoryPath\">" + _logDirectory + "</parameter>", extra), DeleteContext("GUID-MODULE"), out _);

            Assert.True(File.Exists(Path.Combine(_logDirectory, "CustomDeletePlugin.log")));
            // The context is a module, so the conditional plugin never writes its log while the
            // unconditional one does.
            Assert.False(File.Exists(Path.Combine(otherDirectory, "CustomDeletePlugin.log")));
        }

        [Fact]
        public void Initialize_WithoutLogDirectoryPath_FailsPluginInitialization()
        {
            using (var engine = new DeletePluginEngine(Configuration(string.Empty)))
            {
                // The plugin's InvalidOperationException reaches the caller wrapped as the inner
                // exception of PluginInitializationFailureException.
                var exception = Assert.Throws<PluginInitializationFailureException>(() => engine.InitializePlugins(DeleteContext("GUID-X"), out _));
                var inner = Assert.IsType<InvalidOperationException>(exception.InnerException);
                Assert.Equal("LogDirectoryPath parameter was not provided", inner.Message);
            }
            // No log file is created when initialization fails.
            Assert.False(File.Exists(Path.Combine(_logDirectory, "CustomDeletePlugin.log")));
        }

        [Fact]
        public void Initialize_ForAnActionOtherThanDelete_IsRejected()
        {
            var context = new FakePluginEngineContext(CurrentAction.Update, IshType.ISHModule, "GUID-U");
            using (var engine = new DeletePluginEngine(Configuration("<parameter name=\"LogDirectoryPath\">" + _logDirectory + "</parameter>")))
            {
                // Fully qualified because both System and the project's exceptions namespace
                // declare NotImplementedException.
                Assert.Throws<Dalvovia.Utilities.Common.Exceptions.NotImplementedException>(() => engine.InitializePlugins(context, out _));
            }
        }

        private static int CountOf(string text, string value)
        {
            int count = 0;
            // Counts matches that do not overlap: each search restarts after the end of the
            // previous match. For example, "aa" is found 2 times in "aaaa".
            for (int index = text.IndexOf(value, StringComparison.Ordinal); index >= 0; index = text.IndexOf(value, index + value.Length, StringComparison.Ordinal))
            {
                count++;
            }
            return count;
        }
    }
}
