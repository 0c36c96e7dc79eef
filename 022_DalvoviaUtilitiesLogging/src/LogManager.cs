/*
 * Holds a settable process-wide logging switch that starts out enabled.
 */
namespace Dalvovia.Utilities.Logging
{
    public static class LogManager
    {
        public static bool IsLoggingEnabled { get; set; } = true;
    }
}
