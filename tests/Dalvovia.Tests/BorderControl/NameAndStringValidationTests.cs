/*
 * These tests check how raw string input becomes a string, a number, a list or a date, and how
 * names are checked against conform modes for length, digits, file-name characters and XML control
 * characters. Each case calls a static helper directly and asserts either the returned value or
 * the type of exception thrown. Some cases also read the exception's parameter dictionary to see
 * what it reports.
 */
using System;
using Dalvovia.RalreRa.BorderControl;
using Dalvovia.RalreRa.BorderControl.Helpers;
using Dalvovia.Utilities.Common.Exceptions;
using Xunit;

namespace Dalvovia.Tests.BorderControl
{
    /// <summary>
    /// The rules for names and string values given to the API (StringParser, ValidateHelper,
    /// StringStandard). None of these need a repository or a user context.
    /// </summary>
    public class NameAndStringValidationTests
    {
        [Fact]
        public void ParseString_TrimsByDefault()
        {
            // The third argument permits an empty value; it is false here, yet the surrounding
            // spaces and tab are still stripped.
            Assert.Equal("abc", StringParser.ParseString("name", "  abc \t", false));
        }

        [Fact]
        public void ParseString_WithoutTrim_KeepsTheSpaces()
        {
            // A fourth argument of false turns trimming off, so both the leading and trailing
            // spaces survive.
            Assert.Equal("  abc ", StringParser.ParseString("name", "  abc ", false, false));
        }

        [Fact]
        public void ParseString_Null_IsEmptyWhenAllowed()
        {
            // With emptiness permitted, a null input comes back as string.Empty rather than null.
            Assert.Equal(string.Empty, StringParser.ParseString("name", null, true));
        }

        [Theory]
        [InlineData(null)]
        public void ParseString_EmptyWhenNotAllowed_ThrowsRequiredParameterNotFound(string value)
        {
            // Null with emptiness not permitted is rejected as a missing required parameter, not
            // as an invalid one.
            var exception = Assert.Throws<RequiredParameterNotFoundException>(() => StringParser.ParseString("name", value, false));
            // The exception names the missing parameter under the "object" key, using the first
            // argument given to the parser.
            Assert.Equal("name", exception.Parameters["object"]);
        }

        [Fact]
        public void ParseLong_EmptyWhenAllowed_IsZero()
        {
            // An empty string that is permitted parses to zero rather than failing.
            Assert.Equal(0L, StringParser.ParseLong("ref", "", true));
        }

        [Fact]
        public void ParseLong_NotANumber_ThrowsInvalidParameter()
        {
            // "4x2" starts with a digit, but the whole string has to be numeric, so it fails as an
            // invalid parameter.
            Assert.Throws<InvalidParameterException>(() => StringParser.ParseLong("ref", "4x2", false));
        }

        [Fact]
        public void ParseStringList_EmptyWhenAllowed_IsAnEmptyList()
        {
            // A string of only spaces counts as empty here, so it gives an empty list.
            Assert.Empty(StringParser.ParseStringList("ids", "  ", true));
        }

        [Fact]
        public void ParseStringList_EmptyWhenNotAllowed_ThrowsRequiredParameterNotFound()
        {
            Assert.Throws<RequiredParameterNotFoundException>(() => StringParser.ParseStringList("ids", "", false));
        }

        [Fact]
        public void ParseDateTime_EmptyWhenAllowed_IsNull()
        {
            // A single space counts as empty, so a permitted empty date comes back as null.
            Assert.Null(StringParser.ParseDateTime("date", " ", true));
        }

        [Fact]
        public void ValidateName_WithoutConformMode_OnlyTrims()
        {
            // StringConformMode.None applies no character or length checks; it only trims.
            Assert.Equal("My name", ValidateHelper.ValidateName("name", "  My name  ", false, StringConformMode.None));
        }

        [Fact]
        public void ValidateName_Empty_ThrowsRequiredParameterNotFound()
        {
            // A single space is empty once trimmed, so the required check fails before any
            // file-name rules run.
            Assert.Throws<RequiredParameterNotFoundException>(() => ValidateHelper.ValidateName("name", " ", false, StringConformMode.FileName));
        }

        [Fact]
        public void ValidateName_LovValueLongerThan255_ThrowsObjectTooLong()
        {
            // 256 characters is one past the LovValue limit of 255.
            Assert.Throws<ObjectTooLongException>(() => ValidateHelper.ValidateName("label", new string('a', 256), false, StringConformMode.LovValue));
        }

        [Fact]
        public void ValidateName_OnlyDigitsWhereNonNumericIsRequired_ThrowsInvalidParameter()
        {
            // "12345" is all digits, which the NonNumerical mode rejects.
            Assert.Throws<InvalidParameterException>(() => ValidateHelper.ValidateName("fileName", "12345", false, StringConformMode.NonNumerical));
        }

        [Fact]
        public void ValidateName_FileNameLongerThan100_ThrowsObjectTooLong()
        {
            // 101 characters is one past the file-name limit of 100.
            Assert.Throws<ObjectTooLongException>(() => ValidateHelper.ValidateName("fileName", new string('f', 101), false, StringConformMode.FileName));
        }

        [Fact]
        public void ValidateName_FileNameWithSlash_ThrowsInvalidCharacters()
        {
            // '/' is an invalid file name character on every platform.
            Assert.Throws<InvalidCharactersException>(() => ValidateHelper.ValidateName("fileName", "a/b", false, StringConformMode.FileName));
        }

        [Fact]
        public void ValidateName_XmlTextWithAControlCharacter_ThrowsInvalidParameter()
        {
            Assert.Throws<InvalidParameterException>(() => ValidateHelper.ValidateName("title", "a\u0001b", false, StringConformMode.XmlText));
        }

        [Fact]
        public void Conform_ReportsEveryInvalidTokenFound()
        {
            // The input contains both the apostrophe and the double quote, but not the pipe.
            var exception = Assert.Throws<InvalidCharactersException>(() => StringStandard.Conform("name", "it's a \"test\"", new[] { "'", "\"", "|" }));
            // Every offending token is reported, joined with no separator; the pipe is left out
            // because the input does not contain it.
            Assert.Equal("'\"", exception.Parameters["characters"]);
        }
    }
}
