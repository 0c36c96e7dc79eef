using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Text;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Database;
using Dalvovia.RalreRa.Configuration.Helpers;
using Dalvovia.RalreRa.Core.Base;
using Dalvovia.RalreRa.Core.Identity;
using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Core
{
    /// <summary>
    /// Class InformationSetDataOracle is used to access information set related Oracle database objects.
    /// </summary>
    internal class InformationSetDataOracle : InformationSetData
    {
        #region Overrides of InformationSetData

        /// <summary>
        /// Validates card.
        /// </summary>
        /// <param name="cardId">card id</param>
        /// <param name="addReadSecurity">add read security part to sql statement.</param>
        /// <param name="resultSet">result dataset.</param>
        public override void Validate(long cardId, bool addReadSecurity, out DataSet resultSet)
        {
            DatabaseQuery query = this.InitializeValidateQuery();

            query.Where.Append("and c.card_id = :CardId ");
            query.Where.DatabaseParameters.Add(this.DatabaseCommand.CreateParameter("CardId", cardId));

            if (addReadSecurity)
            {
                this.DatabaseCommand.AppendSecurityPart(query, "c.card_id", Authorization.Current.UserRights);
            }
            resultSet = new DataSet();
            this.DatabaseCommand.ExecuteQuery(query, resultSet, DatabaseCommentHelper.Generate());
        }

        /// <summary>
        /// Validates cards.
        /// </summary>
        /// <param name="cardIds">card ids</param>
        /// <param name="addReadSecurity">add read security part to sql statement.</param>
        /// <param name="questionSet">question set.</param>
        /// <param name="resultSet">result dataset.</param>
        public override void Validate(List<long> cardIds, bool addReadSecurity, out List<long> questionSet, out DataSet resultSet)
        {
            // A single id skips the number-table join and uses the single-card overload; the id is
            // moved from cardIds into questionSet, so the caller's list is emptied.
            if (cardIds.Count == 1)
            {
                long cardId = cardIds[0];
                questionSet = new List<long> { cardId };
                cardIds.Clear();
                Validate(cardId, addReadSecurity, out resultSet);
                return;
            }

            // With two or more ids the ids are bound through a number table rather than one
            // parameter each, and FillListParameters fills questionSet from cardIds.
            DatabaseQuery query = this.InitializeValidateQuery();
            this.DatabaseCommand.AppendListToNumberTable(query, "c.card_id", "nt");
            if (addReadSecurity)
            {
                this.DatabaseCommand.AppendSecurityPart(query, "c.card_id", Authorization.Current.UserRights);
            }
            this.DatabaseCommand.FillListParameters(query, cardIds, out questionSet);

            resultSet = new DataSet();
            this.DatabaseCommand.ExecuteQuery(query, resultSet, DatabaseCommentHelper.Generate());
        }

        /// <summary>
        /// Validates list of Document cards and fill EDT ids and page ids belonging to it.
        /// </summary>
        /// <param name="cardIds">Card ids to filter.</param>
        /// <param name="questionSet">Not found cards</param>
        /// <param name="resultSet">Dataset with documents - pages relationship.</param>
        public override void ValidateDocumentCards(List<long> cardIds, out List<long> questionSet, out DataSet resultSet)
        {
            DatabaseQuery query = this.InitializeValidateDocumentCardsQuery();
            // Same single-id shortcut as Validate: the lone id is moved into questionSet and
            // cardIds is cleared, so callers must not reuse cardIds afterwards.
            if (cardIds.Count == 1)
            {
                long cardId = cardIds[0];
                questionSet = new List<long> { cardId };
                cardIds.Clear();
                query.Where.Append("and dv.CARD_ID = :CardId ");
                query.Where.DatabaseParameters.Add(this.DatabaseCommand.CreateParameter("CardId", cardId));
            }
            else
            {
                this.DatabaseCommand.AppendListToNumberTable(query, "dv.CARD_ID", "nt");
                this.DatabaseCommand.FillListParameters(query, cardIds, out questionSet);
            }
            resultSet = new DataSet();
            this.DatabaseCommand.ExecuteQuery(query, resultSet, DatabaseCommentHelper.Generate());
        }

        /// <summary>
        /// Locks the cards with provided ids.
        /// n.b. cards will be locked by organizing groups of ids and locking it on a per group basis.
        /// </summary>
        /// <param name="cardIds">The cards which have to be locked.</param>
        /// <param name="numberOfAttempts">Number of attempts to lock the object before throwing a timeout exception.</param>
        public override void Lock(SortedList<long, long> cardIds, int numberOfAttempts)
        {
            // The counter starts at 1 and a batch is flushed once it reaches
            // MaximumNumberOfElementsInINCLAUSE, so each batch holds one id fewer than that limit;
            // with a limit of 1000, 2500 ids lock as 999, 999 and 502.
            int i = 1;
            List<long> cards = new List<long>();

            // Values are read in key order of the SortedList, so concurrent callers lock cards in
            // the same order, which lowers the chance of mutual deadlocks.
            foreach (long cardId in cardIds.Values)
            {
                if (i >= BaseCoreData.MaximumNumberOfElementsInINCLAUSE)
                {
                    this.Lock(cards, numberOfAttempts);
                    cards = new List<long>();
                    i = 1;
                }
                cards.Add(cardId);
                i++;
            }

            // The last partial batch is locked here; an empty input locks nothing and issues no
            // query.
            if (cards.Count > 0)
            {
                this.Lock(cards, numberOfAttempts);
            }
        }

        #endregion

        /// <summary>
        /// Initialize sql query to for validate query.
        /// </summary>
        /// <returns>database query.</returns>
        private DatabaseQuery InitializeValidateQuery()
        {
            DatabaseQuery query = new DatabaseQuery();
            // Only level 3 cards with a blank status are returned; the FIRST_ROWS hint asks the
            // optimizer to favour the first rows.
            query.Select.Append("/*+ FIRST_ROWS */ c.card_id CARDID, ");
            query.Select.Append("c.is_name CARDELEMENT, ");
            query.Select.Append("c.type_card_id CARDTYPEID ");
            query.From.Append(" card c");
            // This Where text starts without "and", so every condition appended later must begin
            // with "and ".
            query.Where.Append("c.is_level = 3 and c.status = ' ' ");

            return query;
        }

        private DatabaseQuery InitializeValidateDocumentCardsQuery()
        {
            DatabaseQuery query = new DatabaseQuery();
            query.Select.Append("/*+ FIRST_ROWS */ dv.CARD_ID REVISION_CARD_ID, ");
            query.Select.Append("c.is_name REVISIONID, ");
            query.Select.Append("cve.value EDT_CARD_ID, ");
            query.Select.Append("dv.value PAGE_ID, ");
            // Pages without a matching length report 0 instead of null.
            query.Select.Append("nvl(ap.page_length,0) PAGE_LENGTH ");
            query.From.Append("card c, card_values cve, document_values dv, all_pages ap ");
            query.Where.Append("dv.CARD_ID = c.card_id and c.status = ' ' and c.is_level = 3 ");
            query.Where.Append("and dv.CARD_ID  = cve.card_id and cve.field_id = :fEDT ");
            query.Where.Append("and dv.value = ap.page_id ");
            // The EDT field id is read from the project configuration each time the query is
            // built, so that field must be defined or building this query fails.
            query.Where.DatabaseParameters.Add(this.DatabaseCommand.CreateParameter("fEDT", ProjectConfiguration.Current.GetFieldDefinition("EDT").Id));

            return query;
        }

        /// <summary>
        /// Locks a batch of cards.
        /// - if not all card ids are returned as expected, an exception is thrown
        /// - if the object is locked because it is in use by some other user, we will try the lock again within the next
        ///    few milliseconds (depending on numberOfAttempts needed) until it's locked.
        /// </summary>
        /// <param name="cardIds">The cards which have to be locked.</param>
        /// <param name="numberOfAttempts">Number of attempts to lock the object before throwing a timeout exception.</param>
        private void Lock(List<long> cardIds, int numberOfAttempts)
        {
            try
            {
                StringBuilder query = new StringBuilder();
                query.AppendLine("select type from card c ");

                DatabaseParameters parameters = new DatabaseParameters();
                CreateLockQuery(cardIds, ref query, ref parameters);

                // Only the last attempt, when numberOfAttempts is 0, lets ExecuteQuery throw;
                // earlier attempts pass false.
                bool throwException = numberOfAttempts == 0;
                DataSet ds = new DataSet();
                // https://stackoverflow.com/questions/12176615/in-oracle-for-update-wait-30-vs-for-update-nowait
                // https://docs.oracle.com/cd/E11882_01/server.112/e26088/statements_9015.htm#BJEBDIHJ
                query.Append(" for update of type wait ");
                // The wait clause takes whole or fractional seconds; the invariant culture keeps a
                // dot as decimal separator, so 2.5 seconds is written as "2.5" and not "2,5".
                query.Append(GetObjectLockWaitTimeQuery().TotalSeconds.ToString(CultureInfo.InvariantCulture));
                this.DatabaseCommand.ExecuteQuery(query.ToString(), ds, parameters, DatabaseCommentHelper.Generate(), throwException);

                // Every requested card must come back as a row; a missing or invalid card makes
                // the row count smaller than expected.
                int expectedCount = cardIds.Count;
                // In oracle, select for update against one table for uncommitted transaction works as a wait.
                if (!DatabaseCommand.ValidateDataSet(ds, out DataColumnCollection columns, out DataRowCollection rows)
                    || rows.Count != expectedCount)
                {
                    // A single missing card is reported as an invalid object naming that card; for
                    // several, all requested ids are listed because the query does not say which
                    // one was missing.
                    if (expectedCount == 1)
                    {
                        throw new InvalidObjectException("cardId", cardIds[0].ToString(), "c", cardIds[0].ToString());
                    }

                    string wrongCards = string.Join(", ", cardIds);
                    throw new SystemFailureException(String.Format("Locking failed because one or more cards are not valid. [c:{0}]", wrongCards));
                }
            }
            catch (DalvoviaException exception)
            {
                // Only deadlocks are retried, after a wait from GetNextLockWaitTime; any other
                // configuration error is rethrown unchanged.
                if (exception.ResourceId == DatabaseError.DeadlockDetected && numberOfAttempts > 0)
                {
                    TimeSpan waitTime = this.GetNextLockWaitTime();
                    LogService.Debug("Retrying lock on {0} cards after sleeping {1}ms [numberOfAttempts:{2}]", cardIds.Count, waitTime.TotalMilliseconds, numberOfAttempts - 1);
                    System.Threading.Thread.Sleep(waitTime);
                    // A retry happens only while attempts remain; a deadlock on the last attempt
                    // is rethrown.
                    this.Lock(cardIds, numberOfAttempts - 1);
                }
                else
                {
                    throw;
                }
            }
        }

        private void CreateLockQuery(List<long> cardIds, ref StringBuilder query, ref DatabaseParameters parameters)
        {
            // One id binds a single parameter, two to four ids bind one numbered parameter each
            // (CardId1..CardId4), and five or more ids are written into the SQL text as literals.
            if (cardIds.Count == 1)
            {
                query.Append("where c.card_id = :CardId ");
                parameters.Add(this.DatabaseCommand.CreateParameter("CardId", cardIds[0]));
            }
            else if (cardIds.Count < 5)
            {
                // add the cards to the lock statement to lock them all
                query.Append("where card_id in ( ");
                int i = 0;
                StringBuilder cardIdBuilder = new StringBuilder();
                foreach (long cardId in cardIds)
                {
                    i++;
                    if (cardIdBuilder.Length > 0)
                    {
                        cardIdBuilder.Append(", ");
                    }
                    cardIdBuilder.Append(":CardId" + i.ToString());
                    parameters.Add(this.DatabaseCommand.CreateParameter("CardId" + i.ToString(), cardId));
                }
                query.Append(cardIdBuilder);
                query.Append(") ");
            }
            else
            {
                // add the cards to the lock statement to lock them all
                query.Append("where c.card_id in ( ");
                StringBuilder cardIdBuilder = new StringBuilder();
                foreach (long cardId in cardIds)
                {
                    if (cardIdBuilder.Length > 0)
                    {
                        cardIdBuilder.Append(", ");
                    }
                    // Ids are long values, so their text contains only digits and an optional
                    // minus sign.
                    cardIdBuilder.Append(cardId.ToString());
                }
                query.Append(cardIdBuilder);
                query.Append(") ");
            }
        }
    }
}
