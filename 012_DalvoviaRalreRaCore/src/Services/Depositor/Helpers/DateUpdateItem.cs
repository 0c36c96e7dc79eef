/*
 * Update item for date fields, holding DateTime records. The constructor passes the card id, field
 * value and records straight to UpdateItem<DateTime>.
 */
using System.Collections.Generic;
using System;
using Dalvovia.RalreRa.Core.FieldValueObjects.Base;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Core.Services.Depositor.Helpers.Base;

namespace Dalvovia.RalreRa.Core.Services.Depositor.Helpers
{
    internal class DateUpdateItem : UpdateItem<DateTime>
    {
        public DateUpdateItem(long cardId, FieldValue fieldValue, List<FieldValueRecord<DateTime>> values)
            : base(cardId, fieldValue, values)
        {
        }
    }
}
