/*
 * Adds a status string to publication output info; every other argument goes in the same order to
 * the parent constructor, and status is stored last.
 */
namespace Dalvovia.Utilities.Common.Exceptions.RelatedInfo
{
    /// <summary>Related info about Publication Output</summary>
    public class RelatedInfoPublicationOutputWithStatus : RelatedInfoPublicationOutput
    {
        public string Status { get; }

        /// <summary>
        /// status is the final parameter, after outputFormat.
        /// </summary>
        public RelatedInfoPublicationOutputWithStatus(string logicalId, string ishType, string title,
            string logicalCardId, string versionCardId, string versionNumber, string languageCardId,
            string language, string outputFormat, string status) : base(logicalId, ishType, title,
            logicalCardId, versionCardId, versionNumber, languageCardId,
            language, outputFormat)
        {
            Status = status;
        }
    }
}
