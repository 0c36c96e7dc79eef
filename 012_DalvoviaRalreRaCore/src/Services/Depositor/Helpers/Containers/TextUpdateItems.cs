using Dalvovia.RalreRa.Core.FieldValueObjects.Base;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Core.Services.Depositor.Helpers.Base;
using System.Collections.Generic;

namespace Dalvovia.RalreRa.Core.Services.Depositor.Helpers.Containers
{
    /// <summary>
    /// Collects text update items and binds them to the value table named for the string field
    /// type.
    /// </summary>
    internal class TextUpdateItems : UpdateItems<TextUpdateItem, string>
    {
        public TextUpdateItems()
            : base(FieldDefinition.GetValueTableName(FieldType.Text))
        {
        }

        protected override TextUpdateItem Create(long cardId, FieldValue fieldValue, List<FieldValueRecord<string>> values)
        {
            return new TextUpdateItem(cardId, fieldValue, values);
        }
    }
}
