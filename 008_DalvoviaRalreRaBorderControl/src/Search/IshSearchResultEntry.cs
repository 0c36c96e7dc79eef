using Dalvovia.RalreRa.Configuration;

namespace Dalvovia.RalreRa.BorderControl.Search
{
    /// <summary>
    /// Class representing a search result entry for an equivalent XML fragment.
    /// </summary>
    public class IshSearchResultEntry
    {
        /// <summary>
        /// Holds the references of one hit. Sequence is its 1-based rank within the result.
        /// </summary>
        public string LogicalId { get; set; }
        public ISHType IshType { get; set; }
        public long LogicalCardId { get; set; }
        public long VersionCardId { get; set; }
        public long LanguageCardId { get; set; }
        public double Score { get; set; }
        public int Sequence { get; set; }
    }
}
