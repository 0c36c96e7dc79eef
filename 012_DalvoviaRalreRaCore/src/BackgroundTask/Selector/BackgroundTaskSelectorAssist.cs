/*
 * Supplies the SQL naming rules for background-task queries to the generic table selector through
 * ITableSelectorAssist. It covers table aliases, qualified column names and result column aliases
 * for ISH_BTTASK and ISH_BTHISTORY, and any other table throws InvalidParameterException.
 */
using System.Text;
using Dalvovia.RalreRa.Configuration.Setup.Table;
using Dalvovia.RalreRa.Core.Table.Selector.Interfaces;
using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Core.BackgroundTask.Selector
{
    internal class BackgroundTaskSelectorAssist : ITableSelectorAssist
    {
        public string GetColumnName(ColumnDefinition columnDefinition)
        {
            // Qualifies the column with its table alias. For example, column STATUS of ISH_BTTASK
            // becomes "t.STATUS".
            return GetTableAlias(columnDefinition.TableDefinition) + "." + columnDefinition.Name;
        }
        /// <summary>
        /// Produces TASK_name or HIST_name, which is the form BackgroundTaskFilterResultSetColumn
        /// splits back into a level and a name.
        /// </summary>
        public string GetColumnAlias(ColumnDefinition columnDefinition)
        {
            StringBuilder fieldAlias = new StringBuilder();
            switch (columnDefinition.TableDefinition.Name)
            {
                case "ISH_BTTASK":
                    fieldAlias.Append("TASK");
                    break;
                case "ISH_BTHISTORY":
                    fieldAlias.Append("HIST");
                    break;
                default:
                    throw new InvalidParameterException("TableName", columnDefinition.TableDefinition.Name, "");
            }
            fieldAlias.Append("_");
            fieldAlias.Append(columnDefinition.Name);
            return fieldAlias.ToString();
        }
        public string GetTableAlias(TableDefinition tableDefinition)
        {
            return GetTableAlias(tableDefinition.Name);
        }
        /// <summary>
        /// Maps ISH_BTTASK to "t" and ISH_BTHISTORY to "h". GetColumnName depends on these aliases
        /// matching the ones used in the query's table references.
        /// </summary>
        public string GetTableAlias(string tableName)
        {
            switch (tableName)
            {
                case "ISH_BTTASK":
                    return "t";
                case "ISH_BTHISTORY":
                    return "h";
                default:
                    throw new InvalidParameterException("TableName", tableName, "");
            }
        }
    }
}
