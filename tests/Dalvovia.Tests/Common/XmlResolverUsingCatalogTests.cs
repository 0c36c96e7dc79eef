using System;
using System.IO;
using System.Linq;
using System.Xml;
using Dalvovia.Utilities.Common;
using Dalvovia.Utilities.Common.Helpers;
using Xunit;

namespace Dalvovia.Tests.Common
{
    public class XmlResolverUsingCatalogTests : IDisposable
    {
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "catalog-" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            if (Directory.Exists(_folder))
            {
                Directory.Delete(_folder, true);
            }
        }

        [Fact]
        public void CatalogEntriesResolveRelativeToTheirCatalogAndNextCatalogs()
        {
            Directory.CreateDirectory(Path.Combine(_folder, "sub"));
            string catalog = Path.Combine(_folder, "catalog.xml");
            File.WriteAllText(catalog,
                "<!DOCTYPE catalog PUBLIC \"-//OASIS//DTD XML Catalogs V1.1//EN\" \"http://example.invalid/catalog.dtd\">" +
                "<catalog xmlns=\"urn:oasis:names:tc:entity:xmlns:xml:catalog\">" +
                "<public publicId=\"-//A//DTD  One//EN\" uri=\"one.dtd\"/>" +
                "<group xml:base=\"sub/\"><system systemId=\"two.dtd\" uri=\"two.dtd\"/></group>" +
                "<nextCatalog catalog=\"sub/next.xml\"/>" +
                "<public publicId=\"-//A//DTD Three//EN\" uri=\"three.dtd\"/>" +
                "</catalog>");
            File.WriteAllText(Path.Combine(_folder, "sub", "next.xml"),
                "<catalog xmlns=\"urn:oasis:names:tc:entity:xmlns:xml:catalog\">" +
                "<public publicId=\"-//A//DTD Three//EN\" uri=\"other.dtd\"/>" +
                "<public publicId=\"-//A//DTD Four//EN\" uri=\"four.dtd\"/>" +
                "</catalog>");
            XmlResolverUsingCatalog resolver = new XmlResolverUsingCatalog(catalog);

            Assert.True(resolver.TryResolveDTDPublicId(" -//A//DTD One//EN ", out string one));
            Assert.Equal(new Uri(Path.Combine(_folder, "one.dtd")).AbsoluteUri, one);
            Assert.True(resolver.TryResolveDTDSystemId("two.dtd", out string two));
            Assert.Equal(new Uri(Path.Combine(_folder, "sub", "two.dtd")).AbsoluteUri, two);
            Assert.True(resolver.TryResolveDTDPublicId("-//A//DTD Three//EN", out string three));
            Assert.Equal(new Uri(Path.Combine(_folder, "three.dtd")).AbsoluteUri, three);
            Assert.True(resolver.TryResolveDTDPublicId("-//A//DTD Four//EN", out string four));
            Assert.Equal(new Uri(Path.Combine(_folder, "sub", "four.dtd")).AbsoluteUri, four);
            Assert.False(resolver.TryResolveDTDPublicId("-//A//DTD Five//EN", out string five));
            Assert.Equal(string.Empty, five);
            Assert.Equal(new Uri(one), resolver.ResolveUri(null, "-//A//DTD One//EN"));
        }

        [Fact]
        public void WithoutACatalogNothingResolvesThroughIt()
        {
            XmlResolverUsingCatalog resolver = new XmlResolverUsingCatalog("");
            Assert.False(resolver.TryResolveDTDSystemId("two.dtd", out string location));
            Assert.Equal(string.Empty, location);
        }

        [Fact]
        public void IsValidLocationNeedsAnExistingLocalFile()
        {
            Directory.CreateDirectory(_folder);
            string file = Path.Combine(_folder, "a.dtd");
            File.WriteAllText(file, "");
            Assert.True(XmlResolverUsingCatalog.IsValidLocation(file));
            Assert.True(XmlResolverUsingCatalog.IsValidLocation(new Uri(file).AbsoluteUri));
            Assert.False(XmlResolverUsingCatalog.IsValidLocation(Path.Combine(_folder, "b.dtd")));
            Assert.False(XmlResolverUsingCatalog.IsValidLocation(""));
        }

        [Fact]
        public void TheDummyResolverReadsNoDtdContent()
        {
            Directory.CreateDirectory(_folder);
            File.WriteAllText(Path.Combine(_folder, "e.dtd"), "<!ENTITY e \"text\">");
            string doc = "<!DOCTYPE a SYSTEM \"" + new Uri(Path.Combine(_folder, "e.dtd")).AbsoluteUri + "\"><a>&e;</a>";

            XmlDocument real = new XmlDocument { XmlResolver = new XmlResolverUsingCatalog(null) };
            real.LoadXml(doc);
            Assert.Equal("text", real.DocumentElement.InnerText);

            XmlDocument dummy = new XmlDocument { XmlResolver = new XmlDummyResolverUsingCatalog(null) };
            Assert.Throws<XmlException>(() => dummy.LoadXml(doc));
        }
    }
}
