using System;
using NLog;
using NLog.Config;
using System.Diagnostics;
using System.Linq;
using NLog.Common;
using NLog.Targets;

namespace Dalvovia.Utilities.Logging.Helpers
{
    /// <summary>
    /// Logging namespaces setup for quick unit testing, without needing to dispose the overwritten logger.
    /// For instance, for a unit test to log to console and simple file:
    /// ConfigurationHelper.LoadFromFile(Resources.GetResourceTextFile("NLog.config"));
    /// </summary>
    public static class ConfigurationHelper
    {
        /// <summary>
        /// Loads the logging configuration from the given file, failures are written to the event log.
        /// </summary>
        public static void Load(string filePath)
        {
            // Load configuration
            try
            {
                // Assigning the configuration activates it at once and raises
                // ConfigurationChanged, which AddSourceToEventLogTarget listens to.
                global::NLog.LogManager.Configuration = new XmlLoggingConfiguration(filePath);
            }
            catch (Exception e)
            {
                // Logging cannot report its own load failure, so the error goes straight to the
                // Windows event log.
                EventLog.WriteEntry("Dalvovia.Utilities.Logging", e.ToString(), EventLogEntryType.Error);
            }
        }
        /// <summary>
        /// In unit test, staying configuration would result in files that are kept open.
        /// </summary>
        public static void UnLoad()
        {
            // Nothing is loaded, so there are no targets to flush.
            if (global::NLog.LogManager.Configuration == null)
            {
                return;
            }
            foreach (Target target in global::NLog.LogManager.Configuration.ConfiguredNamedTargets)
            {
                // Flushing before clearing writes pending entries; the empty callback ignores
                // flush errors so unloading always continues.
                target.Flush(
                    (Exception e) => { }
                    );
            }
            // Clearing the configuration releases the targets and the files they hold open.
            global::NLog.LogManager.Configuration = null;
        }

        public static void AddSourceToEventLogTarget(string source)
        {
            AddSourceToEventLogTarget(null, source);
        }

        /// <summary>
        /// The handler is added on every call and never removed, so each call keeps reapplying its
        /// source to every later configuration.
        /// </summary>
        public static void AddSourceToEventLogTarget(string name, string source)
        {
            //handling loading config event
            global::NLog.LogManager.ConfigurationChanged += (sender, e) =>
            {
                // ActivatedConfiguration is null when the configuration is being unloaded, and
                // then there is nothing to update.
                if (e.ActivatedConfiguration != null)
                {
                    AddSourceToEventLogTarget(name, source, e.ActivatedConfiguration);
                }
            };

            // Also applies to the configuration already active, since the event fires only on
            // later changes.
            AddSourceToEventLogTarget(name, source, global::NLog.LogManager.Configuration);
        }

        private static void AddSourceToEventLogTarget(string name, string source, LoggingConfiguration configuration)
        {
            if (configuration == null)
            {
                return;
            }

            var eventLogTarget = configuration.ConfiguredNamedTargets.OfType<EventLogTarget>();
            // A null or empty name applies the source to every event log target.
            if (!string.IsNullOrEmpty(name))
            {
                eventLogTarget = eventLogTarget.Where(p => p.Name == name);
            }

            foreach (var eventLogNLog in eventLogTarget)
            {
                eventLogNLog.Source = source;
            }
        }
    }
}
