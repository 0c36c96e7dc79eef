/*
 * Builds SQL Server query fragments that select card ids whose stored field values meet one filter
 * condition. There is one Generate overload per kind of filter value: card references, card name
 * patterns, list-of-values ids and patterns, dates, numbers, strings and long strings. Each
 * overload starts with InitializeQuery, which returns an alias, a FROM builder over the field's
 * value table, a WHERE builder fixed to the field id, and a parameter set. It then appends
 * operator-specific conditions and parameters, wraps them with the inherited
 * GenerateFilterQueryClause, and runs CheckDatabaseLimitation on the result. Empty and NotEmpty
 * instead hand the bare field clause to GenerateNotExistsQuery or GenerateExistsQuery, which nest
 * it in a correlated subquery over the card table. Every alias and parameter name ends with the
 * caller's sequence number, so fragments built with distinct numbers can be combined in one
 * statement without clashing.
 */
using System;
using System.Text;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Database;
using Dalvovia.RalreRa.Configuration.Interfaces;
using Dalvovia.RalreRa.Core.FilterFieldValueObjects;
using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Core.Services.Selector.FilterFieldValueQuery
{
    /// <summary>
    ///     Database specific code for constructing the Filter queries.
    /// </summary>
    internal class FilterFieldValueQueryGeneratorDataSqlServer : FilterFieldValueQueryGeneratorData
    {
        public FilterFieldValueQueryGeneratorDataSqlServer(Configuration.Interfaces.IProjectConfiguration projectConfiguration) : base(projectConfiguration)
        {
        }

        #region FilterFieldValueQueryClause Generate
        /// <summary>
        /// Filters a field whose stored values are card ids. The value row is joined to the
        /// referenced card row (alias c plus the sequence), which must have is_level 3 and a blank
        /// status before any operator is applied. Equal binds only the first id as a parameter. In
        /// writes the ids straight into the SQL text. Any operator other than Empty, NotEmpty,
        /// Equal and In throws InvalidOperatorForFieldTypeException, built from the lower-cased
        /// operator name and the field definition's name, id, element and type.
        /// </summary>
        public override FilterFieldValueQueryClause Generate(CardFilterFieldValue filterFieldValue, string filterFieldValueSequenceNumber)
        {
            // InitializeQuery must run first because it creates the builders and the @FieldId
            // parameter. Its WHERE text starts with the field_id condition and no leading "and",
            // so every condition appended after it begins with "and".
            InitializeQuery(filterFieldValue.FieldDefinition, filterFieldValueSequenceNumber, out string tableAlias, out StringBuilder fromClause, out StringBuilder whereClause, out DatabaseParameters parameters);
            // The card join is added before the Empty/NotEmpty branches. As a result, even the
            // existence checks only count values that point at a card row meeting the level and
            // status conditions appended next.
            fromClause.Append(", " + DatabaseCommand.SchemaName + ".card c" + filterFieldValueSequenceNumber + " with (readcommitted) ");
            whereClause.Append(" and " + tableAlias + ".value = c" + filterFieldValueSequenceNumber + ".card_id ");
            // AppendLine ends the join conditions with a line break, so operator conditions added
            // later start on a new line of the generated text.
            whereClause.AppendLine("and c" + filterFieldValueSequenceNumber + ".is_level = 3 and c" + filterFieldValueSequenceNumber + ".status = ' ' ");

            FilterFieldValueQueryClause filterFieldValueQueryClause;
            // NotEmpty adds no value condition of its own. The field clause is size-checked on its
            // own and then wrapped by GenerateExistsQuery, which checks the larger wrapper again.
            if (filterFieldValue.IshOperator == FilterFieldValueOperator.NotEmpty)
            {
                filterFieldValueQueryClause = GenerateFilterQueryClause(filterFieldValue, tableAlias, fromClause, whereClause, parameters);
                CheckDatabaseLimitation(filterFieldValueQueryClause);
                return GenerateExistsQuery(filterFieldValueQueryClause, filterFieldValue, filterFieldValueSequenceNumber);
            }
            // Empty follows the same steps as NotEmpty but is wrapped in a not-exists test, so it
            // keeps cards with no qualifying value row for this field.
            if (filterFieldValue.IshOperator == FilterFieldValueOperator.Empty)
            {
                filterFieldValueQueryClause = GenerateFilterQueryClause(filterFieldValue, tableAlias, fromClause, whereClause, parameters);
                CheckDatabaseLimitation(filterFieldValueQueryClause);
                return GenerateNotExistsQuery(filterFieldValueQueryClause, filterFieldValue, filterFieldValueSequenceNumber);
            }

            // The operator text is read once and reused. "and alias.value " is written before the
            // switch, so each case only has to append the operator and its operand.
            string filterOperator = filterFieldValue.GetFilterOperator();
            whereClause.Append("and " + tableAlias + ".value ");
            switch (filterFieldValue.IshOperator)
            {
                case FilterFieldValueOperator.Equal:
                    whereClause.Append(filterOperator + " @Value" + filterFieldValueSequenceNumber);
                    // Equal uses only FilterValueIds[0]; an empty id list fails here with an index
                    // error instead of producing SQL.
                    parameters.Add(DatabaseCommand.CreateParameter("@Value" + filterFieldValueSequenceNumber, filterFieldValue.FilterValueIds[0]));
                    break;
                case FilterFieldValueOperator.In:
                    // No parameters are created for In: each long id is written into the SQL text
                    // as a number. With ids 7 and 9 the condition reads "alias.value <op> (7, 9)
                    // ", where <op> is the text from GetFilterOperator.
                    StringBuilder parameterNames = new StringBuilder();
                    foreach (long filterValueId in filterFieldValue.FilterValueIds)
                    {
                        // The separator is written only once something is already in the builder,
                        // so there is no leading comma. With no ids, the list is empty
                        // parentheses.
                        if (parameterNames.Length > 0) parameterNames.Append(", ");
                        parameterNames.Append(filterValueId);
                    }
                    whereClause.Append(filterOperator + " (" + parameterNames + ") ");
                    break;
                default:
                    throw new InvalidOperatorForFieldTypeException(filterFieldValue.IshOperator.ToString().ToLower(), filterFieldValue.FieldDefinition.Name, "", filterFieldValue.FieldDefinition.Id.ToString(), filterFieldValue.FieldDefinition.Element, filterFieldValue.FieldDefinition.Type.ToString());
            }
            // The trailing space keeps the next text appended to this WHERE builder from running
            // into the last operand.
            whereClause.Append(" ");
            // The completed clause is size-checked before it is returned, so an oversized fragment
            // never reaches the caller.
            filterFieldValueQueryClause = GenerateFilterQueryClause(filterFieldValue, tableAlias, fromClause, whereClause, parameters);
            CheckDatabaseLimitation(filterFieldValueQueryClause);
            return filterFieldValueQueryClause;
        }

        /// <summary>
        /// Matches card-reference values by a LIKE pattern on the referenced card, using only
        /// FilterValues[0]. With IshValueType.element, the pattern is compared to the card's
        /// is_name. Otherwise it joins ml_string_values for the NAME field definition in language
        /// id 1, and both the name's value and its rootword must match. The rootword pattern is
        /// IshConverter.ToRootword of the same input. In both branches the card's type_card_id must
        /// be one of the field definition's PossibleMembers.
        /// </summary>
        public override FilterFieldValueQueryClause Generate(CardLikeFilterFieldValue filterFieldValue, string filterFieldValueSequenceNumber)
        {
            // The pattern is read before InitializeQuery, so an empty FilterValues list fails
            // before any SQL is built.
            string filterValue = filterFieldValue.FilterValues[0];
            InitializeQuery(filterFieldValue.FieldDefinition, filterFieldValueSequenceNumber, out string tableAlias, out StringBuilder fromClause, out StringBuilder whereClause, out DatabaseParameters parameters);
            fromClause.Append(", " + DatabaseCommand.SchemaName + ".card c" + filterFieldValueSequenceNumber + " with (readcommitted) ");
            whereClause.Append(" and " + tableAlias + ".value = c" + filterFieldValueSequenceNumber + ".card_id ");
            whereClause.AppendLine("and c" + filterFieldValueSequenceNumber + ".is_level = 3 and c" + filterFieldValueSequenceNumber + ".status = ' ' ");

            string escape = string.Empty;
            if (filterFieldValue.IshValueType == IshValueType.element)
            {
                // The escape clause is read only after the LIKE parameter has been added, and it
                // is appended only when the parameter set reports EscapeCharacters. The syntax
                // text itself comes from the project's database configuration.
                parameters.Add(DatabaseCommand.CreateLikeFilterParameter("@Element" + filterFieldValueSequenceNumber, filterValue));
                if (parameters.EscapeCharacters)
                {
                    escape = ProjectConfiguration.Current.DatabaseConfiguration.EscapeSyntax;
                }
                whereClause.AppendLine("and c" + filterFieldValueSequenceNumber + ".is_name like @Element" + filterFieldValueSequenceNumber + " " + escape + " ");
            }
            else
            {
                // The NAME field definition is looked up in the current project configuration and
                // its id is bound as @FLabel. This ties the joined multilingual row to the card's
                // name and not to any other text field.
                parameters.Add(DatabaseCommand.CreateParameter("@FLabel" + filterFieldValueSequenceNumber, ProjectConfiguration.Current.GetFieldDefinition("NAME").Id));
                parameters.Add(DatabaseCommand.CreateParameter("@LngId" + filterFieldValueSequenceNumber, 1L));
                parameters.Add(DatabaseCommand.CreateLikeFilterParameter("@Value" + filterFieldValueSequenceNumber, filterValue));
                // Value and rootword each get their own LIKE parameter, so a row matches only when
                // both forms of the name fit the pattern.
                parameters.Add(DatabaseCommand.CreateLikeFilterParameter("@Rootword" + filterFieldValueSequenceNumber, Utilities.Common.IshConverter.ToRootword(filterValue)));
                if (parameters.EscapeCharacters)
                {
                    escape = ProjectConfiguration.Current.DatabaseConfiguration.EscapeSyntax;
                }
                fromClause.Append(", ml_string_values mv" + filterFieldValueSequenceNumber);
                // Three conditions tie the multilingual row to the referenced card: its card_id
                // equals the stored value, its field is NAME, and its language is id 1.
                whereClause.AppendLine("and " + tableAlias + ".value = mv" + filterFieldValueSequenceNumber + ".card_id and mv" + filterFieldValueSequenceNumber + ".field_id = @FLabel" + filterFieldValueSequenceNumber + " and mv" + filterFieldValueSequenceNumber + ".lng_id = @LngId" + filterFieldValueSequenceNumber + " ");
                whereClause.Append("and mv" + filterFieldValueSequenceNumber + ".value like @Value" + filterFieldValueSequenceNumber + " " + escape + " ");
                whereClause.AppendLine("and mv" + filterFieldValueSequenceNumber + ".rootword like @Rootword" + filterFieldValueSequenceNumber + " " + escape + " ");
            }
            // Member ids are written into the SQL text. With PossibleMembers 12 and 15 the
            // condition reads "c{n}.type_card_id in (12, 15) ", which limits matches to cards of
            // those types.
            whereClause.Append("and c" + filterFieldValueSequenceNumber + ".type_card_id in (");
            StringBuilder possibleMemberNames = new StringBuilder();
            foreach (long possibleMember in filterFieldValue.FieldDefinition.PossibleMembers.List)
            {
                if (possibleMemberNames.Length > 0) possibleMemberNames.Append(", ");
                possibleMemberNames.Append(possibleMember.ToString());
            }
            whereClause.Append(possibleMemberNames + ") ");
            // The card join, the pattern conditions and the type list are all in place before the
            // clause is wrapped and size-checked.
            FilterFieldValueQueryClause filterFieldValueQueryClause = GenerateFilterQueryClause(filterFieldValue, tableAlias, fromClause, whereClause, parameters);
            CheckDatabaseLimitation(filterFieldValueQueryClause);
            return filterFieldValueQueryClause;
        }

        public override FilterFieldValueQueryClause Generate(LOVFilterFieldValue filterFieldValue, string filterFieldValueSequenceNumber)
        {
            InitializeQuery(filterFieldValue.FieldDefinition, filterFieldValueSequenceNumber, out string tableAlias, out StringBuilder fromClause, out StringBuilder whereClause, out DatabaseParameters parameters);
            FilterFieldValueQueryClause filterFieldValueQueryClause;
            // With no extra join or value condition, NotEmpty here tests only that some value row
            // exists for this field.
            if (filterFieldValue.IshOperator == FilterFieldValueOperator.NotEmpty)
            {
                filterFieldValueQueryClause = GenerateFilterQueryClause(filterFieldValue, tableAlias, fromClause, whereClause, parameters);
                CheckDatabaseLimitation(filterFieldValueQueryClause);
                return GenerateExistsQuery(filterFieldValueQueryClause, filterFieldValue, filterFieldValueSequenceNumber);
            }
            if (filterFieldValue.IshOperator == FilterFieldValueOperator.Empty)
            {
                filterFieldValueQueryClause = GenerateFilterQueryClause(filterFieldValue, tableAlias, fromClause, whereClause, parameters);
                CheckDatabaseLimitation(filterFieldValueQueryClause);
                return GenerateNotExistsQuery(filterFieldValueQueryClause, filterFieldValue, filterFieldValueSequenceNumber);
            }

            string filterOperator = filterFieldValue.GetFilterOperator();
            whereClause.Append("and " + tableAlias + ".value ");
            switch (filterFieldValue.IshOperator)
            {
                case FilterFieldValueOperator.Equal:
                    whereClause.Append(filterOperator + " @Value" + filterFieldValueSequenceNumber);
                    // As with card fields, Equal binds only the first id, so any further ids in
                    // FilterValueIds have no effect.
                    parameters.Add(DatabaseCommand.CreateParameter("@Value" + filterFieldValueSequenceNumber, filterFieldValue.FilterValueIds[0]));
                    break;
                case FilterFieldValueOperator.In:
                    StringBuilder parameterNames = new StringBuilder();
                    foreach (long filterValueId in filterFieldValue.FilterValueIds)
                    {
                        if (parameterNames.Length > 0) parameterNames.Append(", ");
                        // Ids are appended as numbers separated by ", ", producing for example
                        // "(3, 4, 8)" after the operator text.
                        parameterNames.Append(filterValueId);
                    }
                    whereClause.Append(filterOperator + " (" + parameterNames + ") ");
                    break;
                default:
                    throw new InvalidOperatorForFieldTypeException(filterFieldValue.IshOperator.ToString().ToLower(), filterFieldValue.FieldDefinition.Name, "", filterFieldValue.FieldDefinition.Id.ToString(), filterFieldValue.FieldDefinition.Element, filterFieldValue.FieldDefinition.Type.ToString());
            }
            whereClause.Append(" ");
            filterFieldValueQueryClause = GenerateFilterQueryClause(filterFieldValue, tableAlias, fromClause, whereClause, parameters);
            CheckDatabaseLimitation(filterFieldValueQueryClause);
            return filterFieldValueQueryClause;
        }

        /// <summary>
        /// Matches list-of-values fields by a LIKE pattern on the value's text, using only
        /// FilterValues[0]. With IshValueType.element, it joins all_values and compares is_name.
        /// Otherwise it joins permitted_values in language id 1, and both value and rootword must
        /// match. Both branches require domain_id to equal the field definition's LovId, so entries
        /// from other lists with the same text are excluded.
        /// </summary>
        public override FilterFieldValueQueryClause Generate(LOVLikeFilterFieldValue filterFieldValue, string filterFieldValueSequenceNumber)
        {
            string filterValue = filterFieldValue.FilterValues[0];
            InitializeQuery(filterFieldValue.FieldDefinition, filterFieldValueSequenceNumber, out string tableAlias, out StringBuilder fromClause, out StringBuilder whereClause, out DatabaseParameters parameters);
            string escape = string.Empty;
            if (filterFieldValue.IshValueType == IshValueType.element)
            {
                parameters.Add(DatabaseCommand.CreateLikeFilterParameter("@Element" + filterFieldValueSequenceNumber, filterValue));
                if (parameters.EscapeCharacters)
                {
                    escape = ProjectConfiguration.Current.DatabaseConfiguration.EscapeSyntax;
                }
                parameters.Add(DatabaseCommand.CreateParameter("@LovId" + filterFieldValueSequenceNumber, filterFieldValue.FieldDefinition.LovId));
                fromClause.Append(", " + DatabaseCommand.SchemaName + ".all_values av" + filterFieldValueSequenceNumber + " with (readcommitted) ");
                // The joined row is found through its value_id, which must equal the id stored in
                // the field's value table.
                whereClause.AppendLine("and " + tableAlias + ".value = av" + filterFieldValueSequenceNumber + ".value_id ");
                whereClause.Append("and av" + filterFieldValueSequenceNumber + ".is_name like @Element" + filterFieldValueSequenceNumber + " " + escape + " ");
                whereClause.Append("and av" + filterFieldValueSequenceNumber + ".domain_id = @LovId" + filterFieldValueSequenceNumber + " ");
            }
            else
            {
                // Language id 1 limits the join to one language row per permitted value, so each
                // stored id is tested against a single text.
                parameters.Add(DatabaseCommand.CreateParameter("@LngId" + filterFieldValueSequenceNumber, 1L));
                parameters.Add(DatabaseCommand.CreateLikeFilterParameter("@Value" + filterFieldValueSequenceNumber, filterValue));
                // The rootword pattern is derived from the same input by IshConverter.ToRootword
                // and bound as its own LIKE parameter.
                parameters.Add(DatabaseCommand.CreateLikeFilterParameter("@Rootword" + filterFieldValueSequenceNumber, Utilities.Common.IshConverter.ToRootword(filterValue)));
                parameters.Add(DatabaseCommand.CreateParameter("@LovId" + filterFieldValueSequenceNumber, filterFieldValue.FieldDefinition.LovId));
                if (parameters.EscapeCharacters)
                {
                    escape = ProjectConfiguration.Current.DatabaseConfiguration.EscapeSyntax;
                }
                fromClause.Append(", " + DatabaseCommand.SchemaName + ".permitted_values pv" + filterFieldValueSequenceNumber + " with (readcommitted) ");
                whereClause.AppendLine("and " + tableAlias + ".value = pv" + filterFieldValueSequenceNumber + ".value_id and pv" + filterFieldValueSequenceNumber + ".lng_id = @LngId" + filterFieldValueSequenceNumber + " ");
                whereClause.Append("and pv" + filterFieldValueSequenceNumber + ".value like @Value" + filterFieldValueSequenceNumber + " " + escape + " ");
                whereClause.Append("and pv" + filterFieldValueSequenceNumber + ".rootword like @Rootword" + filterFieldValueSequenceNumber + " " + escape + " ");
                // The domain condition comes last in this branch. It is what separates identical
                // texts that belong to different lists.
                whereClause.Append("and pv" + filterFieldValueSequenceNumber + ".domain_id = @LovId" + filterFieldValueSequenceNumber + " ");
            }
            FilterFieldValueQueryClause filterFieldValueQueryClause = GenerateFilterQueryClause(filterFieldValue, tableAlias, fromClause, whereClause, parameters);
            CheckDatabaseLimitation(filterFieldValueQueryClause);
            return filterFieldValueQueryClause;
        }

        /// <summary>
        /// Compares dates as ranges, because a single date has to match stored values that carry a
        /// time part. Between converts both bounds to UTC and uses SQL between, which includes both
        /// ends. Every other operator uses only DateTimeValues[0] and rewrites the comparison
        /// around a one-second or one-day step. Empty and NotEmpty wrap the bare field clause, and
        /// unsupported operators throw.
        /// </summary>
        public override FilterFieldValueQueryClause Generate(DateFilterFieldValue filterFieldValue, string filterFieldValueSequenceNumber)
        {
            InitializeQuery(filterFieldValue.FieldDefinition, filterFieldValueSequenceNumber, out string tableAlias, out StringBuilder fromClause, out StringBuilder whereClause, out DatabaseParameters parameters);
            FilterFieldValueQueryClause filterFieldValueQueryClause;
            if (filterFieldValue.IshOperator == FilterFieldValueOperator.NotEmpty)
            {
                filterFieldValueQueryClause = GenerateFilterQueryClause(filterFieldValue, tableAlias, fromClause, whereClause, parameters);
                CheckDatabaseLimitation(filterFieldValueQueryClause);
                return GenerateExistsQuery(filterFieldValueQueryClause, filterFieldValue, filterFieldValueSequenceNumber);
            }
            if (filterFieldValue.IshOperator == FilterFieldValueOperator.Empty)
            {
                filterFieldValueQueryClause = GenerateFilterQueryClause(filterFieldValue, tableAlias, fromClause, whereClause, parameters);
                CheckDatabaseLimitation(filterFieldValueQueryClause);
                return GenerateNotExistsQuery(filterFieldValueQueryClause, filterFieldValue, filterFieldValueSequenceNumber);
            }

            string filterOperator = filterFieldValue.GetFilterOperator();
            // Between is handled before the single-value path, so it always reads two entries from
            // DateTimeValues. If the start is later than the end, SQL between matches no rows.
            if (filterFieldValue.IshOperator == FilterFieldValueOperator.Between)
            {
                whereClause.Append("and (" + tableAlias + ".value between @StartDate" + filterFieldValueSequenceNumber + " and @EndDate" + filterFieldValueSequenceNumber + ") ");
                // Both Between bounds are converted to UTC whether or not they have a time part,
                // unlike the single-value path below.
                parameters.Add(DatabaseCommand.CreateParameter("@StartDate" + filterFieldValueSequenceNumber, filterFieldValue.DateTimeValues[0].ToUniversalTime()));
                parameters.Add(DatabaseCommand.CreateParameter("@EndDate" + filterFieldValueSequenceNumber, filterFieldValue.DateTimeValues[1].ToUniversalTime()));
            }
            else
            {
                DateTime filterDateValue = filterFieldValue.DateTimeValues[0];
                // A value counts as having a time only when TimeOfDay is not exactly midnight. A
                // value of 00:00:00 is therefore handled as date-only and is not converted to UTC.
                bool containTime = filterDateValue.TimeOfDay != new TimeSpan(0, 0, 0);
                if (containTime)
                {
                    // ToUniversalTime treats a value of Kind Unspecified as local time. A value
                    // already of Kind Utc is returned unchanged.
                    filterDateValue = filterDateValue.ToUniversalTime();
                }
                switch (filterFieldValue.IshOperator)
                {
                    case FilterFieldValueOperator.Equal:
                        if (containTime)
                        {
                            // With a time, Equal becomes a one-second window: for 10:15:30 the
                            // range is 10:15:30 to 10:15:31. Because SQL between includes both
                            // ends, a value at exactly 10:15:31 also matches.
                            whereClause.Append("and " + tableAlias + ".value between @StartDate" + filterFieldValueSequenceNumber + " and @EndDate" + filterFieldValueSequenceNumber + " ");
                            parameters.Add(DatabaseCommand.CreateParameter("@StartDate" + filterFieldValueSequenceNumber, filterDateValue));
                            parameters.Add(DatabaseCommand.CreateParameter("@EndDate" + filterFieldValueSequenceNumber, filterDateValue.AddSeconds(1)));
                        }
                        else
                        {
                            // Without a time part, Equal matches the whole day: from day D 00:00
                            // up to day D+1 00:00. The upper bound is exclusive, so a value at
                            // exactly the next midnight does not match.
                            whereClause.Append("and " + tableAlias + ".value >= @StartDate" + filterFieldValueSequenceNumber + " and " + tableAlias + ".value < @EndDate" + filterFieldValueSequenceNumber + " ");
                            parameters.Add(DatabaseCommand.CreateParameter("@StartDate" + filterFieldValueSequenceNumber, filterDateValue));
                            if (filterDateValue.Day > 0)
                            {
                                parameters.Add(DatabaseCommand.CreateParameter("@EndDate" + filterFieldValueSequenceNumber, filterDateValue.AddDays(1)));
                            }
                            else if (filterDateValue.Month > 0)
                            {
                                parameters.Add(DatabaseCommand.CreateParameter("@EndDate" + filterFieldValueSequenceNumber, filterDateValue.AddMonths(1)));
                            }
                            else if (filterDateValue.Year > 0)
                            {
                                parameters.Add(DatabaseCommand.CreateParameter("@EndDate" + filterFieldValueSequenceNumber, filterDateValue.AddYears(1)));
                            }
                        }

                        break;
                    case FilterFieldValueOperator.LessThanOrEqual:
                        // LessThanOrEqual is written as strictly less than the next step. For a
                        // time value one second is added, so "<= 10:15:30" becomes "< 10:15:31".
                        // For a date-only value one day is added, so the whole named day is
                        // included.
                        whereClause.Append("and " + tableAlias + ".value " + FilterFieldValue.GetFilterOperator(FilterFieldValueOperator.LessThan) + " @Value" + filterFieldValueSequenceNumber + " ");
                        if (containTime)
                        {
                            parameters.Add(DatabaseCommand.CreateParameter("@Value" + filterFieldValueSequenceNumber, filterDateValue.AddSeconds(1)));
                        }
                        else if (filterDateValue.Day > 0)
                        {
                            parameters.Add(DatabaseCommand.CreateParameter("@Value" + filterFieldValueSequenceNumber, filterDateValue.AddDays(1)));
                        }
                        else if (filterDateValue.Month > 0)
                        {
                            parameters.Add(DatabaseCommand.CreateParameter("@Value" + filterFieldValueSequenceNumber, filterDateValue.AddMonths(1)));
                        }
                        else if (filterDateValue.Year > 0)
                        {
                            parameters.Add(DatabaseCommand.CreateParameter("@Value" + filterFieldValueSequenceNumber, filterDateValue.AddYears(1)));
                        }

                        break;
                    case FilterFieldValueOperator.LessThan:
                    case FilterFieldValueOperator.GreaterThanOrEqual:
                        // LessThan and GreaterThanOrEqual use the value itself as the boundary.
                        // For a date-only value that is midnight at the start of the day, so
                        // LessThan excludes the day and GreaterThanOrEqual includes all of it.
                        whereClause.Append("and " + tableAlias + ".value " + filterOperator + " @Value" + filterFieldValueSequenceNumber + " ");
                        parameters.Add(DatabaseCommand.CreateParameter("@Value" + filterFieldValueSequenceNumber, filterDateValue));
                        break;
                    case FilterFieldValueOperator.GreaterThan:
                        // With a time part, GreaterThan becomes ">= value + 1 second", which skips
                        // the whole named second. For 10:15:30, the clause is ">= 10:15:31". A
                        // date-only value becomes ">=" against midnight of the next day.
                        if (containTime)
                        {
                            whereClause.Append("and " + tableAlias + ".value " + FilterFieldValue.GetFilterOperator(FilterFieldValueOperator.GreaterThanOrEqual) + " @Value" + filterFieldValueSequenceNumber + " ");
                            parameters.Add(DatabaseCommand.CreateParameter("@Value" + filterFieldValueSequenceNumber, filterDateValue.AddSeconds(1)));
                        }
                        else
                        {
                            whereClause.Append("and " + tableAlias + ".value " + FilterFieldValue.GetFilterOperator(FilterFieldValueOperator.GreaterThanOrEqual) + " @Value" + filterFieldValueSequenceNumber + " ");
                            parameters.Add(DatabaseCommand.CreateParameter("@Value" + filterFieldValueSequenceNumber, filterDateValue.AddDays(1)));
                        }

                        break;
                    default:
                        throw new InvalidOperatorForFieldTypeException(filterFieldValue.IshOperator.ToString().ToLower(), filterFieldValue.FieldDefinition.Name, "", filterFieldValue.FieldDefinition.Id.ToString(), filterFieldValue.FieldDefinition.Element, filterFieldValue.FieldDefinition.Type.ToString());
                }
            }

            // Every date branch that does not throw leaves its parameters bound before the clause
            // is wrapped and size-checked.
            filterFieldValueQueryClause = GenerateFilterQueryClause(filterFieldValue, tableAlias, fromClause, whereClause, parameters);
            CheckDatabaseLimitation(filterFieldValueQueryClause);
            return filterFieldValueQueryClause;
        }

        /// <summary>
        /// Filters number fields. Equal and the four comparisons bind NumericValues[0] with the
        /// operator as given. Between binds the first two values. In creates one parameter per
        /// value, unlike the card and list-of-values In, which write ids into the text. Each
        /// decimal parameter is created with BaseCoreData's maximum size and scale for number
        /// values.
        /// </summary>
        public override FilterFieldValueQueryClause Generate(NumberFilterFieldValue filterFieldValue, string filterFieldValueSequenceNumber)
        {
            InitializeQuery(filterFieldValue.FieldDefinition, filterFieldValueSequenceNumber, out string tableAlias, out StringBuilder fromClause, out StringBuilder whereClause, out DatabaseParameters parameters);
            FilterFieldValueQueryClause filterFieldValueQueryClause;
            if (filterFieldValue.IshOperator == FilterFieldValueOperator.NotEmpty)
            {
                filterFieldValueQueryClause = GenerateFilterQueryClause(filterFieldValue, tableAlias, fromClause, whereClause, parameters);
                CheckDatabaseLimitation(filterFieldValueQueryClause);
                return GenerateExistsQuery(filterFieldValueQueryClause, filterFieldValue, filterFieldValueSequenceNumber);
            }
            if (filterFieldValue.IshOperator == FilterFieldValueOperator.Empty)
            {
                filterFieldValueQueryClause = GenerateFilterQueryClause(filterFieldValue, tableAlias, fromClause, whereClause, parameters);
                CheckDatabaseLimitation(filterFieldValueQueryClause);
                return GenerateNotExistsQuery(filterFieldValueQueryClause, filterFieldValue, filterFieldValueSequenceNumber);
            }

            string filterOperator = filterFieldValue.GetFilterOperator();
            switch (filterFieldValue.IshOperator)
            {
                case FilterFieldValueOperator.Equal:
                case FilterFieldValueOperator.GreaterThan:
                case FilterFieldValueOperator.LessThan:
                case FilterFieldValueOperator.GreaterThanOrEqual:
                case FilterFieldValueOperator.LessThanOrEqual:
                    whereClause.Append("and " + tableAlias + ".value ");
                    whereClause.Append(filterOperator + " @Value" + filterFieldValueSequenceNumber);
                    // The first value is bound with the same size and scale limits as the stored
                    // numbers, so the comparison uses matching precision.
                    parameters.Add(DatabaseCommand.CreateParameter("@Value" + filterFieldValueSequenceNumber, filterFieldValue.NumericValues[0], Core.Base.BaseCoreData.MaximumSizeNumberValue, Core.Base.BaseCoreData.MaximumScaleNumberValue));
                    break;
                case FilterFieldValueOperator.Between:
                    whereClause.Append("and (" + tableAlias + ".value ");
                    // The Between condition is wrapped in parentheses, and both ends are
                    // inclusive.
                    whereClause.Append("between @StartNumber" + filterFieldValueSequenceNumber + " and @EndNumber" + filterFieldValueSequenceNumber + ") ");
                    parameters.Add(DatabaseCommand.CreateParameter("@StartNumber" + filterFieldValueSequenceNumber, filterFieldValue.NumericValues[0], Core.Base.BaseCoreData.MaximumSizeNumberValue, Core.Base.BaseCoreData.MaximumScaleNumberValue));
                    parameters.Add(DatabaseCommand.CreateParameter("@EndNumber" + filterFieldValueSequenceNumber, filterFieldValue.NumericValues[1], Core.Base.BaseCoreData.MaximumSizeNumberValue, Core.Base.BaseCoreData.MaximumScaleNumberValue));
                    break;
                case FilterFieldValueOperator.In:
                    whereClause.Append("and " + tableAlias + ".value ");
                    StringBuilder parameterNames = new StringBuilder();
                    int parameterCount = 0;
                    foreach (decimal filterValue in filterFieldValue.NumericValues)
                    {
                        parameterCount++;
                        if (parameterNames.Length > 0) parameterNames.Append(", ");
                        // GenerateFilterValueSequenceNumber derives a separate suffix from the
                        // clause sequence and the 1-based position. This gives each In value its
                        // own parameter name inside this fragment.
                        string parameterSequenceNumber = GenerateFilterValueSequenceNumber(filterFieldValueSequenceNumber, parameterCount);
                        string filterValueParameterName = "@Value" + parameterSequenceNumber;
                        parameters.Add(DatabaseCommand.CreateParameter(filterValueParameterName, filterValue, Core.Base.BaseCoreData.MaximumSizeNumberValue, Core.Base.BaseCoreData.MaximumScaleNumberValue));
                        parameterNames.Append(filterValueParameterName);
                    }
                    // The list is closed without a trailing space; the space appended after the
                    // switch separates it from later text.
                    whereClause.Append(filterOperator + " (" + parameterNames + ")");
                    break;
                default:
                    throw new InvalidOperatorForFieldTypeException(filterFieldValue.IshOperator.ToString().ToLower(), filterFieldValue.FieldDefinition.Name, "", filterFieldValue.FieldDefinition.Id.ToString(), filterFieldValue.FieldDefinition.Element, filterFieldValue.FieldDefinition.Type.ToString());
            }

            whereClause.Append(" ");
            filterFieldValueQueryClause = GenerateFilterQueryClause(filterFieldValue, tableAlias, fromClause, whereClause, parameters);
            CheckDatabaseLimitation(filterFieldValueQueryClause);
            return filterFieldValueQueryClause;
        }

        /// <summary>
        /// Filters plain and multilingual text fields by comparing both the stored value and its
        /// rootword. For MLText fields, a language id 1 condition is added before the
        /// Empty/NotEmpty branches, so existence checks also consider only that language's rows.
        /// Equal and In bind exact values. Like and CiLike bind patterns. Any other operator
        /// throws.
        /// </summary>
        public override FilterFieldValueQueryClause Generate(StringFilterFieldValue filterFieldValue, string filterFieldValueSequenceNumber)
        {
            InitializeQuery(filterFieldValue.FieldDefinition, filterFieldValueSequenceNumber, out string tableAlias, out StringBuilder fromClause, out StringBuilder whereClause, out DatabaseParameters parameters);
            if (filterFieldValue.FieldDefinition.Type == FieldType.MLText)
            {
                whereClause.Append("and " + tableAlias + ".lng_id = @LngId" + filterFieldValueSequenceNumber + " ");
                parameters.Add(DatabaseCommand.CreateParameter("@LngId" + filterFieldValueSequenceNumber, 1L));
            }
            FilterFieldValueQueryClause filterFieldValueQueryClause;
            if (filterFieldValue.IshOperator == FilterFieldValueOperator.NotEmpty)
            {
                filterFieldValueQueryClause = GenerateFilterQueryClause(filterFieldValue, tableAlias, fromClause, whereClause, parameters);
                CheckDatabaseLimitation(filterFieldValueQueryClause);
                return GenerateExistsQuery(filterFieldValueQueryClause, filterFieldValue, filterFieldValueSequenceNumber);
            }
            if (filterFieldValue.IshOperator == FilterFieldValueOperator.Empty)
            {
                filterFieldValueQueryClause = GenerateFilterQueryClause(filterFieldValue, tableAlias, fromClause, whereClause, parameters);
                CheckDatabaseLimitation(filterFieldValueQueryClause);
                return GenerateNotExistsQuery(filterFieldValueQueryClause, filterFieldValue, filterFieldValueSequenceNumber);
            }

            string filterOperator = filterFieldValue.GetFilterOperator();
            switch (filterFieldValue.IshOperator)
            {
                case FilterFieldValueOperator.Equal:
                    string filterValue = filterFieldValue.FilterValues[0];
                    // Equal requires both the value and the rootword to match, using the same
                    // operator. The rootword parameter is IshConverter.ToRootword of the input.
                    whereClause.Append("and " + tableAlias + ".value " + filterOperator + " @Value" + filterFieldValueSequenceNumber + " and " + tableAlias + ".rootword " + filterOperator + " @Rootword" + filterFieldValueSequenceNumber + " ");
                    parameters.Add(DatabaseCommand.CreateParameter("@Value" + filterFieldValueSequenceNumber, filterValue));
                    parameters.Add(DatabaseCommand.CreateParameter("@Rootword" + filterFieldValueSequenceNumber, Utilities.Common.IshConverter.ToRootword(filterValue)));
                    break;
                case FilterFieldValueOperator.Like:
                case FilterFieldValueOperator.CiLike:
                    filterValue = filterFieldValue.FilterValues[0];
                    parameters.Add(DatabaseCommand.CreateLikeFilterParameter("@Value" + filterFieldValueSequenceNumber, filterValue));
                    string rootwordFilterValue = Utilities.Common.IshConverter.ToRootword(filterValue);
                    // The rootword pattern is cut just after its first '%'. If ToRootword returned
                    // "abc%def", the rootword condition would use "abc%", keeping only the prefix
                    // up to the wildcard.
                    int indexOfPercentJoker = rootwordFilterValue.IndexOf('%');
                    if (indexOfPercentJoker > -1)
                    {
                        rootwordFilterValue = rootwordFilterValue.Substring(0, indexOfPercentJoker + 1);
                    }
                    // If all that is left is "%", meaning the pattern starts with a wildcard, both
                    // the rootword parameter and its condition are left out. The same test further
                    // down keeps the parameter and the condition in step.
                    if (rootwordFilterValue != "%")
                    {
                        parameters.Add(DatabaseCommand.CreateLikeFilterParameter("@Rootword" + filterFieldValueSequenceNumber, rootwordFilterValue));
                    }

                    // One escape text serves both LIKE conditions. It is empty unless the
                    // parameter set reports EscapeCharacters.
                    string escape = parameters.EscapeCharacters ? ProjectConfiguration.Current.DatabaseConfiguration.EscapeSyntax : string.Empty;
                    // The collate text from the database configuration is used only for CiLike. It
                    // is appended directly after the parameter name, with no separator of its own.
                    string collate = filterFieldValue.IshOperator == FilterFieldValueOperator.CiLike ? ProjectConfiguration.Current.DatabaseConfiguration.CollateSyntax : string.Empty;
                    whereClause.Append("and " + tableAlias + ".value like @Value" + filterFieldValueSequenceNumber + collate + " " + escape + " ");
                    if (rootwordFilterValue != "%")
                    {
                        whereClause.Append("and " + tableAlias + ".rootword like @Rootword" + filterFieldValueSequenceNumber + " " + escape + " ");
                    }
                    break;
                case FilterFieldValueOperator.In:
                    StringBuilder filterValueParameterNames = new StringBuilder();
                    StringBuilder filterRootwordParameterNames = new StringBuilder();
                    int parameterCount = 0;
                    // Each item gets a value parameter and a rootword parameter that share one
                    // suffix, so two items add four parameters.
                    foreach (string filterValueItem in filterFieldValue.FilterValues)
                    {
                        parameterCount++;
                        if (filterValueParameterNames.Length > 0)
                        {
                            filterValueParameterNames.Append(", ");
                            filterRootwordParameterNames.Append(", ");
                        }
                        string parameterSequenceNumber = GenerateFilterValueSequenceNumber(filterFieldValueSequenceNumber, parameterCount);
                        string parameterValueName = "@Value" + parameterSequenceNumber;
                        parameters.Add(DatabaseCommand.CreateParameter(parameterValueName, filterValueItem));
                        filterValueParameterNames.Append(parameterValueName);
                        string parameterRootwordName = "@Rootword" + parameterSequenceNumber;
                        parameters.Add(DatabaseCommand.CreateParameter(parameterRootwordName, Utilities.Common.IshConverter.ToRootword(filterValueItem)));
                        filterRootwordParameterNames.Append(parameterRootwordName);
                    }
                    // Value and rootword are tested against two separate lists. A row passes when
                    // its value is in the value list and its rootword is in the rootword list,
                    // even if the two matches come from different items.
                    whereClause.Append("and " + tableAlias + ".value " + filterOperator + " (" + filterValueParameterNames + ") ");
                    whereClause.Append("and " + tableAlias + ".rootword " + filterOperator + " (" + filterRootwordParameterNames + ") ");
                    break;
                default:
                    throw new InvalidOperatorForFieldTypeException(filterFieldValue.IshOperator.ToString().ToLower(), filterFieldValue.FieldDefinition.Name, "", filterFieldValue.FieldDefinition.Id.ToString(), filterFieldValue.FieldDefinition.Element, filterFieldValue.FieldDefinition.Type.ToString());
            }

            filterFieldValueQueryClause = GenerateFilterQueryClause(filterFieldValue, tableAlias, fromClause, whereClause, parameters);
            CheckDatabaseLimitation(filterFieldValueQueryClause);
            return filterFieldValueQueryClause;
        }

        /// <summary>
        /// Long string fields support only NotEmpty and Empty. The bare field clause is built and
        /// size-checked first and then wrapped. Any other operator throws after that check.
        /// </summary>
        public override FilterFieldValueQueryClause Generate(LongStringFilterFieldValue filterFieldValue, string filterFieldValueSequenceNumber)
        {
            InitializeQuery(filterFieldValue.FieldDefinition, filterFieldValueSequenceNumber, out string tableAlias, out StringBuilder fromClause, out StringBuilder whereClause, out DatabaseParameters parameters);
            FilterFieldValueQueryClause filterFieldValueQueryClause = GenerateFilterQueryClause(filterFieldValue, tableAlias, fromClause, whereClause, parameters);
            CheckDatabaseLimitation(filterFieldValueQueryClause);
            if (filterFieldValue.IshOperator == FilterFieldValueOperator.NotEmpty)
            {
                return GenerateExistsQuery(filterFieldValueQueryClause, filterFieldValue, filterFieldValueSequenceNumber);
            }
            if (filterFieldValue.IshOperator == FilterFieldValueOperator.Empty)
            {
                return GenerateNotExistsQuery(filterFieldValueQueryClause, filterFieldValue, filterFieldValueSequenceNumber);
            }

            throw new InvalidOperatorForFieldTypeException(filterFieldValue.IshOperator.ToString().ToLower(), filterFieldValue.FieldDefinition.Name, "", filterFieldValue.FieldDefinition.Id.ToString(), filterFieldValue.FieldDefinition.Element, filterFieldValue.FieldDefinition.Type.ToString());
        }

        /// <summary>
        /// Lets callers wrap a clause they have already built in the not-exists form. Each call
        /// appends the correlation condition to the given clause's Where.
        /// </summary>
        public override FilterFieldValueQueryClause GenerateNotExists(FilterFieldValueQueryClause filterFieldValueQueryClause, FilterFieldValue filterFieldValue, string filterFieldValueSequenceNumber)
        {
            return GenerateNotExistsQuery(filterFieldValueQueryClause, filterFieldValue, filterFieldValueSequenceNumber);
        }

        #endregion

        /// <summary>
        /// Produces "schema.valueTable alias with (readcommitted) " as the first FROM entry. The
        /// trailing space lets the ", ..." joins that follow be appended directly.
        /// </summary>
        protected override string GenerateTableName(IFieldDefinition fieldDefinition, string tableAlias)
        {
            return DatabaseCommand.SchemaName + "." + fieldDefinition.ValueTable + " " + tableAlias + " with (readcommitted) ";
        }

        #region Not Exists / Exists

        /// <summary>
        ///     Generates a NOT EXISTS {field selection} database query.
        /// </summary>
        private FilterFieldValueQueryClause GenerateNotExistsQuery(FilterFieldValueQueryClause filterFieldValueQueryClause, FilterFieldValue filterFieldValue, string filterFieldValueSequenceNumber)
        {
            // The outer query runs over CARD under the alias ce plus the sequence and returns the
            // card ids for which the inner field query finds no row. The correlation "ce.card_id =
            // inner alias.card_id" is appended to the inner clause's Where before its Query is
            // read for the subquery text.
            string tableAlias = "ce" + filterFieldValueSequenceNumber;
            StringBuilder fromClause = new StringBuilder(DatabaseCommand.SchemaName + ".CARD " + tableAlias + " with (readcommitted) ");
            string cardIdName = tableAlias + ".card_id";
            filterFieldValueQueryClause.Where.Append("and " + cardIdName + " = " + filterFieldValueQueryClause.TableAlias + ".card_id ");
            StringBuilder whereClause = new StringBuilder();
            whereClause.Append(" not exists (");
            whereClause.Append(filterFieldValueQueryClause.Query);
            whereClause.AppendLine(")");
            // The outer clause carries the inner clause's parameters, because the subquery text it
            // now holds refers to those names.
            DatabaseParameters parameters = filterFieldValueQueryClause.GetDatabaseParameters();
            // The selected column is named CARD_ID, so the wrapper returns the same column name
            // that the field fragments use.
            StringBuilder selectClause = new StringBuilder(cardIdName + " CARD_ID ");
            FilterFieldValueQueryClause queryClause = new FilterFieldValueQueryClause(filterFieldValue, parameters, selectClause, fromClause, whereClause, tableAlias, $"{cardIdName}", cardIdName);
            // The wrapper is size-checked again because the added outer text makes it longer than
            // the inner clause checked before.
            CheckDatabaseLimitation(queryClause);
            return queryClause;
        }

        /// <summary>
        /// Same construction as GenerateNotExistsQuery, but it keeps cards with at least one
        /// matching inner row. Called from NotEmpty with only the field conditions, this means the
        /// card has some value for the field.
        /// </summary>
        private FilterFieldValueQueryClause GenerateExistsQuery(FilterFieldValueQueryClause filterFieldValueQueryClause, FilterFieldValue filterFieldValue, string filterFieldValueSequenceNumber)
        {
            string tableAlias = "ce" + filterFieldValueSequenceNumber;
            StringBuilder fromClause = new StringBuilder(DatabaseCommand.SchemaName + ".CARD " + tableAlias + " with (readcommitted) ");
            string cardIdName = tableAlias + ".card_id";
            filterFieldValueQueryClause.Where.Append("and " + cardIdName + " = " + filterFieldValueQueryClause.TableAlias + ".card_id ");
            StringBuilder whereClause = new StringBuilder();
            whereClause.Append(" exists (");
            whereClause.Append(filterFieldValueQueryClause.Query);
            whereClause.AppendLine(")");
            DatabaseParameters parameters = filterFieldValueQueryClause.GetDatabaseParameters();
            StringBuilder selectClause = new StringBuilder(cardIdName + " CARD_ID ");
            FilterFieldValueQueryClause queryClause = new FilterFieldValueQueryClause(filterFieldValue, parameters, selectClause, fromClause, whereClause, tableAlias, $"{cardIdName}", cardIdName);
            CheckDatabaseLimitation(queryClause);
            return queryClause;
        }

        #endregion

        private void InitializeQuery(IFieldDefinition fieldDefinition, string sequence, out string tableAlias, out StringBuilder fromClause, out StringBuilder whereClause, out DatabaseParameters parameters)
        {
            tableAlias = GenerateTableAlias(sequence);
            fromClause = new StringBuilder(GenerateTableName(fieldDefinition, tableAlias));
            whereClause = new StringBuilder(tableAlias + ".field_id = @FieldId" + sequence + " ");
            parameters = new DatabaseParameters();
            parameters.Add(DatabaseCommand.CreateParameter("@FieldId" + sequence, fieldDefinition.Id));
        }

        /// <summary>
        /// Measures the query after ReplaceParametersInCommandText has substituted the parameter
        /// values from Where.DatabaseParameters into Query, so long bound values count toward the
        /// limit. Anything over the limit is logged through LogService and then thrown as
        /// FilterQuerySyntaxErrorException, carrying the field's name, id, element and type and the
        /// lower-cased operator.
        /// </summary>
        private void CheckDatabaseLimitation(FilterFieldValueQueryClause filterFieldValueQueryClause)
        {
            IFieldDefinition fieldDefinition = filterFieldValueQueryClause.FieldDefinition;
            // database limitation check (15000 character check), compare total length with the dummied replaced query
            string dummiedParameterized = DatabaseCommand.ReplaceParametersInCommandText(filterFieldValueQueryClause.Query, filterFieldValueQueryClause.Where.DatabaseParameters);
            // The test is strictly greater than, so a query of exactly 15000 characters is
            // accepted.
            if (dummiedParameterized.Length > 15000)
            {
                var ex = new FilterQuerySyntaxErrorException(fieldDefinition.Name, filterFieldValueQueryClause.FilterFieldValue.ToString(), "The filter query is too large (max length = " + 15000 + ").", fieldDefinition.Id.ToString(), fieldDefinition.Element, fieldDefinition.Type.ToString(), filterFieldValueQueryClause.FilterFieldValue.IshOperator.ToString().ToLower());
                LogService.ErrorException(null, ex);
                throw ex;
            }
        }
    }
}
