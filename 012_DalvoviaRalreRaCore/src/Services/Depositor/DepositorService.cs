using System;
using System.Collections.Generic;
using System.Linq;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Interfaces;
using Dalvovia.RalreRa.Core.Services.Depositor;
using Dalvovia.RalreRa.Core.Services.Depositor.Helpers;
using Dalvovia.RalreRa.Core.Services.Depositor.Helpers.Containers;
using Dalvovia.Utilities.Common;
using Dalvovia.Utilities.Common.Exceptions;
using Dalvovia.Utilities.Logging;
using NotImplementedException = Dalvovia.Utilities.Common.Exceptions.NotImplementedException;

namespace Dalvovia.RalreRa.Core.Services.Depositor
{
    /// <summary>
    /// Core depositing operations can be generically organized and documented in <see cref="InformationSet"/>s centrally handled by this service
    /// </summary>
    public class DepositorService
    {
        private static readonly ILogService LogService = Utilities.Logging.LogService.Create();
        private readonly DepositorServiceData _depositorData;

        public DepositorService()
        {
            _depositorData = DepositorServiceData.Create();
        }

        /// <summary>
        /// Most operationt translate into Reads and Updates within InformationSet domain model. This Write method will synchronize all actions on the InformationSet domain model.
        /// </summary>
        /// <param name="informationSet"></param>
        public void Flush(InformationSet informationSet)
        {
            LogService.Debug("Execute the requested actions");
            var timer = LogService.TimerBegin("Execute the requested actions");
            CreateCards(informationSet);
            UpdateCards(informationSet);
            DeleteCards(informationSet);
            // Commit comes last. If an earlier step throws, the set is not committed.
            informationSet.Commit();
            LogService.TimerEnd(timer, "Execute the requested actions");
        }

        /// <summary>
        /// Append a value to a CardReference- or Card-field of one or more cards at once. 
        /// For instance, to add a new Folder to a Specialization, use this method with fieldToAppendTo = "fFolders".
        /// The operation will directly correspond to an insert in the field's value table in the database. The audit trail will not be updated.
        /// </summary>
        /// <param name="informationSet"></param>
        /// <param name="cardIds">The Id's of the cards, you want to modify</param>
        /// <param name="cardFieldDefinition">The card- or cardreference-field, you want to add a value to</param>
        /// <param name="value">The value, you want to add to the field</param>
        public void AppendValue(InformationSet informationSet, UniqueLongList cardIds, IFieldDefinition cardFieldDefinition, CardValue value)
        {
            // Every id is checked before anything is written. One invalid id aborts the whole
            // call, so none of the cards are changed.
            foreach (long cardId in cardIds)
            {
                if (!informationSet.IsValid(cardId))
                {
                    throw new InvalidObjectException("object", "", "c", cardId.ToString());
                }
            }

            // Only Card and CardReference fields get through this check, because the value is
            // written as the linked card's id.
            if (!(cardFieldDefinition.Type == FieldType.Card || cardFieldDefinition.Type == FieldType.CardReference))
            {
                throw new NotImplementedException("Currently the 'AppendValue' method is only implemented for Card and CardReference fields.");
            }

            // The same value id goes to every card in cardIds, written straight into the field's
            // value table. The cards are reindexed afterwards so searches pick up the new link.
            _depositorData.AppendValue(cardIds, cardFieldDefinition.Id, cardFieldDefinition.ValueTable, value.Id);
            _depositorData.Reindex(cardIds);
        }

