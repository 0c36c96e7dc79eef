namespace Dalvovia.RalreRa.API.ClientModels.Serialization
{
    /// <summary>
    /// Ish metadata level
    /// </summary>
    public enum IshLevel
    {
        /// <summary>
        /// No level
        /// </summary>
        none,
        /// <summary>
        /// Member names are written verbatim into the level attribute of the ishfield path.
        /// </summary>
        logical,
        version,
        lng,
        progress,
        detail
    }
}
