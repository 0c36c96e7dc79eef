/*
 * Collects multilingual text update items. The base receives the value table name for
 * FieldType.MLText, and Create wraps each card's string records in an MLTextUpdateItem.
 */
using Dalvovia.RalreRa.Core.FieldValueObjects.Base;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Core.Services.Depositor.Helpers.Base;
using System.Collections.Generic;

namespace Dalvovia.RalreRa.Core.Services.Depositor.Helpers.Containers
{
    internal class MLTextUpdateItems : UpdateItems<MLTextUpdateItem, string>
    {
        public MLTextUpdateItems()
            : base(FieldDefinition.GetValueTableName(FieldType.MLText))
        {
        }

        protected override MLTextUpdateItem Create(long cardId, FieldValue fieldValue, List<FieldValueRecord<string>> values)
        {
            return new MLTextUpdateItem(cardId, fieldValue, values);
        }
    }
}
