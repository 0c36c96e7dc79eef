using System;
using System.Collections.Generic;
using System.Text;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Database;
using Dalvovia.RalreRa.Configuration.Interfaces;
using Dalvovia.RalreRa.Configuration.Setup;
using Dalvovia.RalreRa.Configuration.Setup.CardTypeSetup;
using Dalvovia.RalreRa.Core.Base;
using Dalvovia.RalreRa.Core.FilterFieldValueObjects;

namespace Dalvovia.RalreRa.Core.Services.Selector.FilterResultSet.Generator {
    /// <summary>
    /// Base for the Oracle and SQL Server query builders; Create is the only place in this class
    /// that picks between them.
    /// </summary>
    internal abstract class FilterResultSetQueryGeneratorData : BaseCoreData {
        protected FilterResultSetQueryGeneratorData(IProjectConfiguration projectConfiguration) : base(projectConfiguration) {
        }

        /// <summary>
        /// Appends five aliased select columns in a fixed order: logical, version, language, none
        /// card id and ISHTYPE. The values are inserted as raw SQL expressions, not parameters.
        /// </summary>
        protected void InitializeSelectClause(String logicalCardIdValue, String versionCardIdValue, String languageCardIdValue, String noneCardIdValue,
                                                String ishTypeValue, ref StringBuilder selectClause) {
            // The first column has no leading comma; the following columns each start with ", ",
            // so this order must hold to keep the list well formed.
            selectClause.Append(String.Concat(logicalCardIdValue, " LOGICAL_CARD_ID"));
            selectClause.Append(String.Concat(", ", versionCardIdValue, " VERSION_CARD_ID"));
            selectClause.Append(String.Concat(", ", languageCardIdValue, " LNG_CARD_ID"));
            selectClause.Append(String.Concat(", ", noneCardIdValue, " NONE_CARD_ID"));
            // Nothing is appended after ISHTYPE, so the caller adds any trailing separator it
            // needs.
            selectClause.Append(String.Concat(", ", ishTypeValue, " ISHTYPE"));
        }


        /// <summary>
        /// Shared revision object select list; "co" is the alias for the inner result set and
        /// c.is_name is handed to the constructor next to it.
        /// </summary>
        protected FilterRevisionObjectQuery InitializeFilterRevisionObjectQuery() {
            FilterRevisionObjectQuery filterQueryClause = new FilterRevisionObjectQuery("co", "c.is_name");

            // Each column except the last ends with ", ", so new columns must keep that pattern or
            // the select list breaks.
            filterQueryClause.Select.Append("co.LOGICAL_CARD_ID LOGICAL_CARD_ID, ");
            filterQueryClause.Select.Append("co.ISHTYPE ISHTYPE, ");
            filterQueryClause.Select.Append("co.VERSION_CARD_ID VERSION_CARD_ID, ");
            filterQueryClause.Select.Append("co.LNG_CARD_ID LNG_CARD_ID, ");
            // The revision identifier comes from c.IS_NAME, while the logical, version and
            // language ids come from the "co" result set.
            filterQueryClause.Select.Append("c.IS_NAME REVISIONID, ");
            // Last column, so no trailing comma.
            filterQueryClause.Select.Append("c.CARD_ID REVISION_CARD_ID");
            return filterQueryClause;
        }

        /// <summary>
        /// Factory for the concrete builder; any configuration that is not Oracle falls through to
        /// SQL Server.
        /// </summary>
        public static FilterResultSetQueryGeneratorData Create(IProjectConfiguration projectConfiguration) {
            // Decides once from the project configuration which SQL variant all later queries will
            // use.
            var isOracleDatabase = FilterResultSetQueryGeneratorData.IsOracleDatabase(projectConfiguration);
            FilterResultSetQueryGeneratorData filterResultSetQueryGeneratorData;

            if (isOracleDatabase) {
                filterResultSetQueryGeneratorData = new FilterResultSetQueryGeneratorDataOracle(projectConfiguration);
            } else {
                // SQL Server is the default whenever the Oracle check returns false.
                filterResultSetQueryGeneratorData = new FilterResultSetQueryGeneratorDataSqlServer(projectConfiguration);
            }

            return filterResultSetQueryGeneratorData;
        }

