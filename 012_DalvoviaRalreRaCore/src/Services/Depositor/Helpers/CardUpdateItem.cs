/*
 * Update item for card-reference fields, whose values are long card ids. The constructor passes
 * the card id, field value and record list straight to UpdateItem<long>.
 */
using System.Collections.Generic;
using Dalvovia.RalreRa.Core.FieldValueObjects.Base;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Core.Services.Depositor.Helpers.Base;

namespace Dalvovia.RalreRa.Core.Services.Depositor.Helpers
{
    internal class CardUpdateItem : UpdateItem<long>
    {
        public CardUpdateItem(long cardId, FieldValue fieldValue, List<FieldValueRecord<long>> values)
            : base(cardId, fieldValue, values)
        {
        }
    }
}
