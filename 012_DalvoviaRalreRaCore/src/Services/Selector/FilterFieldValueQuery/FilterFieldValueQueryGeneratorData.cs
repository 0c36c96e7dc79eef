/*
 * Abstract base for the database-specific builders of filter field clauses. Create picks the
 * Oracle or the SQL Server subclass, and that subclass implements the per-type Generate methods,
 * GenerateNotExists and the table name. Shared helpers here derive table aliases and value
 * sequence numbers. They also wrap the caller's FROM and WHERE builders into a clause whose select
 * list is the alias's card_id.
 */
using System.Text;
using Dalvovia.RalreRa.Configuration.Database;
using Dalvovia.RalreRa.Configuration.Extensions;
using Dalvovia.RalreRa.Configuration.Interfaces;
using Dalvovia.RalreRa.Core.Base;
using Dalvovia.RalreRa.Core.FilterFieldValueObjects;
using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Core.Services.Selector.FilterFieldValueQuery
{
    internal abstract class FilterFieldValueQueryGeneratorData : BaseCoreData
    {
        protected FilterFieldValueQueryGeneratorData(IProjectConfiguration projectConfiguration) : base(projectConfiguration) { }

        public static FilterFieldValueQueryGeneratorData Create(IProjectConfiguration projectConfiguration)
        {
            // Any configuration that is not Oracle gets the SQL Server implementation.
            if (IsOracleDatabase(projectConfiguration))
            {
                return new FilterFieldValueQueryGeneratorDataOracle(projectConfiguration);
            }
            else
            {
                return new FilterFieldValueQueryGeneratorDataSqlServer(projectConfiguration);
            }
        }

        #region Public APIs
        public abstract FilterFieldValueQueryClause Generate(CardFilterFieldValue filterFieldValue, string filterFieldValueSequenceNumber);
        public abstract FilterFieldValueQueryClause Generate(CardLikeFilterFieldValue filterFieldValue, string filterFieldValueSequenceNumber);
        public abstract FilterFieldValueQueryClause Generate(LOVFilterFieldValue filterFieldValue, string filterFieldValueSequenceNumber);
        public abstract FilterFieldValueQueryClause Generate(LOVLikeFilterFieldValue filterFieldValue, string filterFieldValueSequenceNumber);
        public abstract FilterFieldValueQueryClause Generate(DateFilterFieldValue filterFieldValue, string filterFieldValueSequenceNumber);
        public abstract FilterFieldValueQueryClause Generate(NumberFilterFieldValue filterFieldValue, string filterFieldValueSequenceNumber);
        public abstract FilterFieldValueQueryClause Generate(StringFilterFieldValue filterFieldValue, string filterFieldValueSequenceNumber);
        public abstract FilterFieldValueQueryClause Generate(LongStringFilterFieldValue filterFieldValue, string filterFieldValueSequenceNumber);
        public abstract FilterFieldValueQueryClause GenerateNotExists(FilterFieldValueQueryClause filterFieldValueQueryClause, FilterFieldValue filterFieldValue, string filterFieldValueSequenceNumber);
        #endregion

        #region Private Generate Methods
        /// <summary>
        /// With alias "v001", the select becomes "v001.card_id CARD_ID " (trailing space included),
        /// and both the join-with and where-in columns are "v001.card_id". The FROM and WHERE
        /// builders are kept as given, not copied.
        /// </summary>
        protected FilterFieldValueQueryClause GenerateFilterQueryClause(FilterFieldValue filterFieldValue, string tableAlias,
                StringBuilder fromClause, StringBuilder whereClause, DatabaseParameters databaseParameters)
        {
            string cardIdColumnJoinWithAndWhereIn = $"{tableAlias}.card_id";
            StringBuilder selectClause = new StringBuilder($"{cardIdColumnJoinWithAndWhereIn} CARD_ID ");

            return new FilterFieldValueQueryClause(
                filterFieldValue,
                databaseParameters, selectClause, fromClause, whereClause,
                tableAlias,
                cardIdColumnJoinWithAndWhereIn, cardIdColumnJoinWithAndWhereIn);
        }
        #endregion
        #region Protected
        /// <summary>
        /// Appends the value number, reduced to its last three digits, to the field sequence. For
        /// example, "001" and 2 give "001002", while value 1002 would also give "001002".
        /// </summary>
        protected string GenerateFilterValueSequenceNumber(string filterFieldSequenceNumber, int valueSequenceNumber)
        {
            string paddedSequence = "00" + valueSequenceNumber.ToString();
            return filterFieldSequenceNumber + paddedSequence.Substring(paddedSequence.Length - 3, 3);
        }

        /// <summary>
        /// For example, "001" gives "v001".
        /// </summary>
        protected string GenerateTableAlias(string filterFieldValueSequenceNumber)
        {
            return "v" + filterFieldValueSequenceNumber;
        }
        /// <summary>
        /// Each database subclass supplies its own table name, given the field definition and the
        /// alias.
        /// </summary>
        protected abstract string GenerateTableName(IFieldDefinition fieldDefinition, string tableAlias);
        #endregion
    }
}
