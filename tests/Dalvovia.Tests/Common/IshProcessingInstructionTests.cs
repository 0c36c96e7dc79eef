/*
 * Tests IshProcessingInstruction, which reads, checks, adds and removes the <?ish?> processing
 * instruction carrying a document's ishref, version, lang and optional srclng values. Streams are
 * built from UTF-8 text and parsed with reader settings that use no resolver and no validation.
 * The stream overloads are expected to leave the stream at position zero, and a stream they
 * rewrite is declared as UTF-16. The XmlDocument overload applies its own count rule, where a
 * second instruction raises ExtraProcessingInstructionException instead of a parse error.
 */
using System.IO;
using System.Text;
using System.Xml;
using Dalvovia.Utilities.Common;
using Dalvovia.Utilities.Common.Exceptions;
using Xunit;

namespace Dalvovia.Tests.Common
{
    public class IshProcessingInstructionTests
    {
        /// <summary>
        /// The extra &lt;?other keep?&gt; instruction inside topic lets the removal tests check
        /// that only the ish instruction is dropped.
        /// </summary>
        private const string Identified = "<?xml version=\"1.0\" encoding=\"utf-8\"?><?ish ishref=\"GUID-1\" version=\"2\" lang=\"en\" srclng=\"nl\"?><topic><title>T</title><?other keep?></topic>";

        private static MemoryStream Utf8(string xml)
        {
            return new MemoryStream(Encoding.UTF8.GetBytes(xml));
        }

        private static XmlReaderSettings Settings()
        {
            // No resolver and no validation, so these tests parse without any DTD or catalog.
            return IshXmlParser.GetXmlReaderSettings(null, ValidationType.None, false);
        }

        private static string ReadAll(Stream stream)
        {
            // Rewinds first so the read starts at the beginning; the reader's default encoding
            // detection is what lets it read the UTF-16 results.
            stream.Position = 0;
            return new StreamReader(stream).ReadToEnd();
        }

        [Fact]
        public void GetRalreRaIdentifiers_Stream_ReadsTheInstructionAndRewinds()
        {
            MemoryStream stream = Utf8(Identified);
            IshProcessingInstruction.GetRalreRaIdentifiers(stream, Settings(), out string logicalId, out string version, out string language, out string sourceLanguage);
            Assert.Equal(("GUID-1", "2", "en", "nl"), (logicalId, version, language, sourceLanguage));
            // Reading the identifiers consumes the stream, so this checks the position was put
            // back for the next reader.
            Assert.Equal(0, stream.Position);
        }

        [Fact]
        public void GetRalreRaIdentifiers_NoSourceLanguage_IsAccepted()
        {
            IshProcessingInstruction.GetRalreRaIdentifiers(Utf8("<?ish ishref=\"GUID-1\" version=\"2\" lang=\"en\"?><topic/>"), Settings(),
                out _, out _, out _, out string sourceLanguage);
            // A missing srclng is reported as an empty string, not null.
            Assert.Equal(string.Empty, sourceLanguage);
        }

        [Fact]
        public void GetRalreRaIdentifiers_MissingInstructionOrPart_IsReportedAsMissing()
        {
            // Each of these lacks a required part: the whole instruction, the version, or a
            // non-empty ishref.
            Assert.Throws<MissingProcessingInstructionException>(() =>
                IshProcessingInstruction.GetRalreRaIdentifiers(Utf8("<topic/>"), Settings(), out _, out _, out _, out _));
            Assert.Throws<MissingProcessingInstructionException>(() =>
                IshProcessingInstruction.GetRalreRaIdentifiers(Utf8("<?ish ishref=\"GUID-1\" lang=\"en\"?><topic/>"), Settings(), out _, out _, out _, out _));
            Assert.Throws<MissingProcessingInstructionException>(() =>
                IshProcessingInstruction.GetRalreRaIdentifiers(Utf8("<?ish ishref=\"\" version=\"1\" lang=\"en\"?><topic/>"), Settings(), out _, out _, out _, out _));
        }

        [Fact]
        public void GetRalreRaIdentifiers_MalformedData_IsInvalid()
        {
            // The unquoted ishref value cannot be read as name="value" data, which is reported as
            // invalid rather than missing.
            Assert.Throws<InvalidProcessingInstructionException>(() =>
                IshProcessingInstruction.GetRalreRaIdentifiers(Utf8("<?ish ishref=GUID-1 version=\"2\" lang=\"en\"?><topic/>"), Settings(), out _, out _, out _, out _));
        }

        [Fact]
        public void GetRalreRaIdentifiers_SecondInstruction_IsAParseError()
        {
            string xml = "<?ish ishref=\"A\" version=\"1\" lang=\"en\"?><topic><?ish ishref=\"B\" version=\"1\" lang=\"en\"?></topic>";
            // In the stream overload a second instruction surfaces as a parse error, unlike the
            // XmlDocument overload below.
            Assert.Throws<XMLParseErrorException>(() =>
                IshProcessingInstruction.GetRalreRaIdentifiers(Utf8(xml), Settings(), out _, out _, out _, out _));
        }

