using System;
using System.Collections.Generic;
using System.Text;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Database;
using Dalvovia.RalreRa.Core.Identity;
using Dalvovia.RalreRa.Configuration.Interfaces;
using Dalvovia.RalreRa.Configuration.Setup.CardTypeSetup;
using Dalvovia.RalreRa.Core.FilterFieldValueObjects;

namespace Dalvovia.RalreRa.Core.Services.Selector.FilterResultSet.Generator
{
    /// <summary>
    /// Oracle-specific generator. It builds SELECT, FROM and WHERE fragments with ":" bind
    /// variables at logical, version, language or publication-output level, and applies user-rights
    /// security last.
    /// </summary>
    class FilterResultSetQueryGeneratorDataOracle : FilterResultSetQueryGeneratorData
    {
        /// <summary>
        /// Constructor of the class
        /// </summary>
        /// <param name="projectConfiguration">The used project configuration</param>
        public FilterResultSetQueryGeneratorDataOracle(IProjectConfiguration projectConfiguration)
            : base(projectConfiguration)
        { }

        /// <summary>
        /// Generates a FilterQueryClause for the given queryType.
        /// </summary>
        /// <param name="queryType">The type of query to generate.</param>
        public override FilterQueryClause Generate(FilterResultSetQueryType queryType)
        {
            // All plain Generate overloads use the "co" alias. The security part hard-codes
            // "co.LOGICAL_CARD_ID", so the alias must not change independently.
            FilterQueryClause query = InitializeQuery("co", queryType);
            WhereQueryPart whereClause = query.Where;

            // The security condition is appended last, after all filters, and only when the
            // current authorization asks for a security check.
            if (Authorization.Current.CheckSecurity)
            {
                this.DatabaseCommand.AppendSecurityPart(whereClause, new string[] { "co.LOGICAL_CARD_ID" }, Authorization.Current.UserRights);
            }

            return query;
        }

        /// <summary>
        /// Generates a FilterQueryClause for the given queryType based on the CardTypes
        /// </summary>
        /// <param name="queryType">The type of query to generate.</param>
        /// <param name="cardTypes">The card type(s) which must be used to filter the result.</param>
        public override FilterQueryClause Generate(FilterResultSetQueryType queryType, CardTypes cardTypes)
        {
            FilterQueryClause query = InitializeQuery("co", queryType);
            WhereQueryPart whereClause = query.Where;

            // The card type filter is skipped when cardTypes is empty, so an empty set selects
            // every type.
            AddCardTypeFilterClause("co", cardTypes, ref whereClause);

            switch (queryType)
            {
                case FilterResultSetQueryType.none:
                case FilterResultSetQueryType.logical:
                    // The ISHTYPEID filter is added only for the none and logical types. Those
                    // read V_ISH_LOGICALOBJECT, while the other levels filter on ISHTYPE alone.
                    AddCardTypeIdFilterClause("co", cardTypes, ref whereClause);
                    break;
                default:
                    break;
            }

            if (Authorization.Current.CheckSecurity)
            {
                this.DatabaseCommand.AppendSecurityPart(whereClause, new string[] { "co.LOGICAL_CARD_ID" }, Authorization.Current.UserRights);
            }

            return query;
        }

        /// <summary>
        /// Generates a FilterQueryClause for the given queryType based on the CardTypes, Version and BranchNumber
        /// </summary>
        /// <param name="queryType">The type of query to generate.</param>
        /// <param name="cardTypes">The card type(s) which must be used to filter the result.</param>
        /// <param name="version">The StringFilterFieldValue to filter the version.</param>
        /// <param name="branchNumber">The StringFilterFieldValue to filter the branchNumber</param>
        public override FilterQueryClause Generate(FilterResultSetQueryType queryType, CardTypes cardTypes, StringFilterFieldValue version, StringFilterFieldValue branchNumber)
        {
            FilterQueryClause query = InitializeQuery("co", queryType);
            WhereQueryPart whereClause = query.Where;

            AddCardTypeFilterClause("co", cardTypes, ref whereClause);
            AddVersionFilterClause("co", version, ref whereClause);
            AddBranchNumberFilterClause("co", branchNumber, ref whereClause);

            if (Authorization.Current.CheckSecurity)
            {
                this.DatabaseCommand.AppendSecurityPart(whereClause, new string[] { "co.LOGICAL_CARD_ID" }, Authorization.Current.UserRights);
            }

            return query;
        }

        /// <summary>
        /// Generates a FilterQueryClause for the given queryType based on the CardTypes, Version and BranchNumber
        /// </summary>
        /// <param name="queryType">The type of query to generate.</param>
        /// <param name="cardTypes">The card type(s) which must be used to filter the result.</param>
        /// <param name="version">The StringFilterFieldValue to filter the version.</param>
        /// <param name="branchNumber">The StringFilterFieldValue to filter the branchNumber</param>
        /// <param name="language">The LOVFilterFieldValue to filter the language.</param>
        /// <param name="resolution">The LOVFilterFieldValue to filter the resolution.</param>
        public override FilterQueryClause Generate(FilterResultSetQueryType queryType, CardTypes cardTypes, StringFilterFieldValue version, StringFilterFieldValue branchNumber, LOVFilterFieldValue language, LOVFilterFieldValue resolution)
        {
            FilterQueryClause query = InitializeQuery("co", queryType);
            WhereQueryPart whereClause = query.Where;

            AddCardTypeFilterClause("co", cardTypes, ref whereClause);
            AddVersionFilterClause("co", version, ref whereClause);
            AddBranchNumberFilterClause("co", branchNumber, ref whereClause);
            AddLanguageFilterClause("co", language, ref whereClause);
            AddResolutionFilterClause("co", resolution, ref whereClause);

            if (Authorization.Current.CheckSecurity)
            {
                this.DatabaseCommand.AppendSecurityPart(whereClause, new string[] { "co.LOGICAL_CARD_ID" }, Authorization.Current.UserRights);
            }

            return query;
        }

