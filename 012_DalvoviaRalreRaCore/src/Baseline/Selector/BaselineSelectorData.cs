/*
 * Builds and runs the SQL behind the baseline selector. An abstract base picks an Oracle or SQL
 * Server implementation based on the connected database. It also provides a shared select clause
 * whose ten column aliases are exactly the names BaselineResultSetEntry reads. The Oracle class
 * builds each query by appending text to the select, from and where parts of a DatabaseQuery and
 * binding values as named parameters. Where a batch of ids or keys is involved it adds a
 * string-list table, and it adds an authorization filter to most queries. Helper methods add the
 * baseline and version-object tables, and most of them check whether a part already has text
 * before adding a leading comma or 'and'.
 */
using System.Collections.Generic;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Database;
using Dalvovia.RalreRa.Configuration.Helpers;
using Dalvovia.RalreRa.Core.Base;
using Dalvovia.RalreRa.Core.Identity;
using Dalvovia.RalreRa.Core.Services.Selector;
using Dalvovia.RalreRa.Core.Services.Selector.FilterResultSet;

namespace Dalvovia.RalreRa.Core.Baseline.Selector
{
    internal abstract class BaselineSelectorData : BaseCoreData
    {
        /// <summary>
        /// Fixed aliases: the helper methods and the hand-written where text (such as
        /// v.version_card_id) both refer to b and v, so changing one needs the other changed too.
        /// </summary>
        protected const string BaselineTableAlias = "b";
        protected const string VersionObjectTableAlias = "v";

        public abstract DataSet Containing(string logicalId, string versionNumber);
        public abstract DataSet RetrievePublications(string logicalId, string versionNumber);
        public abstract DataSet RetrieveBaselineEntries(long baselineCardId);
        public abstract DataSet RetrieveVersionObjects(long baselineCardId);
        public abstract DataSet RetrieveVersionObjects(long baselineCardId, List<string> logicalIds);
        public abstract DataSet RetrieveVersionObjects(List<string> combinationKeys);
        public abstract DataSet RetrieveCandidateVersionObjects(long candidateBaselineLovValueId, List<string> logicalIds);
        public abstract DataSet FilterLatestVersion(List<string> combinationKeys);


        #region Public static method(s)
        /// <summary>
        /// Picks the dialect on each call; BaselineSelector calls this in its constructor and keeps
        /// the result.
        /// </summary>
        public static BaselineSelectorData Create()
        {
            if (BaseCoreData.IsOracleDatabase())
            {
                return new BaselineSelectorDataOracle();
            }
            else
            {
                return new BaselineSelectorDataSqlServer();
            }
        }
        #endregion

        #region Protected method(s)
        /// <summary>
        /// Each argument is either a SQL expression or the literal null. Passing null still
        /// produces the column but leaves it empty, which the entry then treats as absent; for
        /// example, 'null' for AUTHOR leaves the entry's Author null.
        /// </summary>
        protected DatabaseQuery InitializeSelectClause(string logicalIdValue, string versionNumberValue, string authorValue, string createdValue, string modifiedValue, string sourceValue,
            string logicalCardIdValue, string versionCardIdValue, string ishTypeValue, string dateTimeKind)
        {
            DatabaseQuery query = new DatabaseQuery();
            query.Select.Append(logicalIdValue + " LOGICALID");
            query.Select.Append(", " + versionNumberValue + " VERSIONNUMBER");
            query.Select.Append(", " + authorValue + " AUTHOR");
            query.Select.Append(", " + createdValue + " CREATED");
            query.Select.Append(", " + modifiedValue + " MODIFIED");
            query.Select.Append(", " + sourceValue + " SOURCE");
            query.Select.Append(", " + logicalCardIdValue + " LOGICAL_CARD_ID");
            query.Select.Append(", " + versionCardIdValue + " VERSION_CARD_ID");
            query.Select.Append(", " + ishTypeValue + " ISHTYPE");
            query.Select.Append(", " + dateTimeKind + " DATETIMEKIND");
            return query;
        }
        #endregion
    }

    #region Oracle implementation
    internal class BaselineSelectorDataOracle : BaselineSelectorData
    {
        public BaselineSelectorDataOracle()
        {

        }

