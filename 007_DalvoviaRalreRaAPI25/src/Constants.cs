/*
 * Fixed date, time, number and multi-value format strings, which Contract copies into the
 * repository format settings of each call context it creates.
 */
namespace Dalvovia.RalreRa.API25
{
    class Constants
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
