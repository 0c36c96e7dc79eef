namespace Dalvovia.RalreRa.API.Enumerations.API20
{
    /// <summary>
    /// ISHCompareParameter enumeration values are used as index for <see cref="IAuthoringSetup.ISHCompareParameters"/> in 
    /// <see cref="Dalvovia.ISHRemote.AuthoringSetup.GetChildMetadataCommand.UpdateInformationalShellVersionNumber(string, string, string)"/>.
    /// </summary>
    public enum ISHCompareParameter
    {
        /// <summary>
        /// Elements highlighted to indicate parent that a child has changed.
        /// </summary>
        ISHElementsForParentPropagation = 1,
        /// <summary>
        /// attributes to ignore during compares.
        /// </summary>
        ISHAttributesToIgnore = 2,
        /// <summary>
        /// elements (and their children!) to skip during ISHElementsForParentPropagation propagation
        /// </summary>
        ISHElementsToSkipChildrenPropagation = 3
    }
}
