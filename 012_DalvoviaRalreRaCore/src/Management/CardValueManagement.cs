/*
 * Resolves card ids, element names or label values to CardValue objects, checking a cache before
 * going to the database. Each instance is fixed to one CardValueType, chosen by a Create overload.
 * That type picks the CardValueManagementData query backend, built on first database access, and
 * is stamped onto every CardValue built. On a cache miss the backend returns a DataSet, and its
 * rows are turned into CardValue objects and added to the cache before being returned. The cache
 * comes from CallContext.RepositoryContext when one exists; otherwise the instance makes its own.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Database;
using Dalvovia.RalreRa.Configuration.Helpers;
using Dalvovia.RalreRa.Core.Base;
using Dalvovia.RalreRa.Core.Interfaces.Management;
using Dalvovia.Utilities.Common;
using Dalvovia.Utilities.Common.Exceptions;
using Dalvovia.Utilities.Logging;

namespace Dalvovia.RalreRa.Core.Management
{
    public class CardValueManagement : ICardValueManagement
    {
        private readonly bool _checkSecurity;
        /// <summary>
        /// Created on first use by the CardValueManagementData property rather than in the
        /// constructor, so lookups answered from the cache never build a backend.
        /// </summary>
        private CardValueManagementData _cardValueManagementData;
        /// <summary>
        /// Lookups by card id and by element name both go through this one cache, and every row
        /// read from the database is added to it before being returned.
        /// </summary>
        private readonly CardValueCache _cache;
        /// <summary>
        /// These card types count as logical values. A field that allows any of them, and does not
        /// allow User, resolves to CardValueType.LogicalObject.
        /// </summary>
        private static readonly CardTypeElement[] LogicalCardTypes = new CardTypeElement[] { CardTypeElement.CTBASELINE, CardTypeElement.Effectivity, CardTypeElement.Language, CardTypeElement.Life, CardTypeElement.Revision, CardTypeElement.Source, CardTypeElement.Target };
        /// <summary>
        /// Static logger, used only when converting a batch of rows fails.
        /// </summary>
        private static readonly ILogService _logService = LogService.Create();

        /// <summary>
        /// Builds the backend for this manager's Type and _checkSecurity on first access.
        /// CardValueManagementData.Create picks the User, LogicalObject or general query family, in
        /// its Oracle or SQL Server form.
        /// </summary>
        internal CardValueManagementData CardValueManagementData
        {
            get
            {
                if (_cardValueManagementData == null)
                {
                    _cardValueManagementData = CardValueManagementData.Create(_checkSecurity, Type);
                }
                return _cardValueManagementData;
            }
        }

        /// <summary>
        /// Fixed at construction; it decides both the backend and the type recorded on each
        /// CardValue this manager builds.
        /// </summary>
        public CardValueType Type { get; }

        /// <summary>
        /// Private, so callers go through the Create overloads.
        /// </summary>
        private CardValueManagement(bool checkSecurity, CardValueType type)
        {
            _checkSecurity = checkSecurity;
            Type = type;
            // Without a repository context the instance creates a fresh CardValueCache of its own.
            if (CallContext.RepositoryContext == null)
            {
                _cache = new CardValueCache();
            }
            else
            {
                _cache = CallContext.RepositoryContext.Cache.CardValues;
            }
        }

        /// <summary>
        /// The public overloads all pass checkSecurity true; only internal callers can turn
        /// security off.
        /// </summary>
        public static CardValueManagement Create(FieldPossibleMembers possibleMembers)
        {
            return Create(true, possibleMembers);
        }

        public static CardValueManagement Create(CardValueType type)
        {
            return Create(true, type);
        }

        /// <summary>
        /// A manager for any card, using the general card queries.
        /// </summary>
        public static CardValueManagement Create()
        {
            return Create(true, CardValueType.Other);
        }

        /// <summary>
        /// Maps the card type to a CardValueType through the configuration's enumeration
        /// conversion, then uses the security-checked overload.
        /// </summary>
        public static CardValueManagement Create(CardTypeElement cardTypeElement)
        {
            return Create(Dalvovia.RalreRa.Configuration.Enumerations.ToCardValueType(cardTypeElement));
        }

        /// <summary>
        /// USER takes precedence: a field allowing USER resolves to User even if it also allows
        /// logical types, and a field with neither resolves to IntellisenseCache. For example,
        /// {USER, Language} gives User, {Language, Target} gives LogicalObject and {Target} alone
        /// gives LogicalObject too.
        /// </summary>
        internal static CardValueManagement Create(bool checkSecurity, FieldPossibleMembers possibleMembers)
        {
            CardValueType type;
            if (possibleMembers.Contains(CardTypeElement.USER))
            {
                type = CardValueType.User;
            }
            else if (LogicalCardTypes.Any(possibleMembers.Contains))
            {
                type = CardValueType.LogicalObject;
            }
            else
            {
                type = CardValueType.IntellisenseCache;
            }
            return Create(checkSecurity, type);
        }

        internal static CardValueManagement Create(bool checkSecurity, CardValueType type)
        {
            return new CardValueManagement(checkSecurity, type);
        }

        /// <summary>
        /// Excludes cards flagged for deletion; supportNewCard lets an id of zero or less return
        /// null instead of throwing.
        /// </summary>
        public CardValue GetCardValue(long cardId, bool supportNewCard = false)
        {
            return GetCardValue(cardId, false, supportNewCard);
        }

        public CardValue GetCardValue(long cardId, bool includeFlaggedForDeletion, bool supportNewCard)
        {
            // Ids of zero or less never reach the cache or the database. They return null when
            // supportNewCard is set and otherwise throw InvalidObjectException.
            if (cardId <= 0L)
            {
                if (supportNewCard)
                {
                    return null;
                }

                throw new InvalidObjectException("object", IshConverter.ToString(cardId), "c", IshConverter.ToString(cardId));
            }
            CardValue cardValue;
            // A cache hit is returned whatever includeFlaggedForDeletion says, so a card cached
            // earlier is served without its status being rechecked.
            if (_cache.TryGetValue(cardId, out cardValue))
            {
                return cardValue;
            }

            // Goes through the virtual GetDataSetCardValue so a subclass can supply its own rows.
            // If the dataset fails validation, GenerateAndCacheCardValue returns false and the
            // call throws.
            DataSet dataSetCardValue = GetDataSetCardValue(cardId, includeFlaggedForDeletion);
            if (!GenerateAndCacheCardValue(dataSetCardValue, out cardValue))
            {
                throw new InvalidObjectException("object", IshConverter.ToString(cardId), "c", IshConverter.ToString(cardId));
            }
            return cardValue;
        }

        /// <summary>
        /// A null or empty name gives null. The backend upper-cases the name before matching it
        /// against c.is_name.
        /// </summary>
        public CardValue GetCardValue(string element)
        {
            if (string.IsNullOrEmpty(element))
            {
                return null;
            }
            if (_cache.TryGetValue(element, out CardValue cardValue))
            {
                return cardValue;
            }

            DataSet dataSetCardValue = CardValueManagementData.GetCardValue(element);
            if (!GenerateAndCacheCardValue(dataSetCardValue, out cardValue))
            {
                throw new InvalidObjectException("object", element, "ce", element);
            }
            return cardValue;
        }

        /// <summary>
        /// With isElement set, the value is treated as an element name. Otherwise it is matched as
        /// a label within the allowed card types; this path skips the cache lookup, but the row
        /// found is still added to the cache.
        /// </summary>
        public CardValue GetCardValue(string value, FieldPossibleMembers possibleMembers, bool isElement)
        {
            if (string.IsNullOrEmpty(value))
            {
                return null;
            }

            if (isElement)
            {
                return GetCardValue(value);
            }

            // The backend itself throws when no search yields exactly one row, so the throw below
            // covers only a dataset that fails validation.
            DataSet dataSetCardValue = CardValueManagementData.GetCardValue(value, possibleMembers.List);
            if (GenerateAndCacheCardValue(dataSetCardValue, out CardValue cardValue))
            {
                return cardValue;
            }

            InvalidObjectException ex = new InvalidObjectException("object", value, "label", value);
            ex.Parameters.Add("PossibleMembers", possibleMembers.List.ToString(", "));
            throw ex;
        }

        public CardValues GetCardValues(UniqueLongList cardIds)
        {
            return RetrieveCardValues(cardIds);
        }

        public CardValues GetCardValues(List<long> cardIds)
        {
            return RetrieveCardValues(cardIds);
        }

        /// <summary>
        /// Ids are collected in level order with duplicates kept, so the result follows the
        /// LevelCards one entry per card.
        /// </summary>
        public CardValues GetCardValues(LevelCards levelCards)
        {
            List<long> cardIds = new List<long>();
            foreach (LevelCard levelCard in levelCards)
            {
                cardIds.Add(levelCard.CardId);
            }

            return RetrieveCardValues(cardIds);
        }

        public CardValues GetCardValues(UniqueStringList element)
        {
            return RetrieveCardValues(element);
        }

        public CardValues GetCardValues(List<string> element)
        {
            return RetrieveCardValues(element);
        }

        public CardValues GetCardValues(UniqueStringList value, FieldPossibleMembers possibleMembers, bool isElement)
        {
            return RetrieveCardValues(value, possibleMembers, isElement);
        }

        public CardValues GetCardValues(List<string> value, FieldPossibleMembers possibleMembers, bool isElement)
        {
            return RetrieveCardValues(value, possibleMembers, isElement);
        }

        /// <summary>
        /// Virtual hook for the single-id lookup. RetrieveCardValues calls the backend directly, so
        /// an override affects only GetCardValue by id.
        /// </summary>
        protected virtual DataSet GetDataSetCardValue(long cardId, bool includeFlaggedForDeletion)
        {
            return CardValueManagementData.GetCardValue(cardId, includeFlaggedForDeletion);
        }

        /// <summary>
        /// Works in two passes: it gathers the ids missing from the cache and loads them into the
        /// cache, then reads every requested id back from the cache in input order.
        /// </summary>
        private CardValues RetrieveCardValues(IList<long> cardIds)
        {
            if (cardIds == null || cardIds.Count == 0)
            {
                return new CardValues(true);
            }
            CardValues result = new CardValues(true);
            List<long> missingIds = new List<long>();
            CardValue cardValue;
            foreach (long id in cardIds)
            {
                // Ids of zero or less are never queried, so unless they are already cached, the
                // second pass throws for them.
                if (!_cache.TryGetValue(id, out cardValue) && id > 0L)
                {
                    missingIds.Add(id);
                }
            }
            // A single missing id uses the single-card query, with cards flagged for deletion
            // excluded.
            if (missingIds.Count == 1)
            {
                DataSet dataSetCardValue = CardValueManagementData.GetCardValue(missingIds[0], false);
                GenerateAndCacheCardValues(dataSetCardValue);
            }
            else
            {
                while (missingIds.Count > 0)
                {
                    DataSet dataSetCardValues = CardValueManagementData.GetCardValues(missingIds);
                    GenerateAndCacheCardValues(dataSetCardValues);
                }
            }
            // Any id still not cached after loading, such as one excluded by the status or
            // security filter, throws InvalidObjectException carrying that id.
            foreach (long cardId in cardIds)
            {
                if (_cache.TryGetValue(cardId, out cardValue))
                {
                    result.Add(cardValue);
                    continue;
                }

                throw new InvalidObjectException("object", "", "c", IshConverter.ToString(cardId));
            }
            return result;
        }

        /// <summary>
        /// Each entry goes through GetCardValue(string), so a null or empty entry adds null to the
        /// result and an unknown one throws.
        /// </summary>
        private CardValues RetrieveCardValues(IList<string> element)
        {
            CardValues result = new CardValues(true);
            if (element == null || element.Count == 0)
            {
                return result;
            }
            foreach (string singleElement in element)
            {
                result.Add(GetCardValue(singleElement));
            }
            return result;
        }

        /// <summary>
        /// Each label is resolved on its own, one backend search per entry, in input order.
        /// </summary>
        private CardValues RetrieveCardValues(IList<string> value, FieldPossibleMembers possibleMembers, bool isElement)
        {
            if (isElement)
            {
                return RetrieveCardValues(value);
            }
            CardValues result = new CardValues(true);
            foreach (string singleValue in value)
            {
                result.Add(GetCardValue(singleValue, possibleMembers, isElement: false));
            }
            return result;
        }

        /// <summary>
        /// Returns false only when DatabaseCommand.ValidateDataSet rejects the set, and callers
        /// turn that into InvalidObjectException. Only rows[0] is converted, and VALUE is a
        /// required column here.
        /// </summary>
        private bool GenerateAndCacheCardValue(DataSet dataSet, out CardValue cardValue)
        {
            cardValue = null;
            if (!DatabaseCommand.ValidateDataSet(dataSet, out DataColumnCollection columns, out DataRowCollection rows))
            {
                return false;
            }
            DatabaseCommand.ValidateColumnCollection(columns, new List<string>(new string[5] { "ID", "ELEMENT", "LABEL", "VALUE", "CARDTYPEID" }));
            cardValue = GenerateAndCacheCardValue(rows[0]);
            return true;
        }

        /// <summary>
        /// Batch form with four required columns. An exception from any row is logged and ends the
        /// loop, so later rows stay uncached and RetrieveCardValues then throws for their ids.
        /// </summary>
        private void GenerateAndCacheCardValues(DataSet dataSet)
        {
            if (!DatabaseCommand.ValidateDataSet(dataSet, out DataColumnCollection columns, out DataRowCollection rows))
            {
                return;
            }
            DatabaseCommand.ValidateColumnCollection(columns, new List<string>(new string[4] { "ID", "ELEMENT", "LABEL", "CARDTYPEID" }));
            try
            {
                foreach (DataRow row in rows)
                {
                    GenerateAndCacheCardValue(row);
                }
            }
            catch (Exception ex)
            {
                _logService.Error("Failed with the following error: " + ex.Message);
            }
        }

        /// <summary>
        /// Reads ID and CARDTYPEID as longs and ELEMENT, LABEL and VALUE as strings, and tags the
        /// value with this manager's Type. It returns what _cache.Add returns, not the newly built
        /// object.
        /// </summary>
        private CardValue GenerateAndCacheCardValue(DataRow dataRow)
        {
            long id = IshConverter.ToLong("CardId", dataRow["ID"]);
            return _cache.Add(new CardValue(id, Convert.ToString(dataRow["ELEMENT"]), Convert.ToString(dataRow["LABEL"]), Convert.ToString(dataRow["VALUE"]), IshConverter.ToLong("CardTypeId", dataRow["CARDTYPEID"]), Type));
        }
    }
}