        /// <summary>
        /// Generates a FilterQueryClause for a version only queryType based on the Version and BranchNumber  (outputformat trumps since they are folders).
        /// </summary>
        /// <param name="queryType">The type of query to generate.</param>
        /// <param name="version">The StringFilterFieldValue to filter the version.</param>
        /// <param name="branchNumber">The StringFilterFieldValue to filter the branchNumber</param>
        public override FilterQueryClause Generate(FilterResultSetQueryType queryType, StringFilterFieldValue version, StringFilterFieldValue branchNumber, CardFilterFieldValue outputFormat, StringFilterFieldValue languageCombination)
        {
            FilterQueryClause query = InitializeQuery("co", queryType);
            WhereQueryPart whereClause = query.Where;

            AddVersionFilterClause("co", version, ref whereClause);
            AddBranchNumberFilterClause("co", branchNumber, ref whereClause);
            AddOutputFormatFilterClause("co", outputFormat, ref whereClause);
            AddLanguageCombinationFilterClause("co", languageCombination, ref whereClause);

            if (Authorization.Current.CheckSecurity)
            {
                this.DatabaseCommand.AppendSecurityPart(whereClause, new string[] { "co.LOGICAL_CARD_ID" }, Authorization.Current.UserRights);
            }

            return query;
        }

        /// <summary>
        /// Generates a FilterLatestVersionQuery for the given cardType and BranchNumber based on the cardTypes, branchNumber and paging.
        /// </summary>
        /// <param name="cardTypes">The cardType which must be used to filter the result.</param>
        /// <param name="branchNumber">The List of branchNumer values must be used to filter the result.</param>
        /// <param name="sortVersion">The sort version paging parameter which must be used to filter the result.</param>
        public override FilterLatestVersionQuery GenerateLatestVersion(CardTypes cardTypes, List<string> branchNumber, String sortVersion)
        {
            // The outer query always works at version level under alias "vo", whatever level the
            // inner latest-version query uses.
            FilterQueryClause query = InitializeQuery("vo", FilterResultSetQueryType.version);

            // Append the join with the latest versions to the where
            if (query.Where.Length > 0)
            {
                // A version-level query always starts with the DELETED condition, so the join
                // needs a leading "and".
                query.Where.AppendLine(@"and ");
            }
            // This joins the outer version rows (vo) to the grouped latest-version rows (t). It
            // keeps only rows whose logical id and sort version equal the per-object maximum. The
            // "t" alias is handed to FilterLatestVersionQuery on return, so the two must stay in
            // step.
            query.Where.Append("t.LOGICALID= vo.LOGICALID ");
            query.Where.Append("and t.sortversion = vo.sortversion ");

            // The inner query here is version level only, so LngLevelTableAlias is not set. For
            // that reason, both the card type filter and the security part use the version alias.
            FilterLatestVersionQueryClause latestVersionQuery = InitializeLatestVersionQuery(FilterResultSetQueryType.version, branchNumber, sortVersion);
            WhereQueryPart whereClause = latestVersionQuery.Where;

            AddCardTypeFilterClause(latestVersionQuery.VersionLevelTableAlias, cardTypes, ref whereClause);

            if (Authorization.Current.CheckSecurity)
            {
                String id = latestVersionQuery.VersionLevelTableAlias + ".LOGICAL_CARD_ID";
                this.DatabaseCommand.AppendSecurityPart(whereClause, new string[] { id }, Authorization.Current.UserRights);
            }

            return new FilterLatestVersionQuery(
                latestVersionQuery,
                query.Select.QueryPart,
                query.From.QueryPart,
                query.Where.QueryPart,
                "t");
        }

        /// <summary>
        /// Generates a FilterLatestVersionQuery for the given cardType and BranchNumber based on the cardTypes, branchNumber and paging and language/resolution
        /// </summary>
        /// <param name="cardTypes">The cardType which must be used to filter the result.</param>
        /// <param name="branchNumber">The List of branchNumer values must be used to filter the result.</param>
        /// <param name="sortVersion">The sort version paging parameter which must be used to filter the result.</param>
        /// <param name="language">The LOVFilterFieldValue to filter the language.</param>
        /// <param name="resolution">The LOVFilterFieldValue to filter the resolution.</param>
        public override FilterLatestVersionQuery GenerateLatestVersion(CardTypes cardTypes, List<string> branchNumber, String sortVersion, LOVFilterFieldValue language, LOVFilterFieldValue resolution)
        {
            FilterQueryClause query = InitializeQuery("vo", FilterResultSetQueryType.version);

            // Append the join with the latest versions to the where
            if (query.Where.Length > 0)
            {
                query.Where.AppendLine(@"and ");
            }
            query.Where.Append("t.LOGICALID= vo.LOGICALID ");
            query.Where.Append("and t.sortversion = vo.sortversion ");

            // This overload builds the inner query at content-object level, so LngLevelTableAlias
            // is set. The language and resolution filters need that alias because those columns
            // sit on the language-level table.
            FilterLatestVersionQueryClause latestVersionQuery = InitializeLatestVersionQuery(FilterResultSetQueryType.contentobject, branchNumber, sortVersion);
            WhereQueryPart whereClause = latestVersionQuery.Where;

            AddCardTypeFilterClause(latestVersionQuery.VersionLevelTableAlias, cardTypes, ref whereClause);
            AddLanguageFilterClause(latestVersionQuery.LngLevelTableAlias, language, ref whereClause);
            AddResolutionFilterClause(latestVersionQuery.LngLevelTableAlias, resolution, ref whereClause);

            if (Authorization.Current.CheckSecurity)
            {
                String idLng = latestVersionQuery.LngLevelTableAlias + ".LOGICAL_CARD_ID";
                String idVersion = latestVersionQuery.VersionLevelTableAlias + ".LOGICAL_CARD_ID";
                // Security is applied on both the language-level and the version-level logical
                // card id, so both joined tables are checked against the user rights.
                this.DatabaseCommand.AppendSecurityPart(whereClause, new string[] { idLng, idVersion }, Authorization.Current.UserRights);
            }
            return new FilterLatestVersionQuery(
                latestVersionQuery,
                query.Select.QueryPart,
                query.From.QueryPart,
                query.Where.QueryPart,
                "t");
        }

