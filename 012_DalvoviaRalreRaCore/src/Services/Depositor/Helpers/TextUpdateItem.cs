/*
 * Update item for plain text fields, holding string records. The constructor passes everything
 * straight to UpdateItem<string>.
 */
using System.Collections.Generic;
using Dalvovia.RalreRa.Core.FieldValueObjects.Base;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Core.Services.Depositor.Helpers.Base;

namespace Dalvovia.RalreRa.Core.Services.Depositor.Helpers
{
    internal class TextUpdateItem : UpdateItem<string>
    {
        public TextUpdateItem(long cardId, FieldValue fieldValue, List<FieldValueRecord<string>> values)
            : base(cardId, fieldValue, values)
        {
        }
    }
}
