using System.Collections.Generic;

namespace Dalvovia.RalreRa.Plugins.SDK.Publish
{
    /// <summary>
    /// Translates more or less 1:1 in an xml line in ObjectRef.
    /// It strives to carry 1 given report line attributes, and all the children nodes related to it.
    /// </summary>
    public interface IPublishReportItem
    {
        /// <summary>
        /// Valid, Missing or Generated. A Missing item can carry no content.
        /// </summary>
        PublishReportItemType PublishReportItemType { get; }

        /// <summary>
        /// IshRef plus Resolution select an item inside a single-language collection.
        /// </summary>
        string IshRef { get; }

        IshType IshType { get; }

        string VersionNumber { get; }

        /// <summary>
        /// The three refs are nullable because an item may have no repository ids, for example when
        /// Missing.
        /// </summary>
        long? IshLogicalRef { get; }

        long? IshVersionRef { get; }

        long? IshLngRef { get; }

        /// <summary>
        /// The language expected for this item, kept apart from Languages and DisplayLanguage.
        /// </summary>
        string ExpectedLanguage { get; }

        /// <summary>
        /// All languages of the objectref
        /// </summary>
        List<string> Languages { get; }

        /// <summary>
        /// Display language of the temporary exported objects, used to get correct labels.
        /// </summary>
        string DisplayLanguage { get; }

        string Resolution { get; }

        string ObjectName { get; }

        string BaselineReportResult { get; }

        string Status { get; }

        string Title { get; }

        /// <summary>
        /// Together with DefinedInBaseline, this reports where the object stands in the baseline
        /// report.
        /// </summary>
        bool ObjectReleased { get; }

        bool DefinedInBaseline { get; }

        /// <summary>
        /// Result of XML validation
        /// </summary>
        IshXmlValidationResult XmlValidationResult { get; set; }

        /// <summary>
        /// Nullable, because a null value means no nesting depth is known.
        /// </summary>
        long? Depth { get; }

        /// <summary>
        /// List of targets this ObjectRef uses.
        /// </summary>
        List<IPublishTarget> Targets { get; }

        /// <summary>
        /// Links, Hyperlinks, Imagelinks and Conrefs are separate lists, one per reference kind.
        /// </summary>
        List<IPublishReference> Links { get; }

        List<IPublishReference> Hyperlinks { get; }

        List<IPublishReference> Imagelinks { get; }

        List<IPublishReference> Conrefs { get; }

        /// <summary>
        /// Keydefinitions for maps
        /// </summary>
        List<IPublishReference> KeyDefinitions { get; }

        /// <summary>
        /// FileName is settable so later steps can assign the published file name.
        /// </summary>
        string RevisionId { get; }

        string FileName { get; set; }

        /// <summary>
        /// Meaning existing and used anywhere, different from having a published file with filename set
        /// </summary>
        bool InUse { get; }

        /// <summary>
        /// Determine if a topic has multiple resolutions, and this ObjectRef is the main resolution
        /// </summary>
        bool PreferredResolution { get; }

        /// <summary>
        /// Messages collected for this item, such as XML parse errors tied to it.
        /// </summary>
        List<IMessage> Messages { get; }
    }
}
