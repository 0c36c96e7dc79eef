using System;
using System.Data;
using System.Globalization;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Setup.Table;
using Dalvovia.RalreRa.Core.Table.FieldValues;
using Dalvovia.RalreRa.Core.Table.FilterFieldValues;
using Dalvovia.Utilities.Common;
using Dalvovia.Utilities.Common.Exceptions;
using NotImplementedException = Dalvovia.Utilities.Common.Exceptions.NotImplementedException;


namespace Dalvovia.RalreRa.Core.Factories
{
    /// <summary>
    /// SDK factory to generate table field value objects based on various input parameters
    /// </summary>
    public static class TableFieldValueFactory
    {
        /// <summary>
        /// Generates the table field value object based on ColumnDefinition type - does not contain a value
        /// </summary>
        /// <param name="columnDefinition">Table business object that defines the column and it's type</param>
        public static TableFieldValue GenerateTableFieldValue(ColumnDefinition columnDefinition)
        {
            // Builds an empty cell of the column's type; the caller sets the value later.
            switch (columnDefinition.Type)
            {
                case ColumnType.String:
                    return new StringTableFieldValue(columnDefinition);
                case ColumnType.Number:
                    return new NumberTableFieldValue(columnDefinition);
                case ColumnType.Date:
                    return new DateTableFieldValue(columnDefinition);
                default:
                    throw new NotImplementedException(string.Format(CultureInfo.CurrentCulture, "Unknown ColumnType '{0}' for column '{1}'.", columnDefinition.Type, columnDefinition.Name));
            }
        }
        /// <summary>
        /// Generates the table field value object based on ColumnDefinition type - DataRow should contain a ColumnAlias, assume DateTimeKind based on table definition, except Event Monitor set to UTC
        /// </summary>
        /// <param name="columnDefinition">Table business object that defines the column and it's type</param>
        /// <param name="dataRow">DataSet row unsorted with csv columns</param>
        /// <param name="columnAlias">Alias to find the DataRow column that contains the property</param>
        /// <param name="dateTimeKind">Override the default DateTimeKind to interpret DateTime columns</param>
        public static TableFieldValue GenerateTableFieldValue(ColumnDefinition columnDefinition, DataRow dataRow, string columnAlias, DateTimeKind dateTimeKind = DateTimeKind.Unspecified)
        {
            switch (columnDefinition.Type)
            {
                case ColumnType.String:
                    // The string path also checks the column type and the maximum length; a DBNull
                    // value becomes an empty string through ToString.
                    return GenerateTableFieldValue(columnDefinition, dataRow[columnAlias].ToString());
                case ColumnType.Number:
                    var numberObject = dataRow[columnAlias];
                    // A DBNull cell is detected by type name and gives a number value with no
                    // value, not a conversion error.
                    if (numberObject.GetType().Name.ToLower() == "dbnull") return new NumberTableFieldValue(columnDefinition);
                    return new NumberTableFieldValue(columnDefinition, IshConverter.ToLong(columnDefinition.Name, numberObject));
                case ColumnType.Date:
                    var dateObject = dataRow[columnAlias];
                    if (dateObject.GetType().Name.ToLower() == "dbnull") return new DateTableFieldValue(columnDefinition);
                    // The caller's kind wins unless it is Unspecified; otherwise the table
                    // decides, UTC for task and event tables and Local for the rest.
                    return new DateTableFieldValue(columnDefinition, IshConverter.ToDateTime(dateObject, dateTimeKind == DateTimeKind.Unspecified ? GetDateTimeKind(columnDefinition) : dateTimeKind));
                default:
                    throw new NotImplementedException(string.Format(CultureInfo.CurrentCulture, "Unknown ColumnType '{0}' for column '{1}'.", columnDefinition.Type, columnDefinition.Name));
            }

        }
        /// <summary>
        /// Generates the table number field value based on ColumnDefinition type number, throws exception if the columnDefinition type mismatches.
        /// </summary>
        /// <param name="columnDefinition">Table business object that defines the column and it's type</param>
        /// <param name="value">Number value for column</param>
        public static TableFieldValue GenerateTableFieldValue(ColumnDefinition columnDefinition, long? value)
        {
            // Each typed overload checks the column type, so a value can never be stored in a
            // column of another type.
            if (columnDefinition.Type != ColumnType.Number) throw new InvalidParameterException("ColumnDefinition", columnDefinition.Type.ToString(), String.Format(CultureInfo.InvariantCulture, "The column '{0}' must be of type NUMBER", columnDefinition.Name));
            return new NumberTableFieldValue(columnDefinition, value);
        }
        /// <summary>
        /// Generates the table DateTime field value based on ColumnDefinition type Date, throws exception if the columnDefinition type mismatches.
        /// </summary>
        /// <param name="columnDefinition">Table business object that defines the column and it's type</param>
        /// <param name="value">DateTime? value for the column</param>
        public static TableFieldValue GenerateTableFieldValue(ColumnDefinition columnDefinition, DateTime? value)
        {
            if (columnDefinition.Type != ColumnType.Date) throw new InvalidParameterException("ColumnDefinition", columnDefinition.Type.ToString(), String.Format(CultureInfo.InvariantCulture, "The column '{0}' must be of type DATE", columnDefinition.Name));
            return new DateTableFieldValue(columnDefinition, value);
        }
        /// <summary>
        /// Generates the table field value based on ColumnDefinition type STRING, throws exception if the columnDefinition type mismatches.
        /// </summary>
        /// <param name="columnDefinition">Table business object that defines the column and it's type</param>
        /// <param name="value">(Long) string value for the column</param>
        public static TableFieldValue GenerateTableFieldValue(ColumnDefinition columnDefinition, string value)
        {
            if (columnDefinition.Type != ColumnType.String) throw new InvalidParameterException("ColumnDefinition", columnDefinition.Type.ToString(), String.Format(CultureInfo.InvariantCulture, "The column '{0}' must be of type STRING", columnDefinition.Name));
            // Null skips the length check and is stored as it is.
            if (value == null) return new StringTableFieldValue(columnDefinition, null);
            // The limit is inclusive: a column of length 10 takes a 10-character value and rejects
            // one of 11.
            if (value.Length > columnDefinition.Length) throw new ObjectTooLongException(columnDefinition.Name, value, columnDefinition.Length.ToString(CultureInfo.InvariantCulture));
            return new StringTableFieldValue(columnDefinition, value);
        }
        /// <summary>
        /// Generates the table filter field value based on ColumnDefinition type and values with the defined operator
        /// </summary>
        /// <param name="columnDefinition">Table business object that defines the column and it's type</param>
        /// <param name="filterValues">values which need to be filtered against the column</param>
        /// <param name="ishOperator">operator to use to filter (like, in, equal,...) currently only equal and in</param>
        public static FilterTableFieldValue GenerateFilterTableFieldValue(ColumnDefinition columnDefinition, UniqueStringList filterValues, FilterFieldValueOperator ishOperator)
        {
            switch (columnDefinition.Type)
            {
                case ColumnType.String:
                    return new StringFilterTableFieldValue(columnDefinition, filterValues, ishOperator);
                case ColumnType.Number:
                    return new NumberFilterTableFieldValue(columnDefinition, filterValues, ishOperator);
                case ColumnType.Date:
                    return new DateFilterTableFieldValue(columnDefinition, filterValues, ishOperator);
                default:
                    throw new NotImplementedException(string.Format(CultureInfo.InvariantCulture, "Unknown ColumnType '{0}'", columnDefinition.Type));
            }
        }

        /// <summary>
        /// Determines how date columns are interpreted: background task and event monitor tables hold UTC, all others local time
        /// </summary>
        /// <param name="columnDefinition">Table business object that defines the column and its table</param>
        internal static DateTimeKind GetDateTimeKind(ColumnDefinition columnDefinition)
        {
            var dateTimeTable = columnDefinition.TableDefinition.Name;
            // The table names are compared exactly and are case-sensitive; a new UTC table must be
            // added to this list or its dates are read as Local time.
            if (dateTimeTable == "ISH_BTAGGREGATION" || dateTimeTable == "ISH_BTHISTORY" || dateTimeTable == "ISH_BTTASK" || dateTimeTable == "ISH_EVENTPROGRESS" || dateTimeTable == "ISH_EVENTPROGRESSDETAILS")
                return DateTimeKind.Utc;
            else
                return DateTimeKind.Local;
        }
    }
}
