using System.Linq;
using System.Text;
using Dalvovia.RalreRa.Core.Table.Selector.Interfaces;
using Dalvovia.RalreRa.Configuration.Setup.Table;
using Dalvovia.Utilities.Common.Exceptions;




namespace Dalvovia.RalreRa.Core.EventMonitor.Selector
{
    /// <summary>
    /// Maps event-monitor table names to the short SQL aliases used in the FROM clauses and to the
    /// prefixed column aliases used in the result rows.
    /// </summary>
    class EventMonitorSelectorAssist : ITableSelectorAssist
    {
        /// <summary>
        /// Yields "alias.COLUMN", for example p.PROGRESSID, matching the aliases that GenerateQuery
        /// gives the tables.
        /// </summary>
        public string GetColumnName(ColumnDefinition columnDefinition)
        {
            return $"{GetTableAlias(columnDefinition.TableDefinition)}.{columnDefinition.Name}";
        }

        /// <summary>
        /// Returns the ColumnAlias of a columnDefinition, for example : PROGRESSID of ISH_EVENTPROGRESS is returned as PROG_PROGRESSID
        /// </summary>
        /// <param name="columnDefinition">the ColumnDefinition of the database column for which the ColumnAlias is returned</param>
        /// <returns>a ColumnAlias on the form Prefix_Colname: where Prefix is PROG, DET or DATA depending on the table and Colname is the name of the column</returns>
        public string GetColumnAlias(ColumnDefinition columnDefinition)
        {
            // Prefixes keep same-named columns apart, for example PROGRESSID on both the progress
            // and detail tables becomes PROG_PROGRESSID and DET_PROGRESSID.
            System.Text.StringBuilder columnAlias = new StringBuilder();
            switch (columnDefinition.TableDefinition.Name)
            {
                case "ISH_EVENTPROGRESS":
                    columnAlias.Append("PROG");
                    break;
                case "ISH_EVENTPROGRESSDETAILS":
                    columnAlias.Append("DET");
                    break;
                case "ISH_EVENTPROGRESSDATA":
                    columnAlias.Append("DATA");
                    break;
                default:
                    // Only the three event-monitor tables are accepted; any other table name
                    // throws.
                    throw new InvalidParameterException("TableName", columnDefinition.TableDefinition.Name, "");
            }
            columnAlias.Append("_");
            columnAlias.Append(columnDefinition.Name);

            return columnAlias.ToString();
        }

        /// <summary>
        /// Returns the TableAlias of a tableDefinition
        /// </summary>
        /// <param name="tableDefinition">The table definition of a table</param>
        /// <returns>the TableAlias</returns>
        public string GetTableAlias(TableDefinition tableDefinition)
        {
            return GetTableAlias(tableDefinition.Name);
        }

        /// <summary>
        /// Returns the TableAlias of a table name
        /// </summary>
        /// <param name="tableName">The table name of a table</param>
        /// <returns>the TableAlias</returns>
        public string GetTableAlias(string tableName)
        {
            // These aliases must match the ones used in the FROM clauses, since both come from
            // this method.
            switch (tableName)
            {
                case "ISH_EVENTPROGRESS":
                    return "p";
                case "ISH_EVENTPROGRESSDETAILS":
                    return "d";
                case "ISH_EVENTPROGRESSDATA":
                    return "data";
                default:
                    throw new InvalidParameterException("TableName", tableName, "");
            }
        }
    }
}
