using Dalvovia.RalreRa.Configuration.Setup.Table;
using Dalvovia.RalreRa.Core.Table.Selector.Interfaces;

namespace Dalvovia.RalreRa.Core.Table.Selector
{
    #region <TableSelector>

    /// <summary>
    /// Used for <see cref="TableSelector"/> to create (a valid) query, it is capable of providing context specific formatted components.
    /// For example the Pivot-enabled TableSelector requires the table name attached to the column to avoid ambiguarity e.g. fielddefinition.ID.
    /// </summary>
    internal class TableSelectorAssist : ITableSelectorAssist
    {
        /// <summary>
        /// This plain selector returns bare column names and empty table aliases, so generated
        /// queries reference a single table without qualification.
        /// </summary>
        public string GetColumnName(ColumnDefinition columnDefinition)
        {
            return columnDefinition.Name;
        }
        public string GetColumnAlias(ColumnDefinition columnDefinition)
        {
            // The alias equals the column name, which keeps result columns named after their
            // definitions so FilterResultSetColumn can resolve them.
            return GetColumnName(columnDefinition);
        }
        public string GetTableAlias(TableDefinition tableDefinition)
        {
            return string.Empty;
        }
        public string GetTableAlias(string tableName)
        {
            return string.Empty;
        }
    }
    #endregion // </TableSelector>
}
