/*
 * Passes a named value straight through to NLog's global diagnostics context.
 */
namespace Dalvovia.Utilities.Logging
{
    public static class GlobalDiagnosticsContext
    {
        public static void Set(string item, string value)
        {
            NLog.GlobalDiagnosticsContext.Set(item, value);
        }
    }
}
