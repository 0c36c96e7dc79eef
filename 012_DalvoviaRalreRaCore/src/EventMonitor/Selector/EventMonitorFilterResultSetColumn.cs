using System.Data;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Setup.Table;
using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Core.EventMonitor.Selector
{
    /// <summary>
    /// A cached version of a specific Column you're interested in for a certain level
    /// </summary>
    public class EventMonitorFilterResultSetColumn
    {
        public EventMonitorFilterResultSetColumn(DataColumn dataColumn)
        {
            ColumnAlias = dataColumn.ColumnName;
            string column;
            // Only PROGRESSID and DETAILID are taken as they stand; every other alias must have
            // the form LEVEL_COLUMN.
            switch (ColumnAlias)
            {
                case "PROGRESSID":
                    Level = ISHEventMonitorLevel.Progress;
                    column = ColumnAlias;
                    break;
                case "DETAILID":
                    Level = ISHEventMonitorLevel.Detail;
                    column = ColumnAlias;
                    break;
                default:
                    SplitColumnAlias(out column);
                    break;
            }
            // The level decides the table definition, and the column must exist in that table.
            TableDefinition = ProjectConfiguration.Current.TableSetup.GetTableDefinition(Level);
            ColumnDefinition = TableDefinition[column];
        }
        
        /// <summary>
        /// FilterResultSetColumn for the ColumnAlias, resolved to level
        /// </summary>
        public string ColumnAlias { get; private set; }
        /// <summary>
        /// Level of the column determined based on the ColumnAlias
        /// </summary>
        public ISHEventMonitorLevel Level { get; private set; }
        /// <summary>
        /// TableDefinition that has been resolved based on the level and its column postfix
        /// </summary>
        public TableDefinition TableDefinition { get; private set; }
        /// <summary>
        /// ColumnDefinition that has been resolved from the TableDefinition
        /// </summary>
        public ColumnDefinition ColumnDefinition { get; private set; }
        /// <summary>
        /// Convenience helper for the column name
        /// </summary>
        public string Name { 
            get { return ColumnDefinition.Name; }
        }

        private void SplitColumnAlias(out string name)
        {
            // An alias must split into exactly two parts: "PROG_STATUS" gives Progress and
            // "STATUS", while a name that itself contains an underscore is rejected.
            var columnParts = ColumnAlias.Split(new[] { "_" }, System.StringSplitOptions.RemoveEmptyEntries);
            if (columnParts.Length != 2) throw new InvalidValueException(this.ColumnAlias, "No valid 'ISHEventMonitorLevel' postfix found.");
            switch (columnParts[0])
            {
                case "PROG":
                    Level = ISHEventMonitorLevel.Progress;
                    break;
                case "DET":
                    Level = ISHEventMonitorLevel.Detail;
                    break;
                case "DATA":
                    Level = ISHEventMonitorLevel.Data;
                    break;
                default:
                    throw new InvalidValueException(this.ColumnAlias, "No valid 'ISHEventMonitorLevel' postfix found.");
            }
            name = columnParts[1];
        }
    }
}
