/*
 * Builds SQL Server query pieces that select card objects for the selectors, and returns them as
 * separate select, from and where parts along with their parameters rather than as one statement.
 * Each Generate method starts from InitializeQuery, which picks the object table and id columns
 * for a FilterResultSetQueryType. The private Add…FilterClause helpers then append conditions and
 * register parameters on the same WhereQueryPart, each joined with "and" only when text is already
 * there. The GenerateLatestVersion overloads also build a grouped subquery through
 * InitializeLatestVersionQuery that finds the highest SORTVERSION per LOGICALID, and join version
 * rows "vo" to it under the alias "t". When Authorization.Current.CheckSecurity is set, each
 * public method's last step hands its where part and card id columns to
 * DatabaseCommand.AppendSecurityPart.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Text;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Database;
using Dalvovia.RalreRa.Configuration.Interfaces;
using Dalvovia.RalreRa.Configuration.Setup.CardTypeSetup;
using Dalvovia.RalreRa.Core.FilterFieldValueObjects;
using Dalvovia.RalreRa.Core.Identity;

namespace Dalvovia.RalreRa.Core.Services.Selector.FilterResultSet.Generator
{
	/// <summary>
	/// Internal class that contains the SQL Server specifics for the parent class to inherit.
	/// </summary>
	internal class FilterResultSetQueryGeneratorDataSqlServer : FilterResultSetQueryGeneratorData
	{
        /// <summary>
        /// Hands the project configuration to the base class; this class declares no fields, so
        /// each call below builds its clause from scratch.
        /// </summary>
        public FilterResultSetQueryGeneratorDataSqlServer(IProjectConfiguration projectConfiguration)
            : base(projectConfiguration) { }

		/// <summary>
		/// Adds no filter of its own. For version, contentobject and publicationoutput the only
		/// condition is the DELETED = 'N' text from InitializeQuery, and for none and logical the
		/// where part starts empty. The alias is always "co", whatever table the query type
		/// selects.
		/// </summary>
		public override FilterQueryClause Generate(FilterResultSetQueryType queryType)
		{
			FilterQueryClause queryClause = InitializeQuery("co", queryType);
			WhereQueryPart whereClause = queryClause.Where;
            // Security is appended after all other conditions, using co.LOGICAL_CARD_ID, which
            // every query type in InitializeQuery selects from its table.
            if (Authorization.Current.CheckSecurity)
                DatabaseCommand.AppendSecurityPart(whereClause
                    , new[] { "co.LOGICAL_CARD_ID" }
                    , Authorization.Current.UserRights);

			return queryClause;
		}

		/// <summary>
		/// Filters on ISHTYPE with the given card types. For none and logical, which read the
		/// logical view, it also filters on ISHTYPEID with the same types. With an empty CardTypes
		/// both helpers add nothing, so the result matches the single-argument overload.
		/// </summary>
		public override FilterQueryClause Generate(FilterResultSetQueryType queryType, CardTypes cardTypes)
		{
			FilterQueryClause queryClause = InitializeQuery("co", queryType);
			WhereQueryPart whereClause = queryClause.Where;
			AddCardTypeFilterClause("co", cardTypes, ref whereClause);
			if (queryType == FilterResultSetQueryType.logical || queryType == FilterResultSetQueryType.none)
			{
				AddCardTypeIdFilterClause("co", cardTypes, ref whereClause);
			}
            if (Authorization.Current.CheckSecurity)
                DatabaseCommand.AppendSecurityPart(whereClause
                    , new[] { "co.LOGICAL_CARD_ID" }
                    , Authorization.Current.UserRights);

			return queryClause;
		}

		/// <summary>Currently only for interactive usage, since we don't filter on publish cards.</summary>
		public override FilterQueryClause Generate(FilterResultSetQueryType queryType
			, CardTypes cardTypes
			, StringFilterFieldValue version
			, StringFilterFieldValue branchNumber)
		{
			// Filters go on in a fixed order: card type, version, then branch. Each helper returns
			// early on null or empty input and writes "and " only when the where part already
			// holds text, so any of them can be skipped without leaving a dangling "and".
			FilterQueryClause queryClause = InitializeQuery("co", queryType);
			WhereQueryPart whereClause = queryClause.Where;
			AddCardTypeFilterClause("co", cardTypes, ref whereClause);
			AddVersionFilterClause("co", version, ref whereClause);
			AddBranchNumberFilterClause("co", branchNumber, ref whereClause);
            if (Authorization.Current.CheckSecurity)
                DatabaseCommand.AppendSecurityPart(whereClause
                    , new[] { "co.LOGICAL_CARD_ID" }
                    , Authorization.Current.UserRights);
			return queryClause;
		}

		/// <summary>Currently used in the build selector</summary>
		public override FilterQueryClause Generate(FilterResultSetQueryType queryType
			, CardTypes cardTypes
			, StringFilterFieldValue version
			, StringFilterFieldValue branchNumber
			, LOVFilterFieldValue language
			, LOVFilterFieldValue resolution)
		{
			// Language and resolution are applied to the same "co" alias as the other filters.
			// Resolution only restricts rows whose ISHTYPE is the image type; other rows pass when
			// their resolution is null (see AddResolutionFilterClause).
			FilterQueryClause queryClause = InitializeQuery("co", queryType);
			WhereQueryPart whereClause = queryClause.Where;
			AddCardTypeFilterClause("co", cardTypes, ref whereClause);
			AddVersionFilterClause("co", version, ref whereClause);
			AddBranchNumberFilterClause("co", branchNumber, ref whereClause);
			AddLanguageFilterClause("co", language, ref whereClause);
			AddResolutionFilterClause("co", resolution, ref whereClause);
            if (Authorization.Current.CheckSecurity)
                DatabaseCommand.AppendSecurityPart(whereClause
                    , new[] { "co.LOGICAL_CARD_ID" }
                    , Authorization.Current.UserRights);
			return queryClause;
		}

		/// <summary>Currently used in outputselector</summary>
		public override FilterQueryClause Generate(FilterResultSetQueryType queryType,
			StringFilterFieldValue version, 
			StringFilterFieldValue branchNumber, 
			CardFilterFieldValue outputFormat, 
			StringFilterFieldValue languageCombination)
		{
			// No card-type filter here. Rows are narrowed only by version, branch, output format
			// and language combination, each skipped when null or empty.
			FilterQueryClause queryClause = InitializeQuery("co", queryType);
			WhereQueryPart whereClause = queryClause.Where;
			AddVersionFilterClause("co", version, ref whereClause);
			AddBranchNumberFilterClause("co", branchNumber, ref whereClause);
			AddOutputFormatFilterClause("co", outputFormat, ref whereClause);
			AddLanguageCombinationFilterClause("co", languageCombination, ref whereClause);
            if (Authorization.Current.CheckSecurity)
                DatabaseCommand.AppendSecurityPart(whereClause
                    , new[] { "co.LOGICAL_CARD_ID" }
                    , Authorization.Current.UserRights);
			return queryClause;
		}

		/// <summary>Used for cardtypeselector</summary>
		public override FilterLatestVersionQuery GenerateLatestVersion(CardTypes cardTypes, List<string> branchNumber, string sortVersion)
		{
			// The outer part reads version rows under "vo" and matches them to the latest-version
			// subquery, which FilterLatestVersionQuery receives along with the alias "t". Because
			// both LOGICALID and sortversion must match, each logical object yields only its
			// version row with the maximum sortversion.
			FilterQueryClause queryClause = InitializeQuery("vo", FilterResultSetQueryType.version);
			// For the version type, InitializeQuery has already written "vo.DELETED = 'N' ", so
			// the join conditions are added after an "and".
			if (queryClause.Where.Length > 0)
				queryClause.Where.AppendLine("and ");
			queryClause.Where.Append("t.LOGICALID= vo.LOGICALID ");
            // The extra filter on sortversion is needed because the join can be ambiguous if both a 0.1 and 0.1a exist in the final filter set
			queryClause.Where.Append("and t.sortversion = vo.sortversion ");
            
			// add latest version section
			FilterLatestVersionQueryClause latestQueryClause = InitializeLatestVersionQuery(FilterResultSetQueryType.version, branchNumber, sortVersion);
			WhereQueryPart latestWhereClause = latestQueryClause.Where;
			AddCardTypeFilterClause(latestQueryClause.VersionLevelTableAlias, cardTypes, ref latestWhereClause);
            if (Authorization.Current.CheckSecurity)
                DatabaseCommand.AppendSecurityPart(latestWhereClause
                    , new[] { latestQueryClause.VersionLevelTableAlias + ".LOGICAL_CARD_ID" }
                    , Authorization.Current.UserRights);

            return new FilterLatestVersionQuery(latestQueryClause, queryClause.Select.QueryPart, queryClause.From.QueryPart, queryClause.Where.QueryPart, "t");
		}

		/// <summary>Used for cardtypeselector</summary>
		public override FilterLatestVersionQuery GenerateLatestVersion(CardTypes cardTypes, List<string> branchNumber, string sortVersion, LOVFilterFieldValue language, LOVFilterFieldValue resolution)
		{
			// Uses the same outer join as the previous overload, but builds the subquery from
			// content objects joined to their versions. Language and resolution then act on the
			// language-level "co" rows, while the maximum SORTVERSION is still grouped per
			// version-level LOGICALID.
			FilterQueryClause queryClause = InitializeQuery("vo", FilterResultSetQueryType.version);
			if (queryClause.Where.Length > 0)
				queryClause.Where.AppendLine("and ");
			queryClause.Where.Append("t.LOGICALID= vo.LOGICALID ");
            // The extra filter on sortversion is needed because the join can be ambiguous if both a 0.1 and 0.1a exist in the final filter set
			queryClause.Where.Append("and t.sortversion = vo.sortversion ");

			// add latest version section
			FilterLatestVersionQueryClause latestQueryClause = InitializeLatestVersionQuery(FilterResultSetQueryType.contentobject, branchNumber, sortVersion);
			WhereQueryPart latestWhereClause = latestQueryClause.Where;
			AddCardTypeFilterClause(latestQueryClause.VersionLevelTableAlias,cardTypes, ref latestWhereClause);
			AddLanguageFilterClause(latestQueryClause.LngLevelTableAlias, language, ref latestWhereClause);
			AddResolutionFilterClause(latestQueryClause.LngLevelTableAlias, resolution, ref latestWhereClause);
            // The subquery joins two tables, so the language-level and version-level
            // LOGICAL_CARD_ID columns are both passed.
            if (Authorization.Current.CheckSecurity)
                DatabaseCommand.AppendSecurityPart(latestWhereClause
                    , new[] { latestQueryClause.LngLevelTableAlias + ".LOGICAL_CARD_ID", latestQueryClause.VersionLevelTableAlias + ".LOGICAL_CARD_ID" }
                    , Authorization.Current.UserRights);

            return new FilterLatestVersionQuery(latestQueryClause, queryClause.Select.QueryPart, queryClause.From.QueryPart, queryClause.Where.QueryPart, "t");
		}

		/// <summary>Used for outputselector</summary>
		public override FilterLatestVersionQuery GenerateLatestVersion(List<string> branchNumber, string sortVersion, CardFilterFieldValue outputFormat, StringFilterFieldValue languageCombination)
		{
			// Builds the subquery from publication output objects joined to their versions. Output
			// format and language combination are applied at the output level, and there is no
			// card-type filter.
			FilterQueryClause queryClause = InitializeQuery("vo", FilterResultSetQueryType.version);
			if (queryClause.Where.Length > 0)
				queryClause.Where.AppendLine("and ");
			queryClause.Where.Append("t.LOGICALID= vo.LOGICALID ");
            // The extra filter on sortversion is needed because the join can be ambiguous if both a 0.1 and 0.1a exist in the final filter set
			queryClause.Where.Append("and t.sortversion = vo.sortversion ");

			// add latest version section
			FilterLatestVersionQueryClause latestQueryClause = InitializeLatestVersionQuery(FilterResultSetQueryType.publicationoutput, branchNumber, sortVersion);
			WhereQueryPart latestWhereClause = latestQueryClause.Where;

			AddOutputFormatFilterClause(latestQueryClause.LngLevelTableAlias, outputFormat, ref latestWhereClause);
			AddLanguageCombinationFilterClause(latestQueryClause.LngLevelTableAlias, languageCombination, ref latestWhereClause);
            if (Authorization.Current.CheckSecurity)
                DatabaseCommand.AppendSecurityPart(latestWhereClause
                    , new[] { latestQueryClause.LngLevelTableAlias + ".LOGICAL_CARD_ID", latestQueryClause.VersionLevelTableAlias + ".LOGICAL_CARD_ID" }
                    , Authorization.Current.UserRights);

            return new FilterLatestVersionQuery(latestQueryClause, queryClause.Select.QueryPart, queryClause.From.QueryPart, queryClause.Where.QueryPart, "t");
		}

		/// <summary>
		/// Finds content objects, not marked deleted, whose language card has a CARD_VALUES entry
		/// pointing at a card of the ELECTRONIC DOCUMENT type. cv.CARD_ID links to co.LNG_CARD_ID
		/// and cv.value links to c.CARD_ID. documentRelation chooses which field definition or
		/// definitions that entry may belong to.
		/// </summary>
		public override FilterRevisionObjectQuery GenerateRevisionObject(DocumentRelations documentRelation)
		{
			FilterRevisionObjectQuery queryClause = InitializeFilterRevisionObjectQuery();
			// Every From entry except the last ends with ", ". The three From appends must keep
			// this order for the table list to stay valid SQL.
			queryClause.From.Append(DatabaseCommand.SchemaName +".CARD c with (readcommitted), ");
			// Narrows c to the configured ELECTRONIC DOCUMENT type id, with STATUS a single space
			// and IS_LEVEL 3. The type id is looked up by name in the project configuration each
			// time this runs.
			queryClause.Where.Append(" c.TYPE_CARD_ID = @cEd and c.STATUS = ' ' and c.IS_LEVEL= 3 ");
            queryClause.Where.DatabaseParameters.Add(DatabaseCommand.CreateParameter("cEd", ProjectConfiguration.Current.GetCardType("ELECTRONIC DOCUMENT").Id));

			queryClause.From.Append(DatabaseCommand.SchemaName + ".CARD_VALUES cv with (readcommitted), ");
			queryClause.Where.Append(" and c.CARD_ID = cv.value ");
			// Ed_FishRevisions accepts entries of either the ED or the FISHREVISIONS field, and
			// FishRevisions accepts only FISHREVISIONS. Any other value falls back to the ED field
			// alone.
			if (documentRelation == DocumentRelations.Ed_FishRevisions)
			{
				queryClause.Where.Append("and cv.FIELD_ID in (@fEd, @fRevision) ");
				queryClause.Where.DatabaseParameters.Add(DatabaseCommand.CreateParameter("@fEd", ProjectConfiguration.Current.GetFieldDefinition("ED").Id));
				queryClause.Where.DatabaseParameters.Add(DatabaseCommand.CreateParameter("@fRevision", ProjectConfiguration.Current.GetFieldDefinition("FISHREVISIONS").Id));
			}
			else if (documentRelation == DocumentRelations.FishRevisions)
			{
				queryClause.Where.Append("and cv.FIELD_ID = @fRevision ");
				queryClause.Where.DatabaseParameters.Add(DatabaseCommand.CreateParameter("@fRevision", ProjectConfiguration.Current.GetFieldDefinition("FISHREVISIONS").Id));
			}
			else
			{
				queryClause.Where.Append("and cv.FIELD_ID = @fEd ");
				queryClause.Where.DatabaseParameters.Add(DatabaseCommand.CreateParameter("@fEd", ProjectConfiguration.Current.GetFieldDefinition("ED").Id));
			}

			queryClause.From.Append(DatabaseCommand.SchemaName + ".ISH_CONTENTOBJECT co with (readcommitted) ");
			// The first Where append begins without "and" and every later one begins with "and".
			// Reordering the Where appends would break the condition just as reordering From would
			// break the table list.
			queryClause.Where.Append(" and cv.CARD_ID = co.LNG_CARD_ID and co.DELETED= 'N' ");
			WhereQueryPart whereClause = queryClause.Where;
            if (Authorization.Current.CheckSecurity)
                DatabaseCommand.AppendSecurityPart(whereClause
                    , new[] { "co.LOGICAL_CARD_ID" }
                    , Authorization.Current.UserRights);
			return queryClause;
        }

        #region Private Helper methods
		/// <summary>Construct the latest version part</summary>
		/// <remarks>Latest version should be separate because the database will only apply database logic against that subset.</remarks>
		private FilterLatestVersionQueryClause InitializeLatestVersionQuery(FilterResultSetQueryType queryType, List<string> branchNumber, string sortVersion)
		{
			// Builds the grouped subquery. It reads ISH_VERSIONOBJECT "v", joined for content and
			// output types to the level table "co" on VERSION_CARD_ID, LOGICALID and ISHTYPE. It
			// selects max(SORTVERSION) and LOGICALID, restricts on branch and optionally on
			// sortversion, and groups by LOGICALID. Only version, contentobject and
			// publicationoutput are handled; none and logical throw NotImplementedException.
			FilterLatestVersionQueryClause latestQueryClause = new FilterLatestVersionQueryClause();
			#region FROM
			switch (queryType)
			{
				// Version level only. LngLevelTableAlias is not assigned in this case, so callers
				// passing this type use VersionLevelTableAlias alone.
				case FilterResultSetQueryType.version:
					latestQueryClause.VersionLevelTableAlias = "v";
					latestQueryClause.From.Append(DatabaseCommand.SchemaName+ ".ISH_VERSIONOBJECT " + latestQueryClause.VersionLevelTableAlias + " with (readcommitted) ");
					latestQueryClause.Where.Append(latestQueryClause.VersionLevelTableAlias + ".DELETED = 'N' ");
					break;
				// For the joined types, the DELETED check is made on the level table "co" rather
				// than on the version rows.
				case FilterResultSetQueryType.contentobject:
					latestQueryClause.VersionLevelTableAlias = "v";
					latestQueryClause.LngLevelTableAlias = "co";
					latestQueryClause.From.Append(DatabaseCommand.SchemaName+".ISH_VERSIONOBJECT " + latestQueryClause.VersionLevelTableAlias +" with (readcommitted), ");
					latestQueryClause.From.Append(DatabaseCommand.SchemaName + ".ISH_CONTENTOBJECT " + latestQueryClause.LngLevelTableAlias + " with (readcommitted) ");
					latestQueryClause.Where.Append(latestQueryClause.VersionLevelTableAlias + ".VERSION_CARD_ID = " + latestQueryClause.LngLevelTableAlias + ".VERSION_CARD_ID ");
					latestQueryClause.Where.Append("and " + latestQueryClause.VersionLevelTableAlias + ".LOGICALID = " + latestQueryClause.LngLevelTableAlias + ".LOGICALID ");
					latestQueryClause.Where.Append("and " + latestQueryClause.VersionLevelTableAlias + ".ISHTYPE = " + latestQueryClause.LngLevelTableAlias + ".ISHTYPE ");
					latestQueryClause.Where.Append("and " + latestQueryClause.LngLevelTableAlias + ".DELETED = 'N' ");
					break;
				case FilterResultSetQueryType.publicationoutput:
					latestQueryClause.VersionLevelTableAlias = "v";
					latestQueryClause.LngLevelTableAlias = "co";
					latestQueryClause.From.Append(DatabaseCommand.SchemaName + ".ISH_VERSIONOBJECT " + latestQueryClause.VersionLevelTableAlias + " with (readcommitted), ");
					latestQueryClause.From.Append(DatabaseCommand.SchemaName + ".ISH_PUBLICATIONOUTPUTOBJECT " + latestQueryClause.LngLevelTableAlias + " with (readcommitted) ");
					latestQueryClause.Where.Append(latestQueryClause.VersionLevelTableAlias + ".VERSION_CARD_ID = " + latestQueryClause.LngLevelTableAlias + ".VERSION_CARD_ID ");
					latestQueryClause.Where.Append("and " + latestQueryClause.VersionLevelTableAlias + ".LOGICALID = " + latestQueryClause.LngLevelTableAlias + ".LOGICALID ");
					latestQueryClause.Where.Append("and " + latestQueryClause.VersionLevelTableAlias + ".ISHTYPE = " + latestQueryClause.LngLevelTableAlias + ".ISHTYPE ");
					latestQueryClause.Where.Append("and " + latestQueryClause.LngLevelTableAlias + ".DELETED = 'N' ");
					break;
				default:
					throw new NotImplementedException("Unknown FilterResultSetQueryType");
			}
			#endregion
			#region SELECT
			// Selects the highest SORTVERSION per LOGICALID, with the grouping set at the end. The
			// outer query in GenerateLatestVersion joins back on both of these columns.
			latestQueryClause.Select.Append("max(" +latestQueryClause.VersionLevelTableAlias + ".SORTVERSION) SORTVERSION, ");
			latestQueryClause.Select.Append(latestQueryClause.VersionLevelTableAlias + ".LOGICALID LOGICALID");
			#endregion
			#region WHERE - BRANCH NUMBER
			// Every case above leaves text in Where, so the branch condition can always start with
			// "and ".
			latestQueryClause.Where.Append("and " + latestQueryClause.VersionLevelTableAlias + ".BRANCHNUMBER ");
			// A single value ending in "%" becomes a LIKE pattern, e.g. "2%" gives "BRANCHNUMBER
			// like @BranchNumber". Any other single value uses equality. Several values get
			// numbered parameters, e.g. ["1", "2"] gives "in (@BranchNumber0, @BranchNumber1)".
			if (branchNumber.Count == 1)
			{
				if (branchNumber[0].EndsWith("%"))
				{
					latestQueryClause.Where.Append("like @BranchNumber ");
					latestQueryClause.Where.DatabaseParameters.Add(DatabaseCommand.CreateParameter("@BranchNumber", branchNumber[0]));
				}
				else
				{
					latestQueryClause.Where.Append("=@BranchNumber ");
					latestQueryClause.Where.DatabaseParameters.Add(DatabaseCommand.CreateParameter("@BranchNumber", branchNumber[0]));
				}
			}
			else
			{
				StringBuilder instance = new StringBuilder();
				int index = 0;
				foreach (string bNumber in branchNumber)
				{
					if (instance.Length > 0)
						instance.Append(", ");
					string parameterName = "@BranchNumber" + index++;
					instance.Append(parameterName);
					latestQueryClause.Where.DatabaseParameters.Add(DatabaseCommand.CreateParameter(parameterName, bNumber));
				}
				latestQueryClause.Where.Append("in (" + instance.ToString() + ") ");
			}
			#endregion
			#region WHERE - SORTVERSION
			// A null or empty sortVersion adds no upper bound, so every branch-matching version
			// takes part in the maximum.
			if (!string.IsNullOrEmpty(sortVersion))
			{
				latestQueryClause.Where.Append("and " + latestQueryClause.VersionLevelTableAlias + ".SORTVERSION");
				latestQueryClause.Where.Append(" < @SortVersion ");
				// The stored bound is the given version with "z" appended. With "0.1" the
				// parameter is "0.1z": under character-by-character comparison "0.1" and "0.1a"
				// compare lower and are kept, while "0.2" compares higher and is left out.
				latestQueryClause.Where.DatabaseParameters.Add(DatabaseCommand.CreateParameter("@SortVersion", sortVersion+"z"));
			}
			#endregion
			#region GROUP BY
			// Grouping by LOGICALID alone is what makes max(SORTVERSION) the latest version of
			// each logical object. The same qualified column name is kept in
			// FilterColumnNameLogicalId.
			latestQueryClause.GroupBy.Append(latestQueryClause.VersionLevelTableAlias + ".LOGICALID");
			latestQueryClause.FilterColumnNameLogicalId = latestQueryClause.VersionLevelTableAlias + ".LOGICALID";
			#endregion
			return latestQueryClause;
		}

		/// <summary>
		/// Starts each non-revision query. queryType picks the table and select columns, the table
		/// is always read with readcommitted, and the where part begins with DELETED = 'N' on the
		/// physical tables but stays empty for the logical view. Example: ("vo", version) gives
		/// from "&lt;schema name&gt;.ISH_VERSIONOBJECT vo with (readcommitted) " and where
		/// "vo.DELETED = 'N' ".
		/// </summary>
		private FilterQueryClause InitializeQuery(string tableAlias, FilterResultSetQueryType queryType)
		{
			StringBuilder selectClause = new StringBuilder();
			StringBuilder fromClause = new StringBuilder();
			StringBuilder whereClause = new StringBuilder();
			DatabaseParameters databaseParams = new DatabaseParameters();
			fromClause.Append(DatabaseCommand.SchemaName + ".");
			switch (queryType)
			{
				case FilterResultSetQueryType.none:
					// Each case passes five column expressions to InitializeSelectClause, with the
					// literal null where that level has no such id, so each query type gives the
					// same column count. none places LOGICAL_CARD_ID in the fourth position, while
					// logical places it in the first.
					InitializeSelectClause("null", "null", "null", tableAlias + ".LOGICAL_CARD_ID", tableAlias + ".ISHTYPE", ref selectClause);
					fromClause.Append("V_ISH_LOGICALOBJECT");
					break;
				case FilterResultSetQueryType.logical:
					InitializeSelectClause(tableAlias + ".LOGICAL_CARD_ID", "null", "null", "null", tableAlias + ".ISHTYPE", ref selectClause);
					fromClause.Append("V_ISH_LOGICALOBJECT");
					break;
				case FilterResultSetQueryType.version:
					InitializeSelectClause(tableAlias + ".LOGICAL_CARD_ID", tableAlias + ".VERSION_CARD_ID", "null", "null", tableAlias + ".ISHTYPE", ref selectClause);
					fromClause.Append("ISH_VERSIONOBJECT");
					whereClause.Append(tableAlias + ".DELETED = 'N' ");
					break;
				case FilterResultSetQueryType.contentobject:
					InitializeSelectClause(tableAlias + ".LOGICAL_CARD_ID", tableAlias + ".VERSION_CARD_ID", tableAlias + ".LNG_CARD_ID", "null", tableAlias + ".ISHTYPE", ref selectClause);
					fromClause.Append("ISH_CONTENTOBJECT");
					whereClause.Append(tableAlias + ".DELETED = 'N' ");
					break;
				case FilterResultSetQueryType.publicationoutput:
					InitializeSelectClause(tableAlias + ".LOGICAL_CARD_ID", tableAlias + ".VERSION_CARD_ID", tableAlias + ".LNG_CARD_ID", "null", tableAlias + ".ISHTYPE", ref selectClause);
					fromClause.Append("ISH_PUBLICATIONOUTPUTOBJECT");
					whereClause.Append(tableAlias + ".DELETED = 'N' ");
					break;
				default:
					throw new NotImplementedException("Unknown FilterResultSetQueryType");
			}
			// Adds the alias and read hint after the table name chosen above; the schema prefix
			// and "." were written before the switch.
			fromClause.Append(" " + tableAlias + " with (readcommitted) ");

			return new FilterQueryClause(databaseParams, selectClause, fromClause, whereClause, tableAlias);
		}

		private void AddCardTypeFilterClause(string tableAlias, CardTypes cardTypes, ref WhereQueryPart whereClause)
		{
			if (cardTypes.Count <= 0)
				return;

			if (whereClause.Length > 0)
				whereClause.Append("and ");
			whereClause.Append(tableAlias + ".ISHTYPE ");
			if (cardTypes.Count == 1)
			{
				whereClause.Append(" = @CardTypeElement ");
				whereClause.DatabaseParameters.Add(DatabaseCommand.CreateParameter("@CardTypeElement", cardTypes[0].Element));
				return;
			}
			StringBuilder instance = new StringBuilder();
			whereClause.Append(" in (");
			int index = 0;
			foreach (CardType cardType in cardTypes)
			{
				if (instance.Length > 0)
					instance.Append(", ");
				string parameterName = "@CardTypeElement" + index++;
				instance.Append(parameterName);
				whereClause.DatabaseParameters.Add(DatabaseCommand.CreateParameter(parameterName, cardType.Element));
			}
			whereClause.Append(instance.ToString());
			whereClause.AppendLine(" ) ");
		}

		private void AddCardTypeIdFilterClause(string tableAlias, CardTypes cardTypes, ref WhereQueryPart whereClause)
		{
			if (cardTypes.Count <= 0)
				return;

			if (whereClause.Length > 0)
				whereClause.Append("and ");
			whereClause.Append(tableAlias + ".ISHTYPEID ");
			if (cardTypes.Count == 1)
			{
				whereClause.Append(" = @CardTypeId ");
				whereClause.DatabaseParameters.Add(DatabaseCommand.CreateParameter("@CardTypeId", cardTypes[0].Id));
				return;
			}
			StringBuilder instance = new StringBuilder();
			whereClause.Append(" in (");
			foreach (CardType cardType in cardTypes)
			{
				if (instance.Length > 0)
					instance.Append(", ");
				instance.Append("'" + cardType.Id.ToString() + "'");
			}
			whereClause.Append(instance.ToString());
			whereClause.AppendLine(" ) ");
		}

		private void AddVersionFilterClause(string tableAlias, StringFilterFieldValue version, ref WhereQueryPart whereClause)
		{
			if (version == null)
				return;
			if (version.IsEmpty())
				return;

			if (whereClause.Length > 0)
				whereClause.Append("and ");
			whereClause.Append(tableAlias + ".VERSIONNUMBER ");
			switch (version.IshOperator)
			{
				case FilterFieldValueOperator.Equal:
					whereClause.Append("= @VersionNumber ");
					whereClause.DatabaseParameters.Add(DatabaseCommand.CreateParameter("@VersionNumber", version.FilterValues[0]));
					break;
				case FilterFieldValueOperator.In:
					StringBuilder instance = new StringBuilder();
					int index = 0;
					foreach (string filterValue in version.FilterValues)
					{
						if (instance.Length > 0)
							instance.Append(", ");
						string parameterName = "@VersionNumber" + index++;
						instance.Append(parameterName);
						whereClause.DatabaseParameters.Add(DatabaseCommand.CreateParameter(parameterName, filterValue));
					}
					whereClause.Append("in (" + instance.ToString() + ") ");
					break;
				default:
					throw new NotImplementedException("The FilterResultSetQueryGenerator only implements version filtering for ishoperator 'equal' and 'in'.");
			}
		}

		private void AddBranchNumberFilterClause(string tableAlias, StringFilterFieldValue branchNumber, ref WhereQueryPart whereClause)
		{
			if (branchNumber == null)
				return;
			if (branchNumber.IsEmpty())
				return;

			if (whereClause.Length > 0)
				whereClause.Append("and ");
			whereClause.Append(tableAlias + ".BRANCHNUMBER ");
			switch (branchNumber.IshOperator)
			{
				case FilterFieldValueOperator.Equal:
					whereClause.Append("= @BranchNumber ");
					whereClause.DatabaseParameters.Add(DatabaseCommand.CreateParameter("@BranchNumber", branchNumber.FilterValues[0]));
					break;
				case FilterFieldValueOperator.In:
					StringBuilder instance = new StringBuilder();
					int index = 0;
					foreach (string filterValue in branchNumber.FilterValues)
					{
						if (instance.Length > 0)
							instance.Append(", ");
						string parameterName = "@BranchNumber" + index++;
						instance.Append(parameterName);
						whereClause.DatabaseParameters.Add(DatabaseCommand.CreateParameter(parameterName, filterValue));
					}
					whereClause.Append("in (" + instance.ToString() + ") ");
					break;
				default:
					throw new NotImplementedException("The FilterResultSetQueryGenerator only implements branch number filtering for ishoperator 'equal' and 'in'.");
			}
		}


		private void AddLanguageFilterClause(string tableAlias, LOVFilterFieldValue language, ref WhereQueryPart whereClause)
		{
			if (language == null)
				return;
			if (language.IsEmpty())
				return;

			if (whereClause.Length > 0)
				whereClause.Append("and ");
			whereClause.Append(tableAlias + ".LNG ");
			switch (language.IshOperator)
			{
				case FilterFieldValueOperator.Equal:
					whereClause.Append("= @Language ");
					whereClause.DatabaseParameters.Add(DatabaseCommand.CreateParameter("@Language", language.FilterValueIds[0]));
					break;
				case FilterFieldValueOperator.NotEqual:
					whereClause.Append("<> @Language ");
					whereClause.DatabaseParameters.Add(DatabaseCommand.CreateParameter("@Language", language.FilterValueIds[0]));
					break;
				case FilterFieldValueOperator.In:
					StringBuilder instance = new StringBuilder();
					foreach (long filterValue in language.FilterValueIds)
					{
						if (instance.Length > 0)
							instance.Append(", ");
						instance.Append(filterValue.ToString());
					}
					whereClause.Append("in (" + instance.ToString() + ") ");
					break;
				default:
					throw new NotImplementedException("The FilterResultSetQueryGenerator only implements language filtering for ishoperator 'equal', 'notequal' and 'in'.");
			}
		}

		private void AddResolutionFilterClause(string tableAlias, LOVFilterFieldValue resolution, ref WhereQueryPart whereClause)
		{
			if (resolution == null)
				return;
			if (resolution.IsEmpty())
				return;

			if (whereClause.Length > 0)
				whereClause.Append("and ");
			// Resolution applies only to graphics: rows of other types pass when their resolution
			// is null, and graphic rows must match the requested resolution. Example: "((
			// co.ISHTYPE<>'CTIMG' and co.RESOLUTION is null) OR (co.ISHTYPE='CTIMG' and
			// co.RESOLUTION = @Resolution ))", with the type text taken from
			// CardTypeElement.CTIMG.ToString().
			whereClause.Append("((" + tableAlias + ".ISHTYPE<>'" + CardTypeElement.CTIMG.ToString() + "' and " + tableAlias + ".RESOLUTION is null) OR ");
			whereClause.Append("(" + tableAlias + ".ISHTYPE='" + CardTypeElement.CTIMG.ToString() + "' and " + tableAlias + ".RESOLUTION ");
			// The operator completes the comparison inside the second group. Equal binds the first
			// id as @Resolution, and In writes numbers inline, e.g. ids 2 and 4 give "RESOLUTION
			// in (2, 4) ". NotEqual is not supported here, unlike for language.
			switch (resolution.IshOperator)
			{
				case FilterFieldValueOperator.Equal:
					whereClause.Append("= @Resolution ");
					whereClause.DatabaseParameters.Add(DatabaseCommand.CreateParameter("@Resolution", resolution.FilterValueIds[0]));
					break;
				case FilterFieldValueOperator.In:
					StringBuilder instance = new StringBuilder();
					foreach (long filterValue in resolution.FilterValueIds)
					{
						if (instance.Length > 0)
							instance.Append(", ");
						instance.Append(filterValue.ToString());
					}
					whereClause.Append("in (" + instance.ToString() + ") ");
					break;
				default:
					throw new NotImplementedException("The FilterResultSetQueryGenerator only implements resolution filtering for ishoperator 'equal' and 'in'.");

			}
			// Closes both the image-row group and the outer group opened above, so every operator
			// case must leave the text ready for this "))".
			whereClause.Append(")) ");
		}


		private void AddOutputFormatFilterClause(string tableAlias, CardFilterFieldValue outputFormat, ref WhereQueryPart whereClause)
		{
			if (outputFormat == null)
				return;
			if (outputFormat.IsEmpty())
				return;

			if (whereClause.Length > 0)
				whereClause.Append("and ");
			whereClause.Append(tableAlias + ".OUTPUTFORMAT ");
			switch (outputFormat.IshOperator)
			{
				case FilterFieldValueOperator.Equal:
					whereClause.Append("= @OutputFormat ");
					whereClause.DatabaseParameters.Add(DatabaseCommand.CreateParameter("@OutputFormat", outputFormat.FilterValueIds[0]));
					break;
				case FilterFieldValueOperator.In:
					StringBuilder instance = new StringBuilder();
					foreach (long filterValue in outputFormat.FilterValueIds)
					{
						if (instance.Length > 0)
							instance.Append(", ");
						instance.Append(filterValue.ToString());
					}
					whereClause.Append("in (" + instance.ToString() + ") ");
					break;
				default:
					throw new NotImplementedException("The FilterResultSetQueryGenerator only implements OutputFormat filtering for ishoperator 'equal' and 'in'.");
			}
		}

		private void AddLanguageCombinationFilterClause(string tableAlias, StringFilterFieldValue languageCombination, ref WhereQueryPart whereClause)
		{
			if (languageCombination == null)
				return;
			if (languageCombination.IsEmpty())
				return;

			if (whereClause.Length > 0)
				whereClause.Append("and ");
			whereClause.Append(tableAlias + ".LNGCOMBINATION ");
			switch (languageCombination.IshOperator)
			{
				case FilterFieldValueOperator.Equal:
					whereClause.Append("= @LngCombination ");
					whereClause.DatabaseParameters.Add(DatabaseCommand.CreateParameter("@LngCombination", languageCombination.FilterValues[0]));
					break;
				case FilterFieldValueOperator.In:
					StringBuilder instance = new StringBuilder();
					int index = 0;
					foreach (string filterValue in languageCombination.FilterValues)
					{
						if (instance.Length > 0)
							instance.Append(", ");
						string parameterName = "@LngCombination" + index++;
						instance.Append(parameterName);
						whereClause.DatabaseParameters.Add(DatabaseCommand.CreateParameter(parameterName, filterValue));
					}
					whereClause.Append("in (" + instance.ToString() + ") ");
					break;
				default:
					throw new NotImplementedException("The FilterResultSetQueryGenerator only implements Language Combination filtering for ishoperator 'equal' and 'in'.");
			}
		}
        #endregion Private Helper methods
    }
}
