using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using NLog;
using NLog.Common;
using Dalvovia.Utilities.Logging.Interfaces;

namespace Dalvovia.Utilities.Logging.Helpers
{
    /// <summary>
    /// Turn variables into a log friendly string. In most cases a single parameter should be used.
    /// In case of multiple parameters the length of both arrays must be equal as its based on a cursor.
    /// </summary>
    public static class RenderHelper
    {
        /// <summary>
        /// Collections are cut to these lengths per level: one item at Trace, Debug and Info, and
        /// all items at Warn and above.
        /// </summary>
        private const string NullConstant = "null";
        private const string MarkAsDoNotRender = "IMarkAsDontRender";
        /// <summary>
        /// At None, count 0 means no items are rendered; only the braces and the count appear.
        /// </summary>
        private const ushort NoneMaxRenderArrayDepth = 0;
        private const ushort TraceMaxRenderArrayDepth = 1;
        private const ushort DebugMaxRenderArrayDepth = 1;
        private const ushort InfoMaxRenderArrayDepth = 1;
        private const ushort WarnMaxRenderArrayDepth = UInt16.MaxValue;
        private const ushort ErrorMaxRenderArrayDepth = UInt16.MaxValue;
        private const ushort FatalMaxRenderArrayDepth = UInt16.MaxValue;


        /// <summary>
        /// Renders a single argument.
        /// </summary>
        /// <param name="name">Name of parameter, sanitized from special characters</param>
        /// <param name="value">Value of parameter, sanitized if string, rendered with {...} if collection.</param>
        public static string RenderVariables(LogLevel logLevel, string name, object value)
        {
            return RenderVariables(logLevel, new[] {name}, new[] {value});
        }

        /// <summary>
        /// Renders a single argument.
        /// </summary>
        /// <param name="name">Name of parameter, sanitized from special characters</param>
        /// <param name="value">Value of parameter, sanitized if string, rendered with {...} if collection.</param>
        public static string RenderVariables(Microsoft.Extensions.Logging.LogLevel logLevel, string name, object value)
        {
            return RenderVariables(logLevel, new[] { name }, new[] { value });
        }

        /// <summary>
        /// Renders a single argument.
        /// </summary>
        /// <param name="name">Name of parameter, sanitized from special characters</param>
        /// <param name="value">Value of parameter, sanitized if string, rendered with {...} if collection.</param>
        /// <param name="returnValue">return value of the method/property</param>
        public static string RenderVariables(LogLevel logLevel, string name, object value, object returnValue)
        {
            return RenderVariables(logLevel, new[] {name}, new[] {value}, returnValue);
        }

        /// <summary>
        /// Renders the given arguments.
        /// </summary>
        /// <param name="names">Name of parameter, sanitized from special characters</param>
        /// <param name="values">Value of parameter, sanitized if string, rendered with {...} if collection.</param>
        public static string RenderVariables(LogLevel logLevel, string[] names, object[] values)
        {
            // The cap depends on the level, so the same list renders shorter at Info than at
            // Error.
            ushort maxCountToRender = GetMaxCountToRender(logLevel);
            return RenderVariables(names, values, maxCountToRender);
        }

        /// <summary>
        /// Renders the given arguments.
        /// </summary>
        /// <param name="names">Name of parameter, sanitized from special characters</param>
        /// <param name="values">Value of parameter, sanitized if string, rendered with {...} if collection.</param>
        public static string RenderVariables(Microsoft.Extensions.Logging.LogLevel logLevel, string[] names, object[] values)
        {
            ushort maxCountToRender = GetMaxCountToRender(logLevel);
            return RenderVariables(names, values, maxCountToRender);
        }

        /// <summary>
        /// Renders every item of each collection, whatever the level; a null dictionary gives null.
        /// </summary>
        public static string RenderParameters(IDictionary<string, object> parameters)
        {
            if (parameters == null)
            {
                return null;
            }
            var names = parameters.Keys.ToArray();
            var values = parameters.Values.ToArray();
            return RenderVariables(names, values, UInt16.MaxValue); //max
        }


        /// <summary>
        /// Renders the given arguments.
        /// </summary>
        /// <param name="variables">Names and values of parameters, names sanitized from special characters</param>
        public static string RenderVariables(LogLevel logLevel, IEnumerable<KeyValuePair<string, object>> variables)
        {
            var maxCountToRender = GetMaxCountToRender(logLevel);
            return RenderVariables(variables, maxCountToRender);
        }

        /// <summary>
        /// Renders the given arguments.
        /// </summary>
        /// <param name="variables">Names and values of parameters, names sanitized from special characters</param>
        public static string RenderVariables(Microsoft.Extensions.Logging.LogLevel logLevel, IEnumerable<KeyValuePair<string, object>> variables)
        {
            var maxCountToRender = GetMaxCountToRender(logLevel);
            return RenderVariables(variables, maxCountToRender);
        }

