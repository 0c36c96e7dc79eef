using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using NLog;
using NLog.Config;

namespace Dalvovia.Utilities.Logging.Configuration
{
    /// <summary>
    /// Embodied logging settings, probably not ready for OO yet hence internal with public properties to retrieve the logging howtos
    /// </summary>
    [SuppressMessage("Microsoft.StyleCop.CSharp.DocumentationRules", "SA1600:ElementsMustBeDocumented", Justification = "Document in general")]
    internal sealed class LoggingConfiguration
    {
        /// <summary>
        /// Constructor reads the App.config of LogConfiguration instance, can throw exceptions
        /// </summary>
        public LoggingConfiguration()
        {
            // When NLog logging is disabled, every level and DumpPath stay null, which callers
            // must treat as the feature being off.
            if (!LogManager.IsLoggingEnabled)
            {
                return;
            }

            // Wraps NLog's current value formatter rather than replacing it, so values the wrapper
            // leaves alone still get NLog's own formatting.
            global::NLog.LogManager.Setup().SetupSerialization(s =>
            {
                InternalValueFormatter formatter = new InternalValueFormatter((IValueFormatter)s.LogFactory.ServiceRepository.GetService(typeof(IValueFormatter)));
                s.RegisterValueFormatter(formatter);
            });

            // Timer
            this.MethodLogLevel = AssemblyConfigurationSection.Instance.Method.Enabled ? AssemblyConfigurationSection.Instance.Method.LogLevel : null;

            // A null level marks the feature as disabled; otherwise the configured or default
            // level is used.
            this.TimerLogLevel = AssemblyConfigurationSection.Instance.Timer.Enabled ? AssemblyConfigurationSection.Instance.Timer.LogLevel : null;

            // Database
            this.QueryLogLevel = AssemblyConfigurationSection.Instance.Query.Enabled ? AssemblyConfigurationSection.Instance.Query.LogLevel : null;

            // XML dumping logging
            this.DumpLogLevel = AssemblyConfigurationSection.Instance.Dump.Enabled ? AssemblyConfigurationSection.Instance.Dump.LogLevel : null;
            // With dumping off, DumpPath stays null and no directory is created.
            if (!AssemblyConfigurationSection.Instance.Dump.Enabled)
            {
                return;
            }

            string dumpPath = AssemblyConfigurationSection.Instance.Dump.Path;
            // A blank path falls back to a DumpXml folder under the current directory; otherwise
            // %VARIABLES% are expanded, for example %TEMP%\Xml.
            dumpPath = string.IsNullOrWhiteSpace(dumpPath) ? Path.Combine(Environment.CurrentDirectory, "DumpXml") : Environment.ExpandEnvironmentVariables(dumpPath);
            this.DumpPath = dumpPath;
            // Creating an existing directory does nothing, but an invalid or unwritable path
            // throws out of the constructor.
            Directory.CreateDirectory(this.DumpPath);
        }

        /// <summary>
        /// Gets or sets the Timer Log LogLevel
        /// </summary>
        public LogLevel TimerLogLevel { get; set; }

        /// <summary>
        /// Gets or sets the Method Log LogLevel
        /// </summary>
        public LogLevel MethodLogLevel { get; set; }

        /// <summary>
        /// Gets or sets the Query Log LogLevel
        /// </summary>
        public LogLevel QueryLogLevel { get; set; }

        /// <summary>
        /// Gets or sets the Xml Dump Log LogLevel
        /// </summary>
        public LogLevel DumpLogLevel { get; set; }

        /// <summary>
        /// Gets or sets the Xml Dump LogPath
        /// </summary>
        public string DumpPath { get; set; }
    }
}