        /// <summary>
        /// Removes a value from a CardReference- or Card-field of one or more cards at once. 
        /// For instance, to unlink a Folder from a Specialization, use this method with fieldToRemoveFrom = "fFolders".
        /// The operation will directly correspond to a remove of the value in the field's value table in the database. The audit trail will not be updated.
        /// </summary>
        /// <param name="informationSet"></param>
        /// <param name="cardIds">The Id's of the cards, you want to modify</param>
        /// <param name="cardFieldDefinition">The card- or cardreference-field, you want to remove a value from</param>
        /// <param name="value">The value, you want to remove from the field</param>
        public void RemoveValue(InformationSet informationSet, UniqueLongList cardIds, IFieldDefinition cardFieldDefinition, CardValue value)
        {
            // Every id is checked before anything is removed. One invalid id aborts the whole
            // call, so no card loses the value.
            foreach (long cardId in cardIds)
            {
                if (!informationSet.IsValid(cardId))
                {
                    throw new InvalidObjectException("object", "", "c", cardId.ToString());
                }
            }

            if (!(cardFieldDefinition.Type == FieldType.Card || cardFieldDefinition.Type == FieldType.CardReference))
            {
                throw new NotImplementedException("Currently the 'RemoveValue' method is only implemented for Card and CardReference fields.");
            }

            // The value id is removed from the field's value table for every card in cardIds, and
            // those cards are then reindexed.
            _depositorData.RemoveValue(cardIds, cardFieldDefinition.Id, cardFieldDefinition.ValueTable, value.Id);
            _depositorData.Reindex(cardIds);
        }

        /// <summary>
        /// Document cards are created before level cards.
        /// </summary>
        private void CreateCards(InformationSet informationSet)
        {
            CreateCards(informationSet.DocumentCardsToBeCreated);
            CreateCards(informationSet.LevelCardsToBeCreated);
        }

        #region Create
        /// <summary>
        /// Each new document card gets the id and page id returned by the data layer. The update
        /// step needs that id to write the card's field values.
        /// </summary>
        private void CreateCards(Dictionary<string, DocumentCard> documentCards)
        {
            if (documentCards.Count <= 0) { return; }
            LogService.Debug("Creating {documentCardsCount} document cards", documentCards.Count);
            var timer = LogService.TimerBegin("Create document cards");
            foreach(var documentCard in documentCards.Values)
            {
                LogService.Info("Creating document card '{documentCardElement}'", documentCard.Element);
                // Schedule the creation
                _depositorData.CreateDocumentCard(documentCard.CardType.Id, documentCard.Element, out long cardId, out long pageId);
                // InitializeCard must run before UpdateCards, which reads CardId when it builds
                // the update items.
                documentCard.InitializeCard(cardId, pageId);

            }
            LogService.TimerEnd(timer, "Create document cards");
        }

        /// <summary>
        /// Level cards only receive an id from the data layer, with no page id.
        /// </summary>
        private void CreateCards(Dictionary<string, LevelCard> levelCards)
        {
            if (levelCards.Count <= 0) { return; }
            LogService.Debug("Creating {levelCardsCount} cards", levelCards.Count);
            var timer = LogService.TimerBegin("Create cards");

            foreach (LevelCard levelCard in levelCards.Values)
            {
                LogService.Info("Creating card '{levelCardElement}' of type '{levelCardCardTypeElement}'", levelCard.Element, levelCard.CardType.Element);
                // Schedule the creation
                levelCard.InitializeCard(_depositorData.CreateCard(levelCard.CardType.Id, levelCard.Element));
            }
            LogService.TimerEnd(timer, "Create cards");
        }
        #endregion

        #region Delete
        /// <summary>
        /// Only cards whose action is Delete are collected here. Created and updated cards were
        /// already handled and are left alone.
        /// </summary>
        private void DeleteCards(InformationSet informationSet)
        {
            var documentCards = new DocumentCards();
            foreach (var card in informationSet.DocumentCards)
            {
                if (card.Action() == DocumentCardAction.Delete) { documentCards.Add(card); }
            }
            DeleteCards(documentCards);

            var levelCards = new LevelCards();
            foreach (var card in informationSet.LevelCards)
            {
                if (card.Action() == LevelCardAction.Delete) { levelCards.Add(card); }
            }
            DeleteCards(levelCards);
        }

