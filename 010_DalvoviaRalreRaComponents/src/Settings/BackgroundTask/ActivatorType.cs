/*
 * Activator choices: None, the default at 0, and Net at 1.
 */
namespace Dalvovia.RalreRa.Components.Settings.BackgroundTask
{
    public enum ActivatorType
    {
        None,
        Net
    }
}
