/*
 * Holds the columns of a named table in a dictionary keyed by column name. Columns are added one
 * at a time, then fetched by name or walked with foreach. A failed lookup is turned into a
 * configuration exception that names the table and the column.
 */
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Dalvovia.Utilities.Common;

namespace Dalvovia.RalreRa.Configuration.Setup.Table
{
    [SuppressMessage("ReSharper", "ClassNeverInstantiated.Global")]
    [SuppressMessage("ReSharper", "InconsistentNaming")]
    [SuppressMessage("ReSharper", "UnusedAutoPropertyAccessor.Global")]
    public class TableDefinition
    {
        /// <summary>
        /// Keys use the default comparer, so column names are matched with case.
        /// </summary>
        private readonly Dictionary<string, ColumnDefinition> _columnDefinitions;

        public string Name { get; }

        public ColumnDefinition this[string columnName]
        {
            get
            {
                try
                {
                    // Any lookup failure, whether a missing name or a null name, is reported below
                    // as an invalid column.
                    return _columnDefinitions[columnName];
                }
                catch
                {
                    throw new DatabaseConfigurationInvalidColumnException("The table " + Name + " does not have column " + columnName);
                }
            }
        }

        public TableDefinition(string name)
        {
            this._columnDefinitions = new Dictionary<string, ColumnDefinition>();
            this.Name = name;
        }

        public void Add(ColumnDefinition columnDefinition)
        {
            // Adding a second column with the same name throws, so each name maps to one column.
            _columnDefinitions.Add(columnDefinition.Name, columnDefinition);
        }

        /// <summary>
        /// This public method lets foreach walk the columns even though the class declares no
        /// enumerable interface.
        /// </summary>
        public IEnumerator<ColumnDefinition> GetEnumerator()
        {
            return new DictionaryEnumerator<string, ColumnDefinition>(_columnDefinitions);
        }
    }
}
