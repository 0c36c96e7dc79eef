using System.Collections.Generic;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.Utilities.Connect.SolrLucene;
using System;
using System.Linq;
using Dalvovia.Utilities.Logging;

namespace Dalvovia.RalreRa.Components.SearchObjects
{
    /// <summary>
    /// Zero or one of these created as result of a Search.Execute()
    /// </summary>
    public class SearchResult
    {
        /// <summary>
        /// Entries keep the order of the hits; duplicates and invalid hits are left out.
        /// </summary>
        private List<SearchResultEntry> _entries;
        private long _totalHits;
        private SearchResultInformationSet _informationSet;
        private static readonly ILogService _logService = LogService.Create();
        /// <summary>
        /// Return the TotalHits the search encountered (replies on internal solr lucene engine)
        /// </summary>
        public long TotalHits => _totalHits;

        /// <summary>
        /// Collection of SearchResultEntries corresponding to search hits
        /// </summary>
        public List<SearchResultEntry> Entries => _entries;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="solrLuceneResultSet"></param>
        public SearchResult(ResultSet solrLuceneResultSet)
        {
            // TotalHits starts as the engine's count and is lowered for every hit that is dropped.
            _totalHits = solrLuceneResultSet.TotalHits;
            _entries = new List<SearchResultEntry>();
            _informationSet = new SearchResultInformationSet();
            // With no hits, Initialize is skipped, so the search configuration is never read.
            if (_totalHits > 0)
            {
                var list = new List<ResultSet>();
                list.Add(solrLuceneResultSet);
                Initialize(list);
            }
        }

        /// <summary>
        /// Constructor to be used in cases where the search API was executed twice over different result sets e.g. before and after versioning
        /// </summary>
        /// <param name="solrLuceneResultSets"></param>
        public SearchResult(List<ResultSet> solrLuceneResultSets)
        {
            // Totals are added over all result sets, so duplicates across sets are counted before
            // removal.
            _totalHits = 0;
            foreach (ResultSet solrLuceneResultSet in solrLuceneResultSets)
            {
                _totalHits += solrLuceneResultSet.TotalHits;
            }
            _entries = new List<SearchResultEntry>();
            _informationSet = new SearchResultInformationSet();
            if (_totalHits > 0)
                Initialize(solrLuceneResultSets);
        }

        /// <summary>
        /// Makes the SearchResult enumerateable as collection of SearchResultEntry
        /// </summary>
        /// <returns>Enumerator over the search results collection of SearchResultEntry</returns>
        public IEnumerator<SearchResultEntry> GetEnumerator()
        {
            return _entries.GetEnumerator();
        }

        /// <summary>
        /// Builds entries from the hits. A hit whose language card id has already been seen is
        /// dropped. Hits that fail validation of the information set are then removed. Each drop
        /// lowers _totalHits.
        /// </summary>
        private void Initialize(List<ResultSet> solrLuceneResultSets)
        {
            Configuration.Interfaces.ISearchSetup searchSetup = ProjectConfiguration.Current.SearchSetup;
            SolrLuceneField logicalCardField = searchSetup.GetSolrLuceneField(searchSetup.SearchFieldLogicalCardId, ISHLevel.Logical);
            SolrLuceneField versionCardField = searchSetup.GetSolrLuceneField(searchSetup.SearchFieldVersionCardId, ISHLevel.Version);
            SolrLuceneField languageCardField = searchSetup.GetSolrLuceneField(searchSetup.SearchFieldLanguageCardId, ISHLevel.Language);
            SolrLuceneField ishTypeField = searchSetup.GetSolrLuceneField(searchSetup.SearchFieldIshType, ISHLevel.Logical);
            SolrLuceneField logicalIdField = searchSetup.GetSolrLuceneField(searchSetup.SearchFieldLogicalId, ISHLevel.Logical);
            SolrLuceneField scoreField = searchSetup.GetSolrLuceneField(searchSetup.SearchFieldScore, ISHLevel.None);

            //First step, remove duplicate id's, watchout for different version
            long originalTotalHits = _totalHits;
            foreach (ResultSet solrLuceneResultSet in solrLuceneResultSets)
            {
                foreach (ResultSetEntry solrLuceneResult in solrLuceneResultSet)
                {
                    long languageCardId = ConvertToLong((ResultLongFieldValue)solrLuceneResult[languageCardField]);
                    // Dedup is by language card id only, so the same card returned in both result
                    // sets is kept once, from the first set.
                    if (_informationSet.Contains(languageCardId))
                    {
                        _totalHits--;
                        continue;
                    }

                    long versionCardId = ConvertToLong((ResultLongFieldValue)solrLuceneResult[versionCardField]);
                    long logicalCardId = ConvertToLong((ResultLongFieldValue)solrLuceneResult[logicalCardField]);
                    string ishType = ConvertToString((ResultStringFieldValue)solrLuceneResult[ishTypeField]);
                    var logicalId = ConvertToString((ResultStringFieldValue)solrLuceneResult[logicalIdField]);
                    double score = ConvertToDouble((ResultDoubleFieldValue)solrLuceneResult[scoreField]);
                    var searchResultEntry = new SearchResultEntry(logicalId, ishType, logicalCardId, versionCardId, languageCardId, score);
                    _entries.Add(searchResultEntry);
                    _informationSet.Add(searchResultEntry);
                }

                // This check and the validation run once per result set, inside the outer loop, so
                // the warnings can repeat.
                if (originalTotalHits != _totalHits)
                    _logService.Warn("After removing duplicate search hits: {0}/{1}", _totalHits, originalTotalHits);

                // Validate checks every card added so far, including cards from earlier result
                // sets.
                _informationSet.Validate();
                if (_informationSet.InvalidEntries.Count > 0)
                {
                    //Second step, remove broken id's
                    foreach (SearchResultEntry invalidSearchResultEntry in _informationSet.InvalidEntries)
                    {
                        // An invalid entry seen again on a later pass is already removed, so the
                        // count drops only once for one hit.
                        if (_entries.Remove(invalidSearchResultEntry))
                            _totalHits--;
                    }
                    _logService.Warn("After removing invalid search hits: {0}/{1}", _totalHits, originalTotalHits);
                }
            }
        }

