/*
 * Wraps an NLog logger to emit timer, method, query, dump and plain messages, each gated by its
 * own level taken from the logging configuration. Every public method first checks that level
 * through IsEnabledFor, so a null level or a disabled logger returns before any message text,
 * delegate or file work happens. Each event is built by a CreateLogEventInfo overload, which
 * attaches EntityName and LogDirectory when they are set. Callers then add named properties such
 * as Action, Ticks and TimerID. Dump methods write the data to a timestamped file under DumpPath
 * and log its path; their failures are caught and logged as errors instead of thrown.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using NLog;
using LoggingConfiguration = Dalvovia.Utilities.Logging.Configuration.LoggingConfiguration;

namespace Dalvovia.Utilities.Logging
{
    /// <summary>
    /// Serves as intermediate between <see cref="ILogger"/> and <see cref="Logger"/> of NLog to perform additional work
    /// such as:
    /// <list type="bullet">
    /// <item>Make sure logging exceptions aren't bubbled up at runtime.</item>
    /// <item>Adding additional information to the log event.</item>
    /// </list>
    /// </summary>
    internal sealed class InternalLogger
    {
        /// <summary>
        /// Source of the per-category levels and of the dump folder, read on each call.
        /// </summary>
        private readonly LoggingConfiguration _configuration;
        /// <summary>
        /// Passed to NLog as the wrapper type, so call-site information skips the frames of that
        /// type and points at its caller.
        /// </summary>
        private readonly Type _loggerType;

        internal readonly Logger Logger;

        public InternalLogger(Logger logger, LoggingConfiguration configuration)
        {
            Logger = logger;
            _loggerType = typeof(LogService);
            _configuration = configuration;
        }

        /// <summary>
        /// When non-null, added as the Entity property on every event this instance creates, so it
        /// must be set before the events it should appear on.
        /// </summary>
        public string EntityName { get; set; }

        /// <summary>
        /// When non-null, added as the LogDirectory property on every event this instance creates.
        /// </summary>
        public string LogDirectory { get; set; }

        public void LogTimer(string message, string action, short? tokenId, long? ticks = default)
        {
            // A null or disabled timer level returns here, so no event is built and nothing is
            // logged.
            if (!IsEnabledFor(_configuration.TimerLogLevel))
            {
                return;
            }

            LogEventInfo info = CreateLogEventInfo(_configuration.TimerLogLevel, Logger.Name, message);
            info.Properties.Add("Action", action);
            // The Timer key is added on every timer event, with a null value.
            info.Properties.Add("Timer", null);

            // Ticks and TimerID appear only when given, so a null argument leaves the key out
            // rather than storing null.
            if (ticks.HasValue)
            {
                info.Properties.Add("Ticks", ticks);
            }

            if (tokenId.HasValue)
            {
                info.Properties.Add("TimerID", tokenId);
            }

            Logger.Log(_loggerType, info);
        }

        public void LogTimer(Func<string> logFunc, string action, short? tokenId, long? ticks = default)
        {
            // Checked before logFunc is called, so the message is built only when it will be
            // logged; the string overload then checks the level again.
            if (!IsEnabledFor(_configuration.TimerLogLevel))
            {
                return;
            }

            LogTimer(logFunc(), action, tokenId, ticks);
        }

        public void LogMethod(string action, Func<string> parametersFunc, short? tokenId, long? ticks = default)
        {
            if (!IsEnabledFor(_configuration.MethodLogLevel))
            {
                return;
            }

            // The event has a null message; the action and arguments travel only as properties.
            LogEventInfo info = CreateLogEventInfo(_configuration.MethodLogLevel, Logger.Name, null);
            // A null parametersFunc records "()"; otherwise the delegate runs here, only after the
            // level check has passed.
            info.Properties.Add("MethodArguments", parametersFunc == null ? "()" : parametersFunc());
            info.Properties.Add("Action", action);

            if (ticks.HasValue)
            {
                info.Properties.Add("Ticks", ticks);
            }

            if (tokenId.HasValue)
            {
                info.Properties.Add("TimerID", tokenId);
            }

            Logger.Log(_loggerType, info);
        }

        public void LogQuery(
            string comment,
            string action,
            string query,
            Func<string> paramsFunc,
            int? affectedRows,
            short? tokenId,
            long? ticks)
        {
            if (!IsEnabledFor(_configuration.QueryLogLevel))
            {
                return;
            }

            // The comment serves as the event message and, when non-null, is also stored as
            // QueryComment.
            LogEventInfo info = CreateLogEventInfo(_configuration.QueryLogLevel, Logger.Name, comment);
            info.Properties.Add("Query", query);
            info.Properties.Add("Action", action);

            if (comment != null)
            {
                info.Properties.Add("QueryComment", comment);
            }

            // The parameters delegate is invoked only when the level is enabled and the delegate
            // is non-null; a null delegate leaves the key out.
            if (paramsFunc != null)
            {
                info.Properties.Add("QueryParameters", paramsFunc());
            }

            // Zero affected rows is still recorded; only null is left out.
            if (affectedRows.HasValue)
            {
                info.Properties.Add("AffectedRows", affectedRows);
            }

            if (ticks.HasValue)
            {
                info.Properties.Add("Ticks", ticks);
            }

            if (tokenId.HasValue)
            {
                info.Properties.Add("TimerID", tokenId);
            }

            Logger.Log(_loggerType, info);
        }

        public async Task LogDumpAsync(string name, object data, bool isStream)
        {
            if (!IsEnabledFor(_configuration.DumpLogLevel))
            {
                return;
            }

            string filePath = null;

            try
            {
                // Counts retries after IOException, giving three tries in all: a failure at retry
                // 0 moves to 1, at 1 moves to 2, and at 2 the exception is rethrown to the outer
                // catch.
                var retry = 0;

                while (true)
                {
                    try
                    {
                        // Regenerated on every attempt, so each retry targets a new timestamped
                        // name, and an error message reports the last path tried.
                        filePath = GenerateDumpFileNamePath(name);

                        if (isStream)
                        {
                            Stream stream = (Stream)data;
                            // Rewinds so the whole stream is written even if it was already read;
                            // a stream that cannot seek, or data that is not a Stream, throws an
                            // exception other than IOException and goes straight to the outer
                            // catch without a retry.
                            stream.Seek(0, SeekOrigin.Begin);
                            using (FileStream fileStream = File.OpenWrite(filePath))
                            {
                                await stream.CopyToAsync(fileStream);
                            }
                        }
                        else
                        {
                            // Once the StreamWriter owns the file stream the local is set to null,
                            // so the finally disposes the stream only if the writer's constructor
                            // failed, and it is never disposed twice.
                            Stream fileStream = null;

                            try
                            {
                                fileStream = File.OpenWrite(filePath);

                                using (var writer = new StreamWriter(fileStream))
                                {
                                    fileStream = null;
                                    await writer.WriteAsync((string)data);
                                }
                            }
                            finally
                            {
                                fileStream?.Dispose();
                            }
                        }

                        // Leaves the loop only after the write has completed.
                        break;
                    }
                    catch (IOException)
                    {
                        if (retry >= 2)
                        {
                            throw;
                        }

                        retry++;
                    }
                }

                // Only a successful write reaches this point, and DumpID holds the full file path.
                string message = FormattableString.Invariant($"[{name}] saved to {filePath}");

                LogEventInfo info = CreateLogEventInfo(_configuration.DumpLogLevel, Logger.Name, message);
                info.Properties.Add("Action", "DumpID");
                info.Properties.Add("DumpID", filePath);

                Logger.Log(_loggerType, info);
            }
            catch (Exception exception)
            {
                // Any failure, including the third IOException or a wrong data type, is logged at
                // Error whatever the dump level; a null filePath means the path could not be built
                // at all.
                Logger.Error(
                    exception,
                    string.IsNullOrEmpty(filePath)
                        ? FormattableString.Invariant($"Error creating dump file for [{name}]")
                        : FormattableString.Invariant($"Error saving file {filePath} for [{name}]"));
            }
        }

        /// <summary>
        /// Synchronous counterpart of LogDumpAsync, with the same retries, logging and error
        /// handling; text data is written with File.WriteAllText.
        /// </summary>
        public void LogDump(string name, object data, bool isStream)
        {
            if (!IsEnabledFor(_configuration.DumpLogLevel))
            {
                return;
            }

            string filePath = null;

            try
            {
                var retry = 0;

                while (true)
                {
                    try
                    {
                        filePath = GenerateDumpFileNamePath(name);

                        if (isStream)
                        {
                            Stream stream = (Stream)data;
                            stream.Seek(0, SeekOrigin.Begin);
                            using (FileStream fileStream = File.OpenWrite(filePath))
                            {
                                stream.CopyTo(fileStream);
                            }
                        }
                        else
                        {
                            File.WriteAllText(filePath, (string)data);
                        }

                        break;
                    }
                    catch (IOException)
                    {
                        if (retry >= 2)
                        {
                            throw;
                        }

                        retry++;
                    }
                }

                string message = FormattableString.Invariant($"[{name}] saved to {filePath}");

                LogEventInfo info = CreateLogEventInfo(_configuration.DumpLogLevel, Logger.Name, message);
                info.Properties.Add("Action", "DumpID");
                info.Properties.Add("DumpID", filePath);

                Logger.Log(_loggerType, info);
            }
            catch (Exception exception)
            {
                Logger.Error(
                    exception,
                    string.IsNullOrEmpty(filePath)
                        ? FormattableString.Invariant($"Error creating dump file for [{name}]")
                        : FormattableString.Invariant($"Error saving file {filePath} for [{name}]"));
            }
        }

        public void Log(LogLevel logLevel, Func<string> logFunc)
        {
            if (!IsEnabledFor(logLevel))
            {
                return;
            }

            // logFunc runs only after the level check passes.
            LogEventInfo info = CreateLogEventInfo(logLevel, Logger.Name, logFunc());

            Logger.Log(_loggerType, info);
        }

        [Obsolete(
            "[V15] Use the \"Log\" functions with generic parameters that don't do the data boxing.")]
        internal void Log(LogLevel logLevel, string message, params object[] args)
        {
            if (!IsEnabledFor(logLevel))
            {
                return;
            }

            // A null format provider is passed, and message is formatted with args as its
            // parameters.
            LogEventInfo info = CreateLogEventInfo(logLevel, Logger.Name, null, message, args);

            Logger.Log(_loggerType, info);
        }

        internal void Log(LogLevel logLevel, string message)
        {
            if (!IsEnabledFor(logLevel))
            {
                return;
            }

            LogEventInfo info = CreateLogEventInfo(logLevel, Logger.Name, null, message, Array.Empty<object>());

            Logger.Log(_loggerType, info);
        }

        /// <summary>
        /// Each generic overload packs its arguments in order into an object array that fills the
        /// message's placeholders.
        /// </summary>
        internal void Log<T0>(LogLevel logLevel, string message, T0 arg0)
        {
            if (!IsEnabledFor(logLevel))
            {
                return;
            }

            LogEventInfo info = CreateLogEventInfo(logLevel, Logger.Name, null, message, new object[] { arg0 });

            Logger.Log(_loggerType, info);
        }

        internal void Log<T0, T1>(LogLevel logLevel, string message, T0 arg0, T1 arg1)
        {
            if (!IsEnabledFor(logLevel))
            {
                return;
            }

            LogEventInfo info = CreateLogEventInfo(logLevel, Logger.Name, null, message, new object[] { arg0, arg1 });

            Logger.Log(_loggerType, info);
        }

        internal void Log<T0, T1, T2>(LogLevel logLevel, string message, T0 arg0, T1 arg1, T2 arg2)
        {
            if (!IsEnabledFor(logLevel))
            {
                return;
            }

            LogEventInfo info = CreateLogEventInfo(logLevel, Logger.Name, null, message, new object[] { arg0, arg1, arg2 });

            Logger.Log(_loggerType, info);
        }

        internal void Log<T0, T1, T2, T3>(LogLevel logLevel, string message, T0 arg0, T1 arg1, T2 arg2, T3 arg3)
        {
            if (!IsEnabledFor(logLevel))
            {
                return;
            }

            LogEventInfo info = CreateLogEventInfo(logLevel, Logger.Name, null, message, new object[] { arg0, arg1, arg2, arg3 });

            Logger.Log(_loggerType, info);
        }

        public void Log(LogLevel logLevel, string message, Exception exception)
        {
            if (!IsEnabledFor(logLevel))
            {
                return;
            }

            // This overload formats the message with the invariant culture and attaches the
            // exception to the event.
            LogEventInfo info = CreateLogEventInfo(logLevel, Logger.Name, message, exception);

            Logger.Log(_loggerType, info);
        }

        private bool IsEnabledFor(LogLevel logLevel)
        {
            // A null level counts as disabled, so leaving a category's level unset in the
            // configuration turns that category off.
            return logLevel != null && Logger.IsEnabled(logLevel);
        }

        private string GenerateDumpFileNamePath(string name)
        {
            // Uses hyphens in the time part and seven fractional-second digits in UTC, so a name
            // of Req gives Req-<timestamp>.xml under DumpPath; the .xml extension is used whatever
            // the content is.
            string timestamp = DateTime.UtcNow.ToString(
                "yyyy'-'MM'-'dd'T'HH'-'mm'-'ss'.'fffffff'Z'",
                CultureInfo.InvariantCulture);

            string fileName = FormattableString.Invariant($"{name}-{timestamp}.xml");

            return Path.Combine(_configuration.DumpPath, fileName);
        }

        private LogEventInfo CreateLogEventInfo(LogLevel logLevel, string loggerName, string message)
        {
            LogEventInfo logEventInfo = LogEventInfo.Create(logLevel, loggerName, message);
            AddExtraToLogEventInfo(logEventInfo);

            return logEventInfo;
        }

        private LogEventInfo CreateLogEventInfo(LogLevel logLevel, string loggerName, string message, Exception exception)
        {
            LogEventInfo logEventInfo = LogEventInfo.Create(logLevel, loggerName, exception, CultureInfo.InvariantCulture, message);
            AddExtraToLogEventInfo(logEventInfo);

            return logEventInfo;
        }

        private LogEventInfo CreateLogEventInfo(
            LogLevel logLevel,
            string loggerName,
            IFormatProvider formatProvider,
            string message,
            params object[] parameters)
        {
            LogEventInfo logEventInfo = LogEventInfo.Create(logLevel, loggerName, formatProvider, message, parameters);
            AddExtraToLogEventInfo(logEventInfo);

            return logEventInfo;
        }

        private void AddExtraToLogEventInfo(LogEventInfo logEventInfo)
        {
            // These keys are added at creation, before callers add their own, and no caller uses
            // Entity or LogDirectory.
            if (EntityName != null)
            {
                logEventInfo.Properties.Add("Entity", EntityName);
            }

            if (LogDirectory != null)
            {
                logEventInfo.Properties.Add("LogDirectory", LogDirectory);
            }
        }
    }
}
