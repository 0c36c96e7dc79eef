/*
 * Runs the card-value queries against SQL Server using @-prefixed parameters, with every table
 * prefixed by DatabaseCommand.SchemaName and read with the readcommitted hint. Every query starts
 * from CreateQuery, which joins level 3 cards to their NAME field values in language id 1 and,
 * unless told otherwise, keeps only cards whose status is a single blank. Each public method adds
 * its own filter and runs through ExecuteQuery, which adds the security clause when required. The
 * label search tries up to three matches in order and throws when none gives exactly one row.
 */
using System.Collections.Generic;
using System.Data;
using System.Text;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Database;
using Dalvovia.RalreRa.Configuration.Helpers;
using Dalvovia.RalreRa.Core.Base;
using Dalvovia.RalreRa.Core.Identity;
using Dalvovia.Utilities.Common;
using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Core.Management
{
    internal class CardValueManagementDataSqlServer : CardValueManagementData
    {
        public CardValueManagementDataSqlServer(bool checkSecurity)
            : base(checkSecurity)
        {
        }

        /// <summary>
        /// With includeFlaggedForDeletion set, the status filter is left out, so cards flagged for
        /// deletion are returned too.
        /// </summary>
        public override DataSet GetCardValue(long cardId, bool includeFlaggedForDeletion)
        {
            DatabaseQuery databaseQuery = CreateQuery(includeFlaggedForDeletion);
            databaseQuery.Where.Append("and c.card_id = @CardId ");
            databaseQuery.Where.DatabaseParameters.Add(DatabaseCommand.CreateParameter("@CardId", cardId));
            return ExecuteQuery(databaseQuery);
        }

        /// <summary>
        /// The name is upper-cased before binding and compared with c.is_name as stored.
        /// </summary>
        public override DataSet GetCardValue(string element)
        {
            DatabaseQuery databaseQuery = CreateQuery(includeFlaggedForDeletion: false);
            databaseQuery.Where.Append("and c.is_name = @element ");
            databaseQuery.Where.DatabaseParameters.Add(DatabaseCommand.CreateParameter("@element", element.ToUpper()));
            return ExecuteQuery(databaseQuery);
        }

        /// <summary>
        /// Finds a card by its label value, limited to the given card type ids when there are any,
        /// and returns only a dataset with exactly one row.
        /// </summary>
        public override DataSet GetCardValue(string value, UniqueLongList possibleMembers)
        {
            string rootword = IshConverter.ToRootword(value);
            string possibleMembersClause = string.Empty;
            // The ids are longs written straight into the SQL as an IN list; an empty list leaves
            // the clause out and searches all card types. For example, ids 5 and 9 give "and
            // c.type_card_id in (5, 9)".
            if (possibleMembers.Count > 0)
            {
                StringBuilder idList = new StringBuilder();
                foreach (long possibleMember in possibleMembers)
                {
                    if (idList.Length > 0)
                    {
                        idList.Append(", ");
                    }
                    idList.Append(possibleMember.ToString());
                }
                possibleMembersClause = "and c.type_card_id in (" + idList + ")";
            }

            // The rootword-only query runs only for values shorter than
            // BaseCoreData.MaximumInRootword. It wins when exactly one card shares that rootword;
            // otherwise the stricter queries below decide.
            if (value.Length < BaseCoreData.MaximumInRootword)
            {
                DatabaseQuery rootwordQuery = CreateQuery(includeFlaggedForDeletion: false);
                rootwordQuery.Where.Append("and mv.rootword = @Rootword ");
                rootwordQuery.Where.Append(possibleMembersClause); // possibleMembers optional
                rootwordQuery.Where.DatabaseParameters.Add(DatabaseCommand.CreateParameter("@Rootword", rootword));
                DataSet rootwordDataSet = ExecuteQuery(rootwordQuery);
                if (ExactlyOneResult(rootwordDataSet))
                {
                    return rootwordDataSet;
                }
            }

            // OK 1st xcom query: exact match, no normalization
            DatabaseQuery dbQuery = CreateQuery(includeFlaggedForDeletion: false);
            // The rootword is bound here as well, so the exact value comparison only considers
            // candidates already narrowed by rootword.
            dbQuery.Where.Append("and mv.rootword = @Rootword and mv.value = @Value ");
            dbQuery.Where.Append(possibleMembersClause); // possibleMembers optional
            dbQuery.Where.DatabaseParameters.Add(DatabaseCommand.CreateParameter("@Rootword", rootword));
            dbQuery.Where.DatabaseParameters.Add(DatabaseCommand.CreateParameter("@Value", value));
            DataSet dataSet = ExecuteQuery(dbQuery);
            if (ExactlyOneResult(dataSet))
            {
                return dataSet;
            }

            // NOK 2nd xcom query: non-exact match, but normalized
            dbQuery = CreateQuery(includeFlaggedForDeletion: false);
            // Both sides are upper-cased, so a value that differs only in case still matches,
            // provided exactly one card does.
            dbQuery.Where.Append("and mv.rootword = @Rootword and upper(mv.value) = @Value ");
            dbQuery.Where.Append(possibleMembersClause); // possibleMembers optional
            dbQuery.Where.DatabaseParameters.Add(DatabaseCommand.CreateParameter("@Rootword", rootword));
            dbQuery.Where.DatabaseParameters.Add(DatabaseCommand.CreateParameter("@Value", value.ToUpper()));
            dataSet = ExecuteQuery(dbQuery);
            if (ExactlyOneResult(dataSet))
            {
                return dataSet;
            }

            // Reached when no query gave exactly one row, whether none or several matched; the
            // exception lists the allowed card type ids.
            InvalidObjectException invalidObjectException = new InvalidObjectException("object", value, "label", value);
            invalidObjectException.Parameters.Add("PossibleMembers", possibleMembers.ToString(", "));
            throw invalidObjectException;
        }

        /// <summary>
        /// DatabaseCommand adds the list filter on c.card_id through its number-table helper and
        /// fills its parameters from cardIds; cards flagged for deletion are excluded.
        /// </summary>
        public override DataSet GetCardValues(List<long> cardIds)
        {
            DatabaseQuery databaseQuery = CreateQuery(false);
            DatabaseCommand.AppendListToNumberTable(databaseQuery, "c.card_id", "nt");
            List<long> parameterList;
            DatabaseCommand.FillListParameters(databaseQuery, cardIds, out parameterList);
            return ExecuteQuery(databaseQuery);
        }
        #region Private

        /// <summary>
        /// When CheckSecurity is true, the security part is added on both c.card_id and mv.card_id
        /// with the current user's rights before the query runs.
        /// </summary>
        private DataSet ExecuteQuery(DatabaseQuery databaseQuery)
        {
            if (CheckSecurity())
            {
                DatabaseCommand.AppendSecurityPart(databaseQuery, new string[2]
                {
          "c.card_id",
          "mv.card_id"
                }, Authorization.Current.UserRights);
            }
            DataSet dataSet = new DataSet();
            DatabaseCommand.ExecuteQuery(databaseQuery, dataSet, DatabaseCommentHelper.Generate());
            return dataSet;
        }

        protected virtual DatabaseQuery CreateQuery(bool includeFlaggedForDeletion)
        {
            DatabaseQuery dbQuery = InitializeRetrieveQuery();
            // Each table name carries the configured schema prefix and the readcommitted table
            // hint.
            dbQuery.From.Append(DatabaseCommand.SchemaName + ".card c with (readcommitted), ");
            dbQuery.From.Append(DatabaseCommand.SchemaName + ".ml_string_values mv with (readcommitted), ");
            dbQuery.From.Append(DatabaseCommand.SchemaName + ".ml_string_values t_label with (readcommitted) ");
            dbQuery.Where.Append("c.is_level = 3 ");
            // mv is restricted to the NAME field and language id 1, and t_label is joined on the
            // same card, field, language and value_seq, so LABEL comes from the same row as VALUE.
            dbQuery.Where.Append("and c.card_id = mv.card_id and mv.field_id = @FieldLabel and mv.lng_id = @LngId ");
            dbQuery.Where.Append("and mv.card_id = t_label.card_id and mv.field_id = t_label.field_id and mv.lng_id = t_label.lng_id and mv.value_seq = t_label.value_seq ");
            // Status must be a single blank unless cards flagged for deletion are requested.
            if (!includeFlaggedForDeletion)
            {
                dbQuery.Where.Append("and c.status = ' ' ");
            }
            // The NAME field id is read from the current project configuration on each query.
            dbQuery.Where.DatabaseParameters.Add(DatabaseCommand.CreateParameter("@FieldLabel", ProjectConfiguration.Current.GetFieldDefinition("NAME").Id));
            dbQuery.Where.DatabaseParameters.Add(DatabaseCommand.CreateParameter("@LngId", 1L));
            return dbQuery;
        }
    }
    #endregion
}
