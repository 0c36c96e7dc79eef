/*
 * Describes one version of a logical object as exception related info: logical identity and type,
 * title, logical and version card identifiers and version number, all stored once without checks.
 */
namespace Dalvovia.Utilities.Common.Exceptions.RelatedInfo
{
    /// <summary>Related info about a BaseCe version and its logical parents</summary>
    public class RelatedInfoVersion : Base.BaseRelatedInfo
    {
        public string LogicalId { get; }
        public string IshType { get; }
        public string LogicalCardId { get; }
        public string VersionCardId { get; }
        public string Title { get; }
        public string VersionNumber { get; }

        /// <summary>
        /// All values stay strings, so versionNumber is never parsed.
        /// </summary>
        public RelatedInfoVersion(string logicalId, string ishType, string title,
            string logicalCardId, string versionCardId, string versionNumber)
        {
            LogicalId = logicalId;
            IshType = ishType;
            Title = title;
            LogicalCardId = logicalCardId;
            VersionCardId = versionCardId;
            VersionNumber = versionNumber;
        }
    }
}
