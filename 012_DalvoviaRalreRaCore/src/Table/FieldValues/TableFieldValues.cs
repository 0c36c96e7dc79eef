/*
 * Collection of field values keyed by level and column name, so the same column can be stored once
 * per level. Calls without a level use the text of ISHLevel.Web as the level.
 */
using System;
using System.Collections.Generic;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Setup.Table;
using Dalvovia.Utilities.Common;

namespace Dalvovia.RalreRa.Core.Table.FieldValues
{
    /// <summary>
    /// Generic class for a Collections of Table Field Values
    /// </summary>
    public class TableFieldValues
    {
        /// <summary>
        /// Keys have the form level + "=" + column name; for example, level "Logical" and column
        /// "FTITLE" give "Logical=FTITLE".
        /// </summary>
        private Dictionary<string, TableFieldValue> _list = new Dictionary<string, TableFieldValue>();

        private const string KeyFieldsDictionarySeparator = "=";
        private string _defaultISHLevel = Dalvovia.RalreRa.Configuration.Enumerations.ToStringFast(ISHLevel.Web);

        public void Add(TableFieldValue tableFieldValue) => this.Add(tableFieldValue, this._defaultISHLevel);
        
        /// <summary>
        /// Dictionary.Add throws ArgumentException when the same column is added twice at the same
        /// level.
        /// </summary>
        public void Add(TableFieldValue tableFieldValue, string level) => this._list.Add(this.GenerateKey(tableFieldValue, level), tableFieldValue);

        public bool Contains(TableFieldValue tableFieldValue) => this.Contains(tableFieldValue, this._defaultISHLevel);

        public bool Contains(TableFieldValue tableFieldValue, string level) => this._list.ContainsKey(this.GenerateKey(tableFieldValue, level));

        /// <summary>
        /// Lets a caller check for a column by name without building a field value.
        /// </summary>
        public bool Contains(string columnName, string level) => this._list.ContainsKey(this.GenerateKey(columnName, level));

        /// <summary>
        /// A public GetEnumerator is enough for foreach to walk the collection.
        /// </summary>
        public IEnumerator<TableFieldValue> GetEnumerator() => new DictionaryEnumerator<string, TableFieldValue>(this._list);

        private string GenerateKey(TableFieldValue tableFieldValue, string level) => this.GenerateKey(
            tableFieldValue.ColumnDefinition.Name, level);

        private string GenerateKey(string columnName, string level) => level + "=" + columnName;
    }
}