        /// <summary>
        /// Returns the card ids of baselines with the given logical id and version number. The card
        /// row must also carry the fixed status and level values, and when security checking is on,
        /// only cards the user's rights allow are kept.
        /// </summary>
        public override DataSet Containing(string logicalId, string versionNumber)
        {
            var baselineCardIdValue = BaselineTableAlias + ".CARD_ID";
            DatabaseQuery query = new DatabaseQuery();
            query.Select.Append(baselineCardIdValue + " ");
            query.From.Append("ISH_BASELINE " + BaselineTableAlias + ", card c");
            query.Where.AppendLine("c.card_id = " + baselineCardIdValue + " and c.status = ' ' and c.is_level = 3 ");
            // Both values are bound as named parameters rather than concatenated into the SQL
            // text.
            query.Where.Append("and " + BaselineTableAlias + ".LOGICALID = :LogicalId and " + BaselineTableAlias + ".VERSIONNUMBER = :VersionNumber ");
            query.Where.DatabaseParameters.Add(DatabaseCommand.CreateParameter("LogicalId", logicalId));
            query.Where.DatabaseParameters.Add(DatabaseCommand.CreateParameter("VersionNumber", versionNumber));
            if (Authorization.Current.CheckSecurity)
            {
                DatabaseCommand.AppendSecurityPart(query, baselineCardIdValue, Authorization.Current.UserRights);
            }
            DataSet dataSet = new DataSet();
            DatabaseCommand.ExecuteQuery(query, dataSet, DatabaseCommentHelper.Generate());
            return dataSet;
        }

        public override DataSet RetrievePublications(string logicalId, string versionNumber)
        {
            DatabaseQuery query = new DatabaseQuery();
            // Selects logical and version card ids and ISHTYPE of version objects, with null
            // literals for LNG_CARD_ID and NONE_CARD_ID so the result still has those columns.
            query.Select.Append("vo.LOGICAL_CARD_ID LOGICAL_CARD_ID, ");
            query.Select.Append("vo.VERSION_CARD_ID VERSION_CARD_ID, ");
            query.Select.Append("null LNG_CARD_ID, ");
            query.Select.Append("null NONE_CARD_ID, ");
            query.Select.Append("vo.ISHTYPE ISHTYPE");

            // The from list and the where text are built in step. Each table is appended with a
            // trailing comma except the last one, and every later where fragment starts with 'and'
            // because the first fragment comes from the baseline table.
            query.From.Append("ISH_BASELINE " + BaselineTableAlias + ", ");
            query.Where.Append("" + BaselineTableAlias + ".LOGICALID = :LogicalId and " + BaselineTableAlias + ".VERSIONNUMBER = :VersionNumber ");
            query.Where.DatabaseParameters.Add(DatabaseCommand.CreateParameter("LogicalId", logicalId));
            query.Where.DatabaseParameters.Add(DatabaseCommand.CreateParameter("VersionNumber", versionNumber));

            query.From.Append("CARD cb, ");
            query.Where.AppendLine("and cb.card_id = " + BaselineTableAlias + ".CARD_ID and cb.status = ' ' and cb.is_level = 3 ");

            query.From.Append("CARD_VALUES cv, ");
            // A version object belongs to the baseline when its FISHBASELINE field value equals
            // the baseline card id; cv.card_id is that version object's card id, which is joined
            // on the next line.
            query.Where.AppendLine("and cv.value = " + BaselineTableAlias + ".CARD_ID and cv.field_id = :FieldId ");
            query.Where.DatabaseParameters.Add(DatabaseCommand.CreateParameter("FieldId", ProjectConfiguration.Current.GetFieldDefinition("FISHBASELINE").Id));

            query.From.Append("ISH_VERSIONOBJECT vo ");
            // Only non-deleted version objects count, and the security filter is applied to the
            // version card, not to the baseline.
            query.Where.AppendLine("and cv.card_id = vo.VERSION_CARD_ID and vo.DELETED = 'N' ");
            if (Authorization.Current.CheckSecurity)
            {
                DatabaseCommand.AppendSecurityPart(query, "vo.VERSION_CARD_ID", Authorization.Current.UserRights);
            }

            DataSet dataSet = new DataSet();
            DatabaseCommand.ExecuteQuery(query, dataSet, DatabaseCommentHelper.Generate());
            return dataSet;
        }

