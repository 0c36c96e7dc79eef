using System;
using System.Collections.Generic;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Interfaces;
using Dalvovia.RalreRa.Configuration.Setup.CardTypeSetup;
using Dalvovia.RalreRa.Core.FilterFieldValueObjects;
using Dalvovia.Utilities.Logging;

namespace Dalvovia.RalreRa.Core.Services.Selector.FilterResultSet.Generator {
    /// <summary>Generates the BaseQuery for FilterResultSet</summary>
    internal class FilterResultSetQueryGenerator {
        /// <summary>
        /// Shared by every instance and created once per type load; the null argument is passed as
        /// a string so the string overload of Create is chosen.
        /// </summary>
        protected static ILogService LogService = Dalvovia.Utilities.Logging.LogService.Create((string)null);

        /// <summary>
        /// Set once in the constructor, so the database variant is fixed for the life of this
        /// generator even if the project configuration changes later.
        /// </summary>
        private readonly FilterResultSetQueryGeneratorData _filterResultSetQueryGeneratorData;
        /// <summary>
        /// Facade over the database-specific builder: every public method forwards unchanged, so
        /// callers never pick Oracle or SQL Server themselves.
        /// </summary>
        public FilterResultSetQueryGenerator(IProjectConfiguration projectConfiguration) {
            // The variant is chosen here from the project configuration, once per generator rather
            // than once per query.
            _filterResultSetQueryGeneratorData = FilterResultSetQueryGeneratorData.Create(projectConfiguration);
        }

        #region Public methods

        /// <summary>Generates the RETS_LATEST_VER query</summary>
        /// <param name="queryType">Determines the CARD_TYPEs to use</param>
        /// <returns>generated query</returns>
        public FilterQueryClause Generate(FilterResultSetQueryType queryType) {
            // Uses only the query type; the card types are left to the selected variant to supply.
            return _filterResultSetQueryGeneratorData.Generate(queryType);
        }

        /// <summary>Generates the RETS_LATEST_VER query</summary>
        /// <param name="queryType">Determines the CARD_TYPEs to use</param>
        /// <param name="cardTypes">either retrieved from CardTypeService or just built with logic</param>
        /// <returns>generated query</returns>
        public FilterQueryClause Generate(FilterResultSetQueryType queryType, CardTypes cardTypes) {
            // Same as the single-argument overload but with caller-supplied card types, so no card
            // type lookup is implied here.
            return _filterResultSetQueryGeneratorData.Generate(queryType, cardTypes);
        }

        /// <param name="queryType">Determines the CARD_TYPEs to use</param>
        /// <param name="cardTypes">either retrieved from CardTypeService or just built with logic</param>
        public FilterQueryClause Generate(FilterResultSetQueryType queryType, CardTypes cardTypes, StringFilterFieldValue version, StringFilterFieldValue branchNumber) {
            // Adds version and branch number filters to the card-type based query; all arguments
            // pass through as given, with no null checks at this level.
            return _filterResultSetQueryGeneratorData.Generate(queryType, cardTypes, version, branchNumber);
        }
        
        /// <param name="queryType">Determines the CARD_TYPEs to use</param>
        /// <param name="cardTypes">either retrieved from CardTypeService or just built with logic</param>
        public FilterQueryClause Generate(FilterResultSetQueryType queryType, CardTypes cardTypes, StringFilterFieldValue version, StringFilterFieldValue branchNumber, LOVFilterFieldValue language, LOVFilterFieldValue resolution) {
            // Extends the version and branch overload with language and resolution list-of-values
            // filters.
            return _filterResultSetQueryGeneratorData.Generate(queryType, cardTypes, version, branchNumber, language, resolution);
        }

        /// <param name="queryType">Determines the CARD_TYPEs to use</param>
        public FilterQueryClause Generate(FilterResultSetQueryType queryType, StringFilterFieldValue version, StringFilterFieldValue branchNumber, CardFilterFieldValue outputFormat, StringFilterFieldValue languageCombination) {
            // This overload takes no card types; output format and language combination take their
            // place.
            return _filterResultSetQueryGeneratorData.Generate(queryType, version, branchNumber, outputFormat, languageCombination);
        }

        /// <summary>Generates the RETS_LATEST_VER query, which uses FilterLatestVersionQuery with clear applyOn definitions allows us to apply it later on the bigger FilterResultSetQuery.</summary>
        /// <param name="cardTypes">either retrieved from CardTypeService or just built with logic</param>
        /// <param name="branchNumber">If provided, only get latest version from this branch</param>
        /// <param name="sortVersion">Based on which latest version, doc version or LAST_VERSION card_id</param>
        public FilterLatestVersionQuery GenerateLatestVersion(CardTypes cardTypes, List<string> branchNumber, String sortVersion) {
            // Returns a FilterLatestVersionQuery rather than a FilterQueryClause so that it can
            // later be applied to the larger result set query.
            return _filterResultSetQueryGeneratorData.GenerateLatestVersion(cardTypes, branchNumber, sortVersion);
        }

        /// <summary>Generates the RETS_LATEST_VER query, which uses FilterLatestVersionQuery with clear applyOn definitions allows us to apply it later on the bigger FilterResultSetQuery.</summary>
        /// <param name="cardTypes">either retrieved from CardTypeService or just built with logic</param>
        /// <param name="branchNumber">If provided, only get latest version from this branch</param>
        /// <param name="sortVersion">Based on which latest version, doc version or LAST_VERSION card_id</param>
        public FilterLatestVersionQuery GenerateLatestVersion(CardTypes cardTypes, List<string> branchNumber, String sortVersion, LOVFilterFieldValue language, LOVFilterFieldValue resolution) {
            // Same latest-version query, narrowed further by language and resolution.
            return _filterResultSetQueryGeneratorData.GenerateLatestVersion(cardTypes, branchNumber, sortVersion, language, resolution);
        }

        /// <summary>Generates the RETS_LATEST_VER query, which uses FilterLatestVersionQuery with clear applyOn definitions allows us to apply it later on the bigger FilterResultSetQuery.</summary>
        /// <param name="outputFormat">CardValue for example PDF</param>
        /// <param name="languageCombination">PotentionalValues of languages combined with nonlanguage ishfields to get languageCombinations </param>
        public FilterLatestVersionQuery GenerateLatestVersion(List<String> branchNumber, String sortVersion, CardFilterFieldValue outputFormat, StringFilterFieldValue languageCombination) {
            // Latest-version variant keyed on output format and language combination instead of
            // card types; branch numbers are still passed as a list.
            return _filterResultSetQueryGeneratorData.GenerateLatestVersion(branchNumber, sortVersion, outputFormat, languageCombination);
        }

        /// <summary>Generates the RETS_REVISION_OBJ query, which uses FilterRevisionObjectQuery with clear applyOn definitions allows us to apply it later on the bigger FilterResultSetQuery.</summary>
        public FilterRevisionObjectQuery GenerateRevisionObject(DocumentRelations documentRelation) {
            // Builds the revision object query for the given document relation, to be applied
            // later on the larger result set query.
            return _filterResultSetQueryGeneratorData.GenerateRevisionObject(documentRelation);
        }

        #endregion
    }
}