        /// <summary>
        /// The delete check runs before the card is deleted, with the card's cascade setting. If
        /// the check throws, this card and every later one are left undeleted.
        /// </summary>
        private void DeleteCards(DocumentCards documentCards)
        {
            if (documentCards.Count <= 0) { return; }
            LogService.Debug("Deleting {documentCardsCount} document cards", documentCards.Count);
            var timer = LogService.TimerBegin("Delete document cards");
            foreach (var documentCard in documentCards)
            {
                LogService.Info("Deleting document card '{documentCardElement}'", documentCard.Element);
                // Schedule the deletion
                _depositorData.CheckIfDeleteIsAllowed(documentCard.CardId, documentCard.CascadeDeleteReferences);
                _depositorData.DeleteCard(documentCard.CardId, documentCard.CardType.Element);
                // The card is committed right after its own delete, so cards deleted before a
                // failure are already marked done.
                documentCard.Commit();
            }
            LogService.TimerEnd(timer, "Delete document cards");
        }

        /// <summary>
        /// Level cards are deleted from the highest id to the lowest, so a card with a larger id is
        /// removed before any card with a smaller id. For example, ids 12, 40 and 7 are deleted in
        /// the order 40, 12, 7.
        /// </summary>
        private void DeleteCards(LevelCards levelCards)
        {
            if (levelCards.Count <= 0) { return; }
            LogService.Debug("Deleting {levelCardsCount} cards", levelCards.Count);
            var timer = LogService.TimerBegin("Delete cards");
            foreach (long cardId in levelCards.GetCardIds().OrderByDescending(cardId => cardId))
            {
                LevelCard levelCard = levelCards[cardId];
                LogService.Debug("Deleting card '{levelCardElement}' of type '{levelCardCardTypeElement}'", levelCard.Element, levelCard.CardType.Element);
                // The check and the delete get the same cascade setting the card carries. A
                // refused delete stops the loop at this card.
                _depositorData.CheckIfDeleteIsAllowed(levelCard.CardId, levelCard.CascadeDeleteReferences);
                _depositorData.DeleteCard(levelCard.CardId, levelCard.CardType.Element);
                levelCard.Commit();
            }
            LogService.TimerEnd(timer, "Delete cards");
        }
        #endregion

        #region Update
        /// <summary>
        /// Translates the <see cref="InformationSet"/> domain model into modifications in the database.
        /// </summary>
        /// <param name="informationSet"></param>
        private void UpdateCards(InformationSet informationSet)
        {
            var timer = LogService.TimerBegin("Update cards");
            var reindexCardIds = new UniqueLongList();
            // All FieldValues will be converted within their appropriate container and the ones to be updated will be put in a to-be-serialized list
            PreprocessInformationSet(informationSet, out LevelCards levelCards, out DocumentCards documentCards);
            UpdateCards(levelCards, documentCards);
            // Commit all documentCards
            foreach (var card in documentCards)
            {
                // A card is committed only after all field values in the batch have been written.
                // A failed write leaves every card uncommitted.
                card.Commit();
                reindexCardIds.Add(card.CardId);
            }
            // Commit all levelCards
            foreach (var card in levelCards)
            {
                card.Commit();
                reindexCardIds.Add(card.CardId);
                // Special case: If the current user card has changed we need to refresh the cardcache, or the UI will be unresponsive about Configurable*.aspx pages (permission issue: Param1 != OldUsr!!)
                if (card is CurrentUserCard) { }
                else if (card.CardTypeElement == CardTypeElement.USER && card.CardId == CallContext.RepositoryContext.UserContext.UserCardId) { CurrentUserCard.Get(card.CardId, true); }
            }
            // Reindex is called only when at least one card was created or updated.
            if (reindexCardIds.Count > 0)
            {
                LogService.Debug("Reindexing {reindexCardIdsCount} cards", reindexCardIds.Count);
                _depositorData.Reindex(reindexCardIds);
            }
            LogService.TimerEnd(timer, "Update cards");
        }

