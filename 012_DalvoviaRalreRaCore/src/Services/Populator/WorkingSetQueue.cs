using System;
using System.Collections.Generic;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Setup.CardTypeSetup;

namespace Dalvovia.RalreRa.Core.Services.Populator
{
    /// <summary>
    /// Internal data structure with ordered workingsets by fieldtype.
    /// For every fieldtype <see cref="FieldDefinition"/> (unique <see cref="FieldDefinition.Id"/> instances) an ordered queue 
    /// says which <see cref="WorkingSetItem.WorkingSetField"/> needs to be populated next if the field was enumerated on the CardType definition.
    /// </summary>
    internal class WorkingSetQueue
    {
        #region Member fields
        private Dictionary<long, Queue<WorkingSetItem>> _dict = new Dictionary<long, Queue<WorkingSetItem>>();
        /// <summary>
        /// Keys are the field type names, so type groups are visited in the string order of
        /// Type.ToString(), not the numeric order of the type.
        /// </summary>
        private SortedList<string, List<long>> _fieldTypeIdsCollection = new SortedList<string, List<long>>();
        private Dictionary<long, FieldDefinition> _uniqueFields = new Dictionary<long, FieldDefinition>();
        #endregion Member fields

        #region Constructors - Initialize datastructure
        public WorkingSetQueue(LevelCards levelCards, DocumentCards documentCards, FieldSet fieldSet)
        {
            // With no field set every collection stays empty: TryGetNextField returns null, the
            // Try methods fail and Count returns 0.
            if (fieldSet == null)  // For tests purposes so that we can instantiate a WorkingSetQueue without any valid fieldset
            {
                return;
            }
            InitializeFieldCollections(fieldSet);
            InitializeWorkingSetToDoList(levelCards, documentCards, fieldSet);
        }

        /// <summary>
        /// Fill internal collections '_uniqueFields' and '_fieldTypeIdsCollection' off all unique fields, sorted by type
        /// </summary>
        /// <param name="fieldSet"></param>
        private void InitializeFieldCollections(FieldSet fieldSet)
        {
            foreach (var cardTypeDefinition in fieldSet)
            { // per CardTypeDefinition
                foreach (var fieldDefinition in cardTypeDefinition.Definitions)
                    // localize all unique field[typeId]
                {
                    // The first definition seen for an Id is kept; later definitions with the same
                    // Id are ignored, so each Id appears once in one type group.
                    if (!_uniqueFields.TryGetValue(fieldDefinition.Id, out FieldDefinition fd))
                    {
                        if (!_fieldTypeIdsCollection.TryGetValue(fieldDefinition.Type.ToString(), out List<long> fieldIds))
                        {
                            fieldIds = new List<long>();
                            _fieldTypeIdsCollection.Add(fieldDefinition.Type.ToString(), fieldIds);
                        }
                        fieldIds.Add(fieldDefinition.Id);
                        _uniqueFields.Add(fieldDefinition.Id, (FieldDefinition)fieldDefinition);
                    }
                }
            }
        }

        /// <summary>
        /// Fill _dict with a queue of workingset items per unique field
        /// <paramref name="levelCards"/>
        /// <paramref name="fieldSet"/>
        /// </summary>
        private void InitializeWorkingSetToDoList(LevelCards levelCards, DocumentCards documentCards, FieldSet fieldSet)
        {
            foreach (var fieldIdCollectionByType in _fieldTypeIdsCollection.Values)
            {  // Per field type collection
                // Ids are sorted ascending within their type, so queues are added to _dict type
                // group by type group, lowest Id first.
                fieldIdCollectionByType.Sort();
                foreach (var fieldId in fieldIdCollectionByType)
                {  // Per individual unique field.Id
                    Queue<WorkingSetItem> _forEachField = new Queue<WorkingSetItem>();
                    // Add cannot meet a duplicate key here, because the Ids come from
                    // _uniqueFields.
                    _dict.Add(fieldId, _forEachField);
                    FieldDefinition fieldDefinition = _uniqueFields[fieldId];

                    foreach (LevelCard levelCard in levelCards)
                    {
                        CardTypeDefinition cardTypeDefinition = null;
                        CardTypeElement cardTypeElement = levelCard.CardTypeElement;
                        // A level card is skipped when its card type has no definition in the
                        // field set, or that definition lacks this field's element.
                        if (fieldSet.TryGetValue(cardTypeElement, out cardTypeDefinition)
                            && cardTypeDefinition.Definitions.Exists(fieldDefinition.Element))
                        {
                            _forEachField.Enqueue(
                                new WorkingSetItem(
                                    levelCard.CardId,
                                    cardTypeDefinition,
                                    levelCard.IshLevel,
                                    fieldDefinition));
                        }
                    }
                    // Do the same for Document level
                    CardTypeDefinition documentCardTypeDefinition = null;
                    // Document items are queued after all level card items of the same field, and
                    // only when the Document card type defines this field.
                    if (fieldSet.TryGetValue(CardTypeElement.ELECTRONIC_DOCUMENT, out documentCardTypeDefinition)
                        && documentCardTypeDefinition.Definitions.Exists(fieldDefinition.Element))
                    {
                        foreach (var documentCard in documentCards)
                        {
                            _forEachField.Enqueue(
                                new WorkingSetItem(
                                    documentCard.CardId,
                                    documentCardTypeDefinition,
                                    documentCard.IshLevel,
                                    fieldDefinition));
                        }
                    }
                }
            }
        }
        #endregion

