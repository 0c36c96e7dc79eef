using System;
using System.Data;
using Dalvovia.RalreRa.Configuration.Database;
using Dalvovia.RalreRa.Configuration.Helpers;
using Dalvovia.RalreRa.Configuration.Setup.Table;
using Dalvovia.RalreRa.Core.Base;
using Dalvovia.RalreRa.Core.Table.FieldValues;
using Dalvovia.RalreRa.Core.Table.FilterFieldValues;
using Dalvovia.RalreRa.Core.Table.Selector.Interfaces;
using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Core.Table.Selector
{
    /// <summary>
    /// The data class creates and executes the database queries for the Select class
    /// </summary>
    internal abstract class TableSelectorData : BaseCoreData
    {
        protected ITableSelectorAssist TableSelectorAssist { get; private set; }

        /// <summary>
        /// Initialize the datalayer cache and set the tablemanager and selector settings
        /// </summary>
        public TableSelectorData(ITableSelectorAssist tableSelectorAssist)
        {
            TableSelectorAssist = tableSelectorAssist;
        }

        #region <static>

        public static TableSelectorData Create(ITableSelectorAssist tableSelectorAssist)
        {
            // The database kind is decided once per selector; anything that is not Oracle goes to
            // SQL Server.
            if (IsOracleDatabase()) return new TableSelectorDataOracle(tableSelectorAssist);
            return new TableSelectorDataSqlServer(tableSelectorAssist);
        }
        #endregion // <static>

        /// <summary>
        /// Execute the query
        /// </summary>
        /// <param name="databaseQuery">query to execute</param>
        /// <returns>the execution result</returns>
        public DataSet Execute(DatabaseQuery databaseQuery)
        {
            DataSet result = new DataSet();

            DatabaseCommand.ExecuteQuery(databaseQuery.Query, result, databaseQuery.GetDatabaseParameters(), DatabaseCommentHelper.Generate());
            return result;
        }

        /// <summary>
        /// Add the select clause part to the query
        /// </summary>
        /// <param name="databaseQuery">DatabaseQuery</param>
        /// <param name="requestedValues">List of requested values</param>
        public void AppendSelectClause(DatabaseQuery databaseQuery, TableFieldValues requestedValues)
        {
            // Append select clause
            if(requestedValues != null)
            {
                foreach (TableFieldValue value in requestedValues)
                {
                    // A comma goes in only when the select clause already has content, so it also
                    // follows identifier columns added by InitializeSelectClause.
                    if(databaseQuery.Select.QueryPart.Length > 0) databaseQuery.Select.Append(", ");
                    ColumnDefinition columnDefinition = value.ColumnDefinition;
                    databaseQuery.Select.Append(TableSelectorAssist.GetColumnName(columnDefinition), TableSelectorAssist.GetColumnAlias(columnDefinition));
                }
            }
        }

        /// <summary>
        /// Add the where clause part to the query
        /// </summary>
        /// <param name="databaseQuery">DatabaseQuery</param>
        /// <param name="filterValues">List of filtervalues</param>
        public void AppendWhereClause(DatabaseQuery databaseQuery, FilterTableFieldValues filterValues)
        {
            int filterFieldSequenceNumber = 0;
            
            // Append where clause
            if(filterValues != null)
            {
                foreach (FilterTableFieldValue value in filterValues)
                {
                    // Determine if a logical and is required
                    if(databaseQuery.Where.Length > 0) databaseQuery.Where.Append(" and ");
                    
                    // Retrieve unique sequence for parameter
                    filterFieldSequenceNumber++;
                    // Each filter gets its own three digit sequence, for example the 7th filter
                    // gives "007", so parameter names of the same column used twice stay distinct.
                    string parameterSequence = GenerateFilterFieldSequenceNumber(filterFieldSequenceNumber);

                    // Determine type and fill the parameter
                    switch (value.ColumnDefinition.Type)
                    {
                        case ColumnType.String:
                            AppendFilterTableFieldValue(ref databaseQuery, (StringFilterTableFieldValue)value, parameterSequence);
                            break;
                        case ColumnType.Number:
                            AppendFilterTableFieldValue(ref databaseQuery, (NumberFilterTableFieldValue)value, parameterSequence);
                            break;
                        case ColumnType.Date:
                            AppendFilterTableFieldValue(ref databaseQuery, (DateFilterTableFieldValue)value, parameterSequence);
                            break;
                        default:
                            // Only string, number and date columns can be filtered; any other type
                            // throws before the query is run.
                            throw new InvalidParameterException("ColumnType", value.ColumnDefinition.Type.ToString(), "");
                    }
                }
            }
        }


        /// <summary>
        /// Initialize the databasequery with a select clause
        /// </summary>
        /// <param name="tableDefinition">The definition of the table to do the lookup for</param>
        /// <param name="requestedValues">List of requested values</param>
        /// <returns>a DatabaseQuery object with the initial select clause</returns>
        protected DatabaseQuery InitializeSelectClause(TableDefinition tableDefinition, TableFieldValues requestedValues)
        {
            DatabaseQuery databaseQuery = new DatabaseQuery();

            // First add all id columns which aren't part of the filter
            // The runtime.SelectByIdentifier expects the ID columns to be returned
            foreach (ColumnDefinition column in tableDefinition)
            {
                if (column.KeyColumn == KeyColumn.PrimaryKey)
                {
                    // Check if the column is part of the requested values
                    bool found = false;
                    // A null requestedValues throws here when the table has an identifier column,
                    // although AppendSelectClause tolerates null.
                    foreach (TableFieldValue requestedValue in requestedValues)
                    {
                        if (column.Name == requestedValue.ColumnDefinition.Name)
                        {
                            found = true;
                            break;
                        }
                    }

                    // Check if the column needs to be added
                    if (!found)
                    {
                        // Identifier columns are always selected, and not requested twice, because
                        // the SelectByIdentifier caller expects them in the result.
                        if (databaseQuery.Select.QueryPart.Length > 0) databaseQuery.Select.Append(", ");
                        databaseQuery.Select.Append(TableSelectorAssist.GetColumnName(column), TableSelectorAssist.GetColumnAlias(column));
                    }
                }
            }
            return databaseQuery;
        }

        #region <Where clause helpers>

        /// <summary>
        /// Generate a sequence number with a length of exactly 3
        /// </summary>
        /// <param name="filterFieldSequenceNumber">Current field sequence number</param>
        /// <returns>Returns a sequence number with a length of 3</returns>
        private string GenerateFilterFieldSequenceNumber(int filterFieldSequenceNumber)
        {
            string sequence = "00" + filterFieldSequenceNumber.ToString();
            // Keeps the last three digits: 7 gives "007", 42 gives "042", but 1234 gives "234", so
            // above 999 names can repeat.
            return sequence.Substring(sequence.Length - 3, 3);
        }

        /// <summary>
        /// Generate a sequence number with a length of exactly 6
        /// </summary>
        /// <param name="filterFieldSequenceNumber">3 digit filter field sequence number</param>
        /// <param name="valueSequenceNumber">Current value sequence number</param>
        /// <returns>Returns a sequence number with a length of 6</returns>
        protected string GenerateFilterValueSequenceNumber(string filterFieldSequenceNumber, int valueSequenceNumber)
        {
            string sequence = "00" + valueSequenceNumber.ToString();
            // Appends a three digit value sequence to the field sequence, for example "007" and 3
            // give "007003".
            return filterFieldSequenceNumber + sequence.Substring(sequence.Length - 3, 3);
        }

        /// <summary>
        /// Generate a query parameter name by concatenating the column name and a sequence number
        /// </summary>
        /// <param name="columnDefinition">ColumnDefinition object</param>
        /// <param name="sequence">Sequence number</param>
        /// <returns></returns>
        protected string GetParameterName(ColumnDefinition columnDefinition, string sequence)
        {
            // Example: column NAME and sequence "007003" give the parameter name NAME007003.
            return columnDefinition.Name + sequence;
        }
        #endregion // <Where clause helpers>

        #region <abstract Queries>

        /// <summary>
        /// Generate one query which retrieves data from the element table.
        /// </summary>
        /// <param name="tableDefinition">The definition of the table to do the lookup for</param>
        /// <param name="filterValues">The filtervalues to use for the lookup</param>
        /// <param name="requestedValues">The values which are requested</param>
        public abstract DatabaseQuery GenerateQuery(TableDefinition tableDefinition, FilterTableFieldValues filterValues, TableFieldValues requestedValues);

        /// <summary>
        /// Determine which sql type is used and add the apropriate Filter part
        /// </summary>
        /// <param name="databaseQuery">DatabaseQuery</param>
        /// <param name="filterTableFieldValue">StringFilterTableFieldValue</param>
        /// <param name="filterFieldSequence">Filter field sequence</param>
        protected abstract void AppendFilterTableFieldValue(ref DatabaseQuery databaseQuery, StringFilterTableFieldValue filterTableFieldValue, string filterFieldSequence);

        /// <summary>
        /// Determine which sql type is used and add the apropriate Filter part
        /// </summary>
        /// <param name="databaseQuery">DatabaseQuery</param>
        /// <param name="filterTableFieldValue">NumberFilterTableFieldValue</param>
        /// <param name="filterFieldSequence">Filter field sequence</param>
        protected abstract void AppendFilterTableFieldValue(ref DatabaseQuery databaseQuery, NumberFilterTableFieldValue filterTableFieldValue, string filterFieldSequence);

        /// <summary>
        /// Determine which sql type is used and add the apropriate Filter part
        /// </summary>
        /// <param name="databaseQuery">DatabaseQuery</param>
        /// <param name="filterTableFieldValue">DateFilterTableFieldValue</param>
        /// <param name="filterFieldSequence">Filter field sequence</param>
        protected abstract void AppendFilterTableFieldValue(ref DatabaseQuery databaseQuery, DateFilterTableFieldValue filterTableFieldValue, string filterFieldSequence);

        /// <summary>
        /// Check if the databaseQuery doesn't exceed the maximum paramaters.
        /// Sql 2000 has a 2100 parameter limit. So there needs to be a safeguard.
        /// </summary>
        /// <param name="filterTableFieldValue">The filtervalue which is going to be added</param>
        /// <param name="databaseQuery">DatabaseQuery</param>
        protected abstract void CheckDatabaseLimitation(DatabaseQuery databaseQuery, FilterTableFieldValue filterTableFieldValue);
        #endregion // <abstract Queries>
    }
}
