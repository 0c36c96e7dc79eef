/*
 * Tests the SQL text and parameters that FilterFieldValueQueryGenerator builds for single filters,
 * for the Oracle and the SQL Server configuration. It also tests how filter values are validated
 * and how a table select is written. Fake proxies stand in for the registry and the project
 * configuration. Generate wraps one number filter and always uses clause index 1, so names in the
 * asserted SQL end in 001. Each test asserts on fragments of From and Where, or on bound parameter
 * values. No command is executed.
 */
using System;
using System.Collections.Generic;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Database;
using Dalvovia.RalreRa.Configuration.Interfaces;
using Dalvovia.RalreRa.Core;
using Dalvovia.RalreRa.Core.Factories;
using Dalvovia.RalreRa.Core.FilterFieldValueObjects;
using Dalvovia.RalreRa.Core.Services.Selector.FilterFieldValueQuery;
using Dalvovia.Utilities.Common;
using Dalvovia.Utilities.Common.Exceptions;
using Xunit;
using Dalvovia.RalreRa.Configuration.Setup.Table;
using Dalvovia.RalreRa.Core.Table.FieldValues;
using Dalvovia.RalreRa.Core.Table.Selector;

namespace Dalvovia.Tests.Core
{
    /// <summary>
    /// SQL the filter query generator builds for one filter on a number field, per database vendor.
    /// No database is reached: the configurations point at a closed port and only build commands.
    /// </summary>
    public class FilterQueryGeneratorTests
    {
        /// <summary>
        /// Field id 42 and value table number_values are what the Oracle tests expect to see in the
        /// SQL.
        /// </summary>
        private static readonly FakeFieldDefinition NumberField = new FakeFieldDefinition(42, "FPROGRESS", FieldType.Number, valueTable: "number_values");
        /// <summary>
        /// Date field whose values are read from date_values; used by the two date tests.
        /// </summary>
        private static readonly FakeFieldDefinition DateField = new FakeFieldDefinition(45, "FMODIFIEDON", FieldType.Date, valueTable: "date_values");

        private static DatabaseConfigurationOracle Oracle()
        {
            return new DatabaseConfigurationOracle("Data Source=127.0.0.1:1/none;User Id=u;Password=p;Connection Timeout=1", Registry());
        }

        private static DatabaseConfigurationSqlServer SqlServer()
        {
            return new DatabaseConfigurationSqlServer("Data Source=127.0.0.1,1;Initial Catalog=none;User ID=u;Password=p;Connect Timeout=1", Registry());
        }

        private static IRegistrySetup Registry()
        {
            // Keys other than the two connection keys get back the call's second argument.
            return FakeProxy<IRegistrySetup>.Create(new Dictionary<string, Func<object[], object>>
            {
                // One connection attempt, no waiting: the Oracle configuration probes the database once.
                ["get_Item"] = args => (string)args[0] == "DALVOVIA_RALRERA_ConnectionRetries" ? "1"
                                     : (string)args[0] == "DALVOVIA_RALRERA_ConnectionLoopSleepTime" ? "0"
                                     : (string)args[1],
                ["get_RegistryKeyApplicationNamePath"] = args => string.Empty,
            });
        }

        private static IProjectConfiguration Configuration(IDatabaseConfiguration databaseConfiguration)
        {
            // The only member faked is DatabaseConfiguration; the generator reads the
            // vendor-specific configuration through it.
            return FakeProxy<IProjectConfiguration>.Create(new Dictionary<string, Func<object[], object>>
            {
                ["get_DatabaseConfiguration"] = args => databaseConfiguration,
            });
        }

        /// <summary>
        /// Wraps the given values in a number filter at the logical level and generates its clause
        /// with index 1. That index becomes the suffix 001 in alias v001 and in parameter names
        /// such as :Value001.
        /// </summary>
        private static FilterFieldValueQueryClause Generate(IDatabaseConfiguration databaseConfiguration, FilterFieldValueOperator filterOperator, params string[] values)
        {
            // The filter constructor validates the values already, so bad input throws here,
            // before the generator runs.
            var filter = new NumberFilterFieldValue(NumberField, ISHLevel.Logical, filterOperator, new UniqueStringList(values));
            return new FilterFieldValueQueryGenerator(Configuration(databaseConfiguration)).Generate(filter, 1);
        }

