using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Threading;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Database;
using Dalvovia.RalreRa.Configuration.Helpers;
using Dalvovia.RalreRa.Core.Base;
using Dalvovia.RalreRa.Core.Identity;
using Dalvovia.Utilities.Common;
using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Core
{
    /// <summary>
    /// Class InformationSetDataSqlServer is used to access information set related SqlServer database objects.
    /// </summary>
    internal class InformationSetDataSqlServer : InformationSetData
    {
        #region Data access methods
        #region Select

        /// <summary>
        /// Validates card.
        /// </summary>
        /// <param name="cardId">card id</param>
        /// <param name="addReadSecurity">add read security part to sql statement.</param>
        /// <param name="resultSet">result dataset.</param>
        public override void Validate(long cardId, bool addReadSecurity, out DataSet resultSet)
        {
            // Same shape as the Oracle version but with @-prefixed parameter names.
            DatabaseQuery query = InitializeValidateQuery();

            query.Where.Append("and c.card_id = @CardId ");
            query.Where.DatabaseParameters.Add(this.DatabaseCommand.CreateParameter("@CardId", cardId));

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
            // A single id is moved from cardIds into questionSet and handled by the single-card
            // overload, leaving the caller's list empty.
            if (cardIds.Count == 1)
            {
                long cardId = cardIds[0];
                questionSet = new List<long> { cardId };
                cardIds.Clear();
                Validate(cardId, addReadSecurity, out resultSet);
                return;
            }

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
            // The lone id is moved into questionSet and cardIds is cleared; callers must not reuse
            // cardIds.
            if (cardIds.Count == 1)
            {
                long cardId = cardIds[0];
                questionSet = new List<long> { cardId };
                cardIds.Clear();
                query.Where.Append("and dv.CARD_ID = @CardId ");
                query.Where.DatabaseParameters.Add(this.DatabaseCommand.CreateParameter("@CardId", cardId));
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
            // Batches are flushed when the counter reaches MaximumNumberOfElementsInINCLAUSE, so
            // each holds one id fewer than the limit.
            int i = 1;
            List<long> cards = new List<long>();

            // Locks are taken in the key order of the SortedList, giving all callers the same
            // locking order.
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

            if (cards.Count > 0)
            {
                this.Lock(cards, numberOfAttempts);
            }
        }

        #endregion
        #endregion

        /// <summary>
        /// Initialize sql query to for validate query.
        /// </summary>
        /// <returns>database query.</returns>
        private DatabaseQuery InitializeValidateQuery()
        {
            DatabaseQuery query = new DatabaseQuery();
            query.Select.Append("c.card_id CARDID, ");
            query.Select.Append("c.is_name CARDELEMENT, ");
            query.Select.Append("c.type_card_id CARDTYPEID ");
            // The readcommitted hint applies read-committed locking to this table; the schema name
            // prefixes every table.
            query.From.Append(this.DatabaseCommand.SchemaName + ".card c with (readcommitted) ");
            // The Where clause starts without "and", so later conditions must begin with "and ".
            query.Where.Append("c.is_level = 3 and c.status = ' ' ");

            return query;
        }

        private DatabaseQuery InitializeValidateDocumentCardsQuery()
        {
            DatabaseQuery query = new DatabaseQuery();
            query.Select.Append("dv.CARD_ID REVISION_CARD_ID, ");
            query.Select.Append("c.is_name REVISIONID, ");
            query.Select.Append("cve.value EDT_CARD_ID, ");
            query.Select.Append("dv.value PAGE_ID, ");
            // Pages without a length report 0 instead of null.
            query.Select.Append("isnull(ap.page_length,0) PAGE_LENGTH ");
            query.From.Append(this.DatabaseCommand.SchemaName + ".card c with (readcommitted), ");
            query.From.Append(this.DatabaseCommand.SchemaName + ".card_values cve with (readcommitted), ");
            query.From.Append(this.DatabaseCommand.SchemaName + ".document_values dv with (readcommitted), ");
            query.From.Append(this.DatabaseCommand.SchemaName + ".all_pages ap with (readcommitted) ");
            query.Where.Append("dv.CARD_ID = c.card_id and c.status = ' ' and c.is_level = 3 ");
            query.Where.Append("and dv.CARD_ID  = cve.card_id and cve.field_id = @fEDT ");
            query.Where.Append("and dv.value = ap.page_id ");
            query.Where.DatabaseParameters.Add(this.DatabaseCommand.CreateParameter("@fEDT", ProjectConfiguration.Current.GetFieldDefinition("EDT").Id));

            return query;
        }

        /// <summary>
        /// Locks a batch of cards.
        ///  - if the locked count differs from the expected count, an exception is thrown
        ///  - if the object is locked because it is in use by some other user, we will try the lock again within the next
        ///    few milliseconds (depending on numberOfAttempts needed) until it's locked or no attempts are left.
        /// </summary>
        /// <param name="cardIds">The cards which have to be locked.</param>
        /// <param name="numberOfAttempts">Number of attempts to lock the object before throwing a timeout exception.</param>
        private void Lock(List<long> cardIds, int numberOfAttempts)
        {
            try
            {
                StringBuilder query = new StringBuilder();
                // Lock waits are limited in milliseconds for the whole batch; after that SQL
                // Server raises an error instead of blocking.
                query.AppendLine("set lock_timeout " + this.GetObjectLockWaitTimeQuery().TotalMilliseconds.ToString() + " ");
                // updlock keeps update locks on the selected card rows until the transaction ends;
                // the CARD_PK index hint makes the lock follow the primary key.
                query.AppendLine("select count(card_id) Count from " + this.DatabaseCommand.SchemaName + ".card with (index=CARD_PK, updlock) ");

                DatabaseParameters parameters = new DatabaseParameters();
                CreateLockQuery(cardIds, ref query, ref parameters);

                // Only the last attempt, when numberOfAttempts is 0, lets ExecuteQuery throw.
                bool throwException = numberOfAttempts == 0;
                DataSet ds = new DataSet();
                this.DatabaseCommand.ExecuteQuery(query.ToString(), ds, parameters, DatabaseCommentHelper.Generate(), throwException);

                // We want to min return 1 record with a count of 0
                if (!DatabaseCommand.ValidateDataSet(ds, out DataColumnCollection columns, out DataRowCollection rows) || rows.Count != 1)
                {
                    throw new SystemFailureException("Lock query should return 1 record with the count");
                }

                int expectedCount = cardIds.Count;
                // Ids that do not exist reduce the count; with ids {5,6,7} and only 5 and 7
                // present the count is 2 and locking fails.
                int actualCount = IshConverter.ToInteger("Count", rows[0]["Count"]);
                // A single missing card is reported by id; for several, all requested ids are
                // listed.
                if (expectedCount == 1 && actualCount != expectedCount)
                {
                    throw new InvalidObjectException("cardId", cardIds[0].ToString(), "c", cardIds[0].ToString());
                }
                else if (actualCount != expectedCount)
                {
                    string wrongCards = string.Join(", ", cardIds);
                    throw new SystemFailureException(String.Format("Locking failed because one or more cards are not valid. [c:{0}]", wrongCards));
                }
            }
            catch (DalvoviaException exception)
            {
                if (exception.ResourceId == DatabaseError.DeadlockDetected)
                {
                    // The retry stops once no attempts remain and rethrows the deadlock error.
                    if (numberOfAttempts > 0)
                    {
                        TimeSpan waitTime = this.GetNextLockWaitTime();
                        LogService.Debug("Retrying lock on {0} cards after sleeping {1}ms [numberOfAttempts:{2}]", cardIds.Count, waitTime.TotalMilliseconds, numberOfAttempts - 1);
                        System.Threading.Thread.Sleep(waitTime);
                        this.Lock(cardIds, numberOfAttempts - 1);
                    }
                    else
                    {
                        throw;
                    }
                }
                else
                {
                    throw;
                }
            }
        }

        private void CreateLockQuery(List<long> cardIds, ref StringBuilder query, ref DatabaseParameters parameters)
        {
            // One id binds a single parameter, two to four ids bind @CardId1..@CardId4, and five
            // or more are written into the SQL text as literals.
            if (cardIds.Count == 1)
            {
                query.Append("where card_id = @CardId ");
                parameters.Add(this.DatabaseCommand.CreateParameter("@CardId", cardIds[0]));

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
                    cardIdBuilder.Append("@CardId" + i.ToString());
                    parameters.Add(this.DatabaseCommand.CreateParameter("@CardId" + i.ToString(), cardId));
                }
                query.Append(cardIdBuilder);
                query.Append(") ");
            }
            else
            {
                // add the cards to the lock statement to lock them all
                query.Append("where card_id in ( ");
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
