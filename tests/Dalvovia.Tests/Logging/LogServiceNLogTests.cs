/*
 * Tests LogService loggers writing through NLog, with the library's layout renderers and filters
 * loaded by name from an XML configuration. Configure replaces NLog's global configuration and
 * returns the new memory target. Each test therefore sees only its own events, and the Collection
 * attribute keeps these tests from running in parallel with others that use the same global state.
 * The last test logs through an extension on Microsoft.Extensions.Logging.ILogger into a small
 * list-backed logger instead of NLog.
 */
using System.Linq;
using NLog;
using LogManager = NLog.LogManager;
using NLog.Config;
using NLog.Targets;
using Dalvovia.Utilities.Logging;
using Xunit;
using System;
using System.Collections.Generic;
using Dalvovia.Utilities.Logging.Extensions;

namespace Dalvovia.Tests.Logging
{
    /// <summary>
    /// Loggers from LogService.Create write through NLog; the part's layout renderers and filters are
    /// loaded from its assembly by an NLog XML configuration, as an application would configure them.
    /// </summary>
    [Collection("NLog global configuration")]
    public class LogServiceNLogTests
    {
        /// <summary>
        /// Builds the configuration from text. The layout is put into an attribute, and the filters
        /// into the catch-all rule. Layouts containing a single quote would break the XML.
        /// </summary>
        private static MemoryTarget Configure(string layout, string filters = "")
        {
            // throwConfigExceptions makes an unknown renderer or filter fail here instead of being
            // ignored. The extensions element loads ${action}, ${entity} and whenTimer from the
            // logging assembly.
            string xml =
                "<nlog throwConfigExceptions='true'>" +
                "<extensions><add assembly='Dalvovia.Utilities.Logging' /></extensions>" +
                "<targets><target name='memory' type='Memory' layout='" + layout + "' /></targets>" +
                "<rules><logger name='*' minlevel='Trace' writeTo='memory'>" + filters + "</logger></rules>" +
                "</nlog>";
            // Assigning replaces NLog's process-wide configuration, and with it the target that
            // earlier tests wrote to.
            LogManager.Configuration = XmlLoggingConfiguration.CreateFromXmlString(xml);
            return LogManager.Configuration.FindTargetByName<MemoryTarget>("memory");
        }

        [Fact]
        public void TimerBegin_IsRenderedWithActionRenderer()
        {
            MemoryTarget memory = Configure("${action}|${message}");

            LogService.Create("Tests.Timer").TimerBegin("loading");

            // TimerBegin writes one event whose action renders as "TimerBegin" and whose message
            // is the given text.
            Assert.Equal("TimerBegin|loading", memory.Logs.Single());
        }

        [Fact]
        public void EntityName_IsRenderedWithEntityRenderer()
        {
            MemoryTarget memory = Configure("${entity}:${message}");
            ILogService log = LogService.Create("Tests.Entity");
            // EntityName set on the logger appears through ${entity} in each event the logger
            // writes afterwards.
            log.EntityName = "Document";

            log.Info("saved");

            Assert.Equal("Document:saved", memory.Logs.Single());
        }

        [Fact]
        public void StringTemplateArgument_IsWrittenWithoutQuotes()
        {
            MemoryTarget memory = Configure("${message}");

            LogService.Create("Tests.Format").Info("value {name}", "abc");

            // The string argument is expected inside the message without quotes around it.
            Assert.Equal("value abc", memory.Logs.Single());
        }

        [Fact]
        public void WhenTimerFilter_DropsTimerEventsAndKeepsOthers()
        {
            // whenTimer filters out timer events, while defaultAction='Log' keeps every other
            // event.
            MemoryTarget memory = Configure(
                "${message}",
                "<filters defaultAction='Log'><whenTimer action='Ignore' /></filters>");
            ILogService log = LogService.Create("Tests.Filter");

            log.TimerBegin("timer");
            log.Info("plain");

            // Exactly one line remains: the TimerBegin event was dropped and the Info event kept.
            Assert.Equal(new[] { "plain" }, memory.Logs.ToArray());
        }

        /// <summary>
        /// Collects each formatted line in order. IsEnabled always answers true, so every level is
        /// logged, and scopes are not supported.
        /// </summary>
        private sealed class ListLogger : Microsoft.Extensions.Logging.ILogger
        {
            public readonly List<string> Lines = new List<string>();
            public IDisposable BeginScope<TState>(TState state) where TState : notnull => null;
            public bool IsEnabled(Microsoft.Extensions.Logging.LogLevel logLevel) => true;
            public void Log<TState>(Microsoft.Extensions.Logging.LogLevel logLevel, Microsoft.Extensions.Logging.EventId eventId, TState state, Exception exception, Func<TState, Exception, string> formatter)
                => Lines.Add(formatter(state, exception));
        }

        [Fact]
        public void MethodEnter_VariableList_IsLoggedAndTheTokenStaysOpenUntilDisposed()
        {
            var logger = new ListLogger();
            // MethodEnter logs the entry at once, with each variable written as name=[value], and
            // returns a token.
            var token = logger.MethodEnter(new List<KeyValuePair<string, object>> { new KeyValuePair<string, object>("id", 7) });

            // Assert.Single proves that only the entry line exists before the token is disposed.
            Assert.Contains("(id=[7])", Assert.Single(logger.Lines));
            token.Dispose();
            // Disposing the token writes a second line, the MethodExit line.
            Assert.StartsWith("[MethodExit(", logger.Lines[1]);
        }
    }
}