        /// <summary>
        /// Generates a FilterLatestVersionQuery for the given BranchNumber based on the branchNumber and paging and outputformat/language combination
        /// </summary>
        /// <param name="branchNumber">The List of branchNumer values must be used to filter the result.</param>
        /// <param name="sortVersion">The sort version paging parameter which must be used to filter the result.</param>
        /// <param name="outputFormat">The outputformat card ids</param>
        /// <param name="languageCombination">The string filter of language combinations</param>
        public override FilterLatestVersionQuery GenerateLatestVersion(List<string> branchNumber, String sortVersion, CardFilterFieldValue outputFormat, StringFilterFieldValue languageCombination)
        {
            FilterQueryClause query = InitializeQuery("vo", FilterResultSetQueryType.version);

            // Append the join with the latest versions to the where
            if (query.Where.Length > 0)
            {
                query.Where.AppendLine(@"and ");
            }
            query.Where.Append("t.LOGICALID= vo.LOGICALID ");
            query.Where.Append("and t.sortversion = vo.sortversion ");

            // Output format and language combination are columns of the publication output table.
            // They are filtered on the language-level alias, which the publicationoutput branch
            // maps to ISH_PUBLICATIONOUTPUTOBJECT.
            FilterLatestVersionQueryClause latestVersionQuery = InitializeLatestVersionQuery(FilterResultSetQueryType.publicationoutput, branchNumber, sortVersion);
            WhereQueryPart whereClause = latestVersionQuery.Where;

            AddOutputFormatFilterClause(latestVersionQuery.LngLevelTableAlias, outputFormat, ref whereClause);
            AddLanguageCombinationFilterClause(latestVersionQuery.LngLevelTableAlias, languageCombination, ref whereClause);

            if (Authorization.Current.CheckSecurity)
            {
                String idLng = latestVersionQuery.LngLevelTableAlias + ".LOGICAL_CARD_ID";
                String idVersion = latestVersionQuery.VersionLevelTableAlias + ".LOGICAL_CARD_ID";
                this.DatabaseCommand.AppendSecurityPart(whereClause, new string[] { idLng, idVersion }, Authorization.Current.UserRights);
            }

            return new FilterLatestVersionQuery(
                latestVersionQuery,
                query.Select.QueryPart,
                query.From.QueryPart,
                query.Where.QueryPart,
                "t");
        }

        /// <summary>
        /// Generates a FilterQueryClause for document revision relationships depending on the documentrelations given.
        /// </summary>
        /// <param name="documentRelation">Indicating the direction of the requested information, relation towards the customer or the writer.</param>
        public override FilterRevisionObjectQuery GenerateRevisionObject(DocumentRelations documentRelation)
        {
            FilterRevisionObjectQuery query = InitializeFilterRevisionObjectQuery();

            // Tables are appended to FROM in order, each with a trailing comma, and the last one
            // added has none. A new table must be inserted before ISH_CONTENTOBJECT, or the comma
            // list breaks.
            query.From.Append(@"CARD c, ");
            // STATUS is compared with a single space literal and IS_LEVEL with a fixed constant.
            // Both are part of the selection of document cards and are kept exactly as written.
            query.Where.Append(@" c.TYPE_CARD_ID = :cEd and c.STATUS = ' ' and c.IS_LEVEL= 3 ");
            query.Where.DatabaseParameters.Add(this.DatabaseCommand.CreateParameter("cEd", ProjectConfiguration.Current.GetCardType("ELECTRONIC DOCUMENT").Id));

            query.From.Append(@"CARD_VALUES cv, ");
            query.Where.Append(@" and c.CARD_ID = cv.value ");
            // Any value other than Ed_FishRevisions or FishRevisions falls through to the ED field only.
            if (documentRelation == DocumentRelations.Ed_FishRevisions)
            {
                // With Ed_FishRevisions, two bind variables are used, and a card value row matches if its
                // field is either of the two definitions.
                query.Where.Append(@"and cv.FIELD_ID in (:fEd, :fRevision) ");
                query.Where.DatabaseParameters.Add(this.DatabaseCommand.CreateParameter("fEd", ProjectConfiguration.Current.GetFieldDefinition("ED").Id));
                query.Where.DatabaseParameters.Add(this.DatabaseCommand.CreateParameter("fRevision", ProjectConfiguration.Current.GetFieldDefinition("FISHREVISIONS").Id));
            }
            else if (documentRelation == DocumentRelations.FishRevisions)
            {
                query.Where.Append(@"and cv.FIELD_ID = :fRevision ");
                query.Where.DatabaseParameters.Add(this.DatabaseCommand.CreateParameter("fRevision", ProjectConfiguration.Current.GetFieldDefinition("FISHREVISIONS").Id));
            }
            else
            {
                query.Where.Append(@"and cv.FIELD_ID = :fEd ");
                query.Where.DatabaseParameters.Add(this.DatabaseCommand.CreateParameter("fEd", ProjectConfiguration.Current.GetFieldDefinition("ED").Id));            
            }

            query.From.Append(@"ISH_CONTENTOBJECT co ");
            // CARD_VALUES links each found document card to the language-level content object
            // through LNG_CARD_ID. Deleted content objects are excluded.
            query.Where.Append(@" and cv.CARD_ID = co.LNG_CARD_ID and co.DELETED= 'N' ");

            // Add Security
            WhereQueryPart whereClause = query.Where;
            if (Authorization.Current.CheckSecurity)
            {
                // The alias "co" matches the ISH_CONTENTOBJECT alias set just above. Security is
                // checked on that table's logical card id.
                this.DatabaseCommand.AppendSecurityPart(whereClause, new string[] { "co.LOGICAL_CARD_ID" }, Authorization.Current.UserRights);
            }
            return query;
        }

