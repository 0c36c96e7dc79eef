/*
 * Parses a DateTimeKind name in any letter case, throwing ArgumentOutOfRangeException for other
 * text.
 */
using System;

namespace Dalvovia.RalreRa.Core.EventMonitor.Selector
{
    internal static class Enumerations
    {
        public static DateTimeKind ToDateTimeKind(this string value)
        {
            // Lowercasing means "UTC", "Utc" and "utc" all match; a null value throws here.
            switch (value.ToLowerInvariant())
            {
                case "utc":
                    return DateTimeKind.Utc;
                case "unspecified":
                    return DateTimeKind.Unspecified;
                case "local":
                    return DateTimeKind.Local;
                default:
                    throw new ArgumentOutOfRangeException("value", "Unknown DateTimeKind '" + value + "' was requested.");
            }
        }
    }
}
