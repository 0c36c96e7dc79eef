/*
 * Builds Oracle SQL fragments that limit a card search by one filter on one field, with a Generate
 * overload for each kind of filter value: card links, list-of-values (LOV) entries, dates,
 * numbers, strings and long strings. Each overload calls InitializeQuery, which opens a FROM on
 * the field's value table under an alias and a WHERE on the field id. It then appends joins,
 * predicates and bind parameters for the operator and passes the pieces to
 * GenerateFilterQueryClause. NotEmpty and Empty skip the value predicate and wrap the bare clause
 * in an exists or not exists subquery over CARD. Aliases and parameter names are built from the
 * sequence number passed in, so clauses built with different sequence numbers do not clash.
 */
using System;
using System.Globalization;
using System.Text;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Database;
using Dalvovia.RalreRa.Configuration.Interfaces;
using Dalvovia.RalreRa.Core.Base;
using Dalvovia.RalreRa.Core.FilterFieldValueObjects;
using Dalvovia.Utilities.Common;
using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Core.Services.Selector.FilterFieldValueQuery
{
    /// <summary>
    /// Overrides the base generator's per-type Generate methods and GenerateTableName. The private
    /// helpers at the end hold the steps the overloads share: starting a query, wrapping it in
    /// exists or not exists, and checking the size of In lists.
    /// </summary>
    internal class FilterFieldValueQueryGeneratorDataOracle : FilterFieldValueQueryGeneratorData
    {
        public FilterFieldValueQueryGeneratorDataOracle(IProjectConfiguration projectConfiguration) : base(projectConfiguration) { }

        /// <summary>
        /// Card-link filter: the field's value holds a card id. The value table is joined to card
        /// cN, and only rows whose card has is_level 3 and a status of a single space are kept.
        /// This join is added before the operator is examined, so NotEmpty and Empty also count
        /// only such cards. Equal binds the first id as a parameter. In writes the ids into the SQL
        /// as literals. Any other operator throws.
        /// </summary>
        public override FilterFieldValueQueryClause Generate(CardFilterFieldValue filterFieldValue, string filterFieldValueSequenceNumber)
        {
            InitializeQuery(filterFieldValue, filterFieldValueSequenceNumber, out string tableAlias, out StringBuilder fromClause, out StringBuilder whereClause, out DatabaseParameters parameters);
            // Starts with a comma because fromClause already holds the value table and its alias.
            fromClause.Append(", card c" + filterFieldValueSequenceNumber);
            whereClause.Append(" and " + tableAlias + ".value = c" + filterFieldValueSequenceNumber + ".card_id ");
            whereClause.AppendLine("and c" + filterFieldValueSequenceNumber + ".is_level = 3 and c" + filterFieldValueSequenceNumber + ".status = ' ' ");

            if (filterFieldValue.IshOperator == FilterFieldValueOperator.NotEmpty)
            {
                FilterFieldValueQueryClause filterFieldValueQueryClause = GenerateFilterQueryClause(filterFieldValue, tableAlias, fromClause, whereClause, parameters);
                return GenerateExistsQuery(filterFieldValueQueryClause, filterFieldValue, filterFieldValueSequenceNumber);
            }
            else if (filterFieldValue.IshOperator == FilterFieldValueOperator.Empty)
            {
                FilterFieldValueQueryClause filterFieldValueQueryClause = GenerateFilterQueryClause(filterFieldValue, tableAlias, fromClause, whereClause, parameters);
                return GenerateNotExistsQuery(filterFieldValueQueryClause, filterFieldValue, filterFieldValueSequenceNumber);
            }

            // Operator is the SQL text for the filter's operator and is looked up once for both
            // cases below.
            string Operator = filterFieldValue.GetFilterOperator();
            whereClause.Append("and " + tableAlias + ".value ");
            switch (filterFieldValue.IshOperator)
            {
                case FilterFieldValueOperator.Equal:
                    whereClause.Append(Operator + " :Value" + filterFieldValueSequenceNumber);
                    parameters.Add(DatabaseCommand.CreateParameter("Value" + filterFieldValueSequenceNumber, filterFieldValue.FilterValueIds[0]));
                    break;
                case FilterFieldValueOperator.In:
                    // Runs before any SQL is written for the list, so a list that is too long
                    // throws without building a partial clause.
                    CheckDatabaseLimitation(filterFieldValue);
                    StringBuilder valueClause = new StringBuilder();
                    // The ids are long values appended as literals, not bound, so an In filter
                    // adds no parameters however many ids it has. The separator goes before every
                    // id except the first, e.g. ids 7 and 9 give "(7, 9)".
                    foreach (long filterValueId in filterFieldValue.FilterValueIds)
                    {
                        if (valueClause.Length > 0)
                        {
                            valueClause.Append(", ");
                        }
                        valueClause.Append(filterValueId);
                    }
                    whereClause.Append(Operator + " (" + valueClause + ")");
                    break;
                // Rejects every other operator, such as Between or Like. The exception carries the
                // lowercased operator name and the field's name, id, element and type.
                default: throw new InvalidOperatorForFieldTypeException(filterFieldValue.IshOperator.ToString().ToLower(), filterFieldValue.FieldDefinition.Name, "", filterFieldValue.FieldDefinition.Id.ToString(), filterFieldValue.FieldDefinition.Element, filterFieldValue.FieldDefinition.Type.ToString());
            }
            // Neither the Equal fragment nor the In fragment ends with a space, so one is added
            // here before the clause is assembled.
            whereClause.Append(" ");

            return GenerateFilterQueryClause(filterFieldValue, tableAlias, fromClause, whereClause, parameters);
        }

        /// <summary>
        /// Pattern filter on linked cards. It never reads the operator, so there is no NotEmpty or
        /// Empty path here. The element value type matches the pattern against the card's is_name.
        /// Other value types match it against the text of the NAME field through ml_string_values.
        /// Both paths then limit the card's type to the field's possible members.
        /// </summary>
        public override FilterFieldValueQueryClause Generate(CardLikeFilterFieldValue filterFieldValue, string filterFieldValueSequenceNumber)
        {
            // Only the first filter value is used as the pattern.
            string Value = filterFieldValue.FilterValues[0];

            InitializeQuery(filterFieldValue, filterFieldValueSequenceNumber, out string tableAlias, out StringBuilder fromClause, out StringBuilder whereClause, out DatabaseParameters parameters);
            fromClause.Append(", card c" + filterFieldValueSequenceNumber);
            whereClause.Append(" and " + tableAlias + ".value = c" + filterFieldValueSequenceNumber + ".card_id ");
            whereClause.AppendLine("and c" + filterFieldValueSequenceNumber + ".is_level = 3 and c" + filterFieldValueSequenceNumber + ".status = ' ' ");

            var escapeClause = string.Empty;

            // Performance: element can contain interleave value thus with unnecessary joins, have to do like on large card element, now uses default NAME field!
            if (filterFieldValue.IshValueType == IshValueType.element)
            {
                // For element the pattern is matched against the card's is_name, with no join
                // to the multilingual string table.
                parameters.Add(DatabaseCommand.CreateLikeFilterParameter("Element" + filterFieldValueSequenceNumber, Value));
                // EscapeCharacters is read only after the like parameter is in the collection.
                // When it is set, the configured escape syntax follows the like.
                if (parameters.EscapeCharacters)
                    escapeClause = ProjectConfiguration.Current.DatabaseConfiguration.EscapeSyntax;
                whereClause.AppendLine("and c" + filterFieldValueSequenceNumber + ".is_name like :Element" + filterFieldValueSequenceNumber + " " + escapeClause + " ");
            }
            else
            {
                // FLabel binds the id of the field named NAME in the project configuration. The
                // text matched is therefore the linked card's NAME value, not the filtered field's
                // own value.
                parameters.Add(DatabaseCommand.CreateParameter("FLabel" + filterFieldValueSequenceNumber, ProjectConfiguration.Current.GetFieldDefinition("NAME").Id));
                // The language id is bound as the fixed long 1.
                parameters.Add(DatabaseCommand.CreateParameter("LngId" + filterFieldValueSequenceNumber, 1L));
                parameters.Add(DatabaseCommand.CreateLikeFilterParameter("Value" + filterFieldValueSequenceNumber, Value));
                // The rootword is derived from the whole pattern. Unlike the string Like path, it
                // is not cut at the first %.
                parameters.Add(DatabaseCommand.CreateLikeFilterParameter("Rootword" + filterFieldValueSequenceNumber, IshConverter.ToRootword(Value)));
                if (parameters.EscapeCharacters)
                    escapeClause = ProjectConfiguration.Current.DatabaseConfiguration.EscapeSyntax;
                // Use card joining instead of non-existing value join to card table
                fromClause.Append(", ml_string_values mv" + filterFieldValueSequenceNumber);
                // Ties the string row to the linked card and to the NAME field in language 1. The
                // two like conditions that follow then test both its value and its rootword.
                whereClause.AppendLine("and " + tableAlias + ".value = mv" + filterFieldValueSequenceNumber + ".card_id and mv" + filterFieldValueSequenceNumber + ".field_id = :FLabel" + filterFieldValueSequenceNumber + " and mv" + filterFieldValueSequenceNumber + ".lng_id = :LngId" + filterFieldValueSequenceNumber + " ");
                whereClause.Append("and mv" + filterFieldValueSequenceNumber + ".value like :Value" + filterFieldValueSequenceNumber + " " + escapeClause + " ");
                whereClause.AppendLine("and mv" + filterFieldValueSequenceNumber + ".rootword like :Rootword" + filterFieldValueSequenceNumber + " " + escapeClause + " ");
            }

            // Limits matched cards to the type ids in the field's possible members, written as
            // long literals. For example, members 4 and 12 add "type_card_id in (4, 12) ".
            whereClause.Append("and c" + filterFieldValueSequenceNumber + ".type_card_id in (");
            StringBuilder possibleMembersReference = new StringBuilder();
            foreach (long possibleMember in filterFieldValue.FieldDefinition.PossibleMembers.List)
            {
                if (possibleMembersReference.Length > 0)
                {
                    possibleMembersReference.Append(", ");
                }
                possibleMembersReference.Append(possibleMember.ToString());
            }
            whereClause.Append(possibleMembersReference + ") ");

            return GenerateFilterQueryClause(filterFieldValue, tableAlias, fromClause, whereClause, parameters);
        }

        /// <summary>
        /// LOV filter: the value column holds a list value id and is compared directly, with no
        /// join. Otherwise it follows the card-link overload: NotEmpty and Empty wrap the bare
        /// clause, Equal binds the first id, In writes the ids as literals, and other operators
        /// throw.
        /// </summary>
        public override FilterFieldValueQueryClause Generate(LOVFilterFieldValue filterFieldValue, string filterFieldValueSequenceNumber)
        {
            InitializeQuery(filterFieldValue, filterFieldValueSequenceNumber, out string tableAlias, out StringBuilder fromClause, out StringBuilder whereClause, out DatabaseParameters parameters);

            if (filterFieldValue.IshOperator == FilterFieldValueOperator.NotEmpty)
            {
                FilterFieldValueQueryClause filterFieldValueQueryClause = GenerateFilterQueryClause(filterFieldValue, tableAlias, fromClause, whereClause, parameters);
                return GenerateExistsQuery(filterFieldValueQueryClause, filterFieldValue, filterFieldValueSequenceNumber);
            }
            else if (filterFieldValue.IshOperator == FilterFieldValueOperator.Empty)
            {
                FilterFieldValueQueryClause filterFieldValueQueryClause = GenerateFilterQueryClause(filterFieldValue, tableAlias, fromClause, whereClause, parameters);
                return GenerateNotExistsQuery(filterFieldValueQueryClause, filterFieldValue, filterFieldValueSequenceNumber);
            }

            // Looked up after the NotEmpty and Empty returns, so those two operators never need an
            // SQL operator text.
            string Operator = filterFieldValue.GetFilterOperator();
            whereClause.Append("and " + tableAlias + ".value ");
            switch (filterFieldValue.IshOperator)
            {
                case FilterFieldValueOperator.Equal:
                    whereClause.Append(Operator + " :Value" + filterFieldValueSequenceNumber);
                    parameters.Add(DatabaseCommand.CreateParameter("Value" + filterFieldValueSequenceNumber, filterFieldValue.FilterValueIds[0]));
                    break;
                case FilterFieldValueOperator.In:
                    // The limit is checked before the loop so that an oversized list throws before
                    // any literal is appended.
                    CheckDatabaseLimitation(filterFieldValue);
                    StringBuilder valueClause = new StringBuilder();
                    foreach (long filterValueId in filterFieldValue.FilterValueIds)
                    {
                        if (valueClause.Length > 0)
                        {
                            valueClause.Append(", ");
                        }
                        valueClause.Append(filterValueId);
                    }
                    whereClause.Append(Operator + " (" + valueClause + ")");
                    break;
                default: throw new InvalidOperatorForFieldTypeException(filterFieldValue.IshOperator.ToString().ToLower(), filterFieldValue.FieldDefinition.Name, "", filterFieldValue.FieldDefinition.Id.ToString(), filterFieldValue.FieldDefinition.Element, filterFieldValue.FieldDefinition.Type.ToString());
            }
            whereClause.Append(" ");

            return GenerateFilterQueryClause(filterFieldValue, tableAlias, fromClause, whereClause, parameters);
        }

        /// <summary>
        /// Pattern filter on LOV values, using only the first filter value. Like the card pattern
        /// filter, it ignores the operator and has no NotEmpty or Empty path.
        /// </summary>
        public override FilterFieldValueQueryClause Generate(LOVLikeFilterFieldValue filterFieldValue, string filterFieldValueSequenceNumber)
        {
            string Value = filterFieldValue.FilterValues[0];

            InitializeQuery(filterFieldValue, filterFieldValueSequenceNumber, out string tableAlias, out StringBuilder fromClause, out StringBuilder whereClause, out DatabaseParameters parameters);

            string escapeClause = string.Empty;
            // element matches the value's is_name in all_values. Otherwise the text and
            // rootword in permitted_values for language ID 1 are matched. Both paths are limited
            // to the field's list by LovId.
            if (filterFieldValue.IshValueType == IshValueType.element)
            {
                parameters.Add(DatabaseCommand.CreateLikeFilterParameter("Element" + filterFieldValueSequenceNumber, Value));
                if (parameters.EscapeCharacters)
                    escapeClause = ProjectConfiguration.Current.DatabaseConfiguration.EscapeSyntax;
                // LovId binds the field's list id. It is compared with domain_id in both branches,
                // so values from other lists with a matching name are excluded.
                parameters.Add(DatabaseCommand.CreateParameter("LovId" + filterFieldValueSequenceNumber, filterFieldValue.FieldDefinition.LovId));
                fromClause.Append(", all_values av" + filterFieldValueSequenceNumber + " ");
                whereClause.AppendLine("and " + tableAlias + ".value = av" + filterFieldValueSequenceNumber + ".value_id ");
                whereClause.Append("and av" + filterFieldValueSequenceNumber + ".is_name like :Element" + filterFieldValueSequenceNumber + " " + escapeClause + " ");
                whereClause.Append("and av" + filterFieldValueSequenceNumber + ".domain_id = :LovId" + filterFieldValueSequenceNumber + " ");
            }
            else
            {
                // The language id is again the fixed long 1, bound to compare with pv.lng_id.
                parameters.Add(DatabaseCommand.CreateParameter("LngId" + filterFieldValueSequenceNumber, 1L));
                parameters.Add(DatabaseCommand.CreateLikeFilterParameter("Value" + filterFieldValueSequenceNumber, Value));
                parameters.Add(DatabaseCommand.CreateLikeFilterParameter("Rootword" + filterFieldValueSequenceNumber, IshConverter.ToRootword(Value)));
                parameters.Add(DatabaseCommand.CreateParameter("LovId" + filterFieldValueSequenceNumber, filterFieldValue.FieldDefinition.LovId));
                if (parameters.EscapeCharacters)
                    escapeClause = ProjectConfiguration.Current.DatabaseConfiguration.EscapeSyntax;
                fromClause.Append(", permitted_values pv" + filterFieldValueSequenceNumber + "");
                whereClause.AppendLine("and " + tableAlias + ".value = pv" + filterFieldValueSequenceNumber + ".value_id and pv" + filterFieldValueSequenceNumber + ".lng_id = :LngId" + filterFieldValueSequenceNumber + " ");
                whereClause.Append("and pv" + filterFieldValueSequenceNumber + ".value like :Value" + filterFieldValueSequenceNumber + " " + escapeClause + " ");
                whereClause.Append("and pv" + filterFieldValueSequenceNumber + ".rootword like :Rootword" + filterFieldValueSequenceNumber + " " + escapeClause + " ");
                whereClause.Append("and pv" + filterFieldValueSequenceNumber + ".domain_id = :LovId" + filterFieldValueSequenceNumber + " ");
            }

            return GenerateFilterQueryClause(filterFieldValue, tableAlias, fromClause, whereClause, parameters);
        }
        /// <summary>
        /// Date filter. Between binds both ends after converting them to universal time and is
        /// inclusive at both ends. Any other operator works on DateTimeValues[0], and a value at
        /// exactly midnight is read as a whole day. The supported operators are Equal,
        /// LessThanOrEqual, GreaterThan, LessThan and GreaterThanOrEqual. Any other operator
        /// throws.
        /// </summary>
        public override FilterFieldValueQueryClause Generate(DateFilterFieldValue filterFieldValue, string filterFieldValueSequenceNumber)
        {
            InitializeQuery(filterFieldValue, filterFieldValueSequenceNumber, out string tableAlias, out StringBuilder fromClause, out StringBuilder whereClause, out DatabaseParameters parameters);

            if (filterFieldValue.IshOperator == FilterFieldValueOperator.NotEmpty)
            {
                FilterFieldValueQueryClause filterFieldValueQueryClause = GenerateFilterQueryClause(filterFieldValue, tableAlias, fromClause, whereClause, parameters);
                return GenerateExistsQuery(filterFieldValueQueryClause, filterFieldValue, filterFieldValueSequenceNumber);
            }
            else if (filterFieldValue.IshOperator == FilterFieldValueOperator.Empty)
            {
                FilterFieldValueQueryClause filterFieldValueQueryClause = GenerateFilterQueryClause(filterFieldValue, tableAlias, fromClause, whereClause, parameters);
                return GenerateNotExistsQuery(filterFieldValueQueryClause, filterFieldValue, filterFieldValueSequenceNumber);
            }

            string Operator = filterFieldValue.GetFilterOperator();
            // Between converts both ends whether or not they carry a time, unlike the single-value
            // operators below, which leave a midnight value as given.
            if (filterFieldValue.IshOperator == FilterFieldValueOperator.Between)
            {
                whereClause.Append("and " + tableAlias + ".value between :StartDate" + filterFieldValueSequenceNumber + " and :EndDate" + filterFieldValueSequenceNumber + " ");
                parameters.Add(DatabaseCommand.CreateParameter("StartDate" + filterFieldValueSequenceNumber, filterFieldValue.DateTimeValues[0].ToUniversalTime()));  // Before it worked because Oracle driver converts a DateTime WITHOUT TIME COMPONENT to Date, but with TimeOfDay to Timestamp (in Local Time), so we convert to universal time
                parameters.Add(DatabaseCommand.CreateParameter("EndDate" + filterFieldValueSequenceNumber, filterFieldValue.DateTimeValues[1].ToUniversalTime()));  // Before it worked because Oracle driver converts a DateTime WITHOUT TIME COMPONENT to Date, but with TimeOfDay to Timestamp (in Local Time), so we convert to universal time
            }
            else
            {
                var whereValue = filterFieldValue.DateTimeValues[0];
                // Only a non-midnight value is shifted to universal time. A midnight value stays
                // as given and is treated as a whole day, so equality, less-or-equal and
                // greater-than widen it to a range.
                var hasSeconds = whereValue.TimeOfDay != new TimeSpan(0, 0, 0);
                // Only the non-midnight value is converted. The whole-day bounds below are
                // computed from the unconverted midnight.
                if (hasSeconds)
                    whereValue = whereValue.ToUniversalTime();
                switch (filterFieldValue.IshOperator)
                {
                    case FilterFieldValueOperator.Equal:
                        // A value with a time is matched exactly after conversion, so it only
                        // finds rows stored at that same instant.
                        if (hasSeconds)
                        {
                            whereClause.Append("and " + tableAlias + ".value = :Date" + filterFieldValueSequenceNumber + " ");
                            parameters.Add(DatabaseCommand.CreateParameter("Date" + filterFieldValueSequenceNumber, whereValue));
                        }
                        else
                        {
                            // A date without a time covers the whole day, e.g. 2021-03-05 00:00
                            // binds StartDate 2021-03-05 and EndDate 2021-03-06. The upper bound is
                            // exclusive, so a row stamped exactly at midnight of the next day does
                            // not match.
                            whereClause.Append("and " + tableAlias + ".value >= :StartDate" + filterFieldValueSequenceNumber + " and " + tableAlias + ".value < :EndDate" + filterFieldValueSequenceNumber + " ");
                            parameters.Add(DatabaseCommand.CreateParameter("StartDate" + filterFieldValueSequenceNumber, whereValue));
                            if (whereValue.Day > 0)
                                parameters.Add(DatabaseCommand.CreateParameter("EndDate" + filterFieldValueSequenceNumber, whereValue.AddDays(1)));
                            else if (whereValue.Month > 0)
                                parameters.Add(DatabaseCommand.CreateParameter("EndDate" + filterFieldValueSequenceNumber, whereValue.AddMonths(1)));
                            else if (whereValue.Year > 0)
                                parameters.Add(DatabaseCommand.CreateParameter("EndDate" + filterFieldValueSequenceNumber, whereValue.AddYears(1)));
                        }
                        break;
                    case FilterFieldValueOperator.LessThanOrEqual:
                        // With a time, the operator is used as given. Without one, the whole day
                        // is kept.
                        if (hasSeconds)
                        {
                            whereClause.Append("and " + tableAlias + ".value " + Operator + " :Value" + filterFieldValueSequenceNumber + " ");
                            parameters.Add(DatabaseCommand.CreateParameter("Value" + filterFieldValueSequenceNumber, whereValue));
                        }
                        else
                        {
                            // For a whole day, less-or-equal becomes less-than the next midnight.
                            // For example, 2021-03-05 binds 2021-03-06 with "<", so every time on
                            // the 5th is kept.
                            whereClause.Append("and " + tableAlias + ".value " + FilterFieldValue.GetFilterOperator(FilterFieldValueOperator.LessThan) + " :Value" + filterFieldValueSequenceNumber + " ");
                            if (whereValue.Day > 0)
                                parameters.Add(DatabaseCommand.CreateParameter("Value" + filterFieldValueSequenceNumber, whereValue.AddDays(1)));
                            else if (whereValue.Month > 0)
                                parameters.Add(DatabaseCommand.CreateParameter("Value" + filterFieldValueSequenceNumber, whereValue.AddMonths(1)));
                            else if (whereValue.Year > 0)
                                parameters.Add(DatabaseCommand.CreateParameter("Value" + filterFieldValueSequenceNumber, whereValue.AddYears(1)));
                        }
                        break;
                    case FilterFieldValueOperator.GreaterThan:
                        // With a time, the value is compared as given. The whole-day case below
                        // shifts the bound by one day.
                        if (hasSeconds)
                        {
                            whereClause.Append("and " + tableAlias + ".value " + Operator + " :Value" + filterFieldValueSequenceNumber + " ");
                            parameters.Add(DatabaseCommand.CreateParameter("Value" + filterFieldValueSequenceNumber, whereValue));
                        }
                        else
                        {
                            // For a whole day, greater-than becomes greater-or-equal to the next
                            // midnight, e.g. 2021-03-05 binds 2021-03-06 with ">=", which skips
                            // every time on the 5th, as less-or-equal keeps them.
                            whereClause.Append("and " + tableAlias + ".value " + FilterFieldValue.GetFilterOperator(FilterFieldValueOperator.GreaterThanOrEqual) + " :Value" + filterFieldValueSequenceNumber + " ");
                            parameters.Add(DatabaseCommand.CreateParameter("Value" + filterFieldValueSequenceNumber, whereValue.AddDays(1)));
                        }
                        break;
                    // These two need no widening, because a midnight is already the right bound.
                    // For example, "< 2021-03-05" leaves out all of the 5th, and ">= 2021-03-05"
                    // takes all of it.
                    case FilterFieldValueOperator.LessThan:
                    case FilterFieldValueOperator.GreaterThanOrEqual:
                        whereClause.Append("and " + tableAlias + ".value " + Operator + " :Value" + filterFieldValueSequenceNumber + " ");
                        parameters.Add(DatabaseCommand.CreateParameter("Value" + filterFieldValueSequenceNumber, whereValue));
                        break;
                    default: throw new InvalidOperatorForFieldTypeException(filterFieldValue.IshOperator.ToString().ToLower(), filterFieldValue.FieldDefinition.Name, "", filterFieldValue.FieldDefinition.Id.ToString(), filterFieldValue.FieldDefinition.Element, filterFieldValue.FieldDefinition.Type.ToString());
                }
            }

            return GenerateFilterQueryClause(filterFieldValue, tableAlias, fromClause, whereClause, parameters);
        }

        /// <summary>
        /// Number filter. Every number is bound with the maximum size and scale from BaseCoreData.
        /// Single-value comparisons use NumericValues[0], and Between uses the first two values
        /// inclusively, inside parentheses. In binds every value as its own parameter instead of
        /// writing literals. Any other operator throws.
        /// </summary>
        public override FilterFieldValueQueryClause Generate(NumberFilterFieldValue filterFieldValue, string filterFieldValueSequenceNumber)
        {
            InitializeQuery(filterFieldValue, filterFieldValueSequenceNumber, out string tableAlias, out StringBuilder fromClause, out StringBuilder whereClause, out DatabaseParameters parameters);

            if (filterFieldValue.IshOperator == FilterFieldValueOperator.NotEmpty)
            {
                FilterFieldValueQueryClause filterFieldValueQueryClause = GenerateFilterQueryClause(filterFieldValue, tableAlias, fromClause, whereClause, parameters);
                return GenerateExistsQuery(filterFieldValueQueryClause, filterFieldValue, filterFieldValueSequenceNumber);
            }
            else if (filterFieldValue.IshOperator == FilterFieldValueOperator.Empty)
            {
                FilterFieldValueQueryClause filterFieldValueQueryClause = GenerateFilterQueryClause(filterFieldValue, tableAlias, fromClause, whereClause, parameters);
                return GenerateNotExistsQuery(filterFieldValueQueryClause, filterFieldValue, filterFieldValueSequenceNumber);
            }

            // Operator supplies the comparison text for the five single-value cases, which share
            // one fragment and one parameter.
            string Operator = filterFieldValue.GetFilterOperator();
            switch (filterFieldValue.IshOperator)
            {
                case FilterFieldValueOperator.Equal:
                case FilterFieldValueOperator.GreaterThan:
                case FilterFieldValueOperator.LessThan:
                case FilterFieldValueOperator.GreaterThanOrEqual:
                case FilterFieldValueOperator.LessThanOrEqual:
                    whereClause.Append("and " + tableAlias + ".value ");
                    whereClause.Append(Operator + " :Value" + filterFieldValueSequenceNumber);
                    parameters.Add(DatabaseCommand.CreateParameter("Value" + filterFieldValueSequenceNumber, filterFieldValue.NumericValues[0], BaseCoreData.MaximumSizeNumberValue, BaseCoreData.MaximumScaleNumberValue));
                    break;
                case FilterFieldValueOperator.Between:
                    whereClause.Append("and (" + tableAlias + ".value ");
                    whereClause.Append("between :StartNumber" + filterFieldValueSequenceNumber + " and :EndNumber" + filterFieldValueSequenceNumber + ") ");
                    parameters.Add(DatabaseCommand.CreateParameter("StartNumber" + filterFieldValueSequenceNumber, filterFieldValue.NumericValues[0], BaseCoreData.MaximumSizeNumberValue, BaseCoreData.MaximumScaleNumberValue));
                    parameters.Add(DatabaseCommand.CreateParameter("EndNumber" + filterFieldValueSequenceNumber, filterFieldValue.NumericValues[1], BaseCoreData.MaximumSizeNumberValue, BaseCoreData.MaximumScaleNumberValue));
                    break;
                // Each value gets a parameter named from GenerateFilterValueSequenceNumber with
                // the sequence number and a 1-based index. For example, values 1.5 and 2 bind the
                // names built from (seq, 1) and (seq, 2) and produce "in (:first, :second)".
                case FilterFieldValueOperator.In:
                    CheckDatabaseLimitation(filterFieldValue);
                    whereClause.Append("and " + tableAlias + ".value ");
                    var valueClause = new StringBuilder();
                    int lastIndex = 0;
                    foreach (decimal value in filterFieldValue.NumericValues)
                    {
                        lastIndex++;
                        if (valueClause.Length > 0)
                        {
                            valueClause.Append(", ");
                        }
                        var parameterName = "Value" + GenerateFilterValueSequenceNumber(filterFieldValueSequenceNumber, lastIndex);
                        parameters.Add(DatabaseCommand.CreateParameter(parameterName, value, BaseCoreData.MaximumSizeNumberValue, BaseCoreData.MaximumScaleNumberValue));
                        valueClause.Append(":" + parameterName);
                    }
                    whereClause.Append(Operator + " (" + valueClause + ")");
                    break;
                default: throw new InvalidOperatorForFieldTypeException(filterFieldValue.IshOperator.ToString().ToLower(), filterFieldValue.FieldDefinition.Name, "", filterFieldValue.FieldDefinition.Id.ToString(), filterFieldValue.FieldDefinition.Element, filterFieldValue.FieldDefinition.Type.ToString());
            }
            // The Equal, comparison and In fragments end without a space, so one is added before
            // the clause is assembled.
            whereClause.Append(" ");

            return GenerateFilterQueryClause(filterFieldValue, tableAlias, fromClause, whereClause, parameters);
        }

        /// <summary>
        /// String filter. Equal compares both the value and its rootword. Like and CiLike add a
        /// like on the value and, unless the rootword is only %, a like on the rootword prefix. In
        /// builds two bound lists, one of values and one of rootwords. Any other operator throws.
        /// </summary>
        public override FilterFieldValueQueryClause Generate(StringFilterFieldValue filterFieldValue, string filterFieldValueSequenceNumber)
        {
            InitializeQuery(filterFieldValue, filterFieldValueSequenceNumber, out string tableAlias, out StringBuilder fromClause, out StringBuilder whereClause, out DatabaseParameters parameters);

            // For multilingual text, the language is fixed to 1 before the NotEmpty and Empty
            // checks. The exists tests then also look only at rows in that language.
            if (FieldType.MLText == filterFieldValue.FieldDefinition.Type)
            {
                whereClause.Append("and " + tableAlias + ".lng_id = :LngId" + filterFieldValueSequenceNumber + " ");
                parameters.Add(DatabaseCommand.CreateParameter("LngId" + filterFieldValueSequenceNumber, 1L));
            }

            if (filterFieldValue.IshOperator == FilterFieldValueOperator.NotEmpty)
            {
                FilterFieldValueQueryClause filterFieldValueQueryClause = GenerateFilterQueryClause(filterFieldValue, tableAlias, fromClause, whereClause, parameters);
                return GenerateExistsQuery(filterFieldValueQueryClause, filterFieldValue, filterFieldValueSequenceNumber);
            }
            else if (filterFieldValue.IshOperator == FilterFieldValueOperator.Empty)
            {
                FilterFieldValueQueryClause filterFieldValueQueryClause = GenerateFilterQueryClause(filterFieldValue, tableAlias, fromClause, whereClause, parameters);
                return GenerateNotExistsQuery(filterFieldValueQueryClause, filterFieldValue, filterFieldValueSequenceNumber);
            }

            string Value;
            string Operator = filterFieldValue.GetFilterOperator();
            switch (filterFieldValue.IshOperator)
            {
                case FilterFieldValueOperator.Equal:
                    Value = filterFieldValue.FilterValues[0];
                    // Both columns use the same operator text, and the rootword is derived from
                    // the same first value.
                    whereClause.AppendLine("and " + tableAlias + ".value " + Operator + " :Value" + filterFieldValueSequenceNumber + " and " + tableAlias + ".rootword " + Operator + " :Rootword" + filterFieldValueSequenceNumber + " ");
                    parameters.Add(DatabaseCommand.CreateParameter("Value" + filterFieldValueSequenceNumber, Value));
                    parameters.Add(DatabaseCommand.CreateParameter("Rootword" + filterFieldValueSequenceNumber, IshConverter.ToRootword(Value)));
                    break;
                case FilterFieldValueOperator.Like:
                case FilterFieldValueOperator.CiLike:
                    Value = filterFieldValue.FilterValues[0];
                    var valueClause = tableAlias + ".value";
                    // CiLike lowers the pattern with the invariant culture and wraps the column in
                    // lower(), so case differences on both sides are dropped. The rootword below
                    // is then derived from the lowered pattern.
                    if (filterFieldValue.IshOperator == FilterFieldValueOperator.CiLike)
                    {
                        Value = Value.ToLower(CultureInfo.InvariantCulture);
                        valueClause = "lower(" + valueClause + ")";
                    }
                    parameters.Add(DatabaseCommand.CreateLikeFilterParameter("Value" + filterFieldValueSequenceNumber, Value));
                    var rootword = IshConverter.ToRootword(Value);
                    // The rootword is cut just after its first %, keeping a prefix pattern. For
                    // example, a rootword "abc%def" becomes "abc%", and a rootword with no % is
                    // kept whole.
                    var indexOfPercentage = rootword.IndexOf('%');
                    if (indexOfPercentage > -1)
                    {
                        rootword = rootword.Substring(0, indexOfPercentage + 1);
                    }

                    if (rootword != "%")  // If only % then don't generate filter clauses on rootword
                    {
                        parameters.Add(DatabaseCommand.CreateLikeFilterParameter("Rootword" + filterFieldValueSequenceNumber, rootword));
                    }
                    // The escape syntax is added only when EscapeCharacters is set after the like
                    // parameters are added. The same suffix is used for the value like and the
                    // rootword like.
                    string escapeClause = parameters.EscapeCharacters ? ProjectConfiguration.Current.DatabaseConfiguration.EscapeSyntax : string.Empty;
                    whereClause.Append("and " + valueClause + " like :Value" + filterFieldValueSequenceNumber + " " + escapeClause + " ");
                    if (rootword != "%")
                    {
                        whereClause.Append("and " + tableAlias + ".rootword like :Rootword" + filterFieldValueSequenceNumber + " " + escapeClause + " ");
                    }
                    break;
                case FilterFieldValueOperator.In:
                    CheckDatabaseLimitation(filterFieldValue);
                    var valuesClause = new StringBuilder();
                    var rootwordsClause = new StringBuilder();
                    int lastIndex = 0;
                    // Each value adds a Value and a Rootword parameter with the same 1-based
                    // index, e.g. index 2 for the second value. The two lists are tested
                    // separately, so a row passes when its value and its rootword each appear
                    // somewhere in their own list.
                    foreach (string caseSensitiveValue in filterFieldValue.FilterValues)
                    {
                        lastIndex++;
                        if (valuesClause.Length > 0)
                        {
                            valuesClause.Append(", ");
                            rootwordsClause.Append(", ");
                        }
                        var parameterValue = "Value" + GenerateFilterValueSequenceNumber(filterFieldValueSequenceNumber, lastIndex);
                        parameters.Add(DatabaseCommand.CreateParameter(parameterValue, caseSensitiveValue));
                        valuesClause.Append(":" + parameterValue);
                        var parameterRootword = "Rootword" + GenerateFilterValueSequenceNumber(filterFieldValueSequenceNumber, lastIndex);
                        parameters.Add(DatabaseCommand.CreateParameter(parameterRootword, IshConverter.ToRootword(caseSensitiveValue)));
                        rootwordsClause.Append(":" + parameterRootword);
                    }
                    whereClause.Append("and " + tableAlias + ".value " + Operator + " (" + valuesClause + ") ");
                    whereClause.Append("and " + tableAlias + ".rootword " + Operator + " (" + rootwordsClause + ") ");
                    break;
                default: throw new InvalidOperatorForFieldTypeException(filterFieldValue.IshOperator.ToString().ToLower(), filterFieldValue.FieldDefinition.Name, "", filterFieldValue.FieldDefinition.Id.ToString(), filterFieldValue.FieldDefinition.Element, filterFieldValue.FieldDefinition.Type.ToString());
            }

            return GenerateFilterQueryClause(filterFieldValue, tableAlias, fromClause, whereClause, parameters);
        }
        /// <summary>
        /// Long strings support only NotEmpty and Empty. The bare clause is built before the
        /// operator is checked, and any other operator throws.
        /// </summary>
        public override FilterFieldValueQueryClause Generate(LongStringFilterFieldValue filterFieldValue, string filterFieldValueSequenceNumber)
        {
            InitializeQuery(filterFieldValue, filterFieldValueSequenceNumber, out string tableAlias, out StringBuilder fromClause, out StringBuilder whereClause, out DatabaseParameters parameters);

            FilterFieldValueQueryClause filterFieldValueQueryClause = GenerateFilterQueryClause(filterFieldValue, tableAlias, fromClause, whereClause, parameters);
            if (filterFieldValue.IshOperator == FilterFieldValueOperator.NotEmpty)
            {
                return GenerateExistsQuery(filterFieldValueQueryClause, filterFieldValue, filterFieldValueSequenceNumber);
            }
            else if (filterFieldValue.IshOperator == FilterFieldValueOperator.Empty)
            {
                return GenerateNotExistsQuery(filterFieldValueQueryClause, filterFieldValue, filterFieldValueSequenceNumber);
            }

            throw new InvalidOperatorForFieldTypeException(filterFieldValue.IshOperator.ToString().ToLower(), filterFieldValue.FieldDefinition.Name, "", filterFieldValue.FieldDefinition.Id.ToString(), filterFieldValue.FieldDefinition.Element, filterFieldValue.FieldDefinition.Type.ToString());
        }

        /// <summary>
        /// Lets a caller wrap a clause that is already built in a not exists subquery, using the
        /// same helper as the Empty operator.
        /// </summary>
        public override FilterFieldValueQueryClause GenerateNotExists(FilterFieldValueQueryClause filterFieldValueQueryClause, FilterFieldValue filterFieldValue, string filterFieldValueSequenceNumber)
        {
            return GenerateNotExistsQuery(filterFieldValueQueryClause, filterFieldValue, filterFieldValueSequenceNumber);
        }

        /// <summary>
        /// Gives the FROM entry as the field's value table followed by the alias, e.g. "tbl t1" for
        /// a table "tbl" and an alias "t1".
        /// </summary>
        protected override string GenerateTableName(IFieldDefinition fieldDefinition, string tableAlias)
        {
            return fieldDefinition.ValueTable + " " + tableAlias;
        }

        /// <summary>
        /// Wraps an existing clause as "not exists (...)" over a new CARD alias ceN. The inner
        /// clause's Where gets "and ceN.card_id = &lt;inner alias&gt;.card_id" before its Query is
        /// read. The inner parameters are carried into the new clause, so the binds used inside the
        /// subquery stay attached to the outer one.
        /// </summary>
        private FilterFieldValueQueryClause GenerateNotExistsQuery(FilterFieldValueQueryClause filterFieldValueQueryClause, FilterFieldValue filterFieldValue, string filterFieldValueSequenceNumber)
        {
            string notExistsTableAlias = "ce" + filterFieldValueSequenceNumber;
            StringBuilder notExistsFromClause = new StringBuilder("CARD " + notExistsTableAlias + " ");
            string notExistsWhereClause = notExistsTableAlias + ".card_id";
            filterFieldValueQueryClause.Where.Append("and " + notExistsWhereClause + " = " + filterFieldValueQueryClause.TableAlias + ".card_id ");
            StringBuilder notExistsBodyClause = new StringBuilder();
            notExistsBodyClause.Append(" not exists (");
            notExistsBodyClause.Append(filterFieldValueQueryClause.Query);
            notExistsBodyClause.AppendLine(")");
            DatabaseParameters notExistsParameters = filterFieldValueQueryClause.GetDatabaseParameters();
            return GenerateFilterQueryClause(filterFieldValue, notExistsTableAlias, notExistsFromClause, notExistsBodyClause, notExistsParameters);
        }
        /// <summary>
        /// Same as the not exists wrapper but with "exists", so NotEmpty keeps the cards that have
        /// at least one matching value row.
        /// </summary>
        private FilterFieldValueQueryClause GenerateExistsQuery(FilterFieldValueQueryClause filterFieldValueQueryClause, FilterFieldValue filterFieldValue, string filterFieldValueSequenceNumber)
        {
            string existsTableAlias = "ce" + filterFieldValueSequenceNumber;
            StringBuilder existsFromClause = new StringBuilder("CARD " + existsTableAlias + " ");
            string existsWhereClause = existsTableAlias + ".card_id";
            filterFieldValueQueryClause.Where.Append("and " + existsWhereClause + " = " + filterFieldValueQueryClause.TableAlias + ".card_id ");
            StringBuilder existsBodyClause = new StringBuilder();
            existsBodyClause.Append(" exists (");
            existsBodyClause.Append(filterFieldValueQueryClause.Query);
            existsBodyClause.AppendLine(")");
            DatabaseParameters existsParameters = filterFieldValueQueryClause.GetDatabaseParameters();
            return GenerateFilterQueryClause(filterFieldValue, existsTableAlias, existsFromClause, existsBodyClause, existsParameters);
        }

        /// <summary>
        /// Creates the four pieces every overload builds on. The alias comes from the sequence
        /// number, the FROM holds the field's value table, and the WHERE limits rows to the field's
        /// id. The id is written as a literal followed by a space, so later fragments can start
        /// with "and". The parameter collection starts empty.
        /// </summary>
        private void InitializeQuery(FilterFieldValue filterFieldValue, string sequence, out string tableAlias, out StringBuilder fromClause, out StringBuilder whereClause, out DatabaseParameters parameters)
        {
            tableAlias = GenerateTableAlias(sequence);
            fromClause = new StringBuilder(GenerateTableName(filterFieldValue.FieldDefinition, tableAlias));
            whereClause = new StringBuilder(tableAlias + ".field_id = " + filterFieldValue.FieldDefinition.Id.ToString() + " ");
            parameters = new DatabaseParameters();
        }

        /// <summary>
        /// Rejects an In list whose FilterValues count is at least
        /// BaseCoreData.MaximumNumberOfElementsInINCLAUSE, so a count equal to the maximum already
        /// fails. The exception is logged first and then thrown, and it records the count, the
        /// field's details and the lowercased operator.
        /// </summary>
        private void CheckDatabaseLimitation(FilterFieldValue filterFieldValue)
        {
            IFieldDefinition tmpFieldDefinition = filterFieldValue.FieldDefinition;
            if (filterFieldValue.FilterValues.Count >= BaseCoreData.MaximumNumberOfElementsInINCLAUSE)
            {
                var exception = new FilterQuerySyntaxErrorException(tmpFieldDefinition.Name, filterFieldValue.ToString(), "Too many filter values (count = " + filterFieldValue.FilterValues.Count.ToString() + ").", tmpFieldDefinition.Id.ToString(), tmpFieldDefinition.Element, tmpFieldDefinition.Type.ToString(), filterFieldValue.IshOperator.ToString().ToLower());
                LogService.ErrorException(null, exception);
                throw exception;
            }
        }
    }
}
