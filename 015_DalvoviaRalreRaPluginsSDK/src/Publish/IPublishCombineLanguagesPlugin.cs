using System;
using System.Collections.Generic;
using System.Xml.XPath;
using Dalvovia.RalreRa.Plugins.SDK;

namespace Dalvovia.RalreRa.Plugins.SDK.Publish
{
    /// <summary>
    /// Disposable, so the host can release the plugin after Run.
    /// </summary>
    public interface IPublishCombineLanguagesPlugin : IDisposable
    {
        void Initialize(IPublishCombineLanguagesConfiguration configuration);

        /// <summary>
        /// which can do a copy-by-default, a whatever-you-like or whatever-else-you-can-imagine.
        /// </summary>
        /// <param name="reportItems">Report items, one entry per language</param>
        /// <returns>root of multi-lingual output directory</returns>
        System.IO.FileInfo Run(IReadOnlyList<IPublishSingleLanguageReportItems> reportItems);
    }
}