        /// <summary>
        /// Preprocesses the <see cref="InformationSet"/>,
        /// each change within one of the <see cref="LevelCards"/>, <see cref="DocumentCards"/>,
        /// or <see cref="MultiFieldValue{T}"/> will be put in these newly created containers.
        /// For example: To understand all changes within one document, combine the DocumentCards change list with
        /// the LevelCards change lists of all the children.
        /// </summary>
        /// <param name="informationSet"></param>
        /// <param name="levelCards"></param>
        /// <param name="documentCards"></param>
        private void PreprocessInformationSet(InformationSet informationSet, out LevelCards levelCards, out DocumentCards documentCards)
        {
            // Builds fresh containers. The sets kept by informationSet are not changed.
            levelCards = new LevelCards();
            documentCards = new DocumentCards();

            LogService.Debug("Processing LevelCards");
            // New cards come only from the ToBeCreated dictionaries, and updated cards only from
            // the existing card collections. A card found in both places with the matching action
            // would be added twice.
            foreach (var card in informationSet.LevelCardsToBeCreated.Values)
            { if (card.Action() == LevelCardAction.Create) { levelCards.Add(card); } }
            foreach (var card in informationSet.LevelCards)
            { if (card.Action() == LevelCardAction.Update) { levelCards.Add(card); } }

            LogService.Debug("Processing DocumentCards");
            foreach (var card in informationSet.DocumentCardsToBeCreated.Values)
            { if (card.Action() == DocumentCardAction.Create) { documentCards.Add(card); } }
            foreach (var card in informationSet.DocumentCards)
            { if (card.Action() == DocumentCardAction.Update) { documentCards.Add(card); } }
        }

        /// <summary>
        /// Collects the updated FieldValues of all cards per value type and writes every non-empty list of update items to the database.
        /// </summary>
        /// <param name="levelCards"></param>
        /// <param name="documentCards"></param>
        private void UpdateCards(LevelCards levelCards, DocumentCards documentCards)
        {
            // With no created or updated cards, nothing is prepared or written.
            if (levelCards.Count > 0 || documentCards.Count > 0)
            {
                LogService.Debug("Updating {levelCardsCount} levelCards and {documentCardsCount} documentCards", levelCards.Count, documentCards.Count);
                // Prepare
                var cardUpdateItems = new CardUpdateItems();
                var dateUpdateItems = new DateUpdateItems();
                var lovUpdateItems = new LovUpdateItems();
                var numberUpdateItems = new NumberUpdateItems();
                var mlTextUpdateItems = new MLTextUpdateItems();
                // Long strings use the same container type as simple strings but are kept in their
                // own list, so they are written in a separate call.
                var longUpdateItems = new TextUpdateItems();
                var textUpdateItems = new TextUpdateItems();

                // Generate
                foreach (var documentCard in documentCards)
                {
                    GenerateUpdateItems(documentCard.CardId, documentCard.FieldValues, ref cardUpdateItems, ref dateUpdateItems, ref lovUpdateItems, ref numberUpdateItems, ref mlTextUpdateItems, ref longUpdateItems, ref textUpdateItems);
                }

                foreach (var levelCard in levelCards)
                {
                    GenerateUpdateItems(levelCard.CardId, levelCard.FieldValues, ref cardUpdateItems, ref dateUpdateItems, ref lovUpdateItems, ref numberUpdateItems, ref mlTextUpdateItems, ref longUpdateItems, ref textUpdateItems);
                }
                
                // Write
                if (dateUpdateItems.Count > 0)
                {
                    _depositorData.UpdateFieldValues(dateUpdateItems);
                }

                if (cardUpdateItems.Count > 0)
                {
                    _depositorData.UpdateFieldValues(cardUpdateItems);
                }
                if (lovUpdateItems.Count > 0)
                {
                    _depositorData.UpdateFieldValues(lovUpdateItems);
                }
                if (mlTextUpdateItems.Count > 0)
                {
                    _depositorData.UpdateFieldValues(mlTextUpdateItems);
                }
                if (numberUpdateItems.Count > 0)
                {
                    _depositorData.UpdateFieldValues(numberUpdateItems);
                }
                if (longUpdateItems.Count > 0)
                {
                    _depositorData.UpdateFieldValues(longUpdateItems);
                }
                if (textUpdateItems.Count > 0)
                {
                    _depositorData.UpdateFieldValues(textUpdateItems);
                }
            }
        }

