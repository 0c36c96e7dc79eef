/*
 * Update item for list-of-values fields, whose values are long ids. The constructor passes
 * everything straight to UpdateItem<long>.
 */
using System.Collections.Generic;
using Dalvovia.RalreRa.Core.FieldValueObjects.Base;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Core.Services.Depositor.Helpers.Base;

namespace Dalvovia.RalreRa.Core.Services.Depositor.Helpers
{
    internal class LovUpdateItem : UpdateItem<long>
    {
        public LovUpdateItem(long cardId, FieldValue fieldValue, List<FieldValueRecord<long>> values)
            : base(cardId, fieldValue, values)
        {
        }
    }
}
