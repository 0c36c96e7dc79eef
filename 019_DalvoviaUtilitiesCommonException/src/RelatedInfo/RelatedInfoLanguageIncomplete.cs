namespace Dalvovia.Utilities.Common.Exceptions.RelatedInfo
{
    /// <summary>Related info about language (some values can still be null or be interpreted)</summary>
    public class RelatedInfoLanguageIncomplete : Base.BaseRelatedInfo
    {
        public string LogicalId { get; }
        public string IshType { get; }
        public string VersionNumber { get; }
        public string Language { get; }

        /// <summary>Resolution in form of logical resolution value (what was passed in above parameters) or a specific reference to the resolved version</summary>
        public string Resolution { get; }

        /// <summary>
        /// Every argument may be null, since this type describes a language that is only partly
        /// resolved. Resolution keeps either the logical value passed in or the resolved version
        /// reference.
        /// </summary>
        public RelatedInfoLanguageIncomplete(string logicalId, string ishType, string versionNumber,
            string language, string resolution)
        {
            LogicalId = logicalId;
            IshType = ishType;
            VersionNumber = versionNumber;
            Language = language;
            Resolution = resolution;
        }
    }
}
