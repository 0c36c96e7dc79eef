/*
 * Defines the comparison outcome and a plugin that compares an object's current version against a
 * compare version, once for XML content and once for metadata. Each call takes the object type,
 * both file paths and a result file path, and returns one PublishCompareResult.
 */
using System.Xml.XPath;

namespace Dalvovia.RalreRa.Plugins.SDK.Publish
{
    /// <summary>
    /// Result of a comparison
    /// </summary>
    public enum PublishCompareResult
    {
        /// <summary>
        /// The comparison check is skipped
        /// </summary>
        Unchecked,

        Unchanged,

        Changed,

        Deleted,

        New,

        Failed
    }

    public interface IPublishComparePlugin : System.IDisposable
    {
        void Initialize(IPublishCompareConfiguration configuration);
        PublishCompareResult CompareXml(IshType ishType, string currentVersionFilePath, string compareVersionFilePath, string resultFilePath);
        PublishCompareResult CompareMetadata(IshType ishType, string currentVersionMetadataFilePath, string compareVersionMetadataFilePath, string resultMetadataFilePath);
    }
}
