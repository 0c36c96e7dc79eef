/*
 * Turns one result row into a list of typed field values, one per result column, built once in the
 * constructor and kept together with the source row.
 */
using System.Collections.Generic;
using System.Data;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Core.Factories;
using Dalvovia.RalreRa.Core.Table.FieldValues;

namespace Dalvovia.RalreRa.Core.Table.Selector
{
    /// <summary>
    /// Represents a record in a <see cref="FilterResultSet"/>
    /// </summary>
    public class FilterResultSetEntry
    {
        /// <summary>
        /// Filled in the constructor in the order the columns collection yields them; Values hands
        /// out this same list, so changes made through it change the entry.
        /// </summary>
        private List<TableFieldValue> _values = new List<TableFieldValue>();

        public List<TableFieldValue> Values
        {
            get { return _values; }
        }
        /// <summary>
        /// Initialize the columns of the filterresult.
        /// </summary>
        public FilterResultSetEntry(DataRow resultSetEntry, FilterResultSetColumns columns)
        {
            this.ResultSetEntry = resultSetEntry;
            Initialize(resultSetEntry, columns);
        }

        public DataRow ResultSetEntry { get; private set; }
        

        /// <summary>
        /// Initialize the result
        /// </summary>
        private void Initialize(DataRow resultSetEntry, FilterResultSetColumns columns)
        {
            foreach (FilterResultSetColumn column in columns)
            {
                // The factory reads the row by the column alias, which is the DataColumn name,
                // while the column definition supplies the type.
                TableFieldValue tableFieldValue = TableFieldValueFactory.GenerateTableFieldValue(column.ColumnDefinition, resultSetEntry, column.ColumnAlias);
                _values.Add(tableFieldValue);
            }
        }
    }
}
