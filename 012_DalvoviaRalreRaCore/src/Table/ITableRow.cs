/*
 * A table row gives its field values as a list.
 */
using System.Collections.Generic;
using Dalvovia.RalreRa.Core.Table.FieldValues;

namespace Dalvovia.RalreRa.Core.Table
{
    public interface ITableRow
    {
        List<TableFieldValue> GetValues();
    }
}
