namespace Dalvovia.RalreRa.Configuration
{
   /// <summary>The index engine used by the crawler and search.</summary>
   public enum CrawlerIndexEngineType
   {
      /// <summary>Apache Solr Lucene.</summary>
      ApacheSolrLucene
   }
}
