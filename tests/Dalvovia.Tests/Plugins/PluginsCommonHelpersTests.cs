/*
 * Tests plugin helpers: FileNameHelper builds and escapes file names, NamespaceAwareXmlHelper
 * copies XML, PluginConfigurationHelper splits, decodes and parses configuration parameters, and
 * ConvertHelper maps type and level codes. Each test calls static methods with literal input and
 * compares the result to an exact expected value.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Dalvovia.RalreRa.Plugins.Common.Helpers;
using Dalvovia.RalreRa.Plugins.SDK;
using Xunit;

namespace Dalvovia.Tests.Plugins
{
    public class PluginsCommonHelpersTests
    {
        [Fact]
        public void ObjectFileName_JoinsFieldsWithEquals_AndPrefixesTheTitle()
        {
            // An empty title list adds no title part, and an empty resolution still leaves its
            // trailing "=". The extension " .xml" is trimmed to ".xml".
            Assert.Equal("GUID-1=2=en=.xml",
                FileNameHelper.GetObjectFileName("", new List<string>(), "GUID-1", "2", "en", "", " .xml"));
            // "=" is taken out of the title "My=Title" so that it cannot be confused with the
            // field separator. The extension "xml" gets its dot added.
            Assert.Equal("MyTitle=GUID-1=2=en=low.xml",
                FileNameHelper.GetObjectFileName("", "My=Title", "GUID-1", "2", "en", "low", "xml"));
            // An empty logical id (the third argument) is refused with ArgumentException.
            Assert.Throws<ArgumentException>(() =>
                FileNameHelper.GetObjectFileName("", "t", "", "2", "en", "", "xml"));
        }

        [Fact]
        public void EscapeFileName_DropsInvalidCharacters()
        {
            // The slash and the null character are dropped, not replaced: "a/b\0.xml" gives
            // "ab.xml".
            Assert.Equal("ab.xml", FileNameHelper.EscapeFileName("a/b\0.xml"));
        }

        [Fact]
        public void NamespaceAwareRewrite_CopiesUndeclaredPrefixesUnchanged()
        {
            string xml = "<?xml version=\"1.0\" encoding=\"utf-8\"?><doc><x:p a:b=\"1\">text</x:p></doc>";
            using (var input = new MemoryStream(Encoding.UTF8.GetBytes(xml)))
            using (var output = new MemoryStream())
            {
                // The null argument is passed as it stands. The callback does the copying, with
                // the reader and writer the helper sets up.
                NamespaceAwareXmlHelper.RewriteXmlUsingTextReaderWriter(input, output, null, (reader, writer) =>
                {
                    NamespaceAwareXmlHelper.WriteXmlDeclaration(Encoding.UTF8, reader, writer);
                    reader.Read();
                    // WriteNode moves the reader past each node it copies, so this loop ends at
                    // EOF without any further Read.
                    while (!reader.EOF)
                        writer.WriteNode(reader, true);
                });

                Assert.True(input.CanRead); // the caller's streams stay open
                // The UTF-8 writer may start the output with a byte order mark, so it is trimmed
                // before the comparison.
                string result = Encoding.UTF8.GetString(output.ToArray()).TrimStart('\uFEFF');
                // The declaration is written again from Encoding.UTF8, which turns "utf-8" into
                // "UTF-8". The prefixes x and a are copied unchanged even though no namespace is
                // declared for them.
                Assert.Equal("<?xml version=\"1.0\" encoding=\"UTF-8\"?><doc><x:p a:b=\"1\">text</x:p></doc>", result);
            }
        }

        [Fact]
        public void ConfigurationParameters_AreSplitDecodedAndParsed()
        {
            // The expected results show that the separator is a comma followed by a space, and
            // that empty parts are dropped. "a, , b" gives a and b, while "a,b" stays one item.
            Assert.Equal(new List<string> { "a", "b" }, PluginConfigurationHelper.SplitConfigurationString("a, , b"));
            Assert.Equal(new List<string> { "a,b" }, PluginConfigurationHelper.SplitConfigurationString("a,b"));

            var parameters = new Dictionary<string, string>
            {
                { "Text", "a &amp; b" },
                { "Flag", "yes" },
                { "Bad", "maybe" },
                { "Wait", "00:05:00" },
            };
            Assert.True(PluginConfigurationHelper.TryGetConfigurationParameter(parameters, "Text", out var text));
            // Values are XML-decoded: "&amp;" becomes "&".
            Assert.Equal("a & b", text);
            Assert.Equal("fallback", PluginConfigurationHelper.GetConfigurationParameter(parameters, "Missing", "fallback"));
            Assert.True(PluginConfigurationHelper.GetConfigurationParameterAsBoolean("plugin", parameters, "Flag"));
            // "yes" is accepted as true, but "maybe" is neither true nor false and throws.
            Assert.Throws<ArgumentException>(() => PluginConfigurationHelper.GetConfigurationParameterAsBoolean("plugin", parameters, "Bad"));
            Assert.Equal(TimeSpan.FromMinutes(5),
                PluginConfigurationHelper.TryParseTimeSpan("plugin", "Wait", parameters["Wait"], null, (n, v, r) => new InvalidOperationException(r)));
            Assert.Throws<InvalidOperationException>(() =>
                PluginConfigurationHelper.GetRequiredConfigurationParameter(parameters, "Missing", null, (n, v, r) => new InvalidOperationException(r)));
        }

        [Fact]
        public void ConvertHelper_MapsTypeCodesBothWays()
        {
            Assert.Equal(IshType.ISHModule, ConvertHelper.ToIshType("ISHModule"));
            // "ISHNotFound" maps to ISHNone, while the unmapped "ISHUnknown" throws.
            Assert.Equal(IshType.ISHNone, ConvertHelper.ToIshType("ISHNotFound"));
            Assert.Equal("ISHBaseline", IshType.ISHBaseline.ToIshTypeString());
            // Level codes are short forms: "lng" gives IshLevel.Language.
            Assert.Equal(IshLevel.Language, ConvertHelper.ToIshLevel("lng"));
            Assert.Throws<InvalidOperationException>(() => ConvertHelper.ToIshType("ISHUnknown"));
        }

        [Fact]
        public void ConfigurationParameter_WithABareAmpersand_IsDecoded()
        {
            var parameters = new Dictionary<string, string> { { "Title", "Tom & Jerry &amp; co" } };

            // A bare "&" survives decoding unchanged, and "&amp;" still becomes "&".
            Assert.Equal("Tom & Jerry & co", PluginConfigurationHelper.GetConfigurationParameter(parameters, "Title"));
        }
    }
}
