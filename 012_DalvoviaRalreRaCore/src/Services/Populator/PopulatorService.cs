/*
 * Fills the field values of level cards and document cards by querying the database one field at a
 * time. Fill wraps the cards and requested fields in a WorkingSetQueue and loops: each pass asks
 * the database-specific PopulatorServiceData for one batch of queued items and their rows.
 * ProcessResult then groups those rows per card and field, preloads referenced card and list
 * values into the repository cache, and writes a new FieldValue into each card's FieldValues.
 * Whether read security applies is decided once per fill and passed to every query.
 */
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;

using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Database;
using Dalvovia.RalreRa.Configuration.Helpers;
using Dalvovia.RalreRa.Configuration.Interfaces;
using Dalvovia.RalreRa.Configuration.Setup.CardTypeSetup;
using Dalvovia.RalreRa.Core.Base;
using Dalvovia.RalreRa.Core.FieldValueObjects;
using Dalvovia.RalreRa.Core.FieldValueObjects.Base;
using Dalvovia.RalreRa.Core.Factories;
using Dalvovia.RalreRa.Core.Identity;
using Dalvovia.RalreRa.Core.Management;
using Dalvovia.Utilities.Logging;
using Dalvovia.Utilities.Logging.Tokens;
using Dalvovia.Utilities.Common;
using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Core.Services.Populator
{
    /// <summary>
    /// See DevSpec, <see href="/RalreRa/DevSpec/BackendStrategies-InfoSet(Subtree)_LinearIterationInDatabase.docx">BackendStrategies-InfoSet(Subtree)_LinearIterationInDatabase.docx</see>
    /// </summary>
    public class PopulatorService
    {
        #region Fields
        /// <summary>
        /// Static, so every PopulatorService instance shares the same logger.
        /// </summary>
        private static ILogService _logService = LogService.Create();

        private readonly PopulatorServiceData _populatorData;
        private readonly RepositoryCache _repositoryCache;
        #endregion
        #region ctor
        /// <summary>
        /// Instantiates the Populator Service
        /// </summary>
        public PopulatorService()
            : base()
        {
            // Chooses the Oracle or SQL Server data access once, when the service is constructed;
            // every fill made by this instance reuses it.
            this._populatorData = PopulatorServiceData.Create();
            // Null when there is no repository context; PreprocessResultSet then skips the whole
            // preload step instead of failing.
            this._repositoryCache = CallContext.RepositoryContext?.Cache;
        }
        #endregion

        #region public methods
        /// <summary>
        /// Optimized public fill which does not use FieldSet filter to go over the fields of the CardTypes, but immediately provides ISHType as a simple filter but with impact nevertheless
        /// </summary>
        /// <param name="levelCards"></param>
        /// <param name="fieldSet">
        /// Hint: use FieldSet.AddRange(IEnumerable&lt;CardType&gt; enumerableCardType, FieldType fieldType)
        /// </param>
        internal void Fill(LevelCards levelCards, FieldSet fieldSet)
        {
            // The document card collection handed to the queue is new and empty, so this overload
            // only works through the level cards.
            WorkingSetQueue workingSetQueue = new WorkingSetQueue(levelCards, new DocumentCards(), fieldSet);
            bool addReadSecurity = this.AddReadSecurityPath(levelCards);
            TimerToken timer = _logService.TimerBegin("InformationSet data population");

            // Each pass handles one batch for one field. Process dequeues the items it queried, so
            // the loop ends once the queue reports no next field.
            while(workingSetQueue.TryGetNextField() != null)
            {
                List<WorkingSetItem> questionSet;
                System.Data.DataSet resultSet;
                // questionSet receives exactly the items this query answers; resultSet holds their
                // rows, or no table at all when nothing was queried.
                _populatorData.Process(workingSetQueue, addReadSecurity, out questionSet, out resultSet);
                this.ProcessResult(levelCards, new DocumentCards(), questionSet, resultSet);
            }
            _logService.TimerEnd(timer, "InformationSet data population");
        }
        /// <summary>
        /// Fills the informationSet with all the fields required
        /// </summary>
        /// <param name="informationSet"></param>
        /// <param name="fieldSet">
        /// Hint: use FieldSet.AddRange(IEnumerable&lt;CardType&gt; enumerableCardType, FieldType fieldType) and include CustomFields also.
        /// </param>
        public void Fill(InformationSet informationSet, FieldSet fieldSet)
        {
            // Validation comes before any change to the field set and before any database work.
            informationSet.Validate();
            // The minimal fields are removed from the caller's FieldSet before the queue is built,
            // so they are never queried here.
            fieldSet.RemoveMinimalFields();
            LevelCards levelCards = informationSet.LevelCards;
            // With no level cards, the method returns before the timer starts and before any query
            // runs.
            if (levelCards.Count == 0) return;
            bool addReadSecurity = this.AddReadSecurityPath(levelCards);

            // The information set's own DocumentCards go into the queue, and the same collection
            // goes to ProcessResult. That lets ELECTRONIC DOCUMENT items be resolved against it.
            WorkingSetQueue workingSetQueue = new WorkingSetQueue(levelCards, informationSet.DocumentCards, fieldSet);
            TimerToken timer = _logService.TimerBegin("InformationSet data population");
            while (workingSetQueue.TryGetNextField() != null)
            {
                List<WorkingSetItem> questionSet;
                System.Data.DataSet resultSet;
                _populatorData.Process(workingSetQueue, addReadSecurity, out questionSet, out resultSet);
                this.ProcessResult(levelCards, informationSet.DocumentCards, questionSet, resultSet);
            }
            _logService.TimerEnd(timer, "InformationSet data population");
        }

        /// <summary>
        /// Convenience wrapper to populate the currentRevision flags on DocumentCards
        /// </summary>
        /// <param name="informationSet"></param>
        public void FillCurrentRevision(InformationSet informationSet)
        {
            informationSet.Validate();
            FieldSet fieldSet = new FieldSet();
            // The ED field is requested only for the Language level card types, so only those cards get
            // their current-revision value filled.
            IFieldDefinition edFieldDefinition = ProjectConfiguration.Current.GetFieldDefinition("ED");
            // Only the Language level card types are asked for the ED field.
            fieldSet.Add(informationSet.GetCardTypes(ISHLevel.Language), edFieldDefinition, false);
            // Goes through the full public Fill, so validation and minimal-field removal also
            // apply here.
            Fill(informationSet, fieldSet);
        }
        #endregion
        // security
        #region private AddReadSecurityPath
        internal bool AddReadSecurityPath(LevelCards levelCards)
        {
            // Read security is needed when security checking is on, unless the set holds exactly
            // one card and that card is a CurrentUserCard. For example, a lone CurrentUserCard
            // returns false whatever CheckSecurity says. Two cards, one of them a CurrentUserCard,
            // return true when CheckSecurity is on.
            bool hasCurrentUserCard = false;
            if(levelCards.Count == 1)
            {
                foreach(LevelCard levelCard in levelCards)
                {
                    if(levelCard is CurrentUserCard)
                    {
                        hasCurrentUserCard = true;
                    }
                }
            }

            if(!hasCurrentUserCard && Authorization.Current.CheckSecurity)
            {
                return true;
            }
            return false;
        }
        #endregion
        #region private ProcessResult
        /// <summary>
        /// Turns one batch of rows into FieldValues for every item in questionSet, looking each
        /// card up by its CardId.
        /// </summary>
        private void ProcessResult(LevelCards levelCards, DocumentCards documentCards, List<WorkingSetItem> questionSet, DataSet resultSet)
        {
            TimerToken timer = _logService.TimerBegin();
            // An empty questionSet means Process found no field to query, so there is nothing to
            // apply.
            if(questionSet.Count == 0) return;
            try
            {
                /* From this point on we need to:
                 * - split dataset into several groups
                 * - fill fieldvalues
                 */
                IDictionary<CardFieldKey, ICollection<DataRow>> resultSetRows = resultSet.Tables.Count > 0
                    ? PreprocessResultSet(questionSet, resultSet.Tables[0])
                    : new Dictionary<CardFieldKey, ICollection<DataRow>>();

                // Every queried item gets a FieldValue, even when no row came back for it. When
                // the result has no table, the grouped dictionary is empty and each value is
                // created from null rows.
                foreach(WorkingSetItem workingSetItem in questionSet)
                {
                    // Apply Field DataSet values to FieldValues
                    if(workingSetItem.CardTypeDefinition.Element == "ELECTRONIC DOCUMENT")
                    {
                        // Items whose card type element is ELECTRONIC DOCUMENT are looked up in
                        // documentCards. All others are looked up in levelCards, using the same
                        // CardId.
                        DocumentCard documentCard = documentCards[workingSetItem.CardId];
                        SetFieldValue(documentCard.CardId, documentCard.Element, documentCard.CardType.Element, documentCard.FieldValues, workingSetItem.FieldDefinition, resultSetRows);
                    }
                    else
                    {
                        LevelCard levelCard = levelCards[workingSetItem.CardId];
                        SetFieldValue(levelCard.CardId, levelCard.Element, levelCard.CardType.Element, levelCard.FieldValues, workingSetItem.FieldDefinition, resultSetRows);
                    }
                }
            }
            catch(System.Exception ex)
            {
                // Only the message is logged; the bare throw rethrows the original exception with
                // its stack trace.
                _logService.Error("Processing the result failed: " + ex.Message);
                throw;
            }
            finally
            {
                // The timer is closed whether processing succeeds or throws.
                _logService.TimerEnd(timer);
            }
        }
        #endregion
        #region private SetFieldValue, PreprocessResultSet
        /// <summary>
        /// Builds the value from the rows grouped under (cardId, field id). A value already on the
        /// card for this field element is replaced only if its status is Valid. Any other status
        /// raises PopulatingAnUpdatedFieldValueException, so a value in another state is never
        /// overwritten by database data.
        /// </summary>
        private void SetFieldValue(long cardId, string cardElement, string cardTypeElement, FieldValues fieldValues, IFieldDefinition fieldDefinition, IDictionary<CardFieldKey, ICollection<DataRow>> resultSet)
        {
            CardFieldKey cardFieldKey = new CardFieldKey(cardId, fieldDefinition.Id);
            // On a miss, TryGetValue leaves dataRows null, and the factory gets null instead of an
            // empty collection.
            resultSet.TryGetValue(cardFieldKey, out var dataRows);
            var factory = new FieldValueFactory(null);
            FieldValue fieldValue = factory.CreateFieldValue(cardId, fieldDefinition, dataRows);
            if(fieldValues.TryGetValue(fieldDefinition.Element, out FieldValue oldFieldValue))
            {
                if(oldFieldValue.Status != FieldValueStatus.Valid)
                {
                    throw new PopulatingAnUpdatedFieldValueException(fieldDefinition.Element, oldFieldValue.ToString(), fieldValue.ToString(), cardId.ToString(),
                        cardElement, cardTypeElement, fieldDefinition.Id.ToString(), fieldDefinition.Element);
                }
                else
                {
                    // The old Valid value is removed first, so the following Add does not meet an
                    // existing entry for this field.
                    fieldValues.Remove(fieldDefinition);
                }
            }
            fieldValues.Add(fieldDefinition, fieldValue);
        }
        /// <summary>
        /// Groups the rows by (CARD_ID, FIELD_ID), ordered by VALUE_SEQ. While scanning, it
        /// collects the card and list values not yet in the repository cache so they can be loaded
        /// in bulk before the values are built.
        /// </summary>
        private IDictionary<CardFieldKey, ICollection<DataRow>> PreprocessResultSet(List<WorkingSetItem> questionSet, DataTable dataTable)
        {
            Dictionary<CardFieldKey, IList<KeyValuePair<long, DataRow>>> resultSet = new Dictionary<CardFieldKey, IList<KeyValuePair<long, DataRow>>>();

            //analyze the first valueSeq to find fields that are CardValues/ LOV (preload them)
            #region preload preflight
            Dictionary<long, IFieldDefinition> fieldIdDefinitions = new Dictionary<long, IFieldDefinition>();
            // Card and CardReference fields by id, whose VALUE column holds a card id to preload.
            Dictionary<long, IFieldDefinition> cardValueFieldIds = new Dictionary<long, IFieldDefinition>();
            // LOV fields by id, whose VALUE column holds a list value to preload.
            Dictionary<long, IFieldDefinition> lovFieldIds = new Dictionary<long, IFieldDefinition>();
            // Each field id is classified once. Only Card/CardReference and LOV fields are
            // preloaded, and any other type falls through without a preload.
            foreach(WorkingSetItem workingSetItem in questionSet)
            {
                long fieldId = workingSetItem.FieldDefinition.Id;
                // The first definition seen for a field id is the one kept; later items with the
                // same id are not classified again.
                if(!fieldIdDefinitions.ContainsKey(fieldId))
                {
                    fieldIdDefinitions.Add(fieldId, workingSetItem.FieldDefinition);
                    switch(workingSetItem.FieldDefinition.Type)
                    {
                        case FieldType.WideString:
                        case FieldType.TextPlain:
                        case FieldType.Date:
                        case FieldType.TextXml:
                        case FieldType.Blob:
                        case FieldType.Boolean:
                            // These types need no preload. A type not named in the switch is
                            // skipped the same way.
                            break;
                        case FieldType.Card:
                        case FieldType.CardReference:
                            cardValueFieldIds.Add(fieldId, workingSetItem.FieldDefinition);
                            break;
                        case FieldType.LOV:
                            lovFieldIds.Add(fieldId, workingSetItem.FieldDefinition);
                            break;
                    }
                }
            }
            // Each distinct card value is checked against the cache only once per result set,
            // however many rows repeat it.
            List<long> loadedCardValues = new List<long>();
            // Card values missing from the cache, grouped by field id so each field can be loaded
            // with its own PossibleMembers.
            Dictionary<long, List<long>> fieldCardValues = new Dictionary<long, List<long>>();
            List<long> loadedLovValues = new List<long>();
            // Missing list values grouped by LovId rather than by field id, so fields sharing a
            // list share one load.
            Dictionary<long, List<long>> lovCardValues = new Dictionary<long, List<long>>();
            // Without a cache, no value is collected and both bulk loads below are skipped.
            bool hasCache = _repositoryCache != null;
            #endregion
            // does valuefield exist in dataset, and should I get it out
            DatabaseCommand.ValidateColumnCollection(dataTable.Columns, new List<string>(new string[] { "CARD_ID", "FIELD_ID", "VALUE_SEQ", "VALUE" }));
            // Rows are grouped in arrival order, each paired with its VALUE_SEQ; sorting happens
            // only at the end.
            foreach(DataRow dataRow in dataTable.Rows)
            {
                long cardId = IshConverter.ToLong("CARD_ID", dataRow["CARD_ID"]);
                long fieldId = IshConverter.ToLong("FIELD_ID", dataRow["FIELD_ID"]);
                long valueSeq = IshConverter.ToLong("VALUE_SEQ", dataRow["VALUE_SEQ"]);
                CardFieldKey cardFieldKey = new CardFieldKey(cardId, fieldId);
                // The first row for a key creates its list and stores it, and later rows with that
                // key append to the same list.
                if(!resultSet.TryGetValue(cardFieldKey, out IList<KeyValuePair<long, DataRow>> dataRows))
                {
                    dataRows = new List<KeyValuePair<long, DataRow>>();
                    resultSet[cardFieldKey] = dataRows;
                }
                dataRows.Add(new KeyValuePair<long, DataRow>(valueSeq, dataRow));
                // Preload preflight values
                if(hasCache)
                {
                    // Any exception while collecting preload values is swallowed. The row has
                    // already been grouped, so population still proceeds and only the preload is
                    // lost.
                    try
                    {
                        if(cardValueFieldIds.ContainsKey(fieldId))
                        {
                            // For card-valued fields, VALUE is read as the id of the referenced
                            // card.
                            long cardValue = IshConverter.ToLong("VALUE", dataRow["VALUE"]);
                            if(!loadedCardValues.Contains(cardValue))
                            {
                                loadedCardValues.Add(cardValue);
                                // Only values the cache does not already hold are queued for
                                // loading.
                                if(!_repositoryCache.CardValues.ContainsKey(cardValue))
                                {
                                    if(!fieldCardValues.TryGetValue(fieldId, out List<long> cardValueIds))
                                    {
                                        cardValueIds = new List<long>();
                                        fieldCardValues.Add(fieldId, cardValueIds);
                                    }
                                    cardValueIds.Add(cardValue);
                                }
                            }
                        }
                        if(lovFieldIds.ContainsKey(fieldId))
                        {
                            long lovValue = IshConverter.ToLong("VALUE", dataRow["VALUE"]);
                            if(!loadedLovValues.Contains(lovValue))
                            {
                                loadedLovValues.Add(lovValue);
                                // The list id comes from the field definition classified above, so
                                // two LOV fields on the same list feed one pending set.
                                long lovId = lovFieldIds[fieldId].LovId;
                                if(!_repositoryCache.Lovs.TryGetLovValue(lovId, lovValue, out LOVValue _))
                                {
                                    if(!lovCardValues.TryGetValue(lovId, out List<long> lovValueIds))
                                    {
                                        lovValueIds = new List<long>();
                                        lovCardValues.Add(lovId, lovValueIds);
                                    }
                                    lovValueIds.Add(lovValue);
                                }
                            }
                        }
                    }
                    catch// silently ignore preload errors
                    {
                    }
                }
            }
            // preload preflight values
            if(fieldCardValues.Count > 0)
            {
                // One CardValueManagement is created per field, so each field makes its own
                // GetCardValues call with its own ids.
                foreach(KeyValuePair<long, List<long>> fieldCardValue in fieldCardValues)
                {
                    // A field missing from cardValueFieldIds falls back to the Other
                    // type. Each field makes its own bulk call.
                    CardValueManagement cardValueManagement = cardValueFieldIds.TryGetValue(fieldCardValue.Key, out IFieldDefinition definition)
                        ? CardValueManagement.Create(false, definition.PossibleMembers)
                        : CardValueManagement.Create(false, CardValueType.Other);
                    // The values returned by this call are not kept here.
                    cardValueManagement.GetCardValues(fieldCardValue.Value);
                }
            }
            if(lovCardValues.Count > 0)
            {
                // A single LOVValueManagement serves all lists, with one GetLOVValues call per
                // LovId.
                LOVValueManagement lovValueManagement = new LOVValueManagement();
                foreach(KeyValuePair<long, List<long>> lovCardValue in lovCardValues)
                {
                    lovValueManagement.GetLOVValues(lovCardValue.Key, lovCardValue.Value);
                }
            }
            // Refine 
            Dictionary<CardFieldKey, ICollection<DataRow>> result = new Dictionary<CardFieldKey, System.Collections.Generic.ICollection<System.Data.DataRow>>();
            // This converts the working lists into arrays of rows in value order, dropping the
            // sequence numbers.
            foreach(KeyValuePair<CardFieldKey, IList<KeyValuePair<long, DataRow>>> cardFieldRows in resultSet)
            {
                // OrderBy is stable, so rows with sequences 3, 1, 2 come out as 1, 2, 3, and rows
                // sharing a sequence keep their arrival order.
                result[cardFieldRows.Key] = cardFieldRows.Value.OrderBy(data => data.Key).Select(data => data.Value).ToArray();
            }
            return result;
        }
        #endregion
    }
}
