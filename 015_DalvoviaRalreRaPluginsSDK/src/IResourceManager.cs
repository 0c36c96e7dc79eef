namespace Dalvovia.RalreRa.Plugins.SDK
{
    /// <summary>
    /// Retrieves localized string resources by resource ID.
    /// </summary>
    public interface IResourceManager
    {
        /// <summary>
        /// Release all resources used by the GetString function
        /// </summary>
        void ReleaseAllResources();

        /// <summary>
        /// Retrieves localized string resources by resource ID.
        /// </summary>
        /// <param name="resourceId">The identifier of the string resource.</param>
        /// <returns>The resource string</returns>
        string GetString(string resourceId);
    }
}