        /// <summary>
        /// The first <see cref="FieldValue"/> translations to CardBackend modification primitives.
        /// </summary>
        /// <param name="cardId"></param>
        /// <param name="fieldValues"></param>
        /// <param name="cardUpdateItems"> Contains insert/update data per card for all <see cref="CardValue"/>s</param>
        /// <param name="dateUpdateItems"> Contains insert/update data per card for all <see cref="DateTime"/>s</param>
        /// <param name="lovUpdateItems"> Contains insert/update data per card for all <see cref="LOVValue"/>s</param>
        /// <param name="mlTextUpdateItems"> Contains insert/update data per card for all <see cref="string"/>mlstrings</param>
        /// <param name="textUpdateItems"> Contains insert/update data per card for all <see cref="string"/>s</param>
        private void GenerateUpdateItems(long cardId, Core.FieldValueObjects.FieldValues fieldValues, ref CardUpdateItems cardUpdateItems, ref DateUpdateItems dateUpdateItems, ref LovUpdateItems lovUpdateItems, ref NumberUpdateItems numberUpdateItems, ref MLTextUpdateItems mlTextUpdateItems, ref TextUpdateItems longUpdateItems, ref TextUpdateItems textUpdateItems)
        {
            // Only values with status Updated are converted. Unchanged values of a card in the
            // batch are not written again.
            foreach (var fieldValue in fieldValues)
            {
                if (fieldValue.Status == FieldValueStatus.Updated)
                {
                    ConvertFieldValueToUpdateItem(cardId, fieldValue, ref cardUpdateItems, ref dateUpdateItems, ref lovUpdateItems, ref numberUpdateItems, ref mlTextUpdateItems, ref longUpdateItems, ref textUpdateItems);
                }
            }
        }

