using System;
using System.Collections.Generic;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Setup.CardTypeSetup;
using Dalvovia.RalreRa.Configuration.Setup.Table;
using Dalvovia.RalreRa.Core.Factories;
using Dalvovia.RalreRa.Core.Management;
using Dalvovia.RalreRa.Core.Table.FieldValues;
using Dalvovia.Utilities.Common.Exceptions;
using Dalvovia.Utilities.Logging;

namespace Dalvovia.RalreRa.Core.Table
{
    /// <summary>
    /// This abstract class is used by the core table managers. A table manager is a column oriented class. When you change a column
    /// value you don't lock a complete row for this this purpose you create a manager for each table.
    /// </summary>
    public abstract class TableRow : ITableRow
    {
        /// <summary>
        /// Gets the project wide log service
        /// </summary>
        protected ILogService LogService => _logService;
        /// <summary>
        /// The logger is static, so every row instance of every derived table shares one log
        /// service.
        /// </summary>
        private static ILogService _logService = Dalvovia.Utilities.Logging.LogService.Create();
        private TableDefinition _tableDefinition;
        /// <summary>
        /// Keyed by column name, so a row holds at most one value per column; Add turns a second
        /// value for the same name into a DuplicateValueErrorException.
        /// </summary>
        private Dictionary<string, TableFieldValue> _values;
        private LOVValueManagement _lovManagement = null;

        /// <summary>
        /// Get the current tabledefinition
        /// </summary>
        public TableDefinition TableDefinition
        {
            get { return _tableDefinition; }
        }

        /// <summary>
        /// Get a list of values of the current table
        /// </summary>
        protected Dictionary<string, TableFieldValue> Values {
            get {
                return _values;
            }
        }

        /// <summary>
        /// get one value of the table by column name
        /// </summary>
        /// <param name="columnName">Table columnname</param>
        /// <returns></returns>
        public TableFieldValue this[string columnName]
        {   
            get
            {
                return _values[columnName];
            }
        }

        /// <summary>
        /// LOVManagement Instance
        /// </summary>
        protected LOVValueManagement LovManagement
        {
            get
            {
                // Created on first use only, so rows that never resolve a LOV value never build a
                // LOVValueManagement.
                if (_lovManagement == null) { _lovManagement = new LOVValueManagement(null); }
                return _lovManagement;
            }
        }

        

        /// <summary>
        /// The constructor needs a tablerow definition
        /// </summary>
        /// <param name="tableDefinition">The table rowdefinition</param>
        public TableRow(TableDefinition tableDefinition)
        {
            _tableDefinition = tableDefinition;
            _values = new Dictionary<string, TableFieldValue>();
        }

        /// <summary>
        /// This method add values and checks duplicated values
        /// </summary>
        /// <param name="tableFieldValue">Fieldvalue</param>
        protected void Add(TableFieldValue tableFieldValue)
        {
            try
            {
                // Dictionary.Add throws on a duplicate key and also on a null name; both are
                // rethrown below as DuplicateValueErrorException with the original as inner
                // exception.
                _values.Add(tableFieldValue.ColumnDefinition.Name, tableFieldValue);
            }
            catch (Exception ex)
            {
                throw new DuplicateValueErrorException(ex, tableFieldValue.ColumnDefinition.Name);
            }

        }

        /// <summary>
        /// Commit the record
        /// </summary>
        internal void Commit(List<TableFieldValue> values)
        {

            // Commits exactly the values passed in, not the row's own dictionary, so the caller
            // decides which subset is committed.
            foreach (TableFieldValue value in values)
            {
                value.Commit();
            }
        }

