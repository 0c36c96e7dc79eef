using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.XPath;
using Dalvovia.RalreRa.Plugins.SDK;
using Dalvovia.RalreRa.Plugins.SDK.Publish.PostProcess;

namespace Dalvovia.RalreRa.Plugins.SDK.Publish.PostProcess
{
    /// <summary>
    /// Gives a post-processing plugin everything about the publish run, including files, report
    /// items, progress and a way to queue a follow-up event.
    /// </summary>
    public interface IPublishPostProcessContext
    {
        /// <summary>
        /// Gets the MultiValueSeparator.
        /// </summary>
        string MultiValueSeparator { get; }

        /// <summary>
        /// Gets the DateTimeFormat.
        /// </summary>
        string DateTimeFormat { get; }

        /// <summary>
        /// Entry of Publish with current time.
        /// </summary>
        DateTime PublishStartTime { get; }

        /// <summary>
        /// Gets the output format object.
        /// </summary>
        IPublishOutputFormat OutputFormat { get; }

        /// <summary>
        /// Gets a flag indicating if the languages should be combined into one zip (true) or into multiple zips (false).
        /// </summary>
        bool CombineLanguages { get; }

        /// <summary>
        /// Indicates whether the comparison option was selected (true) or not (false).
        /// </summary>
        bool Compare { get; }

        /// <summary>
        /// Gets the type for the publication.
        /// </summary>
        IshType IshType { get; }

        /// <summary>
        /// Gets the level of the publication.
        /// </summary>
        IshLevel IshLevel { get; }

        /// <summary>
        /// Gets the ishref of the publication.
        /// </summary>
        string IshRef { get; }

        /// <summary>
        /// Gets the version of the publication.
        /// </summary>
        string Version { get; }

        /// <summary>
        /// Gets the the language reference (Id) of the publication.
        /// </summary>
        long? IshLngRef { get; }

        /// <summary>
        /// Gets the languages of the publication.
        /// </summary>
        List<string> Languages { get; }

        /// <summary>
        /// Gets a list of output resources.
        /// </summary>
        /// <remarks>
        /// Used to tell the postprocessing plugins which resources to provide.
        /// </remarks>
        List<string> Resources { get; }

        /// <summary>
        /// Gets all items from the configuration.
        /// </summary>
        /// <remarks>
        /// Follows structure: Configuration &gt; Publish &gt; Item
        /// </remarks>
        IDictionary<string, object> Items { get; }

        /// <summary>
        /// Root of temporary publish directory hosting the L10n resources and per language subfolders.
        /// </summary>
        DirectoryInfo RootWorkDirectory { get; }

        /// <summary>
        /// A file reference to the root document.
        /// </summary>
        FileInfo RootDocumentObjectFile { get; set; }

        /// <summary>
        /// PublicationOutput.xml stream containing MetadataOutput
        /// </summary>
        FileInfo PublicationOutputMetadataFile { get; }

        /// <summary>
        /// A file reference to the "conditions.xml" containing all the metadata from the referenced object tree
        /// </summary>
        FileInfo ConditionsFile { get; }

        /// <summary>
        /// A file reference to the "comparisoncodition.xml" containing all the metadata from the referenced object
        /// tree, conditions when compareversion is set
        /// </summary>
        FileInfo CompareConditionsFile { get; }

        /// <summary>
        /// A file reference to the "comparereport.xml" that is set when the comparison option was activated
        /// </summary>
        FileInfo CompareReportFile { get; }

        /// <summary>
        /// One entry per language, and each entry can be looked up by ishref.
        /// </summary>
        IPublishSingleLanguageReportItemsList ReportItems { get; }

        /// <summary>
        /// Xml Resolver to configure XML resolution for validation etc.
        /// </summary>
        XmlResolver XmlResolver { get; }

        /// <summary>
        /// Xml Resolver to configure XML namespaces for XML resolution for validation etc.
        /// </summary>
        XmlNamespaceManager XmlNamespaceResolver { get; }

        /// <summary>
        /// Debug is a separate mode from Normal, which is the default.
        /// </summary>
        PublishRunMode RunMode { get; }

        /// <summary>
        /// Event Id for monitoring support
        /// </summary>
        long ProgressId { get; }

        /// <summary>
        /// A string, kept apart from the numeric ProgressId used with EventMonitor.
        /// </summary>
        string EventId { get; }

        /// <summary>
        /// Monitor (log) plugin activity
        /// </summary>
        IEventMonitor EventMonitor { get; }

        /// <summary>
        /// Settable with MaximumProgress, so the plugin reports how far it has got, for example 3
        /// of 10.
        /// </summary>
        int CurrentProgress { get; set; }

        /// <summary>
        /// The upper bound against which CurrentProgress is reported.
        /// </summary>
        int MaximumProgress { get; set; }

        /// <summary>
        /// Placeholder collection capable of passing parameters from executor to the post processing plugin.
        /// </summary>
        Dictionary<string, string> PublishParameters { get; }

        /// <summary>
        /// Placeholder collection capable of passing parameters from executor to the post processing and from the post processing plugin to
        /// event-handler (ishtasks).
        /// </summary>
        Dictionary<string, string> CommonParameters { get; }

        /// <summary>
        /// Post processing plugin using this property request the definition of a new eventype through the task manager (removes dependance on the configuration).
        /// </summary>
        FinishDeployingBackgroundTask FinishDeployingBackgroundTask { get; set; }

        /// <summary>
        /// Gets the title of the publication.
        /// </summary>
        string Title { get; }

        /// <summary>
        /// Poll this during long work, so the plugin can stop early when the run is cancelled.
        /// </summary>
        bool IsCancelled();

        /// <summary>
        /// The companion call RejectReleaseCandidate only has meaning when this returns true.
        /// </summary>
        bool IsReleaseCandidate();
        /// <summary>
        /// Lets a plugin reject the current release candidate.
        /// </summary>
        void RejectReleaseCandidate();

        /// <summary>
        /// Provides a metadata provider reading the given xml metadata file
        /// </summary>
        IMetadataProvider MetadataFileLoader(FileInfo xmlMetadataFile);

        /// <summary>
        /// Saves publish post processing result and sets all changed members
        /// </summary>
        FileInfo Save();
    }
}
