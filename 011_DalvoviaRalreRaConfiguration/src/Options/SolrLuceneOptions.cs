using System;
using System.Collections.Generic;
using System.Linq;

namespace Dalvovia.RalreRa.Configuration.Options
{
    /// <summary>
    /// Type containing options used for Solr Lucene configuration. 
    /// This type is used by the Microsoft ASP.NET Core options framework to load configuration
    /// values into code options via the <see cref="SolrLuceneOptions.Section"/> section.
    /// Never use this type directly, always use the native interface provided to you
    /// via dependency injection.
    /// </summary>
    public sealed class SolrLuceneOptions
    {
        /// <summary>
        /// Options section to use when extracting data from the underlying configuration.
        /// </summary>
        public const string Section = "SolrLucene";

        /// <summary>
        /// The base URL of the Solr Lucene service.
        /// </summary>
        public string BaseUrl { get; set; }

        /// <summary>
        /// Timeout value for the initial request to Solr.  This MUST be a positive non-zero value.
        /// </summary>
        public TimeSpan HttpTimeout { get; set; } = DefaultValues.SolrLucene.ConnectionTimeout;

        /// <summary>
        /// Gets or sets the number of retries to perform in the event of an underlying TCP Web Exception.
        /// </summary>
        public int HttpRetries { get; set; } = 10 ;

        /// <summary>
        /// Gets or sets the MaxBooleanClauses, this value cannot be smaller than 1
        /// </summary>
        public int MaxBooleanClauses { get; set; } = 10000;

        /// <summary>
        /// Gets or sets the schemaConfiguredExtraLanguageCodes, this value contains all configure extra languages.
        /// </summary>
        public List<string> SchemaConfiguredExtraLanguageCodes { get; set; } = new();

        /// <summary>
        /// The Index Engine Type to be used by the SDK
        /// Possible values are "Classic" or "Component"
        /// </summary>
        public CrawlerIndexEngineType CrawlerIndexEngineType { get; set; }
    }
}