        /// <summary>
        /// Delegates the conversion of every <see cref="FieldValue"/> per FieldType to dedicated serialization methods resulting into a single-dimension list.
        /// </summary>
        /// <remarks>
        /// The reasoning is that if we parse all fieldvalues in a linear way we can more efficiently fill the datatable. 
        /// </remarks>
        /// <param name="cardId"></param>
        /// <param name="fieldValue"></param>
        /// <param name="cardUpdateItems"> Contains insert/update data per card for all <see cref="CardValue"/>s</param>
        /// <param name="dateUpdateItems"> Contains insert/update data per card for all <see cref="DateTime"/>s</param>
        /// <param name="lovUpdateItems"> Contains insert/update data per card for all <see cref="LOVValue"/>s</param>
        /// <param name="mlTextUpdateItems"> Contains insert/update data per card for all <see cref="string"/>mlstrings</param>
        /// <param name="textUpdateItems"> Contains insert/update data per card for all <see cref="string"/>s</param>
        private void ConvertFieldValueToUpdateItem(long cardId, Core.FieldValueObjects.Base.FieldValue fieldValue, ref CardUpdateItems cardUpdateItems, ref DateUpdateItems dateUpdateItems, ref LovUpdateItems lovUpdateItems, ref NumberUpdateItems numberUpdateItems, ref MLTextUpdateItems mlTextUpdateItems, ref TextUpdateItems longUpdateItems, ref TextUpdateItems textUpdateItems)
        {
            var fieldDefinition = fieldValue.FieldDefinition;

            // The field type and IsMultiValue decide which concrete FieldValue class is expected.
            // A value that does not match its definition fails the cast with InvalidCastException.
            // An unknown field type throws before anything is added.
            switch (fieldDefinition.Type)
            {
                case FieldType.Text:
                    if (fieldDefinition.IsMultiValue())
                    {
                        ConvertFieldValueToUpdateItem(cardId, (Core.FieldValueObjects.MultiStringFieldValue)fieldValue, ref textUpdateItems);
                    }
                    else
                    {
                        ConvertFieldValueToUpdateItem(cardId, (Core.FieldValueObjects.StringFieldValue)fieldValue, ref textUpdateItems);
                    }
                    break;
                case FieldType.MLText:
                    if (fieldDefinition.IsMultiValue())
                    {
                        ConvertFieldValueToUpdateItem(cardId, (Core.FieldValueObjects.MultiStringFieldValue)fieldValue, ref mlTextUpdateItems);
                    }
                    else
                    {
                        ConvertFieldValueToUpdateItem(cardId, (Core.FieldValueObjects.StringFieldValue)fieldValue, ref mlTextUpdateItems);
                    }
                    break;
                case FieldType.LongText:
                    ConvertFieldValueToUpdateItem(cardId, (Core.FieldValueObjects.LongStringFieldValue)fieldValue, ref longUpdateItems);
                    break;
                case FieldType.Number:
                    if (fieldDefinition.IsMultiValue())
                    {
                        ConvertFieldValueToUpdateItem(cardId, (Core.FieldValueObjects.MultiNumberFieldValue)fieldValue, ref numberUpdateItems);
                    }
                    else
                    {
                        ConvertFieldValueToUpdateItem(cardId, (Core.FieldValueObjects.NumberFieldValue)fieldValue, ref numberUpdateItems);
                    }
                    break;
                case FieldType.Date:
                    if (fieldDefinition.IsMultiValue())
                    {
                        ConvertFieldValueToUpdateItem(cardId, (Core.FieldValueObjects.MultiDateFieldValue)fieldValue, ref dateUpdateItems);
                    }
                    else
                    {
                        ConvertFieldValueToUpdateItem(cardId, (Core.FieldValueObjects.DateFieldValue)fieldValue, ref dateUpdateItems);
                    }
                    break;
                case FieldType.LOV:
                    if (fieldDefinition.IsMultiValue())
                    {
                        ConvertFieldValueToUpdateItem(cardId, (Core.FieldValueObjects.MultiLOVFieldValue)fieldValue, ref lovUpdateItems);
                    }
                    else
                    {
                        ConvertFieldValueToUpdateItem(cardId, (Core.FieldValueObjects.LOVFieldValue)fieldValue, ref lovUpdateItems);
                    }
                    break;
                // Card and CardReference fields both store the linked card's id and share one
                // list.
                case FieldType.CardReference:
                case FieldType.Card:
                    if (fieldDefinition.IsMultiValue())
                    {
                        ConvertFieldValueToUpdateItem(cardId, (Core.FieldValueObjects.MultiCardFieldValue)fieldValue, ref cardUpdateItems);
                    }
                    else
                    {
                        ConvertFieldValueToUpdateItem(cardId, (Core.FieldValueObjects.CardFieldValue)fieldValue, ref cardUpdateItems);
                    }
                    break;
                default:
                    throw new NotImplementedException("Unknown FieldType");
            }
        }

        /// <summary>
        /// An empty value still adds an update item, with no records. That item stands for clearing
        /// the field's stored values for this card.
        /// </summary>
        private void ConvertFieldValueToUpdateItem(long cardId, Core.FieldValueObjects.CardFieldValue fieldValue, ref CardUpdateItems updateItems)
        {
            var fieldValueRecords = new List<FieldValueRecord<long>>();
            // A single value is always stored at index 1.
            if (fieldValue.IsEmpty(false) == false) { fieldValueRecords.Add(new FieldValueRecord<long>(cardId, fieldValue.FieldDefinition, 1, fieldValue.Value.Id)); }
            updateItems.Add(cardId, fieldValue, fieldValueRecords);
        }

        /// <summary>
        /// Indexes are 1-based and follow the order of the values. For example, links to cards 8, 3
        /// and 5 become records (1, 8), (2, 3) and (3, 5).
        /// </summary>
        private void ConvertFieldValueToUpdateItem(long cardId, Core.FieldValueObjects.MultiCardFieldValue fieldValue, ref CardUpdateItems updateItems)
        {
            var fieldValueRecords = new List<FieldValueRecord<long>>();
            if (fieldValue.IsEmpty(false) == false)
            {
                int index = 1;
                foreach (var value in fieldValue.Value)
                {
                    fieldValueRecords.Add(new FieldValueRecord<long>(cardId, fieldValue.FieldDefinition, index, value.Id));
                    ++index;
                }
            }
            updateItems.Add(cardId, fieldValue, fieldValueRecords);
        }

