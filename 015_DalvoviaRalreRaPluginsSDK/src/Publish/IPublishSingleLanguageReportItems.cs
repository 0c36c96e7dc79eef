using System.Collections.Generic;
using System.IO;

namespace Dalvovia.RalreRa.Plugins.SDK.Publish
{
    /// <summary>
    /// IPublish output dictionary that regroups items for one language, easy way to lookup/enumerate items by ishref/resolution/publishItemMode.
    /// Also capture the language (and current transformation filename) and languagedirectory.
    /// </summary>
    public interface IPublishSingleLanguageReportItems
    {
        /// <summary>
        /// Language that these items are currently processed.
        /// NOTE: Can be NULL for non-multilingual items e.g. images.
        /// </summary>
        string Language { get; }

        /// <summary>
        /// Directory path where these reportitems where pulled to
        /// </summary>
        DirectoryInfo LanguageDirectory { get; }

        /// <summary>
        /// Top-level ReportItem that corresponds to what you would expect in PublicationOutput/@IshRef and ObjectRef/@IshRef
        /// </summary>
        IPublishReportItem RootDocumentObjectReportItem { get; }

        /// <summary>
        /// Add new IPublishReportItem to the current collection, respecting ishref/resolution/publishitemmode rules and dtd structure.
        /// </summary>
        void Add(IPublishReportItem item);

        /// <summary>
        /// Returns the IPublishReportItem based on an ishref
        /// </summary>
        IPublishReportItem GetItem(string ishRef);

        /// <summary>
        /// Returns the IPublishReportItem based on an ishref and resolution
        /// </summary>
        IPublishReportItem GetItem(string ishRef, string resolution);

        /// <summary>
        /// Returns the IPublishReportItem based on an ishref and publishitemmode
        /// </summary>
        IPublishReportItem GetItem(string ishRef, PublishItemMode publishItemMode);

        /// <summary>
        ///  Returns the IPublishReportItem based on an ishref and resolution and PublishItemMode
        /// </summary>
        IPublishReportItem GetItem(string ishRef, string resolution, PublishItemMode publishItemMode);

        /// <summary>
        /// The TryGetItem overloads mirror GetItem, returning false instead of an item when there
        /// is no match.
        /// </summary>
        bool TryGetItem(string ishRef, out IPublishReportItem publishReportItem);

        bool TryGetItem(string ishRef, string resolution, out IPublishReportItem publishReportItem);

        bool TryGetItem(string ishRef, PublishItemMode publishItemMode, out IPublishReportItem publishReportItem);

        /// <summary>
        /// Lookups combine ishref with an optional resolution and PublishItemMode.
        /// </summary>
        bool TryGetItem(string ishRef, string resolution, PublishItemMode publishItemMode, out IPublishReportItem publishReportItem);

        /// <summary>
        /// Returns every item, both PrimaryItem and ExtraCompareItem.
        /// </summary>
        IEnumerable<IPublishReportItem> ListAll();

        /// <summary>
        /// Filters by mode, for example so the extra items used only for comparison can be skipped.
        /// </summary>
        IEnumerable<IPublishReportItem> List(PublishItemMode publishItemMode);
    }
}
