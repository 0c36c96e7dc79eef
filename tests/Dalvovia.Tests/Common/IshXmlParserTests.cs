/*
 * Drives IshXmlParser.ParseXml through a helper that plugs in the library's handlers for the XML
 * declaration, the document type and elements, and copies every other node as it is. A catalog and
 * DTD are written to a temporary folder in the constructor and deleted in Dispose, and xUnit
 * builds a new instance for each test, so each test gets its own folder. The tests read the
 * IshXmlParsingResults flags to see whether a DTD was present, resolved and replaced, and whether
 * ishcondition attributes were seen.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using Dalvovia.Utilities.Common;
using Xunit;

namespace Dalvovia.Tests.Common
{
    /// <summary>
    /// Parsing with a catalog laid out in a temporary folder: catalog.xml maps a public and a system
    /// identifier to dtd/topic.dtd, which declares a default class attribute.
    /// </summary>
    public class IshXmlParserTests : IDisposable
    {
        /// <summary>
        /// The public identifier the catalog maps; tests put it in DOCTYPE declarations so it
        /// matches the catalog entry.
        /// </summary>
        private const string PublicId = "-//TEST//DTD Topic//EN";
        private readonly string _folder;
        private readonly string _catalogFile;
        /// <summary>
        /// The absolute file URI of the DTD, which a resolved system identifier is expected to
        /// equal.
        /// </summary>
        private readonly string _dtdUri;

        public IshXmlParserTests()
        {
            // A GUID in the folder name keeps concurrently running tests from sharing files.
            _folder = Path.Combine(Path.GetTempPath(), "ishxmlparser-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(_folder, "dtd"));
            string dtdFile = Path.Combine(_folder, "dtd", "topic.dtd");
            // The default value of class is what the default-attribute test expects to see written
            // onto topic.
            File.WriteAllText(dtdFile, "<!ELEMENT topic (#PCDATA)><!ATTLIST topic class CDATA \"- topic/topic \" ishcondition CDATA #IMPLIED>");
            _dtdUri = new Uri(dtdFile).AbsoluteUri;
            _catalogFile = Path.Combine(_folder, "catalog.xml");
            // The catalog's uri entries are relative paths, which resolve against the catalog
            // file's own folder to reach _dtdUri.
            File.WriteAllText(_catalogFile,
                "<catalog xmlns=\"urn:oasis:names:tc:entity:xmlns:xml:catalog\">" +
                "<public publicId=\"" + PublicId + "\" uri=\"dtd/topic.dtd\"/>" +
                "<system systemId=\"http://example.invalid/topic.dtd\" uri=\"dtd/topic.dtd\"/>" +
                "</catalog>");
        }

        public void Dispose()
        {
            // The recursive delete removes the dtd subfolder and the catalog along with the
            // folder.
            Directory.Delete(_folder, true);
        }

        private string Parse(string xml, XmlResolverUsingCatalog resolver, bool addDefaultAttributes, out IshXmlParsingResults results)
        {
            // Results are gathered in a local because a lambda cannot use an out parameter; the
            // local is copied to results after parsing.
            IshXmlParsingResults parsingResults = new IshXmlParsingResults();
            XmlReaderSettings settings = IshXmlParser.GetXmlReaderSettings(resolver, ValidationType.None, false);
            IshXmlParser.ParseXml(new MemoryStream(Encoding.UTF8.GetBytes(xml)), Encoding.Unicode, settings,
                IshXmlParser.AddXmlDeclaration,
                (reader, writer) => IshXmlParser.AddDocumentType(reader, writer, resolver, parsingResults),
                (reader, writer) => IshXmlParser.AddElement(reader, writer, addDefaultAttributes, parsingResults),
                (reader, writer) => writer.WriteNode(reader, false),
                out MemoryStream output);
            results = parsingResults;
            // Encoding.Unicode.GetString keeps a leading byte order mark as U+FEFF, so it is
            // trimmed before the text is matched.
            return Encoding.Unicode.GetString(output.ToArray()).TrimStart('\uFEFF');
        }

        [Fact]
        public void Parse_PublicIdentifierInTheCatalog_ReplacesTheSystemIdentifier()
        {
            string xml = Parse("<!DOCTYPE topic PUBLIC \"" + PublicId + "\" \"topic.dtd\"><topic>x</topic>",
                new XmlResolverUsingCatalog(_catalogFile), false, out IshXmlParsingResults results);
            Assert.True(results.HasDTD);
            Assert.True(results.IsDTDReplaced);
            Assert.True(results.HasValidDTD);
            Assert.Equal("topic.dtd", results.OriginalDTDSystemId);
            Assert.Equal(_dtdUri, results.ResolvedDTDSystemId);
            // The DOCTYPE keeps its public identifier but its system identifier is rewritten to
            // the resolved file URI, while the original stays in OriginalDTDSystemId.
            Assert.Contains("<!DOCTYPE topic PUBLIC \"" + PublicId + "\" \"" + _dtdUri + "\"", xml);
        }

        [Fact]
        public void Parse_OnlySystemIdentifierInTheCatalog_IsUsed()
        {
            Parse("<!DOCTYPE topic SYSTEM \"http://example.invalid/topic.dtd\"><topic>x</topic>",
                new XmlResolverUsingCatalog(_catalogFile), false, out IshXmlParsingResults results);
            Assert.True(results.IsDTDReplaced);
            Assert.Equal(_dtdUri, results.ResolvedDTDSystemId);
        }

        [Fact]
        public void Parse_UnknownDoctype_IsKeptAndNotValid()
        {
            // The dummy resolver leaves the unknown DTD unresolved, so the declaration is written
            // back unchanged and the resolved identifier is empty.
            string xml = Parse("<!DOCTYPE topic SYSTEM \"missing.dtd\"><topic>x</topic>",
                new XmlDummyResolverUsingCatalog(_catalogFile), false, out IshXmlParsingResults results);
            Assert.True(results.HasDTD);
            Assert.False(results.IsDTDReplaced);
            Assert.False(results.HasValidDTD);
            Assert.Equal(string.Empty, results.ResolvedDTDSystemId);
            Assert.Contains("<!DOCTYPE topic SYSTEM \"missing.dtd\"", xml);
        }

        [Fact]
        public void Parse_DefaultAttributesFromTheDtd_AreWrittenOnlyOnRequest()
        {
            string doc = "<!DOCTYPE topic PUBLIC \"" + PublicId + "\" \"topic.dtd\"><topic>x</topic>";
            Assert.Contains("<topic>x</topic>", Parse(doc, new XmlResolverUsingCatalog(_catalogFile), false, out _));
            // Both runs resolve the same DTD; the flag alone decides whether its class default is
            // copied onto topic.
            Assert.Contains("<topic class=\"- topic/topic \">x</topic>", Parse(doc, new XmlResolverUsingCatalog(_catalogFile), true, out _));
        }

        [Fact]
        public void Parse_IshconditionAttribute_MarksTheContentAsConditional()
        {
            // A resolver with no catalog is enough here, since these documents have no DOCTYPE.
            Parse("<topic><p ishcondition=\"a=b\"/></topic>", new XmlResolverUsingCatalog(null), false, out IshXmlParsingResults conditional);
            Parse("<topic><p other=\"x\"/></topic>", new XmlResolverUsingCatalog(null), false, out IshXmlParsingResults plain);
            Assert.True(conditional.HasConditions);
            Assert.False(plain.HasConditions);
            Assert.False(plain.HasDTD);
        }

        [Fact]
        public void Parse_ElementsAndText_AreCopiedAsTheyAre()
        {
            string xml = Parse("<topic id=\"t\"><p>a<b/>c</p><!--n--></topic>", new XmlResolverUsingCatalog(null), false, out _);
            // Content is copied as read, though the writer emits empty elements as "<b />".
            Assert.EndsWith("<topic id=\"t\"><p>a<b />c</p><!--n--></topic>", xml);
        }

        [Fact]
        public void Parse_XmlDeclaration_IsRewrittenToUtf16()
        {
            string xml = Parse("<?xml version=\"1.0\" encoding=\"utf-8\"?><topic/>", new XmlResolverUsingCatalog(null), false, out _);
            Assert.StartsWith("<?xml version=\"1.0\" encoding=\"UTF-16\"?>", xml);
        }
    }
}
