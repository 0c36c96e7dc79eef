/*
 * Exercises the static IshConverter conversions one at a time, each test feeding a literal input
 * and checking the value returned or the project exception raised. Bad input surfaces as
 * InvalidValueException for the value conversions, InvalidParameterException for the
 * named-parameter conversions ToLong and ToInteger, and RequiredParameterNotFoundException for an
 * empty rootword. The stream tests also check that the written stream is left at position zero, so
 * a caller can read it straight away.
 */
using System;
using System.IO;
using System.Text;
using System.Xml.Linq;
using Dalvovia.Utilities.Common;
using Dalvovia.Utilities.Common.Exceptions;
using Xunit;

namespace Dalvovia.Tests.Common
{
    public class IshConverterTests
    {
        [Theory]
        [InlineData("Y", true)]
        [InlineData("n", false)]
        public void ToBoolean_YesNoOrTrueFalse_GivesTheFlag(string value, bool expected)
        {
            // Only upper-case "Y" and lower-case "n" are fed here; no other spellings are checked
            // by this theory.
            Assert.Equal(expected, IshConverter.ToBoolean(value));
        }

        [Fact]
        public void ToBoolean_OtherWord_IsAnInvalidValue()
        {
            Assert.Throws<InvalidValueException>(() => IshConverter.ToBoolean("maybe"));
        }

        [Fact]
        public void ToTimestamp_DateTime_IsYearMonthDayHourMinuteSecondMillisecond()
        {
            // The expected number packs the date as two-digit year, month, day, hour, minute,
            // second and milliseconds: 13 01 02 03 22 58 833 gives 130102032258833.
            Assert.Equal(130102032258833L, IshConverter.ToTimestamp(new DateTime(2013, 1, 2, 3, 22, 58, 833)));
        }

        [Fact]
        public void ToNumericVersion_DottedVersion_GivesMinusOne()
        {
            // A whole number comes back as itself, a dotted version gives -1 rather than an error,
            // and only non-numeric text throws.
            Assert.Equal(3, IshConverter.ToNumericVersion("3"));
            Assert.Equal(-1, IshConverter.ToNumericVersion("1.2"));
            Assert.Throws<InvalidValueException>(() => IshConverter.ToNumericVersion("abc"));
        }

        [Fact]
        public void ToDateTime_UtcTextWithDashesOrSlashes_IsRead()
        {
            DateTime expected = new DateTime(2013, 1, 2, 3, 22, 58, DateTimeKind.Utc);
            // The result is compared after ToUniversalTime, so the test holds whatever Kind the
            // parser gives the value.
            Assert.Equal(expected, IshConverter.ToDateTime("2013-01-02T03:22:58Z").ToUniversalTime());
            Assert.Equal(expected, IshConverter.ToDateTime("2013/01/02T03:22:58Z").ToUniversalTime());
            // Day-first text with dashes is not one of the accepted layouts and is refused.
            Assert.Throws<InvalidValueException>(() => IshConverter.ToDateTime("02-01-2013"));
        }

        [Fact]
        public void ToDateTime_WithFormats_UsesThemUnlessTheValueIsUtc()
        {
            // The full pattern matches the first value, and the second value only fits the
            // date-only pattern.
            Assert.Equal(new DateTime(2013, 1, 2, 3, 4, 5), IshConverter.ToDateTime("02/01/2013 03:04:05", "dd/MM/yyyy HH:mm:ss", "dd/MM/yyyy"));
            Assert.Equal(new DateTime(2013, 1, 2), IshConverter.ToDateTime("02/01/2013", "dd/MM/yyyy HH:mm:ss", "dd/MM/yyyy"));
            // Text ending in Z is still read as UTC even though neither supplied format fits it.
            Assert.Equal(new DateTime(2013, 1, 2, 3, 22, 58, DateTimeKind.Utc),
                IshConverter.ToDateTime("2013-01-02T03:22:58Z", "dd/MM/yyyy HH:mm:ss", "dd/MM/yyyy").ToUniversalTime());
        }

        [Fact]
        public void ToDateTime_WithKind_SpecifiesUnspecifiedValues()
        {
            DateTime unspecified = new DateTime(2020, 5, 6, 7, 8, 9, DateTimeKind.Unspecified);
            // The clock reading is kept and only the Kind becomes Utc, so the ticks stay equal and
            // no time-zone shift happens.
            DateTime utc = IshConverter.ToUtcDateTime(unspecified);
            Assert.Equal(DateTimeKind.Utc, utc.Kind);
            Assert.Equal(unspecified.Ticks, utc.Ticks);
        }

