/*
 * Collects number update items. The base receives the value table name for FieldType.Number, and
 * Create wraps each card's decimal records in a NumberUpdateItem.
 */
using Dalvovia.RalreRa.Core.FieldValueObjects.Base;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Core.Services.Depositor.Helpers.Base;
using System.Collections.Generic;

namespace Dalvovia.RalreRa.Core.Services.Depositor.Helpers.Containers
{
    internal class NumberUpdateItems : UpdateItems<NumberUpdateItem, decimal>
    {
        public NumberUpdateItems()
            : base(FieldDefinition.GetValueTableName(FieldType.Number))
        {
        }

        protected override NumberUpdateItem Create(long cardId, FieldValue fieldValue, List<FieldValueRecord<decimal>> values)
        {
            return new NumberUpdateItem(cardId, fieldValue, values);
        }
    }
}