        /// <summary>
        /// Get keyvalues
        /// </summary>
        internal virtual List<TableFieldValue> GetKeyValues()
        {
            // The list is built in three passes so the order is always identifiers first, then
            // primary keys, then index keys, whatever the dictionary order is.
            List<TableFieldValue> list = new List<TableFieldValue>();

            foreach (TableFieldValue fieldValue in _values.Values)
            {
                if (fieldValue.ColumnDefinition.KeyColumn == KeyColumn.PrimaryKey)
                {
                    list.Add(fieldValue);
                }
            }

            // Primary keys
            foreach (TableFieldValue fieldValue in _values.Values)
            {
                if (fieldValue.ColumnDefinition.KeyColumn == KeyColumn.PrimaryKey)
                {
                    list.Add(fieldValue);
                }
            }

            // Index keys
            foreach (TableFieldValue fieldValue in _values.Values)
            {
                if (fieldValue.ColumnDefinition.KeyColumn == KeyColumn.IndexKey)
                {
                    list.Add(fieldValue);
                }
            }
            return list;
        }

        /// <summary>
        /// Get all updated values
        /// </summary>
        internal virtual List<TableFieldValue> GetUpdatedValues()
        {
            List<TableFieldValue> list = new List<TableFieldValue>();

            foreach (TableFieldValue fieldValue in _values.Values)
            {
                // Identifier columns are never reported as updated, even when their status is
                // Updated.
                if (fieldValue.ColumnDefinition.KeyColumn != KeyColumn.PrimaryKey && fieldValue.Status == TableFieldValueStatus.Updated)
                {
                    list.Add(fieldValue);
                }
            }

            return list;
        }

        /// <summary>
        /// Get the identifier columns
        /// </summary>
        internal virtual List<NumberTableFieldValue> GetIdentifiers()
        {
            List<NumberTableFieldValue> list = new List<NumberTableFieldValue>();

            foreach (TableFieldValue fieldValue in _values.Values)
            {
                if (fieldValue.ColumnDefinition.KeyColumn == KeyColumn.PrimaryKey)
                {
                    // The cast assumes every identifier column holds a NumberTableFieldValue; any
                    // other type throws InvalidCastException here.
                    list.Add((NumberTableFieldValue)fieldValue);
                }
            }
            return list;
        }

        /// <summary>
        /// Gets a list of all values in order of the table definition
        /// </summary>
        /// <returns>Returns a list of all values</returns>
        public virtual List<TableFieldValue> GetValues()
        {
            List<TableFieldValue> list = new List<TableFieldValue>();

            foreach (TableFieldValue fieldValue in _values.Values)
            {
                // Identifier columns are left out, so the list holds only the non-identifier
                // values.
                if (fieldValue.ColumnDefinition.KeyColumn != KeyColumn.PrimaryKey)
                {
                    list.Add(fieldValue);
                }
            }
            return list;
        }

        /// <summary>
        /// Set a value
        /// </summary>
        /// <param name="columnName">Table columnname</param>
        /// <param name="value">The value</param>
        protected void SetValue(string columnName, long? value)
        {
            // An existing value is updated in place so its tracked status can change; only an
            // unknown column creates and adds a new value from the project column definition.
            if (_values.ContainsKey(columnName) == true)
            {
                TableFieldValue tableFieldValue = _values[columnName];
                tableFieldValue.SetValue(TableFieldValueFactory.GenerateTableFieldValue(tableFieldValue.ColumnDefinition, value));
            }
            else
            {
                TableFieldValue tableFieldValue = TableFieldValueFactory.GenerateTableFieldValue(ProjectConfiguration.Current.GetColumnDefinition(_tableDefinition.Name, columnName), value);
                Add(tableFieldValue);
            }
        }

        /// <summary>
        /// Set a value
        /// </summary>
        /// <param name="columnName">Table columnname</param>
        /// <param name="value">The value</param>
        protected void SetValue(string columnName, DateTime? value)
        {
            if (_values.ContainsKey(columnName) == true)
            {
                TableFieldValue tableFieldValue = _values[columnName];
                tableFieldValue.SetValue(TableFieldValueFactory.GenerateTableFieldValue(tableFieldValue.ColumnDefinition, value));
            }
            else
            {
                TableFieldValue tableFieldValue = TableFieldValueFactory.GenerateTableFieldValue(ProjectConfiguration.Current.GetColumnDefinition(_tableDefinition.Name, columnName), value);
                Add(tableFieldValue);
            }
        }