        #region Public methods

        /// <summary>Generates the RETS_LATEST_VER query</summary>
        /// <param name="queryType">Determines the CARD_TYPEs to use</param>
        /// <returns>generated query</returns>
        public abstract FilterQueryClause Generate(FilterResultSetQueryType queryType);
        
        /// <summary>Generates the RETS_LATEST_VER query</summary>
        /// <param name="queryType">Determines the CARD_TYPEs to use</param>
        /// <param name="cardTypes">either retrieved from CardTypeService or just built with logic</param>
        /// <returns>generated query</returns>
        public abstract FilterQueryClause Generate(FilterResultSetQueryType queryType, CardTypes cardTypes);
        
        /// <summary>Generates the RETS_LATEST_VER query</summary>
        /// <param name="queryType">Determines the CARD_TYPEs to use</param>
        /// <param name="cardTypes">either retrieved from CardTypeService or just built with logic</param>
        public abstract FilterQueryClause Generate(FilterResultSetQueryType queryType, CardTypes cardTypes, StringFilterFieldValue version, StringFilterFieldValue branchNumber);
        
        /// <summary>Generates the RETS_LATEST_VER query</summary>
        /// <param name="queryType">Determines the CARD_TYPEs to use</param>
        /// <param name="cardTypes">either retrieved from CardTypeService or just built with logic</param>
        public abstract FilterQueryClause Generate(FilterResultSetQueryType queryType, CardTypes cardTypes, StringFilterFieldValue version, StringFilterFieldValue branchNumber, LOVFilterFieldValue language, LOVFilterFieldValue resolution);

        /// <param name="queryType">Determines the CARD_TYPEs to use</param>
        public abstract FilterQueryClause Generate(FilterResultSetQueryType queryType, StringFilterFieldValue version, StringFilterFieldValue branchNumber, CardFilterFieldValue outputFormat, StringFilterFieldValue languageCombination);

        /// <summary>Generates the RETS_LATEST_VER query, which uses FilterLatestVersionQuery with clear applyOn definitions allows us to apply it later on the bigger FilterResultSetQuery.</summary>
        /// <param name="cardTypes">either retrieved from CardTypeService or just built with logic</param>
        /// <param name="branchNumber">If provided, only get latest version from this branch</param>
        /// <param name="sortVersion">Based on which latest version, doc version or LAST_VERSION card_id</param>
        public abstract FilterLatestVersionQuery GenerateLatestVersion(CardTypes cardTypes, List<String> branchNumber, String sortVersion);

        /// <summary>Generates the RETS_LATEST_VER query, which uses FilterLatestVersionQuery with clear applyOn definitions allows us to apply it later on the bigger FilterResultSetQuery.</summary>
        /// <param name="cardTypes">either retrieved from CardTypeService or just built with logic</param>
        /// <param name="branchNumber">If provided, only get latest version from this branch</param>
        /// <param name="sortVersion">Based on which latest version, doc version or LAST_VERSION card_id</param>
        public abstract FilterLatestVersionQuery GenerateLatestVersion(CardTypes cardTypes, List<String> branchNumber, String sortVersion, LOVFilterFieldValue language, LOVFilterFieldValue resolution);

        /// <summary>Generates the RETS_LATEST_VER query, which uses FilterLatestVersionQuery with clear applyOn definitions allows us to apply it later on the bigger FilterResultSetQuery.</summary>
        /// <param name="outputFormat">CardValue for example PDF</param>
        /// <param name="languageCombination">PotentionalValues of languages combined with nonlanguage ishfields to get languageCombinations </param>
        public abstract FilterLatestVersionQuery GenerateLatestVersion(List<String> branchNumber, String sortVersion, CardFilterFieldValue outputFormat, StringFilterFieldValue languageCombination);

        /// <summary>Generates the RETS_REVISION_OBJ query, which uses FilterRevisionObjectQuery with clear applyOn definitions allows us to apply it later on the bigger FilterResultSetQuery.</summary>
        public abstract FilterRevisionObjectQuery GenerateRevisionObject(DocumentRelations documentRelation);

        #endregion

    }
}
