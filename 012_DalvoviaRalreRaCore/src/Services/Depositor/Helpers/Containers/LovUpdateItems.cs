/*
 * Collects list-of-values update items. The base receives the value table name for FieldType.LOV,
 * and Create wraps each card's long records in a LovUpdateItem.
 */
using Dalvovia.RalreRa.Core.FieldValueObjects.Base;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Core.Services.Depositor.Helpers.Base;
using System.Collections.Generic;

namespace Dalvovia.RalreRa.Core.Services.Depositor.Helpers.Containers
{
    internal class LovUpdateItems : UpdateItems<LovUpdateItem, long>
    {
        public LovUpdateItems()
            : base(FieldDefinition.GetValueTableName(FieldType.LOV))
        {
        }

        protected override LovUpdateItem Create(long cardId, FieldValue fieldValue, List<FieldValueRecord<long>> values)
        {
            return new LovUpdateItem(cardId, fieldValue, values);
        }
    }
}
