/*
 * Checks how write and delete plug-in settings are built from a settings value, and what the
 * namespace resolver made from them returns. Each test wraps XML in a new or stored settings value
 * through ComponentsTestFakes.SettingsValue and passes it to the Create method of the
 * configuration type. The stored flag decides whether the version is checked. The namespace
 * declarations are only read when CreateXmlNamespaceResolver is called, after Create has already
 * succeeded.
 */
using System.Xml;
using Dalvovia.RalreRa.Components.Settings.Plugins;
using RequiredParameterNotFoundException = Dalvovia.Utilities.Common.Exceptions.RequiredParameterNotFoundException;
using XMLParseErrorException = Dalvovia.Utilities.Common.Exceptions.XMLParseErrorException;
using Xunit;

namespace Dalvovia.Tests.Components.Settings
{
    /// <summary>
    /// The plug-in settings as read from their XML: version handling and the declared namespaces.
    /// </summary>
    public class PluginSettingsTests
    {
        /// <summary>
        /// Two prefixed namespace declarations and an empty plug-in list, under a version that
        /// Create accepts for new write settings.
        /// </summary>
        private const string WritePluginsXml =
            "<writeplugins version=\"2.0\">" +
            "  <namespaces>" +
            "    <namespace prefix=\"ish\">http://example.com/ns/ish</namespace>" +
            "    <namespace prefix=\"x\">http://example.com/ns/x</namespace>" +
            "  </namespaces>" +
            "  <plugins />" +
            "</writeplugins>";

        [Fact]
        public void WritePlugins_DeclaredNamespacesResolveByPrefix()
        {
            WritePluginConfiguration configuration = WritePluginConfiguration.Create(ComponentsTestFakes.SettingsValue(WritePluginsXml, stored: false));
            XmlNamespaceManager resolver = configuration.CreateXmlNamespaceResolver();
            Assert.Equal("http://example.com/ns/ish", resolver.LookupNamespace("ish"));
            Assert.Equal("http://example.com/ns/x", resolver.LookupNamespace("x"));
            // A prefix that isn't declared gives null from XmlNamespaceManager rather than an
            // exception.
            Assert.Null(resolver.LookupNamespace("y"));
        }

        [Fact]
        public void WritePlugins_WithoutNamespacesResolvesNothing()
        {
            // Without a namespaces element the resolver is still built; it just knows none of the
            // prefixes.
            WritePluginConfiguration configuration = WritePluginConfiguration.Create(ComponentsTestFakes.SettingsValue("<writeplugins version=\"2.0\" />", stored: false));
            Assert.Null(configuration.CreateXmlNamespaceResolver().LookupNamespace("ish"));
        }

        [Fact]
        public void WritePlugins_NamespaceWithoutPrefixIsRefused()
        {
            WritePluginConfiguration configuration = WritePluginConfiguration.Create(ComponentsTestFakes.SettingsValue(
                "<writeplugins version=\"2.0\"><namespaces><namespace>http://example.com/ns</namespace></namespaces></writeplugins>", stored: false));
            // Create has already accepted this XML, so the missing prefix attribute is only found
            // when the resolver reads the declarations.
            Assert.Throws<RequiredParameterNotFoundException>(() => configuration.CreateXmlNamespaceResolver());
        }

        [Fact]
        public void NewSettingsWithoutVersion_GetTheExpectedVersion()
        {
            // New settings that give no version are taken as the expected version, and IsUpdated
            // is true, marking the value as changed from what the XML said.
            WritePluginConfiguration configuration = WritePluginConfiguration.Create(ComponentsTestFakes.SettingsValue("<writeplugins />", stored: false));
            Assert.Equal(WritePluginConfiguration.ExpectedVersion, configuration.Version);
            Assert.True(configuration.IsUpdated());
        }

        [Fact]
        public void NewSettingsWithAnotherVersion_AreRefused()
        {
            // Each kind has its own expected version: 1.0 is refused for new write settings, while
            // the delete test below accepts 1.0 and 2.0 is refused for new delete settings.
            Assert.Throws<XMLParseErrorException>(() =>
                WritePluginConfiguration.Create(ComponentsTestFakes.SettingsValue("<writeplugins version=\"1.0\" />", stored: false)));
            Assert.Throws<XMLParseErrorException>(() =>
                DeletePluginConfiguration.Create(ComponentsTestFakes.SettingsValue("<deleteplugins version=\"2.0\" />", stored: false)));
        }

        [Fact]
        public void StoredSettings_AreTakenAsTheyAre()
        {
            // Stored settings count as validated: an older version is kept when no transform applies.
            WritePluginConfiguration configuration = WritePluginConfiguration.Create(ComponentsTestFakes.SettingsValue("<writeplugins version=\"1.0\" />", stored: true));
            // Stored settings skip the version check, so 1.0 is kept and nothing is marked as
            // updated.
            Assert.Equal("1.0", configuration.Version);
            Assert.False(configuration.IsUpdated());
        }

        [Fact]
        public void MalformedSettings_AreRefused()
        {
            // An unclosed root element fails while parsing and raises the same exception type as a
            // wrong version.
            Assert.Throws<XMLParseErrorException>(() =>
                WritePluginConfiguration.Create(ComponentsTestFakes.SettingsValue("<writeplugins version=\"2.0\">", stored: false)));
        }

        [Fact]
        public void DeletePlugins_DeclaredNamespacesResolveByPrefix()
        {
            // Delete settings resolve their declared namespaces the same way, with version 1.0
            // accepted for new settings.
            DeletePluginConfiguration configuration = DeletePluginConfiguration.Create(ComponentsTestFakes.SettingsValue(
                "<deleteplugins version=\"1.0\"><namespaces><namespace prefix=\"d\">http://example.com/ns/d</namespace></namespaces></deleteplugins>", stored: false));
            Assert.Equal("http://example.com/ns/d", configuration.CreateXmlNamespaceResolver().LookupNamespace("d"));
        }
    }
}