        public override DataSet RetrieveBaselineEntries(long baselineCardId)
        {
            // Baseline columns only: the three version-object columns are null literals because
            // ISH_VERSIONOBJECT is not joined here, and no security filter is added.
            var query = InitializeSelectClause(BaselineTableAlias + ".LOGICALID", BaselineTableAlias + ".VERSIONNUMBER",
                BaselineTableAlias + ".AUTHOR", BaselineTableAlias + ".CREATED", BaselineTableAlias + ".MODIFIED", BaselineTableAlias + ".SOURCE",
                "null", "null", "null", BaselineTableAlias + ".DATETIMEKIND");
            AppendBaselineTable(query, baselineCardId, BaselineTableAlias);
            DataSet dataSet = new DataSet();
            DatabaseCommand.ExecuteQuery(query, dataSet, DatabaseCommentHelper.Generate());
            return dataSet;
        }


        public override DataSet RetrieveVersionObjects(long baselineCardId)
        {
            var query = InitializeSelectClause(BaselineTableAlias + ".LOGICALID", BaselineTableAlias + ".VERSIONNUMBER",
                BaselineTableAlias + ".AUTHOR", BaselineTableAlias + ".CREATED", BaselineTableAlias + ".MODIFIED", BaselineTableAlias + ".SOURCE",
                VersionObjectTableAlias + ".LOGICAL_CARD_ID", VersionObjectTableAlias + ".VERSION_CARD_ID",
                VersionObjectTableAlias + ".ISHTYPE", BaselineTableAlias + ".DATETIMEKIND");
            // AppendBaselineTable must come first, because the join text that follows begins with
            // ' left outer join' and attaches to the baseline table just appended.
            AppendBaselineTable(query, baselineCardId, BaselineTableAlias);
            AppendVersionObjectTable(query, BaselineTableAlias, VersionObjectTableAlias);
            if (Authorization.Current.CheckSecurity)
            {
                // Here security is checked on the logical card id of the joined version object.
                DatabaseCommand.AppendSecurityPart(query, VersionObjectTableAlias + ".LOGICAL_CARD_ID", Authorization.Current.UserRights);
            }
            DataSet dataSet = new DataSet();
            DatabaseCommand.ExecuteQuery(query, dataSet, DatabaseCommentHelper.Generate());
            return dataSet;
        }

        public override DataSet RetrieveVersionObjects(long baselineCardId, List<string> logicalIds)
        {
            DataSet dataSet = new DataSet();
            if (logicalIds.Count > 0)
            {
                DatabaseQuery query = InitializeSelectClause(BaselineTableAlias + ".LOGICALID", BaselineTableAlias + ".VERSIONNUMBER",
                BaselineTableAlias + ".AUTHOR", BaselineTableAlias + ".CREATED", BaselineTableAlias + ".MODIFIED", BaselineTableAlias + ".SOURCE",
                VersionObjectTableAlias + ".LOGICAL_CARD_ID", VersionObjectTableAlias + ".VERSION_CARD_ID",
                VersionObjectTableAlias + ".ISHTYPE", BaselineTableAlias + ".DATETIMEKIND");
                // The string-list table goes into FROM first, so AppendBaselineTable then sees a
                // non-empty from clause and prefixes ', ISH_BASELINE b'; the left join then
                // attaches to b.
                DatabaseCommand.AppendListToStringTable(query, BaselineTableAlias + ".LOGICALID", "st");

                AppendBaselineTable(query, baselineCardId, BaselineTableAlias);
                AppendVersionObjectTable(query, BaselineTableAlias, VersionObjectTableAlias);
                if (Authorization.Current.CheckSecurity)
                {
                    DatabaseCommand.AppendSecurityPart(query, VersionObjectTableAlias + ".LOGICAL_CARD_ID", Authorization.Current.UserRights);
                }
                // The selector's loop keeps calling this method until logicalIds is empty, and
                // this is the only call in the method that receives the list.
                DatabaseCommand.FillListParameters(query, logicalIds, out _);
                DatabaseCommand.ExecuteQuery(query, dataSet, DatabaseCommentHelper.Generate());
            }
            return dataSet;
        }