        #region Private methods

        /// <summary>
        /// Create a FilterLatestVersionQueryClause object filled with all the necessary code to do the query with the given filterresultsettype 
        /// </summary>
        /// <param name="queryType">determines what tables need to be queried, on version level and lng level or only version level</param>
        /// <param name="branchNumber">The List of branchNumber values must be used to filter the result.</param>
        /// <param name="sortVersion">The sort version paging parameter which must be used to filter the result.</param>
        private FilterLatestVersionQueryClause InitializeLatestVersionQuery(FilterResultSetQueryType queryType, List<string> branchNumber, String sortVersion)
        {
            // Define tables to be used in the select-from part of the statement
            FilterLatestVersionQueryClause latestVersionQuery = new FilterLatestVersionQueryClause();
            // Query each table
            switch (queryType)
            {
                case FilterResultSetQueryType.version:
                    latestVersionQuery.VersionLevelTableAlias = "v";
                    latestVersionQuery.From.Append(@"ISH_VERSIONOBJECT " + latestVersionQuery.VersionLevelTableAlias + @" ");
                    // The version-level inner query reads ISH_VERSIONOBJECT alone. It keeps only
                    // non-deleted versions, and the branch condition follows with a leading "and".
                    latestVersionQuery.Where.Append("" + latestVersionQuery.VersionLevelTableAlias + ".DELETED = 'N' ");
                    break;
                case FilterResultSetQueryType.contentobject:
                    latestVersionQuery.VersionLevelTableAlias = "v";
                    latestVersionQuery.LngLevelTableAlias = "co";
                    latestVersionQuery.From.Append(@"ISH_VERSIONOBJECT " + latestVersionQuery.VersionLevelTableAlias + @", ");
                    latestVersionQuery.From.Append(@"ISH_CONTENTOBJECT " + latestVersionQuery.LngLevelTableAlias + @" ");
                    // The version and language tables are joined on version card id, logical id
                    // and type. A language row therefore only meets the version row it belongs to.
                    latestVersionQuery.Where.Append("" + latestVersionQuery.VersionLevelTableAlias + ".VERSION_CARD_ID = " + latestVersionQuery.LngLevelTableAlias + ".VERSION_CARD_ID ");
                    latestVersionQuery.Where.Append("and " + latestVersionQuery.VersionLevelTableAlias + ".LOGICALID = " + latestVersionQuery.LngLevelTableAlias + ".LOGICALID ");
                    latestVersionQuery.Where.Append("and " + latestVersionQuery.VersionLevelTableAlias + ".ISHTYPE = " + latestVersionQuery.LngLevelTableAlias + ".ISHTYPE ");
                    latestVersionQuery.Where.Append("and " + latestVersionQuery.LngLevelTableAlias + ".DELETED = 'N' ");
                    break;
                case FilterResultSetQueryType.publicationoutput:
                    latestVersionQuery.VersionLevelTableAlias = "v";
                    latestVersionQuery.LngLevelTableAlias = "co";
                    latestVersionQuery.From.Append(@"ISH_VERSIONOBJECT " + latestVersionQuery.VersionLevelTableAlias + @", ");
                    latestVersionQuery.From.Append(@"ISH_PUBLICATIONOUTPUTOBJECT " + latestVersionQuery.LngLevelTableAlias + @" ");
                    latestVersionQuery.Where.Append("" + latestVersionQuery.VersionLevelTableAlias + ".VERSION_CARD_ID = " + latestVersionQuery.LngLevelTableAlias + ".VERSION_CARD_ID ");
                    latestVersionQuery.Where.Append("and " + latestVersionQuery.VersionLevelTableAlias + ".LOGICALID = " + latestVersionQuery.LngLevelTableAlias + ".LOGICALID ");
                    latestVersionQuery.Where.Append("and " + latestVersionQuery.VersionLevelTableAlias + ".ISHTYPE = " + latestVersionQuery.LngLevelTableAlias + ".ISHTYPE ");
                    latestVersionQuery.Where.Append("and " + latestVersionQuery.LngLevelTableAlias + ".DELETED = 'N' ");
                    break;
                default:
                    throw new NotImplementedException("Unknown FilterResultSetQueryType");
            }
            // Select clause of statement
            latestVersionQuery.Select.Append("max(" + latestVersionQuery.VersionLevelTableAlias + ".SORTVERSION) SORTVERSION, ");
            latestVersionQuery.Select.Append("" + latestVersionQuery.VersionLevelTableAlias + ".LOGICALID LOGICALID");
            // Add BranchNumber Filters
            latestVersionQuery.Where.Append("and " + latestVersionQuery.VersionLevelTableAlias + ".BRANCHNUMBER ");
            // A "%" at the end of the value is treated as a wildcard only when exactly one branch
            // number is given, and then LIKE is used. With several values, each one goes into an
            // IN list as a literal parameter, so "%" is not expanded there.
            if (branchNumber.Count == 1)
            {
                if (branchNumber[0].EndsWith("%"))
                {
                    latestVersionQuery.Where.Append(@"like :BranchNumber ");
                    latestVersionQuery.Where.DatabaseParameters.Add(DatabaseCommand.CreateParameter("BranchNumber", branchNumber[0]));
                }
                else
                {
                    latestVersionQuery.Where.Append(@"=:BranchNumber ");
                    latestVersionQuery.Where.DatabaseParameters.Add(DatabaseCommand.CreateParameter("BranchNumber", branchNumber[0]));
                }
            }
            else
            {
                StringBuilder branchNumberBuilder = new StringBuilder();
                int branchNumberIndex = 0;
                foreach (String singleBranchNumber in branchNumber)
                {
                    if (branchNumberBuilder.Length > 0)
                        branchNumberBuilder.Append(", ");
                    // Parameters are numbered from zero in list order, giving BranchNumberIn0,
                    // BranchNumberIn1 and so on. Each value gets its own bind variable, so the IN
                    // list and the parameter collection always have the same length.
                    String parameterName = "BranchNumberIn" + branchNumberIndex++;
                    branchNumberBuilder.Append(":" + parameterName);
                    latestVersionQuery.Where.DatabaseParameters.Add(DatabaseCommand.CreateParameter(parameterName, singleBranchNumber));
                }
                latestVersionQuery.Where.Append(@"in (" + branchNumberBuilder.ToString() + ") ");
            }
            // The paging bound is optional. A null or empty sortVersion adds no SORTVERSION
            // condition, so every version that matches the branch filter takes part in the max.
            if (!String.IsNullOrEmpty(sortVersion))
            {
                latestVersionQuery.Where.Append("and " + latestVersionQuery.VersionLevelTableAlias + ".SORTVERSION");
                latestVersionQuery.Where.Append(@" < :SortVersion ");
                // The bound is the paging value with "z" appended, and the comparison is strict. A
                // row whose SORTVERSION equals the paging value still qualifies: with "00003" the
                // bound is "00003z", so "00003" is kept. "00004" sorts above the bound and is
                // dropped. A longer value that starts with the paging value also passes, as long
                // as its next character sorts below "z".
                latestVersionQuery.Where.DatabaseParameters.Add(DatabaseCommand.CreateParameter("SortVersion", sortVersion + "z"));
            }
            // Grouping by logical id while selecting max(SORTVERSION) gives one row per logical
            // object: its highest sort version within the branch filter. The outer query joins
            // back on both columns to reach that exact version row.
            latestVersionQuery.GroupBy.Append("" + latestVersionQuery.VersionLevelTableAlias + ".LOGICALID");
            // Callers use FilterColumnNameLogicalId to refer to the grouped logical id column of
            // this inner query.
            latestVersionQuery.FilterColumnNameLogicalId = latestVersionQuery.VersionLevelTableAlias + ".LOGICALID";
            return latestVersionQuery;
        }

