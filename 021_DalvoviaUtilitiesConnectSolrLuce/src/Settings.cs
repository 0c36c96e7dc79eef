/*
 * Holds the connection parameters for the search service and builds collection URLs from the base
 * address.
 */
namespace Dalvovia.Utilities.Connect.SolrLucene
{
    public class Settings
    {
        public string BaseUrl { get; }
        public int Timeout { get; }
        public int Retries { get; }
        public int MaxBooleanClauses { get; }

        /// <summary>
        /// With this constructor, MaxBooleanClauses is left at 0.
        /// </summary>
        public Settings(string baseUrl, int timeout, int retries)
        {
            this.BaseUrl = baseUrl;
            this.Timeout = timeout;
            this.Retries = retries;
        }

        public Settings(string baseUrl, int timeout, int retries, int maxBooleanClauses)
        {
            this.BaseUrl = baseUrl;
            this.Timeout = timeout;
            this.Retries = retries;
            this.MaxBooleanClauses = maxBooleanClauses;
        }

        public string GenerateUrl(CatalogStructureFolderType catalogStructureFolderType)
        {
            // The enum member name is appended with no separator, so a base of X/ and
            // LatestVersion give X/LatestVersion, and BaseUrl must end with any needed slash.
            return BaseUrl + catalogStructureFolderType.ToString();
        }

        private void CheckBaseUrl()
        {
            PingCommand.Execute(this, CatalogStructureFolderType.LatestVersion);
            PingCommand.Execute(this, CatalogStructureFolderType.AllVersions);
        }
    }
}