        /// <summary>
        /// A null sequence is reported through NLog's internal log and returns null instead of
        /// throwing.
        /// </summary>
        private static string RenderVariables(IEnumerable<KeyValuePair<string, object>> variables, ushort maxCountToRender)
        {
            string errorReason = null;
            if (variables == null)
            {
                errorReason = "Parameter 'variables' is null";
            }

            // exit early
            if (errorReason != null)
            {
                // The stack trace points the internal error to the caller outside this assembly,
                // so the bad call is easy to find.
                StackTrace stackTrace = new StackTrace();
                // cut off our own library, find external entry point
                StackFrame externalEntryPoint = (stackTrace.GetFrames() ?? Array.Empty<StackFrame>()).SkipWhile(p => p.GetMethod().DeclaringType?.Assembly == typeof(RenderHelper).Assembly).FirstOrDefault();
                String callstackFormatted = "";
                if (externalEntryPoint != null)
                {
                    callstackFormatted = new StackTrace(externalEntryPoint).ToString();
                }

                // Formatting does not reuse '{0}' because of Environment translating into a string breaks the logic
                global::NLog.Common.InternalLogger.Error("{0} {1}", errorReason, callstackFormatted.TrimEnd(Environment.NewLine.ToCharArray()));
                return null;
            }

            StringBuilder sb = new StringBuilder();
            AppendVariables(sb, variables, maxCountToRender);
            return sb.ToString();
        }

        /// <summary>
        /// Names and values pair up by index, so both arrays must have equal length; otherwise null
        /// is returned.
        /// </summary>
        private static string RenderVariables(string[] names, object[] values, ushort maxCountToRender)
        {
            string errorReason = null;
            if (names == null || values == null)
            {
                errorReason = "Names or Values parameter are null";
            }
            else if (names.Length != values.Length)
            {
                errorReason = "Names and Values parameters must have equal length";
            }

            // exit early
            if (errorReason != null)
            {
                StackTrace stackTrace = new StackTrace();
                // cut off our own library, find external entry point
                StackFrame externalEntryPoint = (stackTrace.GetFrames() ?? Array.Empty<StackFrame>()).SkipWhile(p => p.GetMethod().DeclaringType?.Assembly == typeof(RenderHelper).Assembly).FirstOrDefault();
                String callstackFormatted = "";
                if (externalEntryPoint != null)
                {
                    callstackFormatted = new StackTrace(externalEntryPoint).ToString();
                }

                // Formatting does not reuse '{0}' because of Environment translating into a string breaks the logic
                global::NLog.Common.InternalLogger.Error("{0} {1}", errorReason, callstackFormatted.TrimEnd(Environment.NewLine.ToCharArray()));
                return null;
            }

            // Output looks like "(a=[1],b=[{x}:3])" for a scalar 1 and a three-item list cut to
            // one item.
            StringBuilder sb = new StringBuilder();
            sb.Append('(');
            for (int i = 0; i < names.Length; ++i)
            {
                sb.Append(SanitizeData(names[i]));
                sb.Append("=[");
                RenderValue(sb, values[i], maxCountToRender);
                sb.Append(']');
                if (i < names.Length - 1)
                {
                    sb.Append(',');
                }
            }

            sb.Append(')');
            return sb.ToString();
        }

        /// <summary>
        /// Puts the return value first, as in "(return=[5],id=[7])".
        /// </summary>
        private static string RenderVariables(LogLevel logLevel, string[] names, object[] values, object returnValue)
        {
            string errorReason = null;
            if (names == null || values == null)
            {
                errorReason = "Names or Values parameter are null";
            }
            else if (names.Length != values.Length)
            {
                errorReason = "Names and Values parameters must have equal length";
            }

            // exit early
            if (errorReason != null)
            {
                StackTrace stackTrace = new StackTrace();
                // cut off our own library, find external entry point
                StackFrame externalEntryPoint = (stackTrace.GetFrames() ?? Array.Empty<StackFrame>()).SkipWhile(p => p.GetMethod().DeclaringType?.Assembly == typeof(RenderHelper).Assembly).FirstOrDefault();
                String callstackFormatted = "";
                if (externalEntryPoint != null)
                {
                    callstackFormatted = new StackTrace(externalEntryPoint).ToString();
                }

                // Formatting does not reuse '{0}' because of Environment translating into a string breaks the logic
                global::NLog.Common.InternalLogger.Error("{0} {1}", errorReason, callstackFormatted.TrimEnd(Environment.NewLine.ToCharArray()));
                return null;
            }
            ushort maxCountToRender = GetMaxCountToRender(logLevel);

            StringBuilder sb = new StringBuilder();
            sb.Append('(');

            // put return type on top
            sb.Append("return=[");
            // force max render count below, as the log method name is already showing the method name with parameters
            RenderValue(sb, returnValue, 1);
            sb.Append("],");

            for (int i = 0; i < names.Length; ++i)
            {
                sb.Append(SanitizeData(names[i]));
                sb.Append("=[");
                RenderValue(sb, values[i], maxCountToRender);
                sb.Append("],");
            }

            // Always removes a comma: the one after the return value when there are no names, else
            // the one after the last name.
            sb.Length--; // Removes the trailing ','
            sb.Append(')');
            return sb.ToString();
        }

