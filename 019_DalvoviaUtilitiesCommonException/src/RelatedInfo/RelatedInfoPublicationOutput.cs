/*
 * Describes a publication output as exception related info, with identity, version, language,
 * output format, title and card identifiers set once by the constructor. It derives straight from
 * the base, so it repeats the language info fields instead of inheriting them.
 */
namespace Dalvovia.Utilities.Common.Exceptions.RelatedInfo
{
    /// <summary>Related info about Publication Output</summary>
    public class RelatedInfoPublicationOutput : Base.BaseRelatedInfo
    {
        public string LogicalId { get; }
        public string IshType { get; }
        public string VersionNumber { get; }
        public string Language { get; }
        public string OutputFormat { get; }

        public string LogicalCardId { get; }
        public string VersionCardId { get; }
        public string LanguageCardId { get; }
        public string Title { get; }

        /// <summary>
        /// Order matches the language info constructor except that outputFormat takes the last slot
        /// where resolution would be.
        /// </summary>
        public RelatedInfoPublicationOutput(string logicalId, string ishType, string title,
           string logicalCardId, string versionCardId, string versionNumber, string languageCardId,
           string language, string outputFormat)
        {
            LogicalId = logicalId;
            IshType = ishType;
            VersionNumber = versionNumber;
            Language = language;
            OutputFormat = outputFormat;

            Title = title;
            LogicalCardId = logicalCardId;
            VersionCardId = versionCardId;
            LanguageCardId = languageCardId;
        }
    }
}
