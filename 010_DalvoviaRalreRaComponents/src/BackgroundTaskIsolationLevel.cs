/*
 * Isolation choices for background tasks: None, which is the default at 0, and Process at 1.
 */
namespace Dalvovia.RalreRa.Components
{
    public enum BackgroundTaskIsolationLevel
    {
        None, Process
    }
}
