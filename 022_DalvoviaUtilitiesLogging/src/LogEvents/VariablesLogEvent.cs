/*
 * Acts as a logging state object that can merge two variable sets and expose the result both as
 * key/value pairs and through a formatter. GetVariablesToLog computes the set on first enumeration
 * or formatting and stores it in _variablesToLog. Enumeration and Formatter both use that stored
 * set, so they agree.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Extensions.Logging;
using Dalvovia.Utilities.Logging.Helpers;

namespace Dalvovia.Utilities.Logging.LogEvents
{
    internal class VariablesLogEvent : IEnumerable<KeyValuePair<string, object>>
    {
        private readonly LogLevel _logLevel;
        private readonly IEnumerable<KeyValuePair<string, object>> _logVariables;
        private readonly IEnumerable<KeyValuePair<string, object>> _traceVariables;
        /// <summary>
        /// Null until first use. Afterwards it holds either the log variables as given or a merged
        /// dictionary.
        /// </summary>
        private IEnumerable<KeyValuePair<string, object>> _variablesToLog;

        public VariablesLogEvent(
            LogLevel logLevel,
            IEnumerable<KeyValuePair<string, object>> variables)
        {
            _logLevel = logLevel;
            _logVariables = variables;
        }

        public VariablesLogEvent(LogLevel logLevel,
            IEnumerable<KeyValuePair<string, object>> logVariables,
            IEnumerable<KeyValuePair<string, object>> traceVariables) : this(logLevel, logVariables)
        {
            _traceVariables = traceVariables;
        }

        public IEnumerator<KeyValuePair<string, object>> GetEnumerator()
        {
            return GetVariablesToLog().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        private IEnumerable<KeyValuePair<string, object>> GetVariablesToLog()
        {
            if (_variablesToLog != null)
            {
                return _variablesToLog;
            }

            // When both sets are present, Union first drops pairs that are exact duplicates.
            // Grouping by key then keeps the first value, so log variables win on conflicting
            // keys: log {a=1} and trace {a=2, b=3} give {a=1, b=3}.
            _variablesToLog = _traceVariables != null
                // Remove the duplicated keys, the first value for each key is kept
                // http://stackoverflow.com/questions/29450026/how-to-combine-two-dictionaries-in-c#answer-29450406
                ? _logVariables.Union(_traceVariables).GroupBy(g => g.Key).ToDictionary(pair => pair.Key, pair => pair.First().Value)
                : _logVariables;

            return _variablesToLog;
        }

        /// <summary>
        /// The formatter ignores the exception and renders the same set the enumerator returns.
        /// </summary>
        public static Func<VariablesLogEvent, Exception, string> Formatter { get; } =
            delegate (VariablesLogEvent l, Exception e) { return RenderHelper.RenderVariables(l._logLevel, l.GetVariablesToLog()); };
    }
}
