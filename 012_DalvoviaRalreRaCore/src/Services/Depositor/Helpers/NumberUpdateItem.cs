/*
 * Update item for number fields, holding decimal records. The constructor passes everything
 * straight to UpdateItem<decimal>.
 */
using System.Collections.Generic;
using Dalvovia.RalreRa.Core.FieldValueObjects.Base;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Core.Services.Depositor.Helpers.Base;

namespace Dalvovia.RalreRa.Core.Services.Depositor.Helpers
{
    internal class NumberUpdateItem : UpdateItem<decimal>
    {
        public NumberUpdateItem(long cardId, FieldValue fieldValue, List<FieldValueRecord<decimal>> values)
            : base(cardId, fieldValue, values)
        {
        }
    }
}
