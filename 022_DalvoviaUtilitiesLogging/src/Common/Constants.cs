/*
 * Holds the fixed property keys and logger names that the logging library shares internally, plus
 * one length limit. The class is static and internal, so it only groups values and keeps no state.
 */
using System.Diagnostics.CodeAnalysis;

namespace Dalvovia.Utilities.Logging.Common
{
    [SuppressMessage("Microsoft.StyleCop.CSharp.DocumentationRules", "SA1600:ElementsMustBeDocumented", Justification = "Document in general")]
    internal static class Constants
    {
        public const string EntityPropertyKey = "Entity";
        public const string ActionPropertyKey = "Action";
        public const string TimerPropertyKey = "Timer";
        public const string TicksPropertyKey = "Ticks";
        public const string TimerIdPropertyKey = "TimerID";
        public const string AffectedRowsPropertyKey = "AffectedRows";
        public const string QueryPropertyKey = "Query";
        public const string QueryCommentPropertyKey = "QueryComment";
        public const string QueryParametersPropertyKey = "QueryParameters";
        public const string DumpIdPropertyKey = "DumpID";
        public const string DomainTimerLoggerName = "AppDomain.Timer";
        public const string MethodArgumentsPropertyKey = "MethodArguments";
        /// <summary>
        /// This limit is typed as byte, so any new value must stay within 0 to 255.
        /// </summary>
        public const byte MaximumHostNameLength = 50;
        /// <summary>
        /// These two names are static readonly rather than const, so callers read them at run time
        /// instead of having the value copied in at compile time.
        /// </summary>
        public static readonly string ServiceEventLogLoggerName = "ServiceEventLog";
        public static readonly string UnexpectedErrorLoggerName = "UnexpectedError";
    }
}
