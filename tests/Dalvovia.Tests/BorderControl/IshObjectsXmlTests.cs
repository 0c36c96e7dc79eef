using System;
using System.Linq;
using System.Xml.Linq;
using Dalvovia.RalreRa.BorderControl;
using Dalvovia.RalreRa.BorderControl.Fields;
using Dalvovia.RalreRa.BorderControl.Helpers;
using Dalvovia.RalreRa.BorderControl.IshObject;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.Utilities.Common.Exceptions;
using Xunit;

namespace Dalvovia.Tests.BorderControl
{
    /// <summary>
    /// Writing an IshObjects list back to the API's XML: an ishobjects element with one ishobject
    /// per object, in the order they were added.
    /// </summary>
    public class IshObjectsXmlTests : IDisposable
    {
        /// <summary>
        /// An object of a given type with no fields; it writes ishref and ishtype.
        /// </summary>
        private sealed class PlainIshObject : BaseIshObject
        {
            public PlainIshObject(ISHType ishType, string ishRef) : base(ishType, ishRef) { }

            public override IshFields IshFields { get; } = new IshFields();

            public override string ObjectTitle => IshRef;

            protected override bool GetReadOnly() => false;

            public override void InitializeXml(ref IshXmlWriter xmlWriter)
            {
                xmlWriter.WriteStartElement("ishobject");
                xmlWriter.WriteAttributeString("ishref", IshRef);
                xmlWriter.WriteAttributeString("ishtype", IshType.ToStringFast());
            }
        }

        private readonly BorderControlConfigurationScope _scope = new BorderControlConfigurationScope();

        public void Dispose()
        {
            _scope.Dispose();
        }

        [Fact]
        public void EmptyList_IsAnEmptyIshobjectsElement()
        {
            XElement root = XDocument.Parse(new IshObjects().ToString()).Root;

            Assert.Equal("ishobjects", root.Name.LocalName);
            Assert.Empty(root.Elements());
        }

        [Fact]
        public void Objects_AreWrittenInTheOrderAdded()
        {
            var ishObjects = new IshObjects();
            ishObjects.Add(new PlainIshObject(ISHType.ISHModule, "GUID-1"));
            ishObjects.Add(new IshObjectNotFound("GUID-2"));
            ishObjects.Add(new IshObjectNotFound(12345L));

            XElement root = XDocument.Parse(ishObjects.ToString()).Root;
            XElement[] objects = root.Elements("ishobject").ToArray();

            Assert.Equal(3, ishObjects.Count);
            Assert.Equal(3, objects.Length);

            Assert.Equal("GUID-1", (string)objects[0].Attribute("ishref"));
            Assert.Equal("ISHModule", (string)objects[0].Attribute("ishtype"));
            XElement fields = Assert.Single(objects[0].Elements());
            Assert.Equal("ishfields", fields.Name.LocalName);
            Assert.Empty(fields.Elements());

            Assert.Equal("GUID-2", (string)objects[1].Attribute("ishref"));
            Assert.Equal("ISHNotFound", (string)objects[1].Attribute("ishtype"));
            Assert.Null(objects[1].Attribute("ishlngref"));
            Assert.Empty(objects[1].Elements());

            Assert.Equal(string.Empty, (string)objects[2].Attribute("ishref"));
            Assert.Equal("12345", (string)objects[2].Attribute("ishlngref"));
        }

        [Fact]
        public void WithRequestedFields_EachObjectGetsOnlyTheRequestedFieldsItHas()
        {
            var ishObjects = new IshObjects();
            ishObjects.Add(new PlainIshObject(ISHType.ISHMasterDoc, "GUID-3"));
            ishObjects.Add(new IshObjectNotFound("GUID-4"));
            var requested = new IshRequestedFields(new IshRequestedField("FTITLE", ISHLevel.Logical, IshValueType.value, _scope.Configuration));

            XElement root = XDocument.Parse(ishObjects.ToString(requested)).Root;
            XElement[] objects = root.Elements("ishobject").ToArray();

            Assert.Equal(2, objects.Length);
            XElement fields = Assert.Single(objects[0].Elements());
            Assert.Equal("ishfields", fields.Name.LocalName);
            Assert.Empty(fields.Elements());
            Assert.Empty(objects[1].Elements());
        }

        [Fact]
        public void WithNoRequestedFields_NoIshfieldsElementIsWritten()
        {
            var ishObjects = new IshObjects();
            ishObjects.Add(new PlainIshObject(ISHType.ISHModule, "GUID-5"));

            XElement root = XDocument.Parse(ishObjects.ToString(new IshRequestedFields())).Root;

            XElement ishObject = Assert.Single(root.Elements("ishobject"));
            Assert.Empty(ishObject.Elements());
        }

        [Fact]
        public void WrittenXml_PassesTheObjectsSchemaCheck()
        {
            var ishObjects = new IshObjects();
            ishObjects.Add(new IshObjectNotFound("GUID-6"));

            Schema.Validate(SchemaId.ISHObjects, "xmlObjectList", ishObjects.ToString());
        }

        [Fact]
        public void ObjectsXml_IsReadBackPerIshtype()
        {
            var ishObjects = new IshObjects(
                "<ishobjects>" +
                "<ishobject ishref=\"GUID-7\" ishtype=\"ISHModule\" ishlogicalref=\"11\" ishversionref=\"12\" ishlngref=\"13\"/>" +
                "<ishobject ishref=\"GUID-8\" ishtype=\"ISHIllustration\"/>" +
                "</ishobjects>");

            Assert.Equal(2, ishObjects.Count);
            var module = Assert.IsType<IshObjectModule>(ishObjects[0]);
            Assert.Equal("GUID-7", module.IshRef);
            Assert.Equal(ISHType.ISHModule, module.IshType);
            Assert.Equal(11L, module.LogicalCardId);
            Assert.Equal(12L, module.VersionCardId);
            Assert.Equal(13L, module.LanguageCardId);
            Assert.IsType<IshObjectIllustration>(ishObjects[1]);
        }

        [Fact]
        public void ObjectsXml_WithoutIshobjectsElement_ThrowsXmlParseError()
        {
            Assert.Throws<XMLParseErrorException>(() => new IshObjects("<objects/>"));
        }

        [Fact]
        public void AddingAList_AppendsItsObjects()
        {
            var first = new IshObjects();
            first.Add(new IshObjectNotFound("A"));
            var second = new IshObjects();
            second.Add(new IshObjectNotFound("B"));
            second.Add(new IshObjectNotFound("C"));

            first.Add(second);

            Assert.Equal(new[] { "A", "B", "C" }, first.List.Select(o => o.IshRef).ToArray());
            Assert.Equal("C", first[2].IshRef);
        }
    }
}
