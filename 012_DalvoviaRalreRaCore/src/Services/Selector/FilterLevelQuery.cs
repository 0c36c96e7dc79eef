/*
 * Builds one SQL select for a single filter level, along with its parameter list. The constructor
 * asks a FilterResultSetQueryGenerator for an initial clause from the query type and card types.
 * That clause supplies the select list, the table alias and the first from and where parts. Each
 * field value clause is then joined onto it: its from text goes after a comma, and its where text
 * is followed by an equality that ties its card id column to the initial table's column for the
 * field value's level. Query and DatabaseParameters rebuild their result on every read, walking
 * the clauses in the same order.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Database;
using Dalvovia.RalreRa.Core.FilterFieldValueObjects;
using Dalvovia.RalreRa.Core.Services.Selector.FilterFieldValueQuery;
using Dalvovia.Utilities.Logging;

namespace Dalvovia.RalreRa.Core.Services.Selector
{
    /// <summary>
    /// One select to make, to return all matching Ids back
    /// </summary>
    internal class FilterLevelQuery
    {
        // Variables
        private readonly FilterQueryClause _initialFilterQueryClause;
        private readonly List<FilterFieldValueQueryClause> _filterQueryClauses;
        protected static ILogService LogService = Dalvovia.Utilities.Logging.LogService.Create(null);

        /// <summary>
        /// Each read builds a new DatabaseParameters from the clauses; nothing is cached.
        /// </summary>
        public DatabaseParameters DatabaseParameters
        {
            get { return GenerateDatabaseParameters(); }
        }

        /// <summary>
        /// The type of cards that are filtered to.
        /// </summary>
        public Configuration.Setup.CardTypeSetup.CardTypes CardTypes { get; }

        /// <summary>
        /// The complete select query to execute with the queryparameters
        /// </summary>
        public string Query
        {
            get { return GenerateQuery(); }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="projectConfiguration"></param>
        /// <param name="queryType"></param>
        /// <param name="cardTypes"></param>
        /// <param name="filterQueryClauses"></param>
        public FilterLevelQuery(Configuration.Interfaces.IProjectConfiguration projectConfiguration, FilterResultSetQueryType queryType, Configuration.Setup.CardTypeSetup.CardTypes cardTypes, List<FilterFieldValueQueryClause> filterQueryClauses)
        {
            CardTypes = cardTypes;
            _filterQueryClauses = filterQueryClauses;
            FilterResultSet.Generator.FilterResultSetQueryGenerator queryGenerator = new FilterResultSet.Generator.FilterResultSetQueryGenerator(projectConfiguration);
            // The initial clause is built once, here. The clause list is held by reference, so
            // later changes to it show up in the next Query and DatabaseParameters reads.
            _initialFilterQueryClause = queryGenerator.Generate(queryType, cardTypes);
        }

        /// <summary>
        /// Generates the parameters for the query, only called when query is actually executed
        /// </summary>
        /// <returns></returns>
        private DatabaseParameters GenerateDatabaseParameters()
        {
            // Parameters are gathered section by section: first every from part, initial clause
            // first, then every where part. This matches the order in which GenerateQuery lays out
            // the from and where text.
            DatabaseParameters parameters = new DatabaseParameters();
            // From
            parameters.Append(_initialFilterQueryClause.From.DatabaseParameters);
            foreach (FilterQueryClause filterQueryClause in _filterQueryClauses)
            {
                parameters.Append(filterQueryClause.From.DatabaseParameters);
            }
            // Where
            parameters.Append(_initialFilterQueryClause.Where.DatabaseParameters);
            foreach (FilterQueryClause filterQueryClause in _filterQueryClauses)
            {
                parameters.Append(filterQueryClause.Where.DatabaseParameters);
            }
            return parameters;
        }

        /// <summary>
        /// Generate the query for only one filter level.
        /// </summary>
        private string GenerateQuery()
        {
            // Combine logic
            var fromClauseCombination = new StringBuilder(_initialFilterQueryClause.From.ToString());
            var whereClauseCombination = new StringBuilder(_initialFilterQueryClause.Where.ToString());
            foreach (FilterFieldValueQueryClause filterQueryClause in _filterQueryClauses)
            {
                // Clauses are listed with commas in the from part; the where equalities below are
                // what link their rows to the initial table.
                fromClauseCombination.Append(", " + filterQueryClause.From);

                // Where
                if (whereClauseCombination.Length > 0)
                {
                    // A line break goes before the and only when the text does not already end in
                    // one. When the initial where is empty, no and is written, so the first
                    // clause's condition opens the where.
                    if (!whereClauseCombination.ToString().EndsWith(Environment.NewLine))
                        whereClauseCombination.AppendLine();
                    whereClauseCombination.Append("and ");
                }
                whereClauseCombination.Append(filterQueryClause.Where);
                FilterFieldValue fieldValue = filterQueryClause.FilterFieldValue;
                // Example: with table alias t and a field value at ISHLevel.Version, the clause's
                // card id column is compared to t.VERSION_CARD_ID.
                string joinColumnName = GetFilterColumnName(fieldValue.IshLevel, _initialFilterQueryClause.TableAlias);
                whereClauseCombination.Append("and " + filterQueryClause.CardIdColumnJoinWith + " = " + joinColumnName + " ");
            }

            // Select
            StringBuilder filterQueryCombination = new StringBuilder();
            filterQueryCombination.AppendLine("select " + _initialFilterQueryClause.Select);
            filterQueryCombination.AppendLine("from " + fromClauseCombination);
            filterQueryCombination.AppendLine("where " + whereClauseCombination);
            return filterQueryCombination.ToString();
        }

        /// <summary>
        /// Maps a level to the card id column of the given alias. None maps to the same logical
        /// column as Logical; any other level, such as Project, reaches the default and throws
        /// NotImplementedException.
        /// </summary>
        private string GetFilterColumnName(ISHLevel level, string tableAlias)
        {
            StringBuilder filterColumnName = new StringBuilder();
            filterColumnName.Append(tableAlias + ".");
            switch (level)
            {
                case ISHLevel.Logical:
                    filterColumnName.Append("LOGICAL_CARD_ID");
                    break;
                case ISHLevel.Version:
                    filterColumnName.Append("VERSION_CARD_ID");
                    break;
                case ISHLevel.Language:
                    filterColumnName.Append("LNG_CARD_ID");
                    break;
                case ISHLevel.None:
                    filterColumnName.Append("LOGICAL_CARD_ID");
                    break;
                default:
                    throw new NotImplementedException("Unknown ISHLevel");
            }
            return filterColumnName.ToString();
        }
    }
}