        /// <summary>
        /// This creates a query object which corresponds with the given filterresultsettype 
        /// </summary>
        /// <param name="tableAlias">define the table or alias name to construct the query, so that its reusable in an inner query</param>
        /// <param name="queryType">The standard type of queries which are often reused by various Design services</param>
        private FilterQueryClause InitializeQuery(String tableAlias, FilterResultSetQueryType queryType)
        {
            StringBuilder selectStatement = new StringBuilder();
            StringBuilder fromStatement = new StringBuilder();
            StringBuilder whereStatement = new StringBuilder();
            DatabaseParameters parameters = new DatabaseParameters();


            // The FIRST_ROWS optimizer hint is placed first, right after SELECT, for every query
            // type. It asks Oracle to favour returning the first rows quickly.
            selectStatement.Append("/*+ FIRST_ROWS */ ");
            switch (queryType)
            {
                case FilterResultSetQueryType.none:
                    // InitializeSelectClause always receives five column expressions in a fixed
                    // order. For none, the first three are null and the logical card id goes in
                    // the fourth position. For logical, it goes in the first position.
                    InitializeSelectClause("null", "null", "null", tableAlias + ".LOGICAL_CARD_ID", tableAlias + ".ISHTYPE", ref selectStatement);
                    fromStatement.Append("V_ISH_LOGICALOBJECT");
                    break;
                case FilterResultSetQueryType.logical:
                    InitializeSelectClause(tableAlias + ".LOGICAL_CARD_ID", "null", "null", "null", tableAlias + ".ISHTYPE", ref selectStatement);
                    fromStatement.Append("V_ISH_LOGICALOBJECT");
                    break;
                case FilterResultSetQueryType.version:
                    InitializeSelectClause(tableAlias + ".LOGICAL_CARD_ID", tableAlias + ".VERSION_CARD_ID", "null", "null", tableAlias + ".ISHTYPE", ref selectStatement);
                    fromStatement.Append("ISH_VERSIONOBJECT");
                    // The version, content object and publication output levels start their WHERE
                    // with the DELETED condition. Filters appended later therefore always begin
                    // with "and". The none and logical levels start with an empty WHERE.
                    whereStatement.Append(tableAlias + ".DELETED = 'N' ");
                    break;
                case FilterResultSetQueryType.contentobject:
                    InitializeSelectClause(tableAlias + ".LOGICAL_CARD_ID", tableAlias + ".VERSION_CARD_ID", tableAlias + ".LNG_CARD_ID", "null", tableAlias + ".ISHTYPE", ref selectStatement);
                    fromStatement.Append("ISH_CONTENTOBJECT");
                    whereStatement.Append(tableAlias + ".DELETED = 'N' ");
                    break;
                case FilterResultSetQueryType.publicationoutput:
                    InitializeSelectClause(tableAlias + ".LOGICAL_CARD_ID", tableAlias + ".VERSION_CARD_ID", tableAlias + ".LNG_CARD_ID", "null", tableAlias + ".ISHTYPE", ref selectStatement);
                    fromStatement.Append("ISH_PUBLICATIONOUTPUTOBJECT");
                    whereStatement.Append(tableAlias + ".DELETED = 'N' ");
                    break;
                default:
                    // Any query type not listed here throws, so adding an enum value requires a
                    // new case.
                    throw new NotImplementedException("Unknown FilterResultSetQueryType");
            }
            // The alias follows the table or view name, padded with spaces, so FROM reads like
            // "ISH_VERSIONOBJECT vo ".
            fromStatement.Append(" " + tableAlias + " ");
            // The parameter collection starts empty. Filters add their bind variables to it as
            // they append conditions.
            return new FilterQueryClause(parameters, selectStatement, fromStatement, whereStatement, tableAlias);
        }

