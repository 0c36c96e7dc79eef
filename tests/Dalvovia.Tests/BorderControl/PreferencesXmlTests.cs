using Dalvovia.RalreRa.BorderControl.Preferences;
using Dalvovia.Utilities.Common.Exceptions;
using Xunit;

namespace Dalvovia.Tests.BorderControl
{
    /// <summary>
    /// User preferences read from and written back to the API's XML.
    /// </summary>
    public class PreferencesXmlTests
    {
        private const string Xml =
            "<ishpreferencesets>" +
            "<ishpreferenceset name=\"editor\"><items><item name=\"font\">Arial</item><item name=\"size\">12</item></items></ishpreferenceset>" +
            "<ishpreferenceset name=\"empty\"><items/></ishpreferenceset>" +
            "</ishpreferencesets>";

        [Fact]
        public void Sets_AndTheirItems_AreRead()
        {
            var preferences = new IshPreferences(Xml);

            Assert.Equal(2, preferences.Count);
            Assert.True(preferences.TryGetValue("editor", out IshPreferenceSet editor));
            var items = new System.Collections.Generic.List<string>();
            foreach (IshPreferenceItem item in editor) { items.Add(item.Name + "=" + item.Value); }
            Assert.Equal(new[] { "font=Arial", "size=12" }, items.ToArray());
            Assert.True(preferences.TryGetValue("empty", out IshPreferenceSet empty));
            Assert.Equal(0, empty.Count);
            Assert.False(preferences.TryGetValue("Editor", out _));
        }

        [Fact]
        public void WrittenXml_ReadsBackTheSame()
        {
            string written = new IshPreferences(Xml).ToString();
            var reread = new IshPreferences(written);

            Assert.True(reread.TryGetValue("editor", out IshPreferenceSet editor));
            Assert.Equal(2, editor.Count);
            Assert.Equal(written, reread.ToString());
        }

        [Fact]
        public void WithoutTheSetsElement_ThrowsXmlParseError()
        {
            Assert.Throws<XMLParseErrorException>(() => new IshPreferences("<preferences/>"));
        }
    }
}