        [Fact]
        public void ToDecimal_WithSeparators_UsesThem()
        {
            // The second argument is the decimal separator and the third the group separator:
            // "1.234,5" reads the dot as grouping and the comma as the point, giving 1234.5.
            Assert.Equal(1234.5m, IshConverter.ToDecimal("1.234,5", ",", "."));
            Assert.Throws<InvalidValueException>(() => IshConverter.ToDecimal("1,2,3x", ",", "."));
        }

        [Theory]
        [InlineData("12.50", "12.5")]
        public void ToString_Decimal_DropsTrailingZeros(string value, string expected)
        {
            // Parsing "12.50" keeps the trailing zero in the decimal's scale, which ToString then
            // trims.
            Assert.Equal(expected, IshConverter.ToString(decimal.Parse(value, System.Globalization.CultureInfo.InvariantCulture), "."));
        }

        [Fact]
        public void ToString_Long_HasNoGroupSeparator()
        {
            Assert.Equal("1234567", IshConverter.ToString(1234567L));
        }

        [Fact]
        public void ToLongAndToInteger_BadValue_IsAnInvalidParameter()
        {
            Assert.Equal(12L, IshConverter.ToLong("id", (object)"12"));
            Assert.Equal(7, IshConverter.ToInteger("count", "7"));
            Assert.Throws<InvalidParameterException>(() => IshConverter.ToLong("id", (object)"x"));
            Assert.Throws<InvalidParameterException>(() => IshConverter.ToInteger("count", "7.5"));
            // 3000000000 is above int.MaxValue (2147483647), so the decimal cannot become an int
            // and is refused.
            Assert.Throws<InvalidParameterException>(() => IshConverter.ToInteger("count", 3000000000m));
        }

        [Fact]
        public void IsNumeric_Text_AcceptsLongsOnly()
        {
            // The out overload hands back the parsed long; the one-argument overload only answers
            // whether the text parses.
            Assert.True(IshConverter.IsNumeric("123", out long value));
            Assert.Equal(123L, value);
            Assert.False(IshConverter.IsNumeric("12a"));
        }

        [Fact]
        public void ToRootword_LongText_IsUppercasedAndCut()
        {
            Assert.Equal("ABC", IshConverter.ToRootword("abc"));
            Assert.Equal(Constants.MaximumRootwordLength, IshConverter.ToRootword(new string('a', 300)).Length);
            Assert.Throws<RequiredParameterNotFoundException>(() => IshConverter.ToRootword(""));
        }

        [Fact]
        public void ToString_DateTime_ConvertsToTheRequestedKind()
        {
            DateTime utc = new DateTime(2013, 1, 2, 3, 4, 5, DateTimeKind.Utc);
            // The first call passes a local time, which is converted to UTC before formatting, so
            // both calls give the same Z-suffixed text.
            Assert.Equal("2013-01-02T03:04:05Z", IshConverter.ToString(utc.ToLocalTime(), Constants.UTCDateTimeFormat, DateTimeKind.Utc));
            Assert.Equal("2013-01-02T03:04:05Z", IshConverter.ToString(utc, Constants.UTCDateTimeFormat, DateTimeKind.Utc));
        }

        [Fact]
        public void ToStream_String_WritesUnicodeAndRewinds()
        {
            using (MemoryStream stream = new MemoryStream())
            {
                // The non-ASCII character checks that the text round-trips through
                // Encoding.Unicode, the encoding the stream is read back with.
                IshConverter.ToStream("héllo", stream);
                Assert.Equal(0, stream.Position);
                Assert.Equal("héllo", new StreamReader(stream, Encoding.Unicode).ReadToEnd());
            }
        }

        [Fact]
        public void ToStream_XDocument_DeclaresUtf16AndRewinds()
        {
            using (MemoryStream stream = new MemoryStream())
            {
                // With false as the second argument the element markup is written without added
                // whitespace, and the declaration names utf-16 to match the bytes.
                IshConverter.ToStream(XDocument.Parse("<a><b>x</b></a>"), false, stream);
                Assert.Equal(0, stream.Position);
                string text = new StreamReader(stream, Encoding.Unicode).ReadToEnd();
                Assert.Contains("encoding=\"utf-16\"", text);
                Assert.EndsWith("<a><b>x</b></a>", text);
            }
        }
    }
}