        /// <summary>
        /// A hit without a value for the field yields 0, not an error.
        /// </summary>
        private long ConvertToLong(ResultLongFieldValue resultFieldValue)
        {
            List<long> list = resultFieldValue.Value;
            if (list.Count == 0)
                return 0;
            return list[0];
        }

        private double ConvertToDouble(ResultDoubleFieldValue resultFieldValue)
        {
            List<double> list = resultFieldValue.Value;
            if (list.Count == 0)
                return 0.0;
            return list[0];
        }

        /// <summary>
        /// A missing string value becomes empty rather than null.
        /// </summary>
        private string ConvertToString(ResultStringFieldValue resultFieldValue)
        {
            List<string> list = resultFieldValue.Value;
            if (list.Count == 0)
                return string.Empty;
            return list[0];
        }
    }

    /// <summary>
    /// SearchResultEntries only contain the data returned from SolrLucene, a specific SearchResultEntry contains less information then when retrieving a LanguageCard directly from the E.L.
    /// </summary>
    public class SearchResultEntry
    {
        /// <summary>
        /// Return the LogicalId corresponding to a search hit
        /// </summary>
        public string LogicalId { get; }

        /// <summary>
        /// Return the IshType corresponding to a search hit
        /// </summary>
        public ISHType IshType { get; }

        /// <summary>
        /// Return the LogicalCardId corresponding to a search hit
        /// </summary>
        public long LogicalCardId { get; }

        /// <summary>
        /// Return the VersionCardId corresponding to a search hit
        /// </summary>
        public long VersionCardId { get; }

        /// <summary>
        /// Return the LanguageCardId corresponding to a search hit
        /// </summary>
        public long LanguageCardId { get; }

        internal Core.LanguageCard LanguageCard { get; }

        /// <summary>
        /// Return the Score corresponding to a search hit
        /// </summary>
        public double Score { get; }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="logicalId"></param>
        /// <param name="ishType"></param>
        /// <param name="logicalCardId"></param>
        /// <param name="versionCardId"></param>
        /// <param name="languageCardId"></param>
        /// <param name="score"></param>
        public SearchResultEntry(string logicalId, string ishType, long logicalCardId, long versionCardId, long languageCardId, double score)
        {
            LogicalId = logicalId;
            // The type text is turned into the enumeration here, before the LanguageCard is
            // created from it.
            IshType = Dalvovia.RalreRa.Configuration.Enumerations.ToISHTypeEnum(ishType);
            LogicalCardId = logicalCardId;
            VersionCardId = versionCardId;
            LanguageCardId = languageCardId;
            Score = score;
            LanguageCard = new Core.LanguageCard(LanguageCardId, IshType);
        }
    }
}