        [Fact]
        public void GetRalreRaIdentifiers_Document_NeedsExactlyOneInstruction()
        {
            XmlDocument one = new XmlDocument();
            one.LoadXml("<topic><?ish ishref=\"A\" version=\"1\" lang=\"en\"?></topic>");
            IshProcessingInstruction.GetRalreRaIdentifiers(one, out string logicalId, out _, out _, out _);
            Assert.Equal("A", logicalId);

            XmlDocument two = new XmlDocument();
            two.LoadXml("<topic><?ish ishref=\"A\" version=\"1\" lang=\"en\"?><?ish ishref=\"B\" version=\"1\" lang=\"en\"?></topic>");
            Assert.Throws<ExtraProcessingInstructionException>(() => IshProcessingInstruction.GetRalreRaIdentifiers(two, out _, out _, out _, out _));

            XmlDocument none = new XmlDocument();
            none.LoadXml("<topic/>");
            Assert.Throws<MissingProcessingInstructionException>(() => IshProcessingInstruction.GetRalreRaIdentifiers(none, out _, out _, out _, out _));
        }

        [Fact]
        public void Validate_AllValuesMatch_ReturnsTheSameStream()
        {
            MemoryStream stream = Utf8(Identified);
            // When every value matches, the very same stream object comes back rewound, so no copy
            // is made.
            Assert.Same(stream, IshProcessingInstruction.ValidateProcessingInstruction(stream, Settings(), "GUID-1", "2", "en", "nl"));
            Assert.Equal(0, stream.Position);
        }

        [Theory]
        [InlineData("GUID-2", "2", "en", "nl")]
        [InlineData("GUID-1", "3", "en", "nl")]
        [InlineData("GUID-1", "2", "de", "nl")]
        [InlineData("GUID-1", "2", "en", "")]
        public void Validate_DifferentValue_IsRefused(string logicalId, string version, string language, string sourceLanguage)
        {
            // Each row changes one of the four values; the last expects no source language while
            // the document has nl, and that difference is refused too.
            Assert.Throws<InvalidProcessingInstructionException>(() =>
                IshProcessingInstruction.ValidateProcessingInstruction(Utf8(Identified), Settings(), logicalId, version, language, sourceLanguage));
        }

        [Fact]
        public void Validate_NoInstruction_AddsItBeforeTheFirstElementInUtf16()
        {
            Stream result = IshProcessingInstruction.ValidateProcessingInstruction(
                Utf8("<?xml version=\"1.0\" encoding=\"utf-8\"?><!--c--><topic a=\"1\"/>"), Settings(), "GUID-1", "2", "en", "");
            Assert.Equal(0, result.Position);
            string xml = ReadAll(result);
            // The input declared utf-8, but the rewritten document declares UTF-16.
            Assert.StartsWith("<?xml version=\"1.0\" encoding=\"UTF-16\"?>", xml);
            // The instruction goes after the leading comment and directly before the first
            // element, without srclng because an empty source language was given; the writer adds
            // the space before "/>".
            Assert.EndsWith("<!--c--><?ish ishref=\"GUID-1\" version=\"2\" lang=\"en\"?><topic a=\"1\" />", xml);

            // Reading the result back proves the inserted instruction parses and that the empty
            // source language round-trips as an empty string.
            IshProcessingInstruction.GetRalreRaIdentifiers(result, Settings(), out string logicalId, out _, out _, out string sourceLanguage);
            Assert.Equal(("GUID-1", ""), (logicalId, sourceLanguage));
        }

        [Fact]
        public void Remove_Document_DropsOnlyTheIshInstruction()
        {
            Stream result = IshProcessingInstruction.RemoveProcessingInstruction(Utf8(Identified), Settings());
            Assert.Equal(0, result.Position);
            string xml = ReadAll(result);
            Assert.DoesNotContain("<?ish", xml);
            // The other processing instruction and the element content survive unchanged.
            Assert.Contains("<topic><title>T</title><?other keep?></topic>", xml);
        }

        [Fact]
        public void Remove_Utf8Declaration_IsRewrittenToUtf16AndRereads()
        {
            Stream result = IshProcessingInstruction.RemoveProcessingInstruction(Utf8(Identified), Settings());

            Assert.StartsWith("<?xml version=\"1.0\" encoding=\"UTF-16\"?>", ReadAll(result));
            result.Position = 0;
            // Loading the rewritten stream checks that its UTF-16 declaration agrees with the
            // bytes actually written.
            new XmlDocument().Load(result);
        }
    }
}
