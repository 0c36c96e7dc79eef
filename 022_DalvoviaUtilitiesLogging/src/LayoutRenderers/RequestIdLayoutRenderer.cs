/*
 * Appends the current request id from RequestIdHelper, zero-padded to Length digits. Nothing is
 * written when no id is set.
 */
using System;
using System.Text;
using NLog;
using NLog.LayoutRenderers;
using Dalvovia.Utilities.Logging.Helpers;

namespace Dalvovia.Utilities.Logging.LayoutRenderers
{
    [LayoutRenderer("requestID")]
    public class RequestIdLayoutRenderer : LayoutRenderer
    {
        /// <summary>
        /// Holds the numeric format string "D" followed by the digit count. Length both writes and
        /// reads this field.
        /// </summary>
        private string _requestIdFormat;

        public RequestIdLayoutRenderer()
        {
            Length = RequestIdGeneratorHelper.MaximumDigitsNumber;
        }

        public short Length
        {
            get
            {
                short length;
                // Parses the digits after the leading "D", so "D5" gives 5. An unset or unparsable
                // format gives 0.
                return !short.TryParse(_requestIdFormat?.Substring(1), out length) ? (short)0 : length;
            }
            set
            {
                if (value <= 0)
                {
                    throw new ArgumentOutOfRangeException(nameof(value), "Length has to be greater than zero.");
                }

                _requestIdFormat = "D" + value;
            }
        }

        protected override void Append(StringBuilder builder, LogEventInfo logEvent)
        {
            short? requestId = RequestIdHelper.Get();
            if (!requestId.HasValue)
            {
                return;
            }

            string formattedId = FormatRequestId(requestId.Value);
            builder.Append(formattedId);
        }

        private string FormatRequestId(short requestId)
        {
            // The "D" format pads with leading zeros to at least that many digits, so 42 with "D5"
            // gives "00042". Longer numbers are not truncated.
            return requestId.ToString(_requestIdFormat);
        }
    }
}
