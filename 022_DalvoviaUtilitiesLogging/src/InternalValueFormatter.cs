/*
 * Wraps an NLog value formatter and changes only how normal-capture values of type char, string or
 * null are rendered. Chars and strings are appended as they are, and null appends nothing. Every
 * other value, and every value with another capture type, goes to the wrapped formatter.
 */
using System;
using System.Text;
using NLog;
using NLog.MessageTemplates;

namespace Dalvovia.Utilities.Logging
{
    internal class InternalValueFormatter : IValueFormatter
    {
        private readonly IValueFormatter _originalFormatter;

        public InternalValueFormatter(IValueFormatter originalFormatter)
        {
            _originalFormatter = originalFormatter;
        }

        public bool FormatValue(object value, string format, CaptureType captureType, IFormatProvider formatProvider, StringBuilder builder)
        {
            if (captureType == CaptureType.Normal)
            {
                switch (Convert.GetTypeCode(value))
                {
                    case TypeCode.Char:
                        builder.Append((char)value);
                        return true;
                    // Convert.GetTypeCode returns Empty for null, so a null argument renders as
                    // nothing and still reports success.
                    case TypeCode.Empty:
                        return true;
                    case TypeCode.String:
                        builder.Append((string)value);
                        return true;
                    default:
                        break;
                }
            }

            return _originalFormatter.FormatValue(value, format, captureType, formatProvider, builder);
        }
    }
}
