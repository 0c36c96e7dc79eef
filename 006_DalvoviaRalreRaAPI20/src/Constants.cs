/*
 * Holds the fixed format strings that APIClass copies into the repository format settings. These
 * are the date-time patterns, the multi-value separator and the number separators.
 */
namespace Dalvovia.RalreRa.API20
{
    internal static class Constants
    {
        public const string DisplayExtendedDateTimeFormat = "yyyy-MM-ddTHH:mm:ss.fffffffzzz";
        public const string DisplayDateTimeFormat = "dd/MM/yyyy HH:mm:ss";
        public const string InputDateTimeFormat = "d/M/yyyy HH:mm:ss";
        public const string InputShortDateFormat = "d/M/yyyy";
        public const string Separator = ", ";
        public const string NumberDecimalSeparator = ".";
        public const string NumberGroupSeparator = "";
    }
}