        /// <summary>
        /// An empty LOV value adds an item with no records, which clears the field.
        /// </summary>
        private void ConvertFieldValueToUpdateItem(long cardId, Core.FieldValueObjects.LOVFieldValue fieldValue, ref LovUpdateItems updateItems)
        {
            var fieldValueRecords = new List<FieldValueRecord<long>>();
            if (fieldValue.IsEmpty(false) == false) { fieldValueRecords.Add(new FieldValueRecord<long>(cardId, fieldValue.FieldDefinition, 1, fieldValue.Value.Id)); }
            updateItems.Add(cardId, fieldValue, fieldValueRecords);
        }

        /// <summary>
        /// LOV entries are stored by id at indexes 1, 2, 3 and so on, in list order.
        /// </summary>
        private void ConvertFieldValueToUpdateItem(long cardId, Core.FieldValueObjects.MultiLOVFieldValue fieldValue, ref LovUpdateItems updateItems)
        {
            var fieldValueRecords = new List<FieldValueRecord<long>>();
            if (fieldValue.IsEmpty(false) == false)
            {
                int index = 1;
                foreach (var value in fieldValue.Value)
                {
                    fieldValueRecords.Add(new FieldValueRecord<long>(cardId, fieldValue.FieldDefinition, index, value.Id));
                    ++index;
                }
            }
            updateItems.Add(cardId, fieldValue, fieldValueRecords);
        }

        /// <summary>
        /// A null date is treated like an empty one and adds an item with no records.
        /// </summary>
        private void ConvertFieldValueToUpdateItem(long cardId, Core.FieldValueObjects.DateFieldValue fieldValue, ref DateUpdateItems updateItems)
        {
            var fieldValueRecords = new List<FieldValueRecord<DateTime>>();
            if (fieldValue.IsEmpty(false) == false)
            {
                DateTime? value = fieldValue.Value;
                if (value != null) { fieldValueRecords.Add(new FieldValueRecord<DateTime>(cardId, fieldValue.FieldDefinition, 1, value.Value)); }
            }
            updateItems.Add(cardId, fieldValue, fieldValueRecords);
        }

        /// <summary>
        /// Dates keep their list order at indexes 1, 2, 3 and so on.
        /// </summary>
        private void ConvertFieldValueToUpdateItem(long cardId, Core.FieldValueObjects.MultiDateFieldValue fieldValue, ref DateUpdateItems updateItems)
        {
            var fieldValueRecords = new List<FieldValueRecord<DateTime>>();
            if (fieldValue.IsEmpty(false) == false)
            {
                int index = 1;
                foreach (var value in fieldValue.Value)
                {
                    fieldValueRecords.Add(new FieldValueRecord<DateTime>(cardId, fieldValue.FieldDefinition, index, value));
                    ++index;
                }
            }
            updateItems.Add(cardId, fieldValue, fieldValueRecords);
        }

        /// <summary>
        /// A null number is treated like an empty one and adds an item with no records.
        /// </summary>
        private void ConvertFieldValueToUpdateItem(long cardId, Core.FieldValueObjects.NumberFieldValue fieldValue, ref NumberUpdateItems updateItems)
        {
            var fieldValueRecords = new List<FieldValueRecord<decimal>>();
            if (fieldValue.IsEmpty(false) == false)
            {
                decimal? value = fieldValue.Value;
                if (value != null) { fieldValueRecords.Add(new FieldValueRecord<decimal>(cardId, fieldValue.FieldDefinition, 1, value.Value)); }
            }
            updateItems.Add(cardId, fieldValue, fieldValueRecords);
        }

