/*
 * Collects card-reference update items. The base receives the value table name for FieldType.Card,
 * and Create wraps each card's long records in a CardUpdateItem.
 */
using Dalvovia.RalreRa.Core.FieldValueObjects.Base;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Core.Services.Depositor.Helpers.Base;
using System.Collections.Generic;

namespace Dalvovia.RalreRa.Core.Services.Depositor.Helpers.Containers
{
    internal class CardUpdateItems : UpdateItems<CardUpdateItem, long>
    {
        public CardUpdateItems()
            : base(FieldDefinition.GetValueTableName(FieldType.Card))
        {
        }

        protected override CardUpdateItem Create(long cardId, FieldValue fieldValue, List<FieldValueRecord<long>> values)
        {
            return new CardUpdateItem(cardId, fieldValue, values);
        }
    }
}
