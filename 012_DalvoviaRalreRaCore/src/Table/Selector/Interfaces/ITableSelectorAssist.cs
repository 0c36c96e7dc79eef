using System.Data.Common;
using Dalvovia.RalreRa.Configuration.Setup.Table;

namespace Dalvovia.RalreRa.Core.Table.Selector.Interfaces
{
    /// <summary>
    /// Internal implementation detail for building the TableSelector queries.
    /// </summary>
    /// <remarks>
    /// I did not expose this interface on the TableSelector, as I wanted to better test the SQL query generation
    /// and it allows for providing very light-weight overloads for the TableSelector. However, I wanted to control
    /// these implementations closely.
    /// </remarks>
    internal interface ITableSelectorAssist
    {
        /// <summary>
        /// Builds the column and table names used in generated table queries.
        /// </summary>
        string GetColumnName(ColumnDefinition columnDefinition);
        /// <summary>
        /// Column and table aliases have to match between select and where clauses of one query.
        /// </summary>
        string GetColumnAlias(ColumnDefinition columnDefinition);
        string GetTableAlias(TableDefinition tableDefinition);
        /// <summary>
        /// Alias can also be asked for by table name alone.
        /// </summary>
        string GetTableAlias(string tableName);
    }
}
