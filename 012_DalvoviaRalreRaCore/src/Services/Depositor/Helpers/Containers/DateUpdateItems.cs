/*
 * Collects date update items. The base receives the value table name for FieldType.Date, and
 * Create wraps each card's DateTime records in a DateUpdateItem for the date insert path.
 */
using System;
using Dalvovia.RalreRa.Core.FieldValueObjects.Base;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Core.Services.Depositor.Helpers.Base;
using System.Collections.Generic;

namespace Dalvovia.RalreRa.Core.Services.Depositor.Helpers.Containers
{
    internal class DateUpdateItems : UpdateItems<DateUpdateItem, DateTime>
    {
        public DateUpdateItems()
            : base(FieldDefinition.GetValueTableName(FieldType.Date))
        {
        }

        protected override DateUpdateItem Create(long cardId, FieldValue fieldValue, List<FieldValueRecord<DateTime>> values)
        {
            return new DateUpdateItem(cardId, fieldValue, values);
        }
    }
}