        /// <summary>
        /// Appends a CardType filter to the query clause.
        /// </summary>
        /// <param name="tableAlias">define the table or alias name to construct the query, so that its reusable in an inner query</param>
        /// <param name="cardTypes">The cardType(s) which must be used to filter the result.</param>
        /// <param name="whereClause">The where clause object to append the filter to.</param>
        private void AddCardTypeFilterClause(String tableAlias, CardTypes cardTypes, ref WhereQueryPart whereClause)
        {
            if (cardTypes.Count > 0)
            {
                // Every filter helper adds "and" only when the WHERE already holds text. This lets
                // the helpers be called in any order and on an empty clause.
                if (whereClause.Length > 0)
                {
                    whereClause.Append(@"and ");
                }
                whereClause.Append(tableAlias + ".ISHTYPE ");
                if (cardTypes.Count == 1)
                {
                    whereClause.Append(@" = :CardTypeElement ");
                    // A single card type is passed as a bind variable, while several are written
                    // into an IN list as quoted element literals.
                    whereClause.DatabaseParameters.Add(this.DatabaseCommand.CreateParameter("CardTypeElement", cardTypes[0].Element));
                }
                else
                {
                    StringBuilder cardTypeElementsBuilder = new StringBuilder();
                    whereClause.Append(@" in (");
                    foreach (CardType ct in cardTypes)
                    {
                        if (cardTypeElementsBuilder.Length > 0)
                            cardTypeElementsBuilder.Append(", ");
                        cardTypeElementsBuilder.Append("'" + ct.Element + "'");
                    }
                    whereClause.Append(cardTypeElementsBuilder.ToString());
                    whereClause.AppendLine(" ) ");
                }
            }
        }

        /// <summary>
        /// Appends a CardType filter to the query clause.
        /// </summary>
        /// <param name="tableAlias">define the table or alias name to construct the query, so that its reusable in an inner query</param>
        /// <param name="cardTypes">The cardType(s) which must be used to filter the result.</param>
        /// <param name="whereClause">The where clause object to append the filter to.</param>
        private void AddCardTypeIdFilterClause(String tableAlias, CardTypes cardTypes, ref WhereQueryPart whereClause)
        {
            if (cardTypes.Count > 0)
            {
                if (whereClause.Length > 0)
                {
                    whereClause.Append(@"and ");
                }
                whereClause.Append(tableAlias + ".ISHTYPEID ");
                if (cardTypes.Count == 1)
                {
                    whereClause.Append(@" = :CardTypeId ");
                    whereClause.DatabaseParameters.Add(this.DatabaseCommand.CreateParameter("CardTypeId", cardTypes[0].Id));
                }
                else
                {
                    StringBuilder cardTypeElementsBuilder = new StringBuilder();
                    whereClause.Append(@" in (");
                    foreach (CardType ct in cardTypes)
                    {
                        if (cardTypeElementsBuilder.Length > 0)
                            cardTypeElementsBuilder.Append(", ");
                        // Ids are written quoted in the IN list, so Oracle compares them with
                        // ISHTYPEID using its own conversion rules.
                        cardTypeElementsBuilder.Append("'" + ct.Id.ToString() + "'");
                    }
                    whereClause.Append(cardTypeElementsBuilder.ToString());
                    whereClause.AppendLine(" ) ");
                }
            }
        }

        /// <summary>
        /// Appends a Version filter to the query clause.
        /// </summary>
        /// <param name="tableAlias">define the table or alias name to construct the query, so that its reusable in an inner query</param>
        /// <param name="version">The StringFilterFieldValue which must be used to filter the result.</param>
        /// <param name="whereClause">The where clause object to append the filter to.</param>
        private void AddVersionFilterClause(String tableAlias, StringFilterFieldValue version, ref WhereQueryPart whereClause)
        {
            // A null or empty version filter adds nothing, so callers can pass an unset filter
            // freely.
            if (version == null) return;
            if (version.IsEmpty()) return;

            if (whereClause.Length > 0)
            {
                whereClause.Append(@"and ");
            }
            whereClause.Append(tableAlias + ".VERSIONNUMBER ");

            switch (version.IshOperator)
            {
                case FilterFieldValueOperator.Equal:
                    whereClause.Append(@"= :VersionNumber ");
                    // Equal uses only the first filter value; any further values are ignored.
                    whereClause.DatabaseParameters.Add(this.DatabaseCommand.CreateParameter("VersionNumber", version.FilterValues[0]));
                    break;
                case FilterFieldValueOperator.In:
                    StringBuilder versionsBuilder = new StringBuilder();
                    int versionIndex = 0;
                    foreach (String v in version.FilterValues)
                    {
                        if (versionsBuilder.Length > 0)
                            versionsBuilder.Append(", ");
                        // Version parameters are numbered from zero: VersionNumberIn0,
                        // VersionNumberIn1 and so on.
                        String parameterName = "VersionNumberIn" + versionIndex++;
                        versionsBuilder.Append(":" + parameterName);
                        whereClause.DatabaseParameters.Add(this.DatabaseCommand.CreateParameter(parameterName, v));
                    }
                    whereClause.Append(@"in (" + versionsBuilder.ToString() + ") ");
                    break;
                default:
                    throw new NotImplementedException("The FilterResultSetQueryGenerator only implements version filtering for ishoperator 'equal' and 'in'.");
            }
        }

