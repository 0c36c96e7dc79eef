using System.Data;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Setup.Table;

namespace Dalvovia.RalreRa.Core.Table.Selector
{
    /// <summary>
    /// Describes a column in the filter resultset
    /// </summary>
    public class FilterResultSetColumn
    {
        private string _columnAlias;
        private TableDefinition _tableDefinition;
        private ColumnDefinition _columnDefinition;


        /// <summary>
        /// Gets the columnalias
        /// </summary>
        public string ColumnAlias
        {
            get { return _columnAlias; }
        }

        /// <summary>
        /// Gets the tabledefinition
        /// </summary>
        public TableDefinition TableDefinition
        {
            get { return _tableDefinition; }
        }

        /// <summary>
        /// Gets the columnDefinition
        /// </summary>
        public ColumnDefinition ColumnDefinition
        {
            get { return _columnDefinition; }
        }


        /// <summary>
        /// Get the name of the selected column
        /// </summary>
        public string Name
        {
            get { return _columnDefinition.Name; }
        }

        

        /// <summary>
        /// Initialize the column definition
        /// </summary>
        public FilterResultSetColumn(DataTable dataTable, DataColumn dataColumn)
        {
            // Set default values
            _columnAlias = dataColumn.ColumnName;
            // The DataTable name must be a table in the project table setup and the DataColumn
            // name a column of it; the lookup uses the result column name, so an aliased column
            // must still carry the real column name.
            _tableDefinition = ProjectConfiguration.Current.TableSetup[dataTable.TableName];
            _columnDefinition = _tableDefinition[dataColumn.ColumnName];
        }
    }
}
