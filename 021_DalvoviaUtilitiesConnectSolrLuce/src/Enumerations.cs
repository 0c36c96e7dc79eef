using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.Utilities.Connect.SolrLucene
{
    /// <summary>
    /// The member names are compared as text through ToString, so renaming one changes which filter
    /// operators are accepted.
    /// </summary>
    public enum SearchOperator
    {
        contains,
        notcontains,
        equal,
        notequal,
        greaterthan,
        lessthan,
        greaterthanorequal,
        lessthanorequal
    }
    public enum SolrLuceneFieldType
    {
        Date,
        Number,
        ControlledList,
        String,
        Special
    }

    /// <summary>
    /// Selects which index folder's URL Settings.GenerateUrl builds the requests against.
    /// </summary>
    public enum CatalogStructureFolderType
    {
        AllVersions,
        LatestVersion
    }

    public enum SolrLuceneResultFieldValueType
    {
        Long,
        String,
        Date,
        Double
    }
}
