namespace Dalvovia.RalreRa.Plugins.SDK
{
    /// <summary>
    /// Data about a baseline item
    /// </summary>
    public interface IBaselineItem
    {
        /// <summary>
        /// Together with VersionNumber, this identifies one object version within a baseline.
        /// </summary>
        string LogicalId { get; }
        string VersionNumber { get; }
    }
}