        public override DataSet RetrieveVersionObjects(List<string> combinationKeys)
        {
            DataSet dataSet = new DataSet();
            if (combinationKeys.Count > 0) // Otherwise the query will break
            {
                // Version objects are read directly without a baseline, so author, created,
                // modified, source and date kind are null literals; only the logical id, version
                // number, card ids and ISHTYPE come from v.
                DatabaseQuery query = InitializeSelectClause(VersionObjectTableAlias + ".LOGICALID",
                    VersionObjectTableAlias + ".VERSIONNUMBER", "null", "null", "null", "null",
                    VersionObjectTableAlias + ".LOGICAL_CARD_ID", VersionObjectTableAlias + ".VERSION_CARD_ID",
                    VersionObjectTableAlias + ".ISHTYPE", "null");
                // AppendVersionObjectTable runs before the string table, so FROM starts with the
                // version object and the where text starts with v.DELETED = 'N'.
                AppendVersionObjectTable(query, VersionObjectTableAlias);
                DatabaseCommand.AppendListToStringTable(query, VersionObjectTableAlias + ".COMBINATIONKEY", "st");

                if (Authorization.Current.CheckSecurity)
                {
                    DatabaseCommand.AppendSecurityPart(query, VersionObjectTableAlias + ".LOGICAL_CARD_ID", Authorization.Current.UserRights);
                }
                DatabaseCommand.FillListParameters(query, combinationKeys, out _);
                DatabaseCommand.ExecuteQuery(query, dataSet, DatabaseCommentHelper.Generate());
            }
            return dataSet;
        }

        public override DataSet RetrieveCandidateVersionObjects(long candidateBaselineLovValueId, List<string> logicalIds)
        {
            DataSet dataSet = new DataSet();
            if (logicalIds.Count > 0)
            {
                DatabaseQuery query = InitializeSelectClause(VersionObjectTableAlias + ".LOGICALID",
                    VersionObjectTableAlias + ".VERSIONNUMBER", "null", "null", "null", "null",
                    VersionObjectTableAlias + ".LOGICAL_CARD_ID", VersionObjectTableAlias + ".VERSION_CARD_ID",
                    VersionObjectTableAlias + ".ISHTYPE", "null");

                // Candidates are version objects whose FISHRELEASECANDIDATE field holds the given
                // list value id, found through domain_values rather than card_values.
                query.From.Append("domain_values dv, ISH_VERSIONOBJECT " + VersionObjectTableAlias + " ");
                query.Where.Append("dv.value = :BaselineLovValueId and dv.field_id = :FReleaseCandidate and dv.card_id = v.version_card_id and v.DELETED = 'N' ");
                query.Where.DatabaseParameters.Add(DatabaseCommand.CreateParameter("BaselineLovValueId", candidateBaselineLovValueId));
                query.Where.DatabaseParameters.Add(DatabaseCommand.CreateParameter("FReleaseCandidate", ProjectConfiguration.Current.GetFieldDefinition("FISHRELEASECANDIDATE").Id));

                DatabaseCommand.AppendListToStringTable(query, VersionObjectTableAlias + ".LOGICALID", "st");
                // Unlike the other version-object queries in this class, the authorization part is
                // appended without checking CheckSecurity.
                DatabaseCommand.AppendSecurityPart(query, VersionObjectTableAlias + ".LOGICAL_CARD_ID", Authorization.Current.UserRights);
                DatabaseCommand.FillListParameters(query, logicalIds, out _);
                DatabaseCommand.ExecuteQuery(query, dataSet, DatabaseCommentHelper.Generate());
            }
            return dataSet;
        }

        public override DataSet FilterLatestVersion(List<string> combinationKeys)
        {
            DataSet dataSet = new DataSet();
            if (combinationKeys.Count > 0) // Otherwise the query will break
            {
                DatabaseQuery query = InitializeSelectClause(VersionObjectTableAlias + ".LOGICALID",
                    VersionObjectTableAlias + ".VERSIONNUMBER", "null", "null", "null", "null",
                    VersionObjectTableAlias + ".LOGICAL_CARD_ID", VersionObjectTableAlias + ".VERSION_CARD_ID",
                    VersionObjectTableAlias + ".ISHTYPE", "null");
                // The inner query yields each logical id whose combination key is in the list,
                // together with its highest SORTVERSION among non-deleted rows. Its parameters are
                // copied onto the outer from clause so they are bound when the whole text runs.
                FilterLatestVersionQueryClause query2 = GenerateLatestVersionQuery();
                query.From.Append("(" + query2.Query + ") t, ");
                query.From.DatabaseParameters.Append(query2.GetDatabaseParameters());
                AppendVersionObjectTable(query, VersionObjectTableAlias);
                // AppendVersionObjectTable has just added v.DELETED = 'N', so the where part
                // already has text here and the joining 'and' is needed.
                if (query.Where.Length > 0)
                {
                    query.Where.Append("and ");
                }
                // Joins back to fetch the full row at that sort version. For example, keys
                // matching SORTVERSION 1, 2 and 3 of one logical id give t = (id, 3), and the row
                // with SORTVERSION 3 is returned.
                query.Where.Append("t.LOGICALID = " + VersionObjectTableAlias + ".LOGICALID ");
                query.Where.Append("and t.SORTVERSION = " + VersionObjectTableAlias + ".SORTVERSION ");
                DatabaseCommand.FillListParameters(query, combinationKeys, out _);
                DatabaseCommand.ExecuteQuery(query, dataSet, DatabaseCommentHelper.Generate());
            }
            return dataSet;
        }

