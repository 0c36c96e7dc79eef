/*
 * Adds a status string to the full language info, passing every other argument unchanged to the
 * parent constructors before storing status.
 */
namespace Dalvovia.Utilities.Common.Exceptions.RelatedInfo
{
    /// <summary>Related info about language</summary>
    public class RelatedInfoLanguageWithStatus : RelatedInfoLanguage
    {
        public string Status { get; }

        /// <summary>
        /// Parameter order matches the parent, with status appended last.
        /// </summary>
        public RelatedInfoLanguageWithStatus(string logicalId, string ishType, string title,
            string logicalCardId, string versionCardId, string versionNumber, string languageCardId,
            string language, string resolution, string status) : base(logicalId, ishType, title,
            logicalCardId, versionCardId, versionNumber, languageCardId,
            language, resolution)
        {
            Status = status;
        }

    }
}
