namespace Dalvovia.RalreRa.BusinessLayer.Resources
{
    /// <summary>
    /// Fixed message texts of the business layer.
    /// </summary>
    internal static class FrameworkResources
    {
        /// <summary>
        /// Message for a member that has nothing to offer for its type.
        /// </summary>
        internal const string ErrNothingHere = "Nothing here.";
    }
}