        /// <summary>
        /// Appends a BranchNumber filter to the query clause.
        /// </summary>
        /// <param name="tableAlias">define the table or alias name to construct the query, so that its reusable in an inner query</param>
        /// <param name="branchNumber">The StringFilterFieldValue which must be used to filter the result.</param>
        /// <param name="whereClause">The where clause object to append the filter to.</param>
        private void AddBranchNumberFilterClause(String tableAlias, StringFilterFieldValue branchNumber, ref WhereQueryPart whereClause)
        {
            if (branchNumber == null) return;
            if (branchNumber.IsEmpty()) return;

            if (whereClause.Length > 0)
            {
                whereClause.Append(@"and ");
            }
            whereClause.Append(tableAlias + ".BRANCHNUMBER ");

            switch (branchNumber.IshOperator)
            {
                case FilterFieldValueOperator.Equal:
                    whereClause.Append(@"= :BranchNumber ");
                    // Equal binds only the first branch number.
                    whereClause.DatabaseParameters.Add(this.DatabaseCommand.CreateParameter("BranchNumber", branchNumber.FilterValues[0]));
                    break;
                case FilterFieldValueOperator.In:
                    StringBuilder branchNumberBuilder = new StringBuilder();
                    int branchNumberIndex = 0;
                    foreach (String q in branchNumber.FilterValues)
                    {
                        if (branchNumberBuilder.Length > 0)
                            branchNumberBuilder.Append(", ");
                        // Parameter names here use the BranchNumberIn prefix, the same as the
                        // latest-version inner query.
                        String parameterName = "BranchNumberIn" + branchNumberIndex++;
                        branchNumberBuilder.Append(":" + parameterName);
                        whereClause.DatabaseParameters.Add(this.DatabaseCommand.CreateParameter(parameterName, q));
                    }
                    whereClause.Append(@"in (" + branchNumberBuilder.ToString() + ") ");
                    break;
                default:
                    throw new NotImplementedException("The FilterResultSetQueryGenerator only implements branch number filtering for ishoperator 'equal' and 'in'.");
            }
        }

        /// <summary>
        /// Appends a Language filter to the query clause.
        /// </summary>
        /// <param name="tableAlias">define the table or alias name to construct the query, so that its reusable in an inner query</param>
        /// <param name="language">The StringFilterFieldValue which must be used to filter the result.</param>
        /// <param name="whereClause">The where clause object to append the filter to.</param>
        private void AddLanguageFilterClause(String tableAlias, LOVFilterFieldValue language, ref WhereQueryPart whereClause)
        {
            if (language == null) return;
            if (language.IsEmpty()) return;

            if (whereClause.Length > 0)
            {
                whereClause.Append(@"and ");
            }
            whereClause.Append(tableAlias + ".LNG ");

            switch (language.IshOperator)
            {
                case FilterFieldValueOperator.Equal:
                    whereClause.Append(@"= :Language ");
                    // Language filters compare LNG with value ids, not with labels.
                    whereClause.DatabaseParameters.Add(this.DatabaseCommand.CreateParameter("Language", language.FilterValueIds[0]));
                    break;
                case FilterFieldValueOperator.NotEqual:
                    whereClause.Append(@"<> :Language ");
                    whereClause.DatabaseParameters.Add(this.DatabaseCommand.CreateParameter("Language", language.FilterValueIds[0]));
                    break;
                case FilterFieldValueOperator.In:
                    // language column = :#
                    StringBuilder languageBuilder = new StringBuilder();
                    // For In, the numeric ids are written directly into the SQL text as Int64
                    // values, not as bind variables.
                    foreach (Int64 cId in language.FilterValueIds)
                    {
                        if (languageBuilder.Length > 0)
                            languageBuilder.Append(", ");
                        languageBuilder.Append(cId.ToString());
                    }
                    whereClause.Append(@"in (" + languageBuilder.ToString() + ") ");
                    break;

                default:
                    throw new NotImplementedException("The FilterResultSetQueryGenerator only implements language filtering for ishoperator 'equal' and 'in'.");
            }
        }

