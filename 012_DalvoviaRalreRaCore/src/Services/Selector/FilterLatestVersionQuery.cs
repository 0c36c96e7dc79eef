using System.Text;
using Dalvovia.RalreRa.Configuration.Database;
using Dalvovia.RalreRa.Core.FilterFieldValueObjects;
using Dalvovia.Utilities.Common;
using Dalvovia.Utilities.Logging;

namespace Dalvovia.RalreRa.Core.Services.Selector
{
  /// <summary>
  /// Builds a select that joins the base tables to an inner query yielding the latest version of
  /// each record.
  /// </summary>
  internal class FilterLatestVersionQuery : DatabaseQuery
  {
    #region fields
    private FilterLatestVersionQueryClause _latestVersionQuery;
    private string _tableAlias;
    private string _filterColumnNameLogicalId;
    #endregion fields

    #region properties

    /// <summary>
    /// Returns the inner query the create the latest version.
    /// </summary>
    public FilterLatestVersionQueryClause LatestVersionQuery { get { return _latestVersionQuery; } }
    /// <summary>
    /// Returns the table alias of the latest version query
    /// </summary>
    public string TableAlias { get { return _tableAlias; } }
    /// <summary>
    /// Returns the full select with the join against latest version.
    /// </summary>
    public string Query
    {
      get
      {
        StringBuilder queryBuilder = new StringBuilder();
        queryBuilder.AppendLine("select " + Select.ToString());
        queryBuilder.Append("from (");
        // The inner query is placed in the from list under _tableAlias, so the select and where
        // clauses must refer to its columns through that alias.
        queryBuilder.Append(LatestVersionQuery.Query);
        // The trailing comma joins the inner query to the tables from the From clause, so that
        // clause must not be empty.
        queryBuilder.Append(") " + _tableAlias + ", ");
        queryBuilder.Append(From.ToString());
        queryBuilder.AppendLine("where " + Where.ToString());
        return queryBuilder.ToString();
      }
    }
    /// <summary>
    /// Returns the logical Id filter column which can be appended with filter statements in a filter related retrieve.
    /// </summary>
    public string FilterColumnNameLogicalId { get { return _filterColumnNameLogicalId; } }
    #endregion properties

    #region constructors
    public FilterLatestVersionQuery(FilterLatestVersionQueryClause latestVersionQuery, StringBuilder selectClause, StringBuilder fromClause, StringBuilder whereClause, string tableAlias)
      : base(selectClause, fromClause, whereClause, string.Empty)
    {
      _latestVersionQuery = latestVersionQuery;
      // Copied once at construction, so this value does not follow later changes to the inner
      // query.
      _filterColumnNameLogicalId = _latestVersionQuery.FilterColumnNameLogicalId;
      _tableAlias = tableAlias;
    }
    #endregion constructors

    protected static ILogService _logService = LogService.Create(null);
  }
}
