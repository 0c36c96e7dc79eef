namespace Dalvovia.RalreRa.Business.Plugins.Base
{
    /// <summary>
    /// Plugins implementing the <see cref="IBlobAvailable"/> interface need to implement a 
    /// boolean method to be used by the Web Portal UI to hide or show the plugin
    /// (for example, for View in Browser the ObjectLogicalIdentifier must be present).
    /// </summary>
    public interface IBlobAvailable
    {
        /// <summary>
        /// Determines if the command is available
        /// For example, for View in Browser the ObjectLogicalIdentifier must be present.
        /// </summary>
        /// <returns>True if available.</returns>
        bool IsBlobAvailable();
    }
}