        /// <summary>
        /// Appends a Resolution filter to the query clause.
        /// </summary>
        /// <param name="tableAlias">define the table or alias name to construct the query, so that its reusable in an inner query</param>
        /// <param name="resolution">The resolution LOV which must be used to filter the result.</param>
        /// <param name="whereClause">The where clause object to append the filter to.</param>
        private void AddResolutionFilterClause(String tableAlias, LOVFilterFieldValue resolution, ref WhereQueryPart whereClause)
        {
            if (resolution == null) return;
            if (resolution.IsEmpty()) return;

            if (whereClause.Length > 0)
            {
                whereClause.Append(@"and ");
            }

            // Rows that are not of the resolution card type pass only when their RESOLUTION is
            // null. Rows of the resolution type must match the requested resolution. The opening
            // brackets here are closed after the operator part, so both halves form a single
            // condition under the preceding "and".
            whereClause.Append(
              @"((" + tableAlias + ".ISHTYPE<>'" + CardTypeElement.CTIMG + "' and " + tableAlias + ".RESOLUTION is null) OR " +
              @"(" + tableAlias + ".ISHTYPE='" + CardTypeElement.CTIMG + "' and " + tableAlias + ".RESOLUTION ");
            switch (resolution.IshOperator)
            {
                case FilterFieldValueOperator.Equal:
                    whereClause.Append(@"= :Resolution ");
                    whereClause.DatabaseParameters.Add(this.DatabaseCommand.CreateParameter("Resolution", resolution.FilterValueIds[0]));
                    break;
                case FilterFieldValueOperator.In:
                    // resolution column = :#
                    StringBuilder resolutionBuilder = new StringBuilder();
                    // Resolution ids for In are written as numeric literals, in the same way as
                    // languages.
                    foreach (Int64 cId in resolution.FilterValueIds)
                    {
                        if (resolutionBuilder.Length > 0)
                            resolutionBuilder.Append(", ");
                        resolutionBuilder.Append(cId.ToString());
                    }
                    whereClause.Append(@"in (" + resolutionBuilder.ToString() + ") ");
                    break;

                default:
                    throw new NotImplementedException("The FilterResultSetQueryGenerator only implements resolution filtering for ishoperator 'equal' and 'in'.");
            }
            // This closes the inner and outer brackets opened before the operator. Leaving it out
            // would leave the OR unbalanced and spill into the next condition.
            whereClause.Append(@")) ");
        }

        /// <summary>
        /// Appends a OutputFormat filter to the query clause.
        /// </summary>
        /// <param name="tableAlias">define the table or alias name to construct the query, so that its reusable in an inner query</param>
        /// <param name="outputFormat">The outputFormat LOV which must be used to filter the result.</param>
        /// <param name="whereClause">The where clause object to append the filter to.</param>
        private void AddOutputFormatFilterClause(String tableAlias, CardFilterFieldValue outputFormat, ref WhereQueryPart whereClause)
        {
            if (outputFormat == null) return;
            if (outputFormat.IsEmpty()) return;

            if (whereClause.Length > 0)
            {
                whereClause.Append(@"and ");
            }

            whereClause.Append(tableAlias + ".OUTPUTFORMAT ");
            switch (outputFormat.IshOperator)
            {
                case FilterFieldValueOperator.Equal:
                    whereClause.Append(@"= :OutputFormat ");
                    // Output format is compared by the card id of the output format.
                    whereClause.DatabaseParameters.Add(this.DatabaseCommand.CreateParameter("OutputFormat", outputFormat.FilterValueIds[0]));
                    break;
                case FilterFieldValueOperator.In:
                    StringBuilder builder = new StringBuilder();
                    foreach (Int64 cId in outputFormat.FilterValueIds)
                    {
                        if (builder.Length > 0)
                            builder.Append(", ");
                        // Output format ids are written as numeric literals in the IN list.
                        builder.Append(cId.ToString());
                    }
                    whereClause.Append(@"in (" + builder.ToString() + ") ");
                    break;

                default:
                    throw new NotImplementedException("The FilterResultSetQueryGenerator only implements OutputFormat filtering for ishoperator 'equal' and 'in'.");
            }
        }

        /// <summary>
        /// Appends a LanguageCombination filter to the query clause.
        /// </summary>
        /// <param name="tableAlias">define the table or alias name to construct the query, so that its reusable in an inner query</param>
        /// <param name="languageCombination">The stringFilterFieldValue language combination which must be used to filter the result.</param>
        /// <param name="whereClause">The where clause object to append the filter to.</param>
        private void AddLanguageCombinationFilterClause(String tableAlias, StringFilterFieldValue languageCombination, ref WhereQueryPart whereClause)
        {
            if (languageCombination == null) return;
            if (languageCombination.IsEmpty()) return;

            if (whereClause.Length > 0)
            {
                whereClause.Append(@"and ");
            }

            whereClause.Append(tableAlias + ".LNGCOMBINATION ");
            switch (languageCombination.IshOperator)
            {
                case FilterFieldValueOperator.Equal:
                    whereClause.Append(@"= :LngCombination ");
                    whereClause.DatabaseParameters.Add(this.DatabaseCommand.CreateParameter("LngCombination", languageCombination.FilterValues[0]));
                    break;
                case FilterFieldValueOperator.In:
                    StringBuilder languageCombinationBuilder = new StringBuilder();
                    int lngCombinationIndex = 0;
                    foreach (String q in languageCombination.FilterValues)
                    {
                        if (languageCombinationBuilder.Length > 0)
                            languageCombinationBuilder.Append(", ");
                        // Language combinations are strings, so each one gets its own numbered
                        // bind variable: LngCombinationIn0, LngCombinationIn1 and so on.
                        String parameterName = "LngCombinationIn" + lngCombinationIndex++;
                        languageCombinationBuilder.Append(":" + parameterName);
                        whereClause.DatabaseParameters.Add(this.DatabaseCommand.CreateParameter(parameterName, q));
                    }
                    whereClause.Append(@"in (" + languageCombinationBuilder.ToString() + ") ");
                    break;
                default:
                    throw new NotImplementedException("The FilterResultSetQueryGenerator only implements Language Combination filtering for ishoperator 'equal' and 'in'.");
            }
        }
        #endregion
    }
}
