using System.Linq;
using NLog;
using LogManager = NLog.LogManager;
using NLog.Config;
using NLog.Targets;
using Dalvovia.Utilities.Logging;
using Xunit;

namespace Dalvovia.Tests.Logging
{
    /// <summary>
    /// Loggers from LogService.Create write through NLog; the part's layout renderers and filters are
    /// loaded from its assembly by an NLog XML configuration, as an application would configure them.
    /// </summary>
    [Collection("NLog global configuration")]
    public class LogServiceNLogTests
    {
        private static MemoryTarget Configure(string layout, string filters = "")
        {
            string xml =
                "<nlog throwConfigExceptions='true'>" +
                "<extensions><add assembly='Dalvovia.Utilities.Logging' /></extensions>" +
                "<targets><target name='memory' type='Memory' layout='" + layout + "' /></targets>" +
                "<rules><logger name='*' minlevel='Trace' writeTo='memory'>" + filters + "</logger></rules>" +
                "</nlog>";
            LogManager.Configuration = XmlLoggingConfiguration.CreateFromXmlString(xml);
            return LogManager.Configuration.FindTargetByName<MemoryTarget>("memory");
        }

        [Fact]
        public void TimerBegin_IsRenderedWithActionRenderer()
        {
            MemoryTarget memory = Configure("${action}|${message}");

            LogService.Create("Tests.Timer").TimerBegin("loading");

            Assert.Equal("TimerBegin|loading", memory.Logs.Single());
        }

        [Fact]
        public void EntityName_IsRenderedWithEntityRenderer()
        {
            MemoryTarget memory = Configure("${entity}:${message}");
            ILogService log = LogService.Create("Tests.Entity");
            log.EntityName = "Document";

            log.Info("saved");

            Assert.Equal("Document:saved", memory.Logs.Single());
        }

        [Fact]
        public void StringTemplateArgument_IsWrittenWithoutQuotes()
        {
            MemoryTarget memory = Configure("${message}");

            LogService.Create("Tests.Format").Info("value {name}", "abc");

            Assert.Equal("value abc", memory.Logs.Single());
        }

        [Fact]
        public void WhenTimerFilter_DropsTimerEventsAndKeepsOthers()
        {
            MemoryTarget memory = Configure(
                "${message}",
                "<filters defaultAction='Log'><whenTimer action='Ignore' /></filters>");
            ILogService log = LogService.Create("Tests.Filter");

            log.TimerBegin("timer");
            log.Info("plain");

            Assert.Equal(new[] { "plain" }, memory.Logs.ToArray());
        }
    }
}
