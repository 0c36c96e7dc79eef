/*
 * Describes search setup for a Solr/Lucene index: connection settings, the crawler index engine
 * type, language support and the names of fixed search fields such as unique key, type, card ids,
 * read security and score. Field lookups map a field definition or element name, with or without
 * an ISHLevel, to a SolrLuceneField, and GenerateLevelFieldElement combines a level with a field
 * element. The two read-security methods turn LOVValues into string lists.
 * InitializeSearchResultFields takes its QueryBuilder by ref, so an implementation may replace the
 * caller's instance.
 */
using System.Collections.Generic;
using Dalvovia.Utilities.Connect.SolrLucene;
using Dalvovia.RalreRa.Configuration.Setup.Search;

namespace Dalvovia.RalreRa.Configuration.Interfaces
{
    public interface ISearchSetup
    {
        Settings SolrLuceneSettings { get; }

        /// <summary>
        /// Indicates the index engine used for gathering searchable objects
        /// </summary>
        CrawlerIndexEngineType CrawlerIndexEngineType { get; }
        SupportedLanguage SupportedLanguage { get; }
        List<string> SolrLuceneSchemaConfiguredExtraLanguageCodes { get; }
        string DefaultContentLanguage { get; }
        #region Search fields details
        string SearchFieldUniqueKey { get; }
        string SearchFieldIshType { get; }
        string SearchFieldLogicalCardId { get; }
        string SearchFieldVersionCardId { get; }
        string SearchFieldLanguageCardId { get; }
        string SearchFieldReadSecurity { get; }
        string SearchFieldLogicalId { get; }
        string SearchFieldScore { get; }
        #endregion Search fields details

        SolrLuceneField GetSolrLuceneField(IFieldDefinition fieldDefinition, ISHLevel ishLevel);
        SolrLuceneField GetSolrLuceneField(string fieldElement, ISHLevel ishLevel);
        SolrLuceneField GetSolrLuceneField(string fieldElement);
        List<string> GetSearchReadSecurity(LOVValues userRights);
        /// <summary>
        /// Executed by the BackgroundTask worker
        /// </summary>
        List<string> GetObjectReadSecurity(LOVValues readSecurity);

        /// <summary>
        /// Normal DownloadFields should be the base indexed search fields
        /// </summary>
        void InitializeSearchResultFields(ref QueryBuilder queryBuilder);
        string GenerateLevelFieldElement(ISHLevel ishLevel, string fieldElement);
    }
}
