namespace Dalvovia.Utilities.Connect.SolrLucene
{
    /// <summary>
    /// Runs the query of a QueryBuilder against the select page of one index folder.
    /// </summary>
    public static class QueryCommand
    {
        public static ResultSet Execute(Settings settings, CatalogStructureFolderType catalogStructureFolderType, QueryBuilder queryBuilder)
        {
            return SolrConnection.Select(settings, catalogStructureFolderType, queryBuilder.ToString());
        }
    }
}
