/*
 * Builds and runs SQL Server queries that read baseline entries and the version objects they refer
 * to. Each public method fills the Select, From and Where parts of a DatabaseQuery and adds named
 * parameters. It appends a rights filter when Authorization.Current.CheckSecurity is set, then
 * executes the query into a new DataSet. Most retrievals share a ten-column select list through
 * InitializeSelectClause, using "null" where a column has no source, so their result sets line up.
 * Private helpers add ISH_BASELINE and ISH_VERSIONOBJECT either as a comma join with Where
 * conditions or as a left outer join. Methods taking a list return an empty DataSet without
 * querying when the list is empty.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;

using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Database;
using Dalvovia.RalreRa.Configuration.Helpers;
using Dalvovia.RalreRa.Core.Identity;
using Dalvovia.RalreRa.Core.Services.Selector;
using Dalvovia.Utilities.Logging;

namespace Dalvovia.RalreRa.Core.Baseline.Selector
{
  internal class BaselineSelectorDataSqlServer : BaselineSelectorData
  {

    #region -- Constructor --

    public BaselineSelectorDataSqlServer() : base() { }

    #endregion

    public override DataSet Containing(string logicalId, string versionNumber)
    {
      // The same expression feeds the select list, the join to card and the security filter, so
      // all three refer to one column.
      string cardIdSql = "b.CARD_ID";
      DatabaseQuery query = new DatabaseQuery();
      query.Select.Append(cardIdSql + " ");
      query.From.Append($"{DatabaseCommand.SchemaName}.ISH_BASELINE b with (readcommitted), ");
      query.From.Append($"{DatabaseCommand.SchemaName}.card c with (readcommitted) ");
      // Only baseline rows whose card row has status ' ' and is_level 3 are returned.
      query.Where.AppendLine("c.card_id =" + cardIdSql + " and c.status = ' ' and c.is_level = 3 ");
      query.Where.Append("and b.LOGICALID = @LogicalId and b.VERSIONNUMBER = @VersionNumber ");
      query.Where.DatabaseParameters.Add(DatabaseCommand.CreateParameter("@LogicalId", logicalId));
      query.Where.DatabaseParameters.Add(DatabaseCommand.CreateParameter("@VersionNumber", versionNumber));
      if (Authorization.Current.CheckSecurity)
      {
        DatabaseCommand.AppendSecurityPart(query, cardIdSql, Authorization.Current.UserRights);
      }
      DataSet usageDataSet = new DataSet();
      DatabaseCommand.ExecuteQuery(query, usageDataSet, DatabaseCommentHelper.Generate());
      return usageDataSet;

    }

    /// <summary>
    /// Walks from baseline entries to their card, then to CARD_VALUES rows whose value is that
    /// baseline card id under the FISHBASELINE field, then to the undeleted version objects owning
    /// those values.
    /// </summary>
    public override DataSet RetrievePublications(string logicalId, string versionNumber)
    {
      DatabaseQuery query = new DatabaseQuery();
      query.Select.Append("vo.LOGICAL_CARD_ID LOGICAL_CARD_ID, ");
      query.Select.Append("vo.VERSION_CARD_ID VERSION_CARD_ID, ");
      // The null LNG_CARD_ID and NONE_CARD_ID columns keep the result in the same five-column
      // shape as other card-id result sets.
      query.Select.Append("null LNG_CARD_ID, ");
      query.Select.Append("null NONE_CARD_ID, ");
      query.Select.Append("vo.ISHTYPE ISHTYPE");
      // Every From fragment but the last ends with ", ", so the order of these appends matters;
      // the first Where condition has no leading "and" and each later one does.
      query.From.Append($"{DatabaseCommand.SchemaName}.ISH_BASELINE b with (readcommitted), ");
      query.Where.Append("b.LOGICALID = @LogicalId and b.VERSIONNUMBER = @VersionNumber ");
      query.Where.DatabaseParameters.Add(DatabaseCommand.CreateParameter("@LogicalId", logicalId));
      query.Where.DatabaseParameters.Add(DatabaseCommand.CreateParameter("@VersionNumber", versionNumber));

      query.From.Append($"{DatabaseCommand.SchemaName}.CARD cb with (readcommitted), ");
      query.Where.AppendLine("and cb.card_id = b.CARD_ID and cb.status = ' ' and cb.is_level = 3 ");
      query.From.Append($"{DatabaseCommand.SchemaName}.CARD_VALUES cv with (readcommitted), ");
      // Matches cards whose FISHBASELINE field value points at this baseline card.
      query.Where.AppendLine("and cv.value = b.CARD_ID and cv.field_id = @FieldId ");
      query.Where.DatabaseParameters.Add(DatabaseCommand.CreateParameter("@FieldId", ProjectConfiguration.Current.GetFieldDefinition("FISHBASELINE").Id));
      query.From.Append($"{DatabaseCommand.SchemaName}.ISH_VERSIONOBJECT vo with (readcommitted) ");
      query.Where.AppendLine("and cv.card_id = vo.VERSION_CARD_ID and vo.DELETED = 'N' ");

      if (Authorization.Current.CheckSecurity)
      {
        DatabaseCommand.AppendSecurityPart(query, "vo.VERSION_CARD_ID", Authorization.Current.UserRights);
      }
      DataSet usageDataSet = new DataSet();
      DatabaseCommand.ExecuteQuery(query, usageDataSet, DatabaseCommentHelper.Generate());
      return usageDataSet;
    }

    public override DataSet RetrieveBaselineEntries(long baselineCardId)
    {
      // With no version-object join, the three version-object positions are filled with "null" so
      // the columns match RetrieveVersionObjects.
      DatabaseQuery query = InitializeSelectClause("b.LOGICALID", "b.VERSIONNUMBER", "b.AUTHOR", "b.CREATED", "b.MODIFIED", "b.SOURCE", "null", "null", "null", "b.DATETIMEKIND");
      AppendBaselineTable(query, baselineCardId, "b");

      DataSet usageDataSet = new DataSet();
      DatabaseCommand.ExecuteQuery(query, usageDataSet, DatabaseCommentHelper.Generate());
      return usageDataSet;
    }

    public override DataSet RetrieveVersionObjects(long baselineCardId)
    {
      DatabaseQuery query = InitializeSelectClause("b.LOGICALID", "b.VERSIONNUMBER", "b.AUTHOR", "b.CREATED", "b.MODIFIED", "b.SOURCE", "v.LOGICAL_CARD_ID", "v.VERSION_CARD_ID", "v.ISHTYPE", "b.DATETIMEKIND");
      AppendBaselineTable(query, baselineCardId, "b");
      // The left outer join keeps baseline entries that have no matching undeleted version object;
      // their v columns come back null.
      AppendVersionObjectTable(query, "b", "v");
      if (Authorization.Current.CheckSecurity)
      {
        DatabaseCommand.AppendSecurityPart(query, "v.LOGICAL_CARD_ID", Authorization.Current.UserRights);
      }
      DataSet usageDataSet = new DataSet();
      DatabaseCommand.ExecuteQuery(query, usageDataSet, DatabaseCommentHelper.Generate());
      return usageDataSet;
    }

    public override DataSet RetrieveVersionObjects(long baselineCardId, List<string> logicalIds)
    {
      DataSet usageDataSet = new DataSet();
      if (logicalIds.Count > 0)
      {
        DatabaseQuery query = InitializeSelectClause("b.LOGICALID", "b.VERSIONNUMBER", "b.AUTHOR", "b.CREATED", "b.MODIFIED", "b.SOURCE", "v.LOGICAL_CARD_ID", "v.VERSION_CARD_ID", "v.ISHTYPE", "b.DATETIMEKIND");
        // The list table is added before the baseline table, and the length checks in
        // AppendBaselineTable insert the separating comma and "and".
        DatabaseCommand.AppendListToStringTable(query, "b.LOGICALID", "st");
        AppendBaselineTable(query, baselineCardId, "b");
        AppendVersionObjectTable(query, "b", "v");
        if (Authorization.Current.CheckSecurity)
        {
          DatabaseCommand.AppendSecurityPart(query, "v.LOGICAL_CARD_ID", Authorization.Current.UserRights);
        }
        // Binds the logicalIds values for the list compared with b.LOGICALID; the returned
        // parameterized list is not needed here.
        DatabaseCommand.FillListParameters(query, logicalIds, out _);// ignore the out paramterized list
        DatabaseCommand.ExecuteQuery(query, usageDataSet, DatabaseCommentHelper.Generate());
      }
      return usageDataSet;
    }

    public override DataSet RetrieveVersionObjects(List<string> combinationKeys)
    {
      DataSet usageDataSet = new DataSet();
      if (combinationKeys.Count > 0)
      {
        // Reads version objects directly by combination key, so the baseline audit columns are
        // "null".
        DatabaseQuery query = InitializeSelectClause("v.LOGICALID", "v.VERSIONNUMBER", "null", "null", "null", "null", "v.LOGICAL_CARD_ID", "v.VERSION_CARD_ID", "v.ISHTYPE", "null");
        // Here the version-object table is appended before the list table, which is the reverse of
        // the order used in the baseline-based overloads.
        AppendVersionObjectTable(query, "v");
        DatabaseCommand.AppendListToStringTable(query, "v.COMBINATIONKEY", "st");
        if (Authorization.Current.CheckSecurity)
        {
          DatabaseCommand.AppendSecurityPart(query, "v.LOGICAL_CARD_ID", Authorization.Current.UserRights);
        }
        DatabaseCommand.FillListParameters(query, combinationKeys, out _);// ignore the out paramterized list
        DatabaseCommand.ExecuteQuery(query, usageDataSet, DatabaseCommentHelper.Generate());
      }
      return usageDataSet;
    }

    public override DataSet RetrieveCandidateVersionObjects(long candidateBaselineLovValueId, List<string> logicalIds)
    {
      DataSet usageDataSet = new DataSet();
      if (logicalIds.Count > 0)
      {
        DatabaseQuery query = InitializeSelectClause("v.LOGICALID", "v.VERSIONNUMBER", "null", "null", "null", "null", "v.LOGICAL_CARD_ID", "v.VERSION_CARD_ID", "v.ISHTYPE", "null");
        query.From.Append($"{DatabaseCommand.SchemaName}.domain_values dv with (readcommitted), ");
        query.From.Append($"{DatabaseCommand.SchemaName}.ISH_VERSIONOBJECT v with (readcommitted) ");
        // Selects version cards whose FISHRELEASECANDIDATE domain value equals the given id,
        // skipping deleted version objects.
        query.Where.Append("dv.value = @BaselineLovValueId and dv.field_id = @FReleaseCandidate and dv.card_id = v.version_card_id and v.DELETED = 'N' ");
        query.Where.DatabaseParameters.Add(DatabaseCommand.CreateParameter("@BaselineLovValueId", candidateBaselineLovValueId));
        query.Where.DatabaseParameters.Add(DatabaseCommand.CreateParameter("@FReleaseCandidate", ProjectConfiguration.Current.GetFieldDefinition("FISHRELEASECANDIDATE").Id));
        DatabaseCommand.AppendListToStringTable(query, "v.LOGICALID", "st");
        if (Authorization.Current.CheckSecurity)
        {
          DatabaseCommand.AppendSecurityPart(query, "v.LOGICAL_CARD_ID", Authorization.Current.UserRights);
        }
        DatabaseCommand.FillListParameters(query, logicalIds, out _);// ignore the out paramterized list
        DatabaseCommand.ExecuteQuery(query, usageDataSet, DatabaseCommentHelper.Generate());
      }
      return usageDataSet;
    }

    /// <summary>
    /// Returns only the latest version of each logical object among those matching the keys. If the
    /// keys match SORTVERSION 1 and 3 of one LOGICALID, the derived table yields 3 and only that
    /// version row is returned.
    /// </summary>
    public override DataSet FilterLatestVersion(List<string> combinationKeys)
    {
      DataSet usageDataSet = new DataSet();
      if (combinationKeys.Count > 0)
      {
        DatabaseQuery query = InitializeSelectClause("v.LOGICALID", "v.VERSIONNUMBER", "null", "null", "null", "null", "v.LOGICAL_CARD_ID", "v.VERSION_CARD_ID", "v.ISHTYPE", "null");

        FilterLatestVersionQueryClause filterLatestVersionQueryClauses = GenerateLatestVersionQuery();
        query.From.Append("(" + filterLatestVersionQueryClauses.Query + ") t, ");
        // Parameters of the inner query are copied to the outer From part so they are sent with
        // the outer command.
        query.From.DatabaseParameters.Append(filterLatestVersionQueryClauses.GetDatabaseParameters());
        AppendVersionObjectTable(query, "v");
        if (query.Where.Length > 0)
        {
          query.Where.Append("and ");
        }
        // The join back to v is on LOGICALID and SORTVERSION only, so any undeleted row with that
        // logical id and the maximum sort value is returned.
        query.Where.Append("t.LOGICALID = v.LOGICALID ");
        query.Where.Append("and t.SORTVERSION = v.SORTVERSION ");
        // Binds combinationKeys for the list compared with vi.COMBINATIONKEY inside the derived
        // table.
        DatabaseCommand.FillListParameters(query, combinationKeys, out _);// ignore the out paramterized list
        DatabaseCommand.ExecuteQuery(query, usageDataSet, DatabaseCommentHelper.Generate());
      }
      return usageDataSet;
    }

    #region Private methods

    private void AppendBaselineTable(DatabaseQuery query, long baselineCardId, string tableAlias)
    {
      if (query.From.Length > 0)
      {
        query.From.Append(", ");
      }
      query.From.Append($"{DatabaseCommand.SchemaName}.ISH_BASELINE {tableAlias} ");
      if (query.Where.Length > 0)
      {
        query.Where.Append("and ");
      }
      query.Where.Append($"{tableAlias}.CARD_ID = @CardId ");
      query.Where.DatabaseParameters.Add(DatabaseCommand.CreateParameter("@CardId", baselineCardId));
    }

    /// <summary>
    /// Appends outer joined version object table usage:  [FROM ... baselineTableAlias left outer join schema.ISH_VERSIONOBJECT versionObjectTableAlias on something and something  and something ]
    /// </summary>
    /// <param name="query">Query structure to append from clause</param>
    /// <param name="baselineTableAlias">Alias used by baseline query</param>
    /// <param name="versionObjectTableAlias">Alias to use for version object table</param>
    private void AppendVersionObjectTable(DatabaseQuery query, string baselineTableAlias, string versionObjectTableAlias)
    {
      // Starts with no comma, so it must directly follow the baseline table alias in From.
      query.From.Append($" left outer join {DatabaseCommand.SchemaName}.ISH_VERSIONOBJECT {versionObjectTableAlias} ");
      query.From.Append($"on ( {baselineTableAlias}.LOGICALID = {versionObjectTableAlias}.LOGICALID ");
      query.From.Append($"and {baselineTableAlias}.VERSIONNUMBER = {versionObjectTableAlias}.VERSIONNUMBER ");
      query.From.Append($"and {versionObjectTableAlias}.DELETED = 'N' )");
    }

    /// <summary>
    /// Appends inner joined version object table usage:  [FROM ... schema.ISH_VERSIONOBJECT versionObjectTableAlias where something and ... ]
    /// </summary>
    /// <param name="query"></param>
    /// <param name="versionObjectTableAlias"></param>
    private void AppendVersionObjectTable(DatabaseQuery query, string versionObjectTableAlias)
    {
      AppendVersionObjectTable(query.From, query.Where, versionObjectTableAlias);
    }
    /// <summary>
    /// Takes the clause parts separately so GenerateLatestVersionQuery can aim it at its own
    /// subquery rather than a whole DatabaseQuery.
    /// </summary>
    private void AppendVersionObjectTable(DatabaseQueryPart fromClause, DatabaseQueryPart whereClause, string versionObjectTableAlias)
    {
      fromClause.Append($"{DatabaseCommand.SchemaName}.ISH_VERSIONOBJECT {versionObjectTableAlias} ");
      if (whereClause.Length > 0)
      {
        whereClause.Append("and ");
      }
      whereClause.Append($"{versionObjectTableAlias}.DELETED = 'N' ");
    }

    /// <summary>
    /// Builds the inner query for FilterLatestVersion. For the undeleted version objects whose
    /// COMBINATIONKEY is in the list, it picks the highest SORTVERSION of each LOGICALID by
    /// grouping on LOGICALID.
    /// </summary>
    private FilterLatestVersionQueryClause GenerateLatestVersionQuery()
    {
      FilterLatestVersionQueryClause query = new FilterLatestVersionQueryClause();

      DatabaseQueryPart fromClause = query.From;
      DatabaseQueryPart whereClause = query.Where;

      query.Select.Append("vi.LOGICALID, max(vi.SORTVERSION) SORTVERSION ");
      AppendVersionObjectTable(fromClause, whereClause, "vi");
      DatabaseCommand.AppendListToStringTable(query, "vi.COMBINATIONKEY", "st");
      query.GroupBy.Append("vi.LOGICALID");

      return query;
    }
    #endregion
  }
}
