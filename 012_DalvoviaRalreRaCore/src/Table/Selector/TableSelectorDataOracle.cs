/*
 * Builds Oracle SELECT statements for a table filter. GenerateQuery has the inherited helpers
 * start the select list and add the requested columns, writes the bare table name into FROM, then
 * calls AppendWhereClause for the filters. The three AppendFilterTableFieldValue overrides supply
 * the condition text for string, number and date filters. They write colon-prefixed placeholders
 * into databaseQuery.Where and register matching parameters under the unprefixed names. Operators
 * a column type does not support throw InvalidOperatorForColumnTypeException, and IN or NOT IN
 * lists are checked against a maximum element count before anything is written for them.
 */
using System;
using System.Text;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Database;
using Dalvovia.RalreRa.Configuration.Setup.Table;
using Dalvovia.Utilities.Common;
using Dalvovia.RalreRa.Core.Table;
using Dalvovia.RalreRa.Core.Base;
using Dalvovia.RalreRa.Core.Table.FieldValues;
using Dalvovia.RalreRa.Core.Table.FilterFieldValues;
using Dalvovia.RalreRa.Core.Table.Selector.Interfaces;
using Dalvovia.Utilities.Logging;
using Dalvovia.RalreRa.Core.Identity;
using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Core.Table.Selector
{
    class TableSelectorDataOracle : TableSelectorData
    {
        public TableSelectorDataOracle(ITableSelectorAssist tableSelectorAssist) : base(tableSelectorAssist)
        {
        }


        /// <summary>
        /// The steps run in this order because the select clause must exist before columns are
        /// appended to it. FROM carries no schema prefix or table hint, and no overall length check
        /// follows, so the only size guard here is the IN element count.
        /// </summary>
        public override DatabaseQuery GenerateQuery(TableDefinition tableDefinition, FilterTableFieldValues filterValues, TableFieldValues requestedValues)
        {
            DatabaseQuery databaseQuery = InitializeSelectClause(tableDefinition, requestedValues);
            AppendSelectClause(databaseQuery, requestedValues);
            databaseQuery.From.Append(tableDefinition.Name);

            AppendWhereClause(databaseQuery, filterValues);

            return databaseQuery;
        }

        /// <summary>
        /// Appends the filter to the where clause.
        /// </summary>
        protected override void AppendFilterTableFieldValue(ref DatabaseQuery databaseQuery, StringFilterTableFieldValue filterTableFieldValue, string filterFieldSequence)
        {
            // The operator text sits between the column and the placeholder, so each branch below
            // only decides how many values it binds.
            string @operator = filterTableFieldValue.GetFilterOperator();
            string columnName = TableSelectorAssist.GetColumnName(filterTableFieldValue.ColumnDefinition);
            // in the where clause we write the parameter name and will replace it with the value later
            string parameterName = GetParameterName(filterTableFieldValue.ColumnDefinition, filterFieldSequence);

            // Equal and NotEqual read only FilterValues[0], so any further values are ignored. If
            // GetParameterName returned P1, the text is 'column op :P1' and the parameter is
            // registered as P1, without the colon.
            switch (filterTableFieldValue.IshOperator)
            {
                case FilterFieldValueOperator.Equal:
                case FilterFieldValueOperator.NotEqual:
                    databaseQuery.Where.Append(columnName + " " + @operator + " :" + parameterName);
                    databaseQuery.Where.DatabaseParameters.Add(DatabaseCommand.CreateParameter(parameterName, filterTableFieldValue.FilterValues[0]));
                    break;
                case FilterFieldValueOperator.Like:
                    string filterValue = filterTableFieldValue.FilterValues[0];
                    // The parameter is built from the raw value and reports through
                    // EscapeCharacters whether its stored value needs an escape clause; only then
                    // is the configured escape syntax written after the placeholder.
                    DatabaseParameter p = DatabaseCommand.CreateLikeFilterParameter(parameterName, filterValue);
                    databaseQuery.Where.DatabaseParameters.Add(p);
                    string escape = string.Empty;
                    if (p.EscapeCharacters)
                        escape = ProjectConfiguration.Current.DatabaseConfiguration.EscapeSyntax;
                    databaseQuery.Where.Append(columnName + " like :" + parameterName + " " + escape + " ");
                    break;
                case FilterFieldValueOperator.In:
                case FilterFieldValueOperator.NotIn:
                    // The limit is checked first, so an oversized list throws before any of its
                    // parameters reach the query.
                    CheckDatabaseLimitation(databaseQuery, filterTableFieldValue);
                    StringBuilder filterValuesForInClause = new StringBuilder();
                    // Incremented before use, so the first value gets sequence 1 and the second
                    // gets 2.
                    int filterValueSequence = 0;
                    foreach (string fltrValue in filterTableFieldValue.FilterValues)
                    {
                        filterValueSequence++;

                        // A separator goes before every value but the first, giving ':a, :b, :c'.
                        if (filterValuesForInClause.Length > 0)
                        {
                            filterValuesForInClause.Append(", ");
                        }
                        // from A1 to A1_1
                        // from 1 to 1_1
                        string newFilterFieldSequence = GenerateFilterValueSequenceNumber(filterFieldSequence, filterValueSequence);
                        // in the where clause we write the parameter name and will replace it with the value later
                        string newParameterName = GetParameterName(filterTableFieldValue.ColumnDefinition, newFilterFieldSequence);

                        // Each value gets its own parameter, registered by its bare name while the
                        // list text uses the colon form.
                        databaseQuery.Where.DatabaseParameters.Add(DatabaseCommand.CreateParameter(newParameterName, fltrValue));
                        filterValuesForInClause.Append(":" + newParameterName);
                    }
                    // For two values whose names come out as n1 and n2, the text becomes 'column
                    // op (:n1, :n2) '.
                    databaseQuery.Where.Append(columnName + " " + @operator + " (" + filterValuesForInClause + ") ");
                    break;
                // Empty and NotEmpty bind nothing: the operator text alone finishes the condition
                // and no parameter is added.
                case FilterFieldValueOperator.Empty:
                case FilterFieldValueOperator.NotEmpty:
                    databaseQuery.Where.Append(columnName + " " + @operator);
                    break;
                default:
                    // Anything else, such as GreaterThan or Between on a string column, is
                    // rejected with the lowercased operator name, e.g. 'greaterthan'.
                    throw new InvalidOperatorForColumnTypeException(filterTableFieldValue.IshOperator.ToString().ToLower(), filterTableFieldValue.ColumnDefinition.Name, "", filterTableFieldValue.TableDefinition.Name, filterTableFieldValue.ColumnDefinition.Type.ToString());
            }
        }
        /// <summary>
        /// Numeric parameters carry the column definition's Size and Scale along with the value,
        /// for every operator that binds one.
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
                    // All six comparisons bind a single value, NumericValues[0].
                    databaseQuery.Where.Append(columnName + " " + @operator + " :" + parameterName);
                    databaseQuery.Where.DatabaseParameters.Add(DatabaseCommand.CreateParameter(parameterName, filterTableFieldValue.NumericValues[0], filterTableFieldValue.ColumnDefinition.Size, filterTableFieldValue.ColumnDefinition.Scale));
                    break;
                case FilterFieldValueOperator.Between:
                    // Between needs two values: NumericValues[0] becomes the Start parameter and
                    // NumericValues[1] the End parameter. SQL between includes both bounds, so 5
                    // and 10 match 5 through 10.
                    databaseQuery.Where.Append("(" + columnName + " between :Start" + parameterName + " and :End" + parameterName + ") ");
                    databaseQuery.Where.DatabaseParameters.Add(DatabaseCommand.CreateParameter("Start" + parameterName, filterTableFieldValue.NumericValues[0], filterTableFieldValue.ColumnDefinition.Size, filterTableFieldValue.ColumnDefinition.Scale));
                    databaseQuery.Where.DatabaseParameters.Add(DatabaseCommand.CreateParameter("End" + parameterName, filterTableFieldValue.NumericValues[1], filterTableFieldValue.ColumnDefinition.Size, filterTableFieldValue.ColumnDefinition.Scale));
                    break;
                case FilterFieldValueOperator.In:
                case FilterFieldValueOperator.NotIn:
                    CheckDatabaseLimitation(databaseQuery, filterTableFieldValue);
                    StringBuilder filterValuesForInClause = new StringBuilder();
                    // Numbers are written into the SQL text as literals rather than as parameters,
                    // so the values 3, 7 and 12 give 'column op (3, 7, 12) '.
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
        }

        /// <summary>
        /// Handles Equal, Between and the four comparisons, the same set the date filter's operator
        /// check accepts. Empty and NotEmpty, which string and number filters take, fall through to
        /// the exception here.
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
                    // A value with any time part is matched exactly, while a midnight value is
                    // widened to a range. For example, 2010-01-02 14:30 yields 'column = :name '
                    // with that instant as the single parameter.
                    if (datetimeValue.TimeOfDay != new TimeSpan(0, 0, 0))
                    {
                        databaseQuery.Where.Append(columnName + " = :" + parameterName + " ");
                        databaseQuery.Where.DatabaseParameters.Add(DatabaseCommand.CreateParameter(parameterName, datetimeValue));
                    }
                    else
                    {
                        // The range includes Start and excludes End. For example, 2010-01-02 00:00 gives Start
                        // 2010-01-02 00:00 and End 2010-01-03 00:00.
                        databaseQuery.Where.Append(" (" + columnName + " >= :Start" + parameterName + " and " + columnName + " < :End" + parameterName + ") ");
                        // Start is bound to the midnight value unchanged, so the range begins at
                        // the first instant of that date.
                        databaseQuery.Where.DatabaseParameters.Add(DatabaseCommand.CreateParameter("Start" + parameterName, datetimeValue));
                        if (datetimeValue.Day > 0)
                        {
                            databaseQuery.Where.DatabaseParameters.Add(DatabaseCommand.CreateParameter("End" + parameterName, datetimeValue.AddDays(1)));
                        }
                        else if (datetimeValue.Month > 0)
                        {
                            databaseQuery.Where.DatabaseParameters.Add(DatabaseCommand.CreateParameter("End" + parameterName, datetimeValue.AddMonths(1)));
                        }
                        else if (datetimeValue.Year > 0)
                        {
                            databaseQuery.Where.DatabaseParameters.Add(DatabaseCommand.CreateParameter("End" + parameterName, datetimeValue.AddYears(1)));
                        }
                    }
                    break;
                case FilterFieldValueOperator.Between:
                    // Between binds the first two dates unchanged, and SQL between includes both
                    // ends. A range from 2010-01-01 00:00 to 2010-01-03 00:00 therefore keeps rows
                    // at 2010-01-03 00:00 but not later that day.
                    databaseQuery.Where.Append(" (" + columnName + " between :Start" + parameterName + " and :End" + parameterName + ") ");
                    databaseQuery.Where.DatabaseParameters.Add(DatabaseCommand.CreateParameter("Start" + parameterName, filterTableFieldValue.DateTimeValues[0]));
                    databaseQuery.Where.DatabaseParameters.Add(DatabaseCommand.CreateParameter("End" + parameterName, filterTableFieldValue.DateTimeValues[1]));
                    break;
                case FilterFieldValueOperator.GreaterThan:
                case FilterFieldValueOperator.LessThan:
                case FilterFieldValueOperator.GreaterThanOrEqual:
                case FilterFieldValueOperator.LessThanOrEqual:
                    // Comparisons bind DateTimeValues[0] as given, including any time part, with
                    // no widening to a whole day.
                    databaseQuery.Where.Append(columnName + " " + @operator + " :" + parameterName + " ");
                    databaseQuery.Where.DatabaseParameters.Add(DatabaseCommand.CreateParameter(parameterName, filterTableFieldValue.DateTimeValues[0]));
                    break;
                default:
                    throw new InvalidOperatorForColumnTypeException(filterTableFieldValue.IshOperator.ToString().ToLower(), filterTableFieldValue.ColumnDefinition.Name, "", filterTableFieldValue.TableDefinition.Name, filterTableFieldValue.ColumnDefinition.Type.ToString());
            }

        }

        /// <summary>
        /// Counts FilterValues, not the generated parameters, against the limit. With a limit of
        /// 1000, a list of 999 values passes and a list of 1000 values throws.
        /// </summary>
        protected override void CheckDatabaseLimitation(DatabaseQuery databaseQuery, FilterTableFieldValue filterTableFieldValue)
        {
            // Raise an exception when the number of values in an IN or NOT IN reaches BaseCoreData.MaximumNumberOfElementsInINCLAUSE
            if (filterTableFieldValue.FilterValues.Count >= BaseCoreData.MaximumNumberOfElementsInINCLAUSE)
            {
                // The exception carries the column name, the filter's text form, a message with
                // the count, the table name, the column type and the lowercased operator. It is
                // logged before it is thrown, so the failure is recorded whatever the caller does
                // with it.
                TableFilterQuerySyntaxErrorException exception = new TableFilterQuerySyntaxErrorException(
                    filterTableFieldValue.ColumnDefinition.Name,
                    filterTableFieldValue.ToString(),
                    "Too many filter values (count = " + filterTableFieldValue.FilterValues.Count.ToString() + ").",
                    filterTableFieldValue.TableDefinition.Name,
                    filterTableFieldValue.ColumnDefinition.Type.ToString(),
                    filterTableFieldValue.IshOperator.ToString().ToLower());
                LogService.ErrorException(null, exception);
                throw exception;
            }
        }
    }
}