        /// <summary>
        /// Numbers keep their list order at indexes 1, 2, 3 and so on.
        /// </summary>
        private void ConvertFieldValueToUpdateItem(long cardId, Core.FieldValueObjects.MultiNumberFieldValue fieldValue, ref NumberUpdateItems updateItems)
        {
            var fieldValueRecords = new List<FieldValueRecord<decimal>>();
            if (fieldValue.IsEmpty(false) == false)
            {
                int index = 1;
                foreach (var value in fieldValue.Value)
                {
                    fieldValueRecords.Add(new FieldValueRecord<decimal>(cardId, fieldValue.FieldDefinition, index, value));
                    ++index;
                }
            }
            updateItems.Add(cardId, fieldValue, fieldValueRecords);
        }

        /// <summary>
        /// A long string is stored as a sequence of string pieces, numbered from 1 in order. For
        /// example, three pieces become indexes 1, 2 and 3.
        /// </summary>
        private void ConvertFieldValueToUpdateItem(long cardId, Core.FieldValueObjects.LongStringFieldValue fieldValue, ref TextUpdateItems updateItems)
        {
            var fieldValueRecords = new List<FieldValueRecord<string>>();
            if (fieldValue.IsEmpty(false) == false)
            {
                int index = 1;
                foreach (var value in fieldValue.Value)
                {
                    fieldValueRecords.Add(new FieldValueRecord<string>(cardId, fieldValue.FieldDefinition, index, value));
                    ++index;
                }
            }
            updateItems.Add(cardId, fieldValue, fieldValueRecords);
        }

        /// <summary>
        /// A simple string is stored at index 1. An empty one adds an item with no records.
        /// </summary>
        private void ConvertFieldValueToUpdateItem(long cardId, Core.FieldValueObjects.StringFieldValue fieldValue, ref TextUpdateItems updateItems)
        {
            var fieldValueRecords = new List<FieldValueRecord<string>>();
            if (fieldValue.IsEmpty(false) == false) { fieldValueRecords.Add(new FieldValueRecord<string>(cardId, fieldValue.FieldDefinition, 1, fieldValue.Value)); }
            updateItems.Add(cardId, fieldValue, fieldValueRecords);
        }

        /// <summary>
        /// Each string in the list gets the next index, starting at 1.
        /// </summary>
        private void ConvertFieldValueToUpdateItem(long cardId, Core.FieldValueObjects.MultiStringFieldValue fieldValue, ref TextUpdateItems updateItems)
        {
            var fieldValueRecords = new List<FieldValueRecord<string>>();
            if (fieldValue.IsEmpty(false) == false)
            {
                int index = 1;
                foreach (var value in fieldValue.Value)
                {
                    fieldValueRecords.Add(new FieldValueRecord<string>(cardId, fieldValue.FieldDefinition, index, value));
                    ++index;
                }
            }
            updateItems.Add(cardId, fieldValue, fieldValueRecords);
        }

        /// <summary>
        /// This is the same shape as the simple string case, but it goes into the multilingual list
        /// so it is written by the MLText call.
        /// </summary>
        private void ConvertFieldValueToUpdateItem(long cardId, Core.FieldValueObjects.StringFieldValue fieldValue, ref MLTextUpdateItems updateItems)
        {
            var fieldValueRecords = new List<FieldValueRecord<string>>();
            if (fieldValue.IsEmpty(false) == false) { fieldValueRecords.Add(new FieldValueRecord<string>(cardId, fieldValue.FieldDefinition, 1, fieldValue.Value)); }
            updateItems.Add(cardId, fieldValue, fieldValueRecords);
        }

        /// <summary>
        /// Multilingual strings keep their list order at indexes 1, 2, 3 and so on.
        /// </summary>
        private void ConvertFieldValueToUpdateItem(long cardId, Core.FieldValueObjects.MultiStringFieldValue fieldValue, ref MLTextUpdateItems updateItems)
        {
            var fieldValueRecords = new List<FieldValueRecord<string>>();
            if (fieldValue.IsEmpty(false) == false)
            {
                int index = 1;
                foreach (var value in fieldValue.Value)
                {
                    fieldValueRecords.Add(new FieldValueRecord<string>(cardId, fieldValue.FieldDefinition, index, value));
                    ++index;
                }
            }
            updateItems.Add(cardId, fieldValue, fieldValueRecords);
        }
        #endregion
    }
}