        /// <summary>
        /// Set a value
        /// </summary>
        /// <param name="columnName">Table columnname</param>
        /// <param name="value">The value</param>
        protected void SetValue(string columnName, string value)
        {
            if (_values.ContainsKey(columnName) == true)
            {
                TableFieldValue tableFieldValue = _values[columnName];
                tableFieldValue.SetValue(TableFieldValueFactory.GenerateTableFieldValue(tableFieldValue.ColumnDefinition, value));
            }
            else
            {
                TableFieldValue tableFieldValue = TableFieldValueFactory.GenerateTableFieldValue(ProjectConfiguration.Current.GetColumnDefinition(_tableDefinition.Name, columnName), value);
                Add(tableFieldValue);
            }
        }

        /// <summary>
        /// Set a ISHance content type
        /// </summary>
        /// <param name="columnName">Table columnname</param>
        /// <param name="value">The value</param>
        /// <param name="level">The level of the contentEntity</param>
        protected void SetValue(string columnName, ISHType value, ISHLevel level)
        {
            // The type and level are mapped to a card type, and the card type's element string is
            // what gets stored in the column.
            CardType cardType = ProjectConfiguration.Current.GetCardType(value.ToCardTypeElement(level));
            SetValue(columnName, cardType.Element);
        }

        /// <summary>
        /// Try to get a string value from the value list
        /// </summary>
        /// <param name="columnName">Name of the column in the table</param>
        protected bool TryGetValue(string columnName, out string value)
        {
            if (Values.TryGetValue(columnName, out TableFieldValue tableFieldValue))
            {
                // The cast requires the column to hold a StringTableFieldValue; a column of
                // another type throws InvalidCastException instead of returning false.
                value = ((StringTableFieldValue)tableFieldValue).Value;
                return true;
            }
            // False only means the column is absent; a present column with a null value still
            // returns true with null.
            value = null;
            return false;
        }

        /// <summary>
        /// Get a nullable long value from the value list
        /// </summary>
        /// <param name="columnName">Name of the column in the table</param>
        protected bool TryGetValue(string columnName, out long? value)
        {
            if (Values.TryGetValue(columnName, out TableFieldValue tableFieldValue))
            {
                value = ((NumberTableFieldValue)tableFieldValue).Value;
                return true;
            }
            value = null;
            return false;
            
        }

        /// <summary>
        /// Get a nullable datetime value from the value list
        /// </summary>
        /// <param name="columnName">Name of the column in the table</param>
        protected bool TryGetValue(string columnName, out DateTime? value)
        {
            if (Values.TryGetValue(columnName, out TableFieldValue tableFieldValue))
            {
                value = ((DateTableFieldValue)tableFieldValue).Value;
                return true;
            }
            value = null;
            return false;
        }

        /// <summary>
        /// Get a nullable datetime value from the value list
        /// </summary>
        /// <param name="columnName">Name of the column in the table</param>
        /// <returns></returns>
        protected DateTime? GetDateTimeValue(string columnName)
        {
            bool succeeded = TryGetValue(columnName, out DateTime? value);
            // A missing column throws, while a present column whose value is null returns null.
            if (!succeeded) throw new ObjectNotInitializedException("column", columnName);
            return value;
        }

        /// <summary>
        /// Get a nullable long value from the value list
        /// </summary>
        /// <param name="columnName">Name of the column in the table</param>
        /// <returns></returns>
        protected long? GetNumberValue(string columnName)
        {
            bool succeeded = TryGetValue(columnName, out long? value);
            if (!succeeded) throw new ObjectNotInitializedException("column", columnName);
            return value;
        }

