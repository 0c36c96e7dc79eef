/*
 * Acts as a state object for Microsoft.Extensions.Logging. It exposes method-entry variables as
 * key/value pairs for structured sinks, and its static Formatter builds the message text. The
 * message combines the timer token's id with the variables that RenderHelper renders for the
 * stored log level.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Microsoft.Extensions.Logging;
using Dalvovia.Utilities.Logging.Extensions;
using Dalvovia.Utilities.Logging.Helpers;
using Dalvovia.Utilities.Logging.Tokens;

namespace Dalvovia.Utilities.Logging.LogEvents
{
    internal class MethodEnterLogEvent : IEnumerable<KeyValuePair<string, object>>
    {
        private readonly IEnumerable<KeyValuePair<string, object>> _variables;
        private readonly TimerToken _token;
        private readonly LogLevel _logLevel;

        public MethodEnterLogEvent(IEnumerable<KeyValuePair<string, object>> variables,
            TimerToken token, LogLevel logLevel)
        {
            _logLevel = logLevel;
            // A null token or null variables is rejected here, so GetFormatter can use both
            // without checks.
            _token = token ?? throw new ArgumentNullException(FormattableString.Invariant($"{nameof(token)} cannot be null."));
            _variables = variables ?? throw new ArgumentNullException(FormattableString.Invariant($"{nameof(variables)} cannot be null."));
        }

        public IEnumerator<KeyValuePair<string, object>> GetEnumerator()
        {
            // Enumeration returns the variables exactly as given; the log level affects only the
            // message text.
            return _variables.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        ///     Gets the formatted message of the <see cref="MethodEnterLogEvent" />.
        /// </summary>
        private string GetFormatter()
        {
            string renderedVariables = RenderHelper.RenderVariables(_logLevel, _variables);
            // When rendering yields null or empty text, only the bracketed MethodEnter prefix with
            // the token id is emitted.
            if (!string.IsNullOrEmpty(renderedVariables))
            {
                return $"[MethodEnter({_token.GetTokenId():D})] {renderedVariables}";
            }
            return $"[MethodEnter({_token.GetTokenId():D})]";
        }

        /// <summary>
        /// This static delegate is passed to ILogger.Log together with the state, and it ignores
        /// the exception argument.
        /// </summary>
        public static Func<MethodEnterLogEvent, Exception, string> Formatter { get; } =
            delegate (MethodEnterLogEvent currentEvent, Exception exception) { return currentEvent.GetFormatter(); };
    }
}
