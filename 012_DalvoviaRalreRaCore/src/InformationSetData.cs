using System;
using System.Collections.Generic;
using System.Data;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Core.Base;

namespace Dalvovia.RalreRa.Core
{
    /// <summary>
    /// Data access of the information set: validating and locking its cards, per database type.
    /// </summary>
    internal abstract class InformationSetData : BaseCoreData
    {
        /// <summary>
        /// Creates the data access class for the database type of the current configuration.
        /// </summary>
        public static InformationSetData Create()
        {
            if (IsOracleDatabase())
            {
                return new InformationSetDataOracle();
            }
            return new InformationSetDataSqlServer();
        }

        /// <summary>
        /// Reads card id, element and card type of one existing card.
        /// </summary>
        public abstract void Validate(long cardId, bool addReadSecurity, out DataSet resultSet);

        /// <summary>
        /// Reads card id, element and card type of the cards; questionSet holds the ids asked for in this call.
        /// </summary>
        public abstract void Validate(List<long> cardIds, bool addReadSecurity, out List<long> questionSet, out DataSet resultSet);

        /// <summary>
        /// Reads revision card id, element, EDT, page and page length of document cards.
        /// </summary>
        public abstract void ValidateDocumentCards(List<long> cardIds, out List<long> questionSet, out DataSet resultSet);

        /// <summary>
        /// Locks the given cards within the current transaction.
        /// </summary>
        public abstract void Lock(SortedList<long, long> cardIds, int numberOfAttempts);

        /// <summary>
        /// Wait time before the next lock attempt.
        /// </summary>
        protected TimeSpan GetNextLockWaitTime()
        {
            return ProjectConfiguration.Current.GetNextLockWaitTime();
        }

        /// <summary>
        /// How long a lock query may wait before timing out.
        /// </summary>
        protected TimeSpan GetObjectLockWaitTimeQuery()
        {
            return ProjectConfiguration.Current.ObjectLockWaitTimeQuery;
        }
    }
}