        #region Methods - Process datastructure
        /// <summary>
        /// Finds first <see cref="FieldDefinition"/> that has an unprocessed <see cref="WorkingSetItem"/>.
        /// The empty <see cref="Queue{WorkingSetItem}"/> instances found before it are removed from _dict
        /// </summary>
        public FieldDefinition TryGetNextField()
        {
            // Empty queues are collected first and removed after the loop, because changing _dict
            // while enumerating it throws.
            List<long> emptyFieldTypeIdCollection = new List<long>();
            FieldDefinition fieldDefinition = null;
            // The order in which fields are handed out is the enumeration order of _dict.
            foreach (KeyValuePair<long, Queue<WorkingSetItem>> keyValuePair in _dict)
            {
                // Only queues before the first non-empty one are removed; empty queues after it
                // stay until a later call reaches them.
                if (keyValuePair.Value.Count > 0)
                {
                    fieldDefinition = _uniqueFields[keyValuePair.Key];
                    break;
                }
                emptyFieldTypeIdCollection.Add(keyValuePair.Key);
            }
            foreach (var emptyFieldTypeId in emptyFieldTypeIdCollection)
            {
                _dict.Remove(emptyFieldTypeId);
            }
            // Null means every queue is empty, or the field set was null.
            return fieldDefinition;
        }

        /// <summary>
        /// Try to extract next <see cref="WorkingSetItem"/> of desired type
        /// </summary>
        /// <param name="fieldId"></param>
        public WorkingSetItem TryDequeueWorkItem(long fieldId)
        {
            // An emptied queue stays in _dict until TryGetNextField removes it, so an Id can be
            // present with nothing left to take.
            if (_dict.TryGetValue(fieldId, out Queue<WorkingSetItem> levelCardElementDefinitionPairs) && levelCardElementDefinitionPairs.Count > 0)
            {
                // Items come out in the order they were queued: level cards in enumeration order,
                // then document cards.
                return levelCardElementDefinitionPairs.Dequeue();
            }
            return null;
        }

        /// <summary>
        /// Try to look-ahead next <see cref="WorkingSetItem"/> of desired type"/>
        /// </summary>
        /// <param name="fieldId"></param>
        /// <param name="workingSetItem">Next workingset item</param>
        public bool TryPeekWorkItem(long fieldId, out WorkingSetItem workingSetItem)
        {
            if (_dict.TryGetValue(fieldId, out Queue<WorkingSetItem> levelCardElementDefinitionPairs) && levelCardElementDefinitionPairs.Count > 0)
            {
                workingSetItem = levelCardElementDefinitionPairs.Peek();
                return true;
            }
            workingSetItem = null;
            return false;
        }

        /// <summary>
        /// Calculate number of <see cref="WorkingSetItem"/> in queue with desired type 'definition'
        /// </summary>
        /// <param name="fieldId"></param>
        public long Count(long fieldId)
        {
            // Returns 0 both for an unknown Id and for a field whose empty queue was already
            // removed.
            if (_dict.TryGetValue(fieldId, out Queue<WorkingSetItem> levelCardElementDefinitionPairs))
            {
                return levelCardElementDefinitionPairs.Count;
            }
            return 0;
        }
        #endregion
    }
}
