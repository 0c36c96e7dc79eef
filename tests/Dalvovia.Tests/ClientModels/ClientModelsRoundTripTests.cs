/*
 * Loads client-model lists from XML, changes one value in memory, writes them with ToXml, and
 * loads the written text again. Each test checks that the change survives and that the output
 * keeps the shape of the input. The Field helper builds a single ishfield element so the inputs
 * stay short. The checks cover list-of-values entries, plain field lists, and document objects
 * with nested fields.
 */
using System.Linq;
using System.Xml.Linq;
using Dalvovia.RalreRa.API.ClientModels;
using Dalvovia.RalreRa.API.ClientModels.API25.DocumentObj;
using Dalvovia.RalreRa.API.ClientModels.Serialization;
using Xunit;

namespace Dalvovia.Tests.ClientModels
{
    /// <summary>
    /// What a caller loads into the models is written back in the shape it was read from.
    /// </summary>
    public class ClientModelsRoundTripTests
    {
        private static string Field(string name, string level, string value)
        {
            // The value type is always written as value; only the name, level and text vary.
            return string.Format("<ishfield name=\"{0}\" level=\"{1}\" ishvaluetype=\"value\">{2}</ishfield>", name, level, value);
        }

        [Fact]
        public void IshLovList_LoadChangeWriteLoad_KeepsValues()
        {
            var list = new IshLovList();
            list.LoadFromXml("<ishlovs><ishlov ishlovref=\"3\" ishref=\"DLANGUAGE\"><ishlovvalues>" +
                "<ishlovvalue ishlovvalueref=\"31\" ishref=\"VLANGUAGEEN\"><label>English</label><active>true</active></ishlovvalue>" +
                "<ishlovvalue ishlovvalueref=\"32\" ishref=\"VLANGUAGEDE\"><label>German</label><active>true</active></ishlovvalue>" +
                "</ishlovvalues></ishlov></ishlovs>");
            // Only the second value's label changes, so the reread can show the first label
            // untouched and the second changed.
            list.IshLovs[0].IshLovValues[1].Label = "Deutsch";

            var written = XDocument.Parse(list.ToXml());
            // Both values must still be written under the single ishlov element.
            Assert.Equal(2, written.Root.Element("ishlov").Elements("ishlovvalues").Elements("ishlovvalue").Count());

            var reread = new IshLovList();
            reread.LoadFromXml(written.ToString());
            var values = Assert.Single(reread.IshLovs).IshLovValues;
            Assert.Equal(new[] { "English", "Deutsch" }, values.Select(v => v.Label));
            // The second entry's ishlovvalueref attribute comes back as its Id.
            Assert.Equal(32, values[1].Id);
        }

        [Fact]
        public void IshFieldList_LoadChangeWriteLoad_WritesNoStrayText()
        {
            var fields = new IshFieldList();
            fields.LoadFromXml("<ishfields>" + Field("FTITLE", "logical", "Pump maintenance") + Field("FSTATUS", "lng", "Draft") + "</ishfields>");
            fields.IshFields[1].Value = "Released";

            var written = XDocument.Parse(fields.ToXml());
            // XDocument.Parse already drops whitespace-only text, so any text node found here
            // would be stray content written between the fields.
            Assert.Empty(written.Root.Nodes().OfType<XText>());
            Assert.Equal(2, written.Root.Elements("ishfield").Count());

            var reread = new IshFieldList();
            reread.LoadFromXml(written.ToString());
            Assert.Equal(new[] { "Pump maintenance", "Released" }, reread.IshFields.Select(f => f.Value));
        }

        [Fact]
        public void DocumentObjectList_LoadChangeWriteLoad_WritesFieldsOnce()
        {
            var list = new DocumentObjectList();
            list.LoadFromXml("<ishobjects><ishobject ishref=\"GUID-1\" ishtype=\"ISHModule\"><ishfields>" +
                Field("FTITLE", "logical", "Pump maintenance") + Field("FSTATUS", "lng", "Draft") +
                "</ishfields></ishobject></ishobjects>");
            // Status is set through the object's own property, but it must end up in the FSTATUS
            // field inside the one ishfields element.
            list.DocumentObjects[0].Status = "Released";

            var written = XDocument.Parse(list.ToXml());
            var ishfields = Assert.Single(written.Root.Element("ishobject").Elements("ishfields"));
            // Each field name must appear exactly once, so the output may hold neither a second
            // ishfields block nor a duplicated field.
            var status = Assert.Single(ishfields.Elements("ishfield"), e => (string)e.Attribute("name") == "FSTATUS");
            Assert.Equal("Released", status.Value);
            Assert.Single(ishfields.Elements("ishfield"), e => (string)e.Attribute("name") == "FTITLE");

            var reread = new DocumentObjectList();
            reread.LoadFromXml(written.ToString());
            Assert.Equal("Released", Assert.Single(reread.DocumentObjects).Status);
            // Writing the reread object again still gives one ishfields element, so the shape also
            // holds over a second round trip.
            Assert.Single(XDocument.Parse(reread.ToXml()).Root.Element("ishobject").Elements("ishfields"));
        }
    }
}
