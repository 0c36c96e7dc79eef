/*
 * Adds a title and logical, version and language card identifiers to the incomplete language info;
 * the base constructor sets the shared fields first.
 */
namespace Dalvovia.Utilities.Common.Exceptions.RelatedInfo
{
    /// <summary>Related info about language</summary>
    public class RelatedInfoLanguage : RelatedInfoLanguageIncomplete
    {
        public string LogicalCardId { get; }
        public string VersionCardId { get; }
        public string LanguageCardId { get; }
        public string Title { get; }

        /// <summary>
        /// Title and card ids come between ishType and versionNumber here, unlike the base
        /// parameter order.
        /// </summary>
        public RelatedInfoLanguage(string logicalId, string ishType, string title,
            string logicalCardId, string versionCardId, string versionNumber, string languageCardId,
            string language, string resolution) : base(logicalId, ishType, versionNumber, language, resolution)
        {
            Title = title;
            LogicalCardId = logicalCardId;
            VersionCardId = versionCardId;
            LanguageCardId = languageCardId;
        }
    }
}
