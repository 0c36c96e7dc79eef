namespace Dalvovia.Utilities.Connect.SolrLucene
{
    /// <summary>
    /// Calls the ping page of one index folder; an unreachable server or an error status surfaces
    /// as the exceptions of SolrConnection.Admin.
    /// </summary>
    public static class PingCommand
    {
        private const string PingPage = "ping";

        /// <summary>
        /// Returns the trimmed answer of admin/ping.
        /// </summary>
        public static string Execute(Settings settings, CatalogStructureFolderType catalogStructureFolderType)
        {
            return SolrConnection.Admin(settings, catalogStructureFolderType, PingPage);
        }
    }
}
