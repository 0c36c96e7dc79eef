namespace Dalvovia.RalreRa.API.Enumerations.API20
{
    /// <summary>
    /// Value supplied in ISHCompareParameter.ISHPreview parameter
    /// </summary>
    public enum ISHCompareAction
    {
        /// <summary>
        /// Aim for a draft version with compare. Uses Update instead of UpdateVersion.
        /// </summary>
        ISHPreview = 1,
        /// <summary>
        /// Aim for a version with compare. Uses <see cref="IAuthoringSetup.UpdateVersion"/> and <see cref="IAuthoringSetup.UpdateVersionElements"/>.
        /// </summary>
        ISHPublish = 2
    }
}