        private static void AppendVariables(StringBuilder sb, IEnumerable<KeyValuePair<string, object>> variables, ushort maxCountToRender)
        {
            sb.Append('(');
            var isFirst = true;
            foreach (KeyValuePair<string, object> kvp in variables)
            {
                if (!isFirst)
                {
                    sb.Append(',');
                }
                isFirst = false;
                sb.Append(SanitizeData(kvp.Key));
                sb.Append("=[");
                RenderValue(sb, kvp.Value, maxCountToRender);
                sb.Append(']');
            }
            sb.Append(')');
        }

        /// <summary>
        /// Any NLog level not matched here, including Off, gets the Fatal cap.
        /// </summary>
        private static ushort GetMaxCountToRender(LogLevel logLevel)
        {
            if (logLevel == LogLevel.Trace)
            {
                return TraceMaxRenderArrayDepth;
            }
            if (logLevel == LogLevel.Debug)
            {
                return DebugMaxRenderArrayDepth;
            }
            if (logLevel == LogLevel.Info)
            {
                return InfoMaxRenderArrayDepth;
            }
            if (logLevel == LogLevel.Warn)
            {
                return WarnMaxRenderArrayDepth;
            }
            if (logLevel == LogLevel.Error)
            {
                return ErrorMaxRenderArrayDepth;
            }
            return FatalMaxRenderArrayDepth;
        }

        private static ushort GetMaxCountToRender(Microsoft.Extensions.Logging.LogLevel logLevel)
        {
            switch (logLevel)
            {
                case Microsoft.Extensions.Logging.LogLevel.Trace: return TraceMaxRenderArrayDepth;
                case Microsoft.Extensions.Logging.LogLevel.Debug: return DebugMaxRenderArrayDepth;
                case Microsoft.Extensions.Logging.LogLevel.Information: return InfoMaxRenderArrayDepth;
                case Microsoft.Extensions.Logging.LogLevel.Warning: return WarnMaxRenderArrayDepth;
                case Microsoft.Extensions.Logging.LogLevel.Error: return ErrorMaxRenderArrayDepth;
                case Microsoft.Extensions.Logging.LogLevel.Critical: return FatalMaxRenderArrayDepth;
                case Microsoft.Extensions.Logging.LogLevel.None: return NoneMaxRenderArrayDepth;
                default:
                    // Unknown values of the enum throw instead of picking a cap.
                    throw new ArgumentOutOfRangeException(nameof(logLevel), logLevel, null);
            }
        }

        private static void AppendValue(StringBuilder sb, object value)
        {
            // Types that implement ILoggableValue choose their own log text, which is still
            // stripped of newlines.
            if (value is ILoggableValue)
            {
                sb.Append(SanitizeData(((ILoggableValue)value).ToLogString()));
            }
            else
            {
                sb.Append(SanitizeData(value));
            }
        }

        private static void RenderValue(StringBuilder sb, object value, ushort maxCountToRender)
        {
            // Null renders as the literal text "null".
            if (value == null)
            {
                sb.Append(NullConstant);
                return;
            }
            // Marked values render only a marker, never their content.
            if (value is IMarkAsDontRender)
            {
                sb.Append(MarkAsDoNotRender);
                return;
            }

            // Only IList values are treated as collections; other enumerables, including strings,
            // render as one value.
            IList enumerable = value as IList;
            if (enumerable == null)
            {
                AppendValue(sb, value);
            }
            else
            {
                sb.Append('{');
                // The cast wraps counts above 65535, so very large lists can render fewer items
                // than the cap allows.
                ushort countToRender = Math.Min((ushort)enumerable.Count, maxCountToRender);

                //Use IEnumerable interface to access properties of the collection to prevent side effect of changing the cursor if we use ICollection interface
                if (countToRender == 1)
                {
                    IEnumerator cursor = enumerable.GetEnumerator();
                    if (cursor.MoveNext())
                    {
                        AppendValue(sb, cursor.Current);
                    }
                }

                // Items are followed by commas; e.g. cap 3 on [a,b,c,d] gives "{a,b,c}:4".
                if (countToRender > 1)
                {
                    ushort renderedCount = 0;
                    foreach (object item in enumerable)
                    {
                        if (renderedCount >= countToRender)
                        {
                            break;
                        }

                        AppendValue(sb, item);
                        sb.Append(',');
                        renderedCount++;
                    }
                    if (maxCountToRender > 1)
                    {
                        sb.Length--;
                    }
                }
                sb.Append("}:");
                // The full item count always follows the braces, even when items were cut off.
                sb.Append(enumerable.Count);
            }
        }

        private static object SanitizeData(this object value)
        {
            String stringValue = value as string;
            if (stringValue != null)
            {
                // Newlines become spaces so each log entry stays on one line.
                return stringValue.Replace("\r\n", " ").Replace('\r', ' ').Replace('\n', ' ');
            }

            return value;
        }
    }
}