        [Fact]
        public void Oracle_NumberEqualsFilter_BindsTheValueAsParameter()
        {
            using (new CallContextScope())
            {
                var oracle = Oracle();

                FilterFieldValueQueryClause clause = Generate(oracle, FilterFieldValueOperator.Equal, "5");

                Assert.Contains("number_values v001", clause.From.ToString());
                // On Oracle the field id is written literally as 42, while the value is bound as
                // :Value001.
                Assert.Contains("v001.field_id = 42", clause.Where.ToString());
                Assert.Contains("and v001.value = :Value001", clause.Where.ToString());
                Assert.Equal("v001.card_id", clause.CardIdColumnJoinWith);
            }
        }

        [Fact]
        public void SqlServer_NumberEqualsFilter_BindsFieldAndValueAsParameters()
        {
            using (new CallContextScope())
            {
                var sqlServer = SqlServer();

                FilterFieldValueQueryClause clause = Generate(sqlServer, FilterFieldValueOperator.Equal, "5");

                // On SQL Server the table gets the dbo schema prefix and a readcommitted hint.
                Assert.Contains("dbo.number_values v001 with (readcommitted)", clause.From.ToString());
                // Unlike on Oracle, the field id is also bound, as @FieldId001.
                Assert.Contains("v001.field_id = @FieldId001", clause.Where.ToString());
                Assert.Contains("and v001.value = @Value001", clause.Where.ToString());
                // Checks that the value 5 is not written into the SQL text, so it is sent only as
                // a parameter.
                Assert.DoesNotContain("= 5", clause.Where.ToString());
            }
        }

        [Fact]
        public void Oracle_NumberBetweenFilter_UsesStartAndEndParameters()
        {
            using (new CallContextScope())
            {
                var oracle = Oracle();

                FilterFieldValueQueryClause clause = Generate(oracle, FilterFieldValueOperator.Between, "1", "9");

                // Between takes two values, "1" and "9". They become a start and an end parameter,
                // and the condition is wrapped in parentheses.
                Assert.Contains("and (v001.value between :StartNumber001 and :EndNumber001)", clause.Where.ToString());
            }
        }

        [Fact]
        public void Oracle_MultilingualTextFilter_IsAStringFilterOnTheFirstLanguage()
        {
            using (new CallContextScope())
            {
                var oracle = Oracle();
                // The field type comes from the text "ML_STRING" through Enumerations.ToFieldType.
                // The factory then turns the filter on it into a string filter at the language
                // level.
                var titleField = new FakeFieldDefinition(43, "FTITLE", Dalvovia.RalreRa.Configuration.Enumerations.ToFieldType("ML_STRING"), valueTable: "ml_string_values");
                FilterFieldValue filter = FilterFieldValueFactory.Generate(titleField, ISHLevel.Language, new UniqueStringList(new[] { "Title" }), FilterFieldValueOperator.Equal, IshValueType.value);

                FilterFieldValueQueryClause clause = new FilterFieldValueQueryGenerator(Configuration(oracle)).Generate(filter, 1);

                // A language-level filter also restricts the language id, bound as :LngId001.
                Assert.Contains("and v001.lng_id = :LngId001", clause.Where.ToString());
            }
        }

        [Fact]
        public void CardReferenceFilter_OfACardValue_IsACardFilter()
        {
            var referenceField = new FakeFieldDefinition(44, "FREFERENCE", Dalvovia.RalreRa.Configuration.Enumerations.ToFieldType("CARDREFERENCE"), valueTable: "card_values");

            // The factory chooses the filter type from the value: a CardValue for a card-reference
            // field gives a CardFilterFieldValue. No call context scope is used here.
            FilterFieldValue filter = FilterFieldValueFactory.Generate(referenceField, ISHLevel.Language, new CardValue(5, "USER5", "admin", "admin", 1), FilterFieldValueOperator.Equal);

            Assert.IsType<CardFilterFieldValue>(filter);
        }

