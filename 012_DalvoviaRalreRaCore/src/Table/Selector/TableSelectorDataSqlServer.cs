/*
 * Builds SQL Server SELECT statements for a table filter, following the same steps as the Oracle
 * selector but with '@'-prefixed names that appear both in the SQL text and on the parameter
 * objects. In FROM, GenerateQuery qualifies the table with DatabaseCommand.SchemaName and adds a
 * readcommitted table hint. The three AppendFilterTableFieldValue overrides write string, number
 * and date conditions into databaseQuery.Where. Size is guarded by length rather than element
 * count. After each filter condition is appended, and again once GenerateQuery has the whole
 * statement, the command text with parameter values substituted must stay at or below 15000
 * characters.
 */
using System;
using System.Text;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Database;
using Dalvovia.RalreRa.Configuration.Setup.Table;
using Dalvovia.Utilities.Common;
using Dalvovia.RalreRa.Core.Table;
using Dalvovia.RalreRa.Core.Table.FieldValues;
using Dalvovia.RalreRa.Core.Table.FilterFieldValues;
using Dalvovia.RalreRa.Core.Identity;
using Dalvovia.RalreRa.Core.Table.Selector.Interfaces;
using Dalvovia.Utilities.Logging;
using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Core.Table.Selector
{
    /// <summary>
    /// Implementation of Selector Fasade for SQL Server.
    /// </summary>
    class TableSelectorDataSqlServer : TableSelectorData
    {
        public TableSelectorDataSqlServer(ITableSelectorAssist tableSelectorAssist) : base(tableSelectorAssist)
        {
        }

        /// <summary>
        /// Returns an object with a database query and it's parameters.
        /// </summary>
        public override DatabaseQuery GenerateQuery(TableDefinition tableDefinition, FilterTableFieldValues filterValues, TableFieldValues requestedValues)
        {
            // InitializeSelectClause must run first because AppendSelectClause adds to the query
            // it returns. FROM and WHERE follow, so the length test below sees the finished
            // statement.
            DatabaseQuery databaseQuery = InitializeSelectClause(tableDefinition, requestedValues);
            AppendSelectClause(databaseQuery, requestedValues);
            //FROM
            databaseQuery.From.Append(DatabaseCommand.SchemaName + "." + tableDefinition.Name + " with (readcommitted)");
            //WHERE
            AppendWhereClause(databaseQuery, filterValues);
            //Inform when query is too large
            if (DatabaseCommand.ReplaceParametersInCommandText(databaseQuery.Query, databaseQuery.Where.DatabaseParameters).Length > 15000)
            {
                // The test measures the text after ReplaceParametersInCommandText puts the
                // parameter values in, so long filter values count. A statement of 14000
                // characters whose substitutions add 1500 more reaches 15500 and throws, while
                // exactly 15000 passes. This final check raises SystemFailureException, whereas
                // the per-filter check raises TableFilterQuerySyntaxErrorException.
                SystemFailureException exception = new SystemFailureException("The filter query is too large (max length = " + 15000.ToString() + ").");
                // Logged before throwing, so the failure is recorded whatever the caller does with
                // it.
                LogService.ErrorException(null, exception);
                throw exception;
            }

            return databaseQuery;
        }

        /// <summary>
        /// Appends the filter to the where clause.
        /// </summary>
        protected override void AppendFilterTableFieldValue(ref DatabaseQuery databaseQuery, StringFilterTableFieldValue filterTableFieldValue, string filterFieldSequence)
        {
            // Unlike the Oracle version, every name used here carries the '@' prefix on the
            // parameter object too, not only in the SQL text.
            string @operator = filterTableFieldValue.GetFilterOperator();
            string columnName = TableSelectorAssist.GetColumnName(filterTableFieldValue.ColumnDefinition);
            // in the where clause we write the parameter name and will replace it with the value later
            string parameterName = GetParameterName(filterTableFieldValue.ColumnDefinition, filterFieldSequence);

            switch (filterTableFieldValue.IshOperator)
            {
                case FilterFieldValueOperator.Equal:
                case FilterFieldValueOperator.NotEqual:
                    // Equal and NotEqual read only FilterValues[0]. If GetParameterName returned
                    // P1, the text is 'column op @P1' and the parameter is named '@P1'.
                    databaseQuery.Where.Append(columnName + " " + @operator + " @" + parameterName);
                    databaseQuery.Where.DatabaseParameters.Add(DatabaseCommand.CreateParameter("@" + parameterName, filterTableFieldValue.FilterValues[0]));
                    break;
                case FilterFieldValueOperator.Like:
                    string filterValue = filterTableFieldValue.FilterValues[0];
                    // The like parameter is built from the raw value and reports through
                    // EscapeCharacters whether the escape syntax from DatabaseConfiguration must
                    // follow the placeholder.
                    DatabaseParameter p = DatabaseCommand.CreateLikeFilterParameter("@" + parameterName, filterValue); ;
                    databaseQuery.Where.DatabaseParameters.Add(p);
                    string escape = string.Empty;
                    if (p.EscapeCharacters)
                        escape = DatabaseConfiguration.EscapeSyntax;
                    databaseQuery.Where.Append(columnName + " like @" + parameterName + " " + escape + " ");
                    break;
                case FilterFieldValueOperator.In:
                case FilterFieldValueOperator.NotIn:
                    // No element count is checked before the list is built; a long list is caught
                    // only by the length test after the switch.
                    StringBuilder filterValuesForInClause = new StringBuilder();
                    int filterValueSequence = 0;
                    foreach (string fltrValue in filterTableFieldValue.FilterValues)
                    {
                        // Incremented before use, so the first value gets sequence 1.
                        filterValueSequence++;

                        if (filterValuesForInClause.Length > 0)
                        {
                            filterValuesForInClause.Append(", ");
                        }
                        // from A1 to A1_1
                        // from 1 to 1_1
                        string newFilterFieldSequence = GenerateFilterValueSequenceNumber(filterFieldSequence, filterValueSequence);
                        // in the where clause we write the parameter name and will replace it with the value later
                        string newParameterName = "@" + GetParameterName(filterTableFieldValue.ColumnDefinition, newFilterFieldSequence);

                        // The '@' is already part of newParameterName, so the same string names
                        // the parameter and is written into the list.
                        databaseQuery.Where.DatabaseParameters.Add(DatabaseCommand.CreateParameter(newParameterName, fltrValue));
                        filterValuesForInClause.Append(newParameterName);
                    }
                    // For two values whose names come out as @n1 and @n2, the text becomes 'column
                    // op (@n1, @n2) '.
                    databaseQuery.Where.Append(columnName + " " + @operator + " (" + filterValuesForInClause + ") ");
                    break;
                case FilterFieldValueOperator.Empty:
                case FilterFieldValueOperator.NotEmpty:
                    // Empty and NotEmpty need no value, so no parameter is added.
                    databaseQuery.Where.Append(columnName + " " + @operator);
                    break;
                default:
                    // Any other operator, such as Between on a string column, is rejected with its
                    // lowercased name, e.g. 'between'.
                    throw new InvalidOperatorForColumnTypeException(filterTableFieldValue.IshOperator.ToString().ToLower(), filterTableFieldValue.ColumnDefinition.Name, "", filterTableFieldValue.TableDefinition.Name, filterTableFieldValue.ColumnDefinition.Type.ToString());
            }
            // Runs after this filter's text and parameters have been added, so the measured length
            // includes them. The default branch throws before reaching it.
            CheckDatabaseLimitation(databaseQuery, filterTableFieldValue);
        }
        /// <summary>
        /// Numeric parameters carry the column definition's Size and Scale with the value for each
        /// operator that binds one.
        /// </summary>
        protected override void AppendFilterTableFieldValue(ref DatabaseQuery databaseQuery, NumberFilterTableFieldValue filterTableFieldValue, string filterFieldSequence)
        {
            string @operator = filterTableFieldValue.GetFilterOperator();
            string columnName = TableSelectorAssist.GetColumnName(filterTableFieldValue.ColumnDefinition);
            // in the where clause we write the parameter name and will replace it with the value later
            string parameterName = GetParameterName(filterTableFieldValue.ColumnDefinition, filterFieldSequence);

            switch (filterTableFieldValue.IshOperator)
            {
                case FilterFieldValueOperator.Equal:
                case FilterFieldValueOperator.NotEqual:
                case FilterFieldValueOperator.GreaterThan:
                case FilterFieldValueOperator.LessThan:
                case FilterFieldValueOperator.GreaterThanOrEqual:
                case FilterFieldValueOperator.LessThanOrEqual:
                    databaseQuery.Where.Append(columnName + " " + @operator + " @" + parameterName);
                    databaseQuery.Where.DatabaseParameters.Add(DatabaseCommand.CreateParameter("@" + parameterName, filterTableFieldValue.NumericValues[0], filterTableFieldValue.ColumnDefinition.Size, filterTableFieldValue.ColumnDefinition.Scale));
                    break;
                case FilterFieldValueOperator.Between:
                    // NumericValues[0] becomes @Start and NumericValues[1] becomes @End. SQL
                    // between includes both, so 5 and 10 match 5 through 10.
                    databaseQuery.Where.Append("(" + columnName + " between @Start" + parameterName + " and @End" + parameterName + ") ");
                    databaseQuery.Where.DatabaseParameters.Add(DatabaseCommand.CreateParameter("@Start" + parameterName, filterTableFieldValue.NumericValues[0], filterTableFieldValue.ColumnDefinition.Size, filterTableFieldValue.ColumnDefinition.Scale));
                    databaseQuery.Where.DatabaseParameters.Add(DatabaseCommand.CreateParameter("@End" + parameterName, filterTableFieldValue.NumericValues[1], filterTableFieldValue.ColumnDefinition.Size, filterTableFieldValue.ColumnDefinition.Scale));
                    break;
                case FilterFieldValueOperator.In:
                case FilterFieldValueOperator.NotIn:
                    StringBuilder filterValuesForInClause = new StringBuilder();
                    // Numbers go into the SQL text as literals, not parameters, so 3, 7 and 12
                    // give 'column op (3, 7, 12) '. Their digits count directly toward the
                    // 15000-character limit.
                    foreach (long filterValue in filterTableFieldValue.NumericValues)
                    {
                        if (filterValuesForInClause.Length > 0)
                        {
                            filterValuesForInClause.Append(", ");
                        }
                        filterValuesForInClause.Append(filterValue);
                    }
                    databaseQuery.Where.Append(columnName + " " + @operator + " (" + filterValuesForInClause + ") ");
                    break;
                case FilterFieldValueOperator.Empty:
                case FilterFieldValueOperator.NotEmpty:
                    databaseQuery.Where.Append(columnName + " " + @operator);
                    break;
                default:
                    throw new InvalidOperatorForColumnTypeException(filterTableFieldValue.IshOperator.ToString().ToLower(), filterTableFieldValue.ColumnDefinition.Name, "", filterTableFieldValue.TableDefinition.Name, filterTableFieldValue.ColumnDefinition.Type.ToString());
            }
            CheckDatabaseLimitation(databaseQuery, filterTableFieldValue);
        }

        /// <summary>
        /// Handles Equal, Between and the four comparisons. Empty and NotEmpty, accepted for
        /// strings and numbers, fall through to the exception.
        /// </summary>
        protected override void AppendFilterTableFieldValue(ref DatabaseQuery databaseQuery, DateFilterTableFieldValue filterTableFieldValue, string filterFieldSequence)
        {
            string @operator = filterTableFieldValue.GetFilterOperator();
            string columnName = TableSelectorAssist.GetColumnName(filterTableFieldValue.ColumnDefinition);
            // in the where clause we write the parameter name and will replace it with the value later
            string parameterName = GetParameterName(filterTableFieldValue.ColumnDefinition, filterFieldSequence);

            switch (filterTableFieldValue.IshOperator)
            {
                case FilterFieldValueOperator.Equal:
                    DateTime datetimeValue = filterTableFieldValue.DateTimeValues[0];
                    // Any time part means an exact match, while a midnight value is widened to a
                    // day range. For example, 2009-12-29 08:15 yields 'column = @name ' with that
                    // instant.
                    if (datetimeValue.TimeOfDay != new TimeSpan(0, 0, 0))
                    {
                        databaseQuery.Where.Append(columnName + " = @" + parameterName + " ");
                        databaseQuery.Where.DatabaseParameters.Add(DatabaseCommand.CreateParameter("@" + parameterName, datetimeValue));
                    }
                    else
                    {
                        // For 2009-12-29 00:00, Start is 2009-12-29 00:00 and End is 2009-12-30
                        // 00:00. The End instant is excluded.
                        databaseQuery.Where.Append(" (" + columnName + " >= @Start" + parameterName + " and " + columnName + " < @End" + parameterName + ") ");
                        // Start is bound to the midnight value unchanged, so the range begins at
                        // the first instant of that date.
                        databaseQuery.Where.DatabaseParameters.Add(DatabaseCommand.CreateParameter("@Start" + parameterName, datetimeValue));
                        if (datetimeValue.Day > 0)
                        {
                            databaseQuery.Where.DatabaseParameters.Add(DatabaseCommand.CreateParameter("@End" + parameterName, datetimeValue.AddDays(1)));
                        }
                        else if (datetimeValue.Month > 0)
                        {
                            databaseQuery.Where.DatabaseParameters.Add(DatabaseCommand.CreateParameter("@End" + parameterName, datetimeValue.AddMonths(1)));
                        }
                        else if (datetimeValue.Year > 0)
                        {
                            databaseQuery.Where.DatabaseParameters.Add(DatabaseCommand.CreateParameter("@End" + parameterName, datetimeValue.AddYears(1)));
                        }
                    }
                    break;
                case FilterFieldValueOperator.Between:
                    //filter l<datetimecreated> between '29/12/2009 0:00:00' and '2/01/2010 0:00:00' => will return record of 29/12/2009 0:00:00 and 2/01/2010 0:00:00
		            databaseQuery.Where.Append(" (" + columnName + " between @Start" + parameterName + " and @End" + parameterName + ") ");
                    // The first two dates are bound unchanged, so any time parts they carry set
                    // the range bounds exactly as given.
                    databaseQuery.Where.DatabaseParameters.Add(DatabaseCommand.CreateParameter("@Start" + parameterName, filterTableFieldValue.DateTimeValues[0]));
                    databaseQuery.Where.DatabaseParameters.Add(DatabaseCommand.CreateParameter("@End" + parameterName, filterTableFieldValue.DateTimeValues[1]));
                    break;
                case FilterFieldValueOperator.GreaterThan:
                case FilterFieldValueOperator.LessThan:
                case FilterFieldValueOperator.GreaterThanOrEqual:
                case FilterFieldValueOperator.LessThanOrEqual:
                    // Comparisons bind DateTimeValues[0] as given, with no widening to a whole
                    // day.
                    databaseQuery.Where.Append(columnName + " " + @operator + " @" + parameterName + " ");
                    databaseQuery.Where.DatabaseParameters.Add(DatabaseCommand.CreateParameter("@" + parameterName, filterTableFieldValue.DateTimeValues[0]));
                    break;
                default:
                    throw new InvalidOperatorForColumnTypeException(filterTableFieldValue.IshOperator.ToString().ToLower(), filterTableFieldValue.ColumnDefinition.Name, "", filterTableFieldValue.TableDefinition.Name, filterTableFieldValue.ColumnDefinition.Type.ToString());
            }
            // Measured after the date parameters have been added, so their substituted values
            // count.
            CheckDatabaseLimitation(databaseQuery, filterTableFieldValue);
        }

        /// <summary>
        /// Measures the whole statement built so far, not just this filter, so a long earlier
        /// filter can make a later short one throw. The filter argument only fills in the
        /// exception; its value count is not checked here.
        /// </summary>
        protected override void CheckDatabaseLimitation(DatabaseQuery databaseQuery, FilterTableFieldValue filterTableFieldValue)
        {
            // The max parameter tsqlText length is 15000
            if (DatabaseCommand.ReplaceParametersInCommandText(databaseQuery.Query, databaseQuery.Where.DatabaseParameters).Length > 15000)
            {
                // The exception names the column, the filter's text form, the table and the
                // lowercased operator, and it is logged before it is thrown.
                TableFilterQuerySyntaxErrorException exception = new TableFilterQuerySyntaxErrorException(
                    filterTableFieldValue.ColumnDefinition.Name,
                    filterTableFieldValue.ToString(),
                    "The filter query is too large (max length = " + 15000.ToString() + ").",
                    filterTableFieldValue.TableDefinition.Name,
                    filterTableFieldValue.ColumnDefinition.ToString(),
                    filterTableFieldValue.IshOperator.ToString().ToLower());
                LogService.ErrorException(null, exception);
                throw exception;
            }
        }
    }
}
