/*
 * Tests that field values made by FieldValueFactory and filter values made by
 * TableFieldValueFactory pick the right type for a field or column, keep and format their value,
 * and reject input of the wrong form. Most tests run inside a CallContextScope, because the number
 * and date texts asserted here depend on the format settings in that scope. The number filter
 * tests on a table column run without a scope. Each test builds its own fake field or column
 * definition, so no state is shared between tests.
 */
using System;
using System.Collections.Generic;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Setup.Table;
using Dalvovia.RalreRa.Core;
using Dalvovia.RalreRa.Core.Factories;
using Dalvovia.RalreRa.Core.FieldValueObjects;
using Dalvovia.RalreRa.Core.FieldValueObjects.Base;
using Dalvovia.RalreRa.Core.Table.FilterFieldValues;
using Dalvovia.Utilities.Common;
using Dalvovia.Utilities.Common.Exceptions;
using Xunit;

namespace Dalvovia.Tests.Core
{
    /// <summary>
    /// Field value objects made by the factory: each type holds and formats one value; a value of
    /// the wrong form gives the factory's exception.
    /// </summary>
    public class FieldValueObjectsTests
    {
        /// <summary>
        /// Format settings with a point as decimal separator and a comma as group separator.
        /// NumberFieldValue_FormatsWithTheUsersDecimalSeparator passes them into its scope so that
        /// 2.5 is expected to render as "2.5".
        /// </summary>
        private static RepositoryFormatSettings PointDecimals()
        {
            return new RepositoryFormatSettings { NumberDecimalSeparator = ".", NumberGroupSeparator = "," };
        }

        [Fact]
        public void NumberFieldValue_FormatsWithTheUsersDecimalSeparator()
        {
            var field = new FakeFieldDefinition(1, "FNUMBER", FieldType.Number);
            using (new CallContextScope("tester", PointDecimals()))
            {
                // The factory is built with a null argument. The (decimal?) cast picks the number
                // overload of CreateFieldValue, and that overload must agree with
                // FieldType.Number.
                FieldValue value = new FieldValueFactory(null).CreateFieldValue(field, (decimal?)2.5m);

                var number = Assert.IsType<NumberFieldValue>(value);
                Assert.Equal(2.5m, number.Value);
                // ToString follows the scope's settings: with PointDecimals, 2.5 gives "2.5".
                Assert.Equal("2.5", number.ToString());
                Assert.Equal(FieldValueStatus.Valid, number.Status);
            }
        }

        [Fact]
        public void NumberFieldValue_DefaultSettingsUseADecimalComma()
        {
            var field = new FakeFieldDefinition(1, "FNUMBER", FieldType.Number);
            using (new CallContextScope())
            {
                FieldValue value = new FieldValueFactory(null).CreateFieldValue(field, (decimal?)2.5m);
                // A scope given no settings formats 2.5 as "2,5", so the default decimal separator
                // is a comma.
                Assert.Equal("2,5", value.ToString());
            }
        }

        [Fact]
        public void DateFieldValue_FormatsWithTheDisplayFormat()
        {
            var field = new FakeFieldDefinition(2, "FDATE", FieldType.Date);
            using (new CallContextScope())
            {
                var moment = new DateTime(2024, 1, 31, 10, 15, 0, DateTimeKind.Local);
                FieldValue value = new FieldValueFactory(null).CreateFieldValue(field, (DateTime?)moment);

                var date = Assert.IsType<DateFieldValue>(value);
                Assert.Equal(moment, date.Value);
                // The display text is the date and time joined by a point: 2024-01-31 10:15:00
                // becomes "20240131.101500". Value keeps the DateTime unchanged, Kind included.
                Assert.Equal("20240131.101500", date.ToString());
            }
        }