        /// <summary>
        /// Get a string value from the value list
        /// </summary>
        /// <param name="columnName">Name of the column in the table</param>
        protected string GetStringValue(string columnName)
        {
            bool succeeded = TryGetValue(columnName, out string value);
            if (succeeded) return value;
            throw new ObjectNotInitializedException("column", columnName);
        }

        /// <summary>
        /// Get a non-nullable datetime value from the value list
        /// </summary>
        /// <param name="columnName">Name of the column in the table</param>
        protected DateTime GetRequiredDateTimeValue(string columnName)
        {
            bool succeeded = TryGetValue(columnName, out DateTime? value);
            if (succeeded)
            {
                // Two distinct failures: a missing column gives ObjectNotInitializedException, a
                // present but null value gives RequiredParameterNotFoundException.
                if (!value.HasValue) throw new RequiredParameterNotFoundException(columnName);
                return value.Value;
            }
            throw new ObjectNotInitializedException("column", columnName);
        }

        /// <summary>
        /// Get a non-nullable long value from the value list
        /// </summary>
        /// <param name="columnName">Name of the column in the table</param>
        protected long GetRequiredNumberValue(string columnName)
        {
            bool succeeded = TryGetValue(columnName, out long? value);
            if (succeeded)
            {
                if (!value.HasValue) throw new RequiredParameterNotFoundException(columnName);
                return value.Value;
            }
            throw new ObjectNotInitializedException("column", columnName);
        }

        /// <summary>
        /// Get a non-empty string value from the value list
        /// </summary>
        /// <param name="columnName">Name of the column in the table</param>
        protected string GetRequiredStringValue(string columnName)
        {
            bool succeeded = TryGetValue(columnName, out string value);
            if (succeeded)
            {
                // An empty string is rejected just like null.
                if (string.IsNullOrEmpty(value)) throw new RequiredParameterNotFoundException(columnName);
                return value;
            }
            throw new ObjectNotInitializedException("column", columnName);
        }

        /// <summary>
        /// Get a value of the given type; ISHType columns are read as GetValue(string, ISHType) does.
        /// </summary>
        /// <param name="columnName">Table columnname</param>
        /// <param name="defaultValue">Default value</param>
        protected T GetValue<T>(string columnName, T defaultValue)
        {
            return (T)(object)GetValue(columnName, (ISHType)(object)defaultValue);
        }

        /// <summary>
        /// Get a value
        /// </summary>
        /// <param name="columnName">Table columnname</param>
        /// <param name="defaultValue">Default value</param>
        protected ISHType GetValue(string columnName, ISHType defaultValue)
        {
            if (TryGetValue(columnName, out string value))
            {
                // Only an absent column yields the default; a present value, null included, is
                // handed to the conversion.
                return Dalvovia.RalreRa.Configuration.Enumerations.ToISHType(value);
            }
            return defaultValue;
        }

        /// <summary>
        /// Get the LOV valuecolumn value
        /// </summary>
        /// <param name="lovElement">The LOV element</param>
        /// <param name="columnName">Table columnname</param>
        protected LOVValue GetLOVValue(string lovElement, string columnName)
        {
            // A missing column and a null number both give null without querying the LOV
            // management.
            if (TryGetValue(columnName, out long? value) && value != null)
            {
                return LovManagement.GetLOVValue(lovElement, value.Value);
            }
            return null;
        }

        /// <summary>
        /// Get the LOV valuecolumn value
        /// </summary>
        /// <param name="lovElement">The LOV element</param>
        /// <param name="value">value to look for</param>
        /// <param name="isElement">Value to look for is an element or the ID</param>
        /// <returns>LOVValue model class</returns>
        protected LOVValue GetLOVValue(string lovElement, string value, bool isElement)
        {
            return LovManagement.GetLOVValue(lovElement, value, isElement);
        }
    }
}
