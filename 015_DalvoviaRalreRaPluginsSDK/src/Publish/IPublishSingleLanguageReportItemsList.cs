using System.Collections.Generic;

namespace Dalvovia.RalreRa.Plugins.SDK.Publish
{
    /// <summary>
    /// Interface od IPublishSingleLanguageReportItems Lists.
    /// </summary>
    public interface IPublishSingleLanguageReportItemsList : IReadOnlyList<IPublishSingleLanguageReportItems>
    {
        /// <summary>
        /// Saves the single language reportitems in memory to an XML file.
        /// </summary>
        /// <param name="filePath">Full filepath to 'baselined' output.ditav file.</param>
        void Save(string filePath);
    }
}
