/*
 * Engine lifecycle states; WritePluginEngine sets Initialized, then Run.
 */
namespace Dalvovia.RalreRa.Plugins.Host
{
    public enum PluginExecutionStage
    {
        NotInitialized,
        Initialized,
        Run,
        Disposed
    }
}