        [Fact]
        public void NumberFilter_WithTextValueIsAnInvalidValue()
        {
            using (new CallContextScope())
            {
                // Number text that cannot be parsed is refused when the filter is constructed,
                // with InvalidValueException.
                Assert.Throws<InvalidValueException>(() => new NumberFilterFieldValue(NumberField, ISHLevel.Logical, FilterFieldValueOperator.Equal, new UniqueStringList(new[] { "five" })));
            }
        }

        [Fact]
        public void NumberFilter_EmptyIsNoNumberOperator()
        {
            using (new CallContextScope())
            {
                // Empty is refused for number fields when the filter is constructed.
                Assert.Throws<InvalidOperatorForFieldTypeException>(() => new NumberFilterFieldValue(NumberField, ISHLevel.Logical, FilterFieldValueOperator.Empty, new UniqueStringList()));
            }
        }

        [Fact]
        public void Oracle_DateEqualsWithoutTime_LeavesOutTheNextMidnight()
        {
            using (new CallContextScope())
            {
                var oracle = Oracle();
                // A date without a time part.
                var filter = new DateFilterFieldValue(DateField, ISHLevel.Logical, FilterFieldValueOperator.Equal, new UniqueStringList(new[] { "20240131" }));

                FilterFieldValueQueryClause clause = new FilterFieldValueQueryGenerator(Configuration(oracle)).Generate(filter, 1);

                // Equal on a day without a time becomes a half-open range. The value must be at or
                // after StartDate and strictly before EndDate, so a value at EndDate itself is not
                // matched.
                Assert.Contains("and v001.value >= :StartDate001 and v001.value < :EndDate001", clause.Where.ToString());
            }
        }

        [Fact]
        public void SqlServer_DateGreaterThanWithoutTime_StartsAtTheNextDay()
        {
            using (new CallContextScope())
            {
                var sqlServer = SqlServer();
                var filter = new DateFilterFieldValue(DateField, ISHLevel.Logical, FilterFieldValueOperator.GreaterThan, new UniqueStringList(new[] { "20240131" }));

                FilterFieldValueQueryClause clause = new FilterFieldValueQueryGenerator(Configuration(sqlServer)).Generate(filter, 1);

                // Greater than a whole day is written as >= the start of the next day.
                Assert.Contains("and v001.value >= @Value001", clause.Where.ToString());
                // Worked example: "20240131" with GreaterThan binds 2024-02-01 00:00 as @Value001.
                Assert.Equal(new DateTime(2024, 2, 1), (DateTime)clause.Where.DatabaseParameters["@Value001"].Parameter.Value);
            }
        }

        [Fact]
        public void Oracle_TableSelect_SeparatesIdentifierColumnsWithAComma()
        {
            using (new CallContextScope())
            {
                var oracle = Oracle();
                var table = new TableDefinition("ISH_TRANSLJOBITEM");
                // Two primary-key number columns, added in the order the select list must show
                // them.
                table.Add(new ColumnDefinition(table, "JOBID", "", ColumnType.Number, 10, KeyColumn.PrimaryKey, false));
                table.Add(new ColumnDefinition(table, "ITEMID", "", ColumnType.Number, 10, KeyColumn.PrimaryKey, false));
                // GenerateQuery runs with this Oracle project configuration as the current one and
                // is passed a null argument and empty field values.
                using (new CurrentConfigurationScope(Configuration(oracle)))
                {
                    DatabaseQuery query = new TableSelectorDataOracle(new TableSelectorAssist()).GenerateQuery(table, null, new TableFieldValues());

                    // Each column is aliased by its own name, and the columns are joined by a
                    // comma and a space.
                    Assert.Equal("select JOBID JOBID, ITEMID ITEMID", query.Select.Query);
                }
            }
        }
    }
}