        #region Private method(s)
        // Append from, where clause.
        private void AppendBaselineTable(DatabaseQuery query, long baselineCardId, string tableAlias)
        {
            // Adds a comma only when a table is already listed, so this helper can either follow a
            // string-list table or start the from clause.
            if (query.From.Length > 0)
            {
                query.From.Append(", ");
            }
            query.From.Append("ISH_BASELINE " + tableAlias + " ");
            if (query.Where.Length > 0)
            {
                query.Where.Append("and ");
            }
            // Restricts rows to the single baseline whose card id is bound as the CardId
            // parameter.
            query.Where.Append("" + tableAlias + ".CARD_ID = :CardId ");
            query.Where.DatabaseParameters.Add(DatabaseCommand.CreateParameter("CardId", baselineCardId));
        }

        // Assumes the BaselineTable is available. 
        // Appending a left outer join of both tables to the from clause.
        private void AppendVersionObjectTable(DatabaseQuery query, string baselineTableAlias, string versionObjectTableAlias)
        {
            query.From.Append(" left outer join ISH_VERSIONOBJECT " + versionObjectTableAlias + " ");
            query.From.Append("on ( " + baselineTableAlias + ".LOGICALID = " + versionObjectTableAlias + ".LOGICALID ");
            query.From.Append("and " + baselineTableAlias + ".VERSIONNUMBER = " + versionObjectTableAlias + ".VERSIONNUMBER ");
            // The DELETED test sits in the ON clause rather than the where clause, so a baseline
            // entry with no live version object is still returned, with null version columns,
            // instead of being dropped.
            query.From.Append("and " + versionObjectTableAlias + ".DELETED = 'N' ) ");
        }

        // Appending non-joined full VersionObject Table
        private void AppendVersionObjectTable(DatabaseQuery query, string versionObjectTableAlias)
        {
            // Delegates to the overload that takes the clause parts, which
            // GenerateLatestVersionQuery also uses for its own query object.
            AppendVersionObjectTable(query.From, query.Where, versionObjectTableAlias);
        }

        private void AppendVersionObjectTable(DatabaseQueryPart fromClause, DatabaseQueryPart whereClause, string versionObjectTableAlias)
        {
            // The from text gets no comma handling, so a caller that lists another table before it
            // appends the trailing comma itself, as FilterLatestVersion does after its subquery.
            fromClause.Append("ISH_VERSIONOBJECT " + versionObjectTableAlias + " ");
            if (whereClause.Length > 0)
            {
                whereClause.Append("and ");
            }
            whereClause.Append("" + versionObjectTableAlias + ".DELETED = 'N' ");
        }

        private FilterLatestVersionQueryClause GenerateLatestVersionQuery()
        {
            FilterLatestVersionQueryClause query = new FilterLatestVersionQueryClause();
            var fromClause = query.From;
            var whereClause = query.Where;
            // Grouping by logical id gives one row per logical id with its highest SORTVERSION;
            // the outer query in FilterLatestVersion joins on these two column names.
            query.Select.Append("vi.LOGICALID, max(vi.SORTVERSION) SORTVERSION ");
            AppendVersionObjectTable(fromClause, whereClause, "vi");
            // Only version rows whose combination key is in the bound list take part in the
            // maximum.
            DatabaseCommand.AppendListToStringTable(query, "vi.COMBINATIONKEY", "st");
            query.GroupBy.Append("vi.LOGICALID");
            return query;
        }
        #endregion
    }
    #endregion
}