        [Fact]
        public void StringFieldValue_KeepsTheText()
        {
            // "Manual" has 6 characters, within the limit of 10, so the value is valid.
            var field = new FakeFieldDefinition(3, "FTITLE", FieldType.Text, maximumInStringValue: 10);
            using (new CallContextScope())
            {
                FieldValue value = new FieldValueFactory(null).CreateFieldValue(field, "Manual");

                var text = Assert.IsType<StringFieldValue>(value);
                Assert.Equal("Manual", text.Value);
                Assert.Equal("Manual", text.ToString());
                Assert.Equal(FieldValueStatus.Valid, text.Status);
            }
        }

        [Fact]
        public void StringFieldValue_LongerThanTheFieldAllowsIsInvalid()
        {
            var field = new FakeFieldDefinition(3, "FTITLE", FieldType.Text, maximumInStringValue: 5);
            using (new CallContextScope())
            {
                // "Too long a title" has 16 characters against a limit of 5. The factory still
                // returns a value and does not throw; the overflow shows only as the InvalidValue
                // status.
                FieldValue value = new FieldValueFactory(null).CreateFieldValue(field, "Too long a title");
                Assert.Equal(FieldValueStatus.InvalidValue, value.Status);
            }
        }

        [Fact]
        public void LongStringFieldValue_SplitsTheTextInSegments()
        {
            var field = new FakeFieldDefinition(4, "FDESCRIPTION", FieldType.LongText, maximumLongTextSegmentSize: 4);
            using (new CallContextScope())
            {
                // With a segment size of 4, the 10 characters are cut in order into 4 + 4 + 2:
                // "abcd", "efgh", "ij". The last segment holds the remainder.
                FieldValue value = new FieldValueFactory(null).CreateFieldValue(field, "abcdefghij");

                var longText = Assert.IsType<LongStringFieldValue>(value);
                Assert.Equal(new List<string> { "abcd", "efgh", "ij" }, longText.Value);
            }
        }

        [Fact]
        public void MultiNumberFieldValue_KeepsTheOrderOfTheValues()
        {
            var field = new FakeFieldDefinition(5, "FNUMBERS", FieldType.Number, multiValue: true);
            using (new CallContextScope())
            {
                // The values are given unsorted, 3, 1, 2, and the assertion expects that order
                // back, so the multi-value type does not sort.
                FieldValue value = new FieldValueFactory(null).CreateFieldValue(field, new List<decimal> { 3m, 1m, 2m });

                var numbers = Assert.IsType<MultiNumberFieldValue>(value);
                Assert.Equal(new List<decimal> { 3m, 1m, 2m }, numbers.Value);
                Assert.Equal(3, numbers.Count());
            }
        }

        [Fact]
        public void Factory_ValueOfTheWrongTypeThrowsFieldValueException()
        {
            var field = new FakeFieldDefinition(1, "FNUMBER", FieldType.Number);
            using (new CallContextScope())
            {
                // A DateTime for a number field is refused with a FieldValueException, or a
                // subtype, since ThrowsAny accepts derived exceptions.
                Assert.ThrowsAny<FieldValueException>(() => new FieldValueFactory(null).CreateFieldValue(field, (DateTime?)DateTime.Now));
            }
        }

        [Fact]
        public void Factory_SingleValueForAMultiValueFieldBecomesAListOfOne()
        {
            var field = new FakeFieldDefinition(5, "FNUMBERS", FieldType.Number, multiValue: true);
            using (new CallContextScope())
            {
                // For a multi-value field a single value is accepted and wrapped: 7 becomes the
                // list { 7 }.
                FieldValue value = new FieldValueFactory(null).CreateFieldValue(field, (decimal?)7m);

                var numbers = Assert.IsType<MultiNumberFieldValue>(value);
                Assert.Equal(new List<decimal> { 7m }, numbers.Value);
            }
        }

        [Fact]
        public void Factory_ListForASingleValueFieldThrowsFieldValueException()
        {
            var field = new FakeFieldDefinition(1, "FNUMBER", FieldType.Number);
            using (new CallContextScope())
            {
                // The reverse of the test above is refused: a list for a single-value field
                // throws.
                Assert.ThrowsAny<FieldValueException>(() => new FieldValueFactory(null).CreateFieldValue(field, new List<decimal> { 1m, 2m }));
            }
        }

