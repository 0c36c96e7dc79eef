// Stand-in for NLog's EventLogTarget (shipped by NLog 5+ in the separate NLog.WindowsEventLog
// package, which is not available here): writes each log event to the Windows event log.
using System.Diagnostics;
using NLog;

namespace NLog.Targets
{
    /// <summary>
    /// Writes log messages to the Windows event log under the given <see cref="Source"/>.
    /// </summary>
    [Target("EventLog")]
    public class EventLogTarget : TargetWithLayout
    {
        /// <summary>
        /// Gets or sets the event log source under which the entries are written.
        /// </summary>
        public string Source { get; set; }

        protected override void Write(LogEventInfo logEvent)
        {
            EventLogEntryType entryType = logEvent.Level >= LogLevel.Error
                ? EventLogEntryType.Error
                : logEvent.Level == LogLevel.Warn ? EventLogEntryType.Warning : EventLogEntryType.Information;

            EventLog.WriteEntry(Source, RenderLogEvent(Layout, logEvent), entryType);
        }
    }
}
