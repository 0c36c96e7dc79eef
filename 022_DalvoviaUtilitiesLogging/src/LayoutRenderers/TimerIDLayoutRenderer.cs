/*
 * Appends the event's "TimerID" property zero-padded to Length digits, and writes nothing when the
 * key is absent.
 */
using System;
using System.Linq;
using System.Text;
using NLog;
using NLog.LayoutRenderers;
using Dalvovia.Utilities.Logging.Helpers;

namespace Dalvovia.Utilities.Logging.LayoutRenderers
{
    [LayoutRenderer("timerID")]
    public class TimerIDLayoutRenderer : LayoutRenderer {
        /// <summary>
        /// Format string "D" followed by the digit width, which Length parses back out.
        /// </summary>
        private string _timerIdFormat;

        public TimerIDLayoutRenderer()
        {
            Length = TokenIdGeneratorHelper.MaximumDigitsNumber;
        }

        public short Length
        {
            get
            {
                short length;
                // For example, "D4" yields 4, and an unset format yields 0.
                return !short.TryParse(_timerIdFormat?.Substring(1), out length) ? (short)0 : length;
            }
            set
            {
                if (value <= 0)
                {
                    throw new ArgumentOutOfRangeException(nameof(value), "Value has to be greater than zero");
                }

                _timerIdFormat = "D" + value;
            }
        }

        protected override void Append(StringBuilder builder, LogEventInfo logEvent)
        {
            if (!logEvent.Properties.ContainsKey("TimerID"))
            {
                return;
            }

            // The value must be a boxed short; a boxed int under this key makes the unboxing cast
            // throw InvalidCastException.
            var timerId = (short)logEvent.Properties["TimerID"];
            builder.Append(FormatTimerId(timerId));
        }

        private string FormatTimerId(short timerId)
        {
            // For example, 7 with "D4" renders as "0007".
            return timerId.ToString(_timerIdFormat);
        }
    }
}