        [Fact]
        public void NumberFilterTableFieldValue_ParsesTheFilterValue()
        {
            // A number column of length 10 in the ISH_BTTASK table; no call context scope is
            // needed to build number filters.
            var column = new ColumnDefinition(new TableDefinition("ISH_BTTASK"), "PROGRESS", "", ColumnType.Number, 10);

            // The text "12" is parsed to the long 12. NumericValues holds longs, not decimals.
            var filter = (NumberFilterTableFieldValue)TableFieldValueFactory.GenerateFilterTableFieldValue(column, new UniqueStringList { "12" }, FilterFieldValueOperator.Equal);

            Assert.Equal(12L, filter.NumericValues[0]);
        }

        [Fact]
        public void NumberFilterTableFieldValue_TextIsNoNumber()
        {
            var column = new ColumnDefinition(new TableDefinition("ISH_BTTASK"), "PROGRESS", "", ColumnType.Number, 10);

            // Unparsable number text surfaces as the framework's FormatException, while a bad date
            // text below gives InvalidValueException.
            Assert.Throws<FormatException>(() => TableFieldValueFactory.GenerateFilterTableFieldValue(column, new UniqueStringList { "twelve" }, FilterFieldValueOperator.Equal));
        }

        [Fact]
        public void NumberFilterTableFieldValue_LikeIsNoNumberOperator()
        {
            var column = new ColumnDefinition(new TableDefinition("ISH_BTTASK"), "PROGRESS", "", ColumnType.Number, 10);

            // Like is checked against the column type and refused for a number column before any
            // value is used.
            Assert.Throws<InvalidOperatorForColumnTypeException>(() => TableFieldValueFactory.GenerateFilterTableFieldValue(column, new UniqueStringList { "1%" }, FilterFieldValueOperator.Like));
        }

        [Fact]
        public void DateFilterTableFieldValue_ParsesWithTheInputFormatAndStoresUtcForTaskTables()
        {
            var column = new ColumnDefinition(new TableDefinition("ISH_BTTASK"), "CREATIONDATE", "", ColumnType.Date, 0);
            using (new CallContextScope())
            {
                // The filter input uses the same pattern as the date display text. The value is
                // read as local time and stored converted to UTC for this task table, so both the
                // instant and the Kind are asserted.
                var filter = (DateFilterTableFieldValue)TableFieldValueFactory.GenerateFilterTableFieldValue(column, new UniqueStringList { "20240131.101500" }, FilterFieldValueOperator.GreaterThan);

                DateTime expected = new DateTime(2024, 1, 31, 10, 15, 0, DateTimeKind.Local).ToUniversalTime();
                Assert.Equal(expected, filter.DateTimeValues[0]);
                Assert.Equal(DateTimeKind.Utc, filter.DateTimeValues[0].Kind);
            }
        }

        [Fact]
        public void DateFilterTableFieldValue_OtherFormatIsAnInvalidValue()
        {
            var column = new ColumnDefinition(new TableDefinition("ISH_BTTASK"), "CREATIONDATE", "", ColumnType.Date, 0);
            using (new CallContextScope())
            {
                // A day/month/year text does not match the input pattern and gives
                // InvalidValueException.
                Assert.Throws<InvalidValueException>(() => TableFieldValueFactory.GenerateFilterTableFieldValue(column, new UniqueStringList { "31/01/2024" }, FilterFieldValueOperator.GreaterThan));
            }
        }

        [Fact]
        public void NumberFilterTableFieldValue_EqualWithTwoValues_BecomesIn()
        {
            var column = new ColumnDefinition(new TableDefinition("ISH_BTTASK"), "PROGRESS", "", ColumnType.Number, 10);

            FilterTableFieldValue filter = TableFieldValueFactory.GenerateFilterTableFieldValue(column, new UniqueStringList { "12", "13" }, FilterFieldValueOperator.Equal);

            // Equal with two values is rewritten to In: "12" and "13" become one In filter.
            Assert.Equal(FilterFieldValueOperator.In, filter.IshOperator);
        }
    }
}
