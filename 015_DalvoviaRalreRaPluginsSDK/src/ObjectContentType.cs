namespace Dalvovia.RalreRa.Plugins.SDK
{
    /// <summary>
    /// Form in which object contents are offered to a plugin.
    /// </summary>
    public enum ObjectContentType
    {
        /// <summary>
        /// Selects whether the content context exposes ObjectDocument or ObjectStream.
        /// </summary>
        XmlDocument = 0,
        Stream = 1
    }
}
