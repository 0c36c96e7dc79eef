/*
 * Checks how the client models map between ishfield XML and typed properties. The mapped kinds are
 * enumeration values from element names, day-first dates, comma-separated lists, nullable fields
 * and nested container collections. The tests also check that fields are written back with their
 * level and value type attributes. A selector overload loads and writes one collection property,
 * the translation job's Containers, on its own. Missing mandatory values raise
 * SerializationException both on load and on write. Two small models declared here use
 * MappingXPath to check nullable dates and elements that share a name under different parents.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Linq;
using Dalvovia.RalreRa.API.ClientModels;
using Dalvovia.RalreRa.API.ClientModels.API25.Baseline;
using Dalvovia.RalreRa.API.ClientModels.API25.EventMonitor;
using Dalvovia.RalreRa.API.ClientModels.API25.TranslationJobObjects;
using Dalvovia.RalreRa.API.ClientModels.Serialization;
using Xunit;

namespace Dalvovia.Tests.ClientModels
{
    public class ClientModelsSerializationTests
    {
        private static string Field(string name, string valueType, string value)
        {
            // The level is fixed to none, which is also the level the status field is written back
            // with.
            return string.Format("<ishfield name=\"{0}\" level=\"none\" ishvaluetype=\"{1}\">{2}</ishfield>", name, valueType, value);
        }

        private static string TranslationJobXml(bool withName = true)
        {
            // With withName false, FNAME is left out, which is how the missing-field test triggers
            // the mandatory-value error.
            return "<ishfields>" +
                (withName ? Field("FNAME", "value", "Job A") : "") +
                Field("FDESCRIPTION", "value", "First job") +
                Field("FISHTRANSJOBSTATUS", "element", "VTRANSJOBSTATUSINTRANSLATION") +
                Field("FISHTRANSJOBSENTOUTBY", "value", "admin") +
                Field("FISHTRANSJOBSRCLNG", "value", "en") +
                Field("FISHTRANSJOBRESOLUTIONS", "element", "VRESHIGH, VRESLOW") +
                Field("FISHTRANSJOBREQUIREDDATE", "value", "5/3/2021 14:07:09") +
                Field("FISHTRANSJOBINCLTRANSLTD", "element", "TRUE") +
                Field("FISHTRANSJOBRETRANSL", "element", "FALSE") +
                Field("FISHPUSHTRANSPROGRESSIDS", "value", "7, 8") +
                Field("FISHTRANSJOBTYPE", "element", "VTRANSJOBTYPEFS") +
                "</ishfields>";
        }

        [Fact]
        public void TranslationJob_LoadAndWrite_KeepsCardFieldsAndContainers()
        {
            var job = new TranslationJob();
            job.LoadFromXml(TranslationJobXml());

            Assert.Equal("Job A", job.Name);
            // Element values map to enum members: the in-translation status element gives
            // InTranslation, and the file-system job type element gives FileSystem.
            Assert.Equal(TranslationJobStatus.InTranslation, job.Status);
            Assert.Equal(TranslationJobType.FileSystem, job.JobType);
            // The required date text is read day first, so its first number is the day and its
            // second is the month.
            Assert.Equal(new DateTime(2021, 3, 5, 14, 7, 9), job.RequiredDate);
            Assert.True(job.IncludeTranslated);
            Assert.False(job.IsForRetranslation);
            // Lists separated by a comma and a space are split and trimmed, so the resolutions
            // give two strings and the progress ids give two longs.
            Assert.Equal(new List<string> { "VRESHIGH", "VRESLOW" }, job.Resolutions);
            Assert.Equal(new long[] { 7, 8 }, job.PushTranslationProgressIds);
            // TemplateId has no field in the input, so it stays null.
            Assert.Null(job.TemplateId);

            var written = XDocument.Parse(job.ToXml());
            var status = written.Root.Elements("ishfield").Single(e => (string)e.Attribute("name") == "FISHTRANSJOBSTATUS");
            // The written status keeps level none and value type element, the same attributes it
            // was read with.
            Assert.Equal("none", (string)status.Attribute("level"));
            Assert.Equal("element", (string)status.Attribute("ishvaluetype"));
            Assert.Equal("VTRANSJOBSTATUSINTRANSLATION", status.Value);

            var reread = new TranslationJob();
            reread.LoadFromXml(written.ToString());
            // The reread values match, so the date and list formats that ToXml writes can be
            // loaded back.
            Assert.Equal(job.Description, reread.Description);
            Assert.Equal(job.RequiredDate, reread.RequiredDate);
            Assert.Equal(job.Resolutions, reread.Resolutions);

            // The selector overload reads the Containers collection from XML whose root is
            // translationjobcontainers.
            job.LoadFromXml(
                "<translationjobcontainers><translationjobcontainer ishcontainerref=\"3\" ref=\"GUID-1\" versionnumber=\"2\" containertype=\"ISHPublication\" /></translationjobcontainers>",
                x => x.Containers);
            var container = Assert.Single(job.Containers);
            // The containertype value ISHPublication maps to the Publication member, and ref
            // becomes LogicalId.
            Assert.Equal(TranslationJobContainerType.Publication, container.ContainerType);
            Assert.Equal("GUID-1", container.LogicalId);

            // Writing with the same selector gives only the containers, under a
            // translationjobcontainers root, with the attribute values that were read in.
            var containerXml = XDocument.Parse(job.ToXml(x => x.Containers));
            var element = containerXml.Root.Element("translationjobcontainer");
            Assert.Equal("translationjobcontainers", containerXml.Root.Name.LocalName);
            Assert.Equal("ISHPublication", (string)element.Attribute("containertype"));
            Assert.Equal("3", (string)element.Attribute("ishcontainerref"));
        }

        [Fact]
        public void EventDetailList_LoadAndWrite_KeepsProgressAndDetailFields()
        {
            // Each ishevent carries fields at two levels, progress and detail. STATUS appears at
            // both levels, and the model must keep the two apart.
            string xml =
                "<ishevents><ishevent ishprogressref=\"12\" ishdetailref=\"34\"><ishfields>" +
                "<ishfield name=\"EVENTID\" level=\"progress\" ishvaluetype=\"value\">EXPORT 1</ishfield>" +
                "<ishfield name=\"STATUS\" level=\"progress\" ishvaluetype=\"value\">Busy</ishfield>" +
                "<ishfield name=\"STATUS\" level=\"detail\" ishvaluetype=\"value\">Warning</ishfield>" +
                "<ishfield name=\"CREATIONDATE\" level=\"detail\" ishvaluetype=\"value\">5/3/2021 14:07:09</ishfield>" +
                "<ishfield name=\"PROCESSID\" level=\"detail\" ishvaluetype=\"value\">1234</ishfield>" +
                "<ishfield name=\"EVENTDATATYPE\" level=\"detail\" ishvaluetype=\"value\">Xml</ishfield>" +
                "<ishfield name=\"EVENTLEVEL\" level=\"detail\" ishvaluetype=\"value\">Information</ishfield>" +
                "</ishfields></ishevent>" +
                "<ishevent ishprogressref=\"13\" ishdetailref=\"35\"><ishfields>" +
                "<ishfield name=\"STATUS\" level=\"progress\" ishvaluetype=\"value\">Success</ishfield>" +
                "<ishfield name=\"STATUS\" level=\"detail\" ishvaluetype=\"value\">Success</ishfield>" +
                "<ishfield name=\"CREATIONDATE\" level=\"detail\" ishvaluetype=\"value\">6/3/2021 08:00:00</ishfield>" +
                "<ishfield name=\"EVENTDATATYPE\" level=\"detail\" ishvaluetype=\"value\">String</ishfield>" +
                "<ishfield name=\"EVENTLEVEL\" level=\"detail\" ishvaluetype=\"value\">Debug</ishfield>" +
                "</ishfields></ishevent></ishevents>";

            var list = new EventDetailList();
            list.LoadFromXml(xml);

            Assert.Equal(2, list.EventDetails.Count);
            var first = list.EventDetails[0];
            // ishprogressref and ishdetailref become ProgressId and DetailId.
            Assert.Equal(12, first.ProgressId);
            Assert.Equal(34, first.DetailId);
            Assert.Equal("EXPORT 1", first.EventId);
            // The progress-level STATUS gives EventStatus, and the detail-level STATUS gives
            // Status.
            Assert.Equal(EventProgressStatus.Busy, first.EventStatus);
            Assert.Equal(EventDetailStatus.Warning, first.Status);
            Assert.Equal(1234, first.ProcessId);
            Assert.Equal(EventDataType.Xml, first.DataType);
            Assert.Equal(EventDetailLevel.Information, first.Level);
            Assert.Equal(new DateTime(2021, 3, 5, 14, 7, 9), first.CreationDate);
            // The second event has no EVENTID or PROCESSID field and still loads.
            Assert.Equal(EventDetailLevel.Debug, list.EventDetails[1].Level);

            var written = XDocument.Parse(list.ToXml());
            Assert.Equal(2, written.Root.Elements("ishevent").Count());
            var detailStatus = written.Root.Element("ishevent").Element("ishfields").Elements("ishfield")
                .Single(e => (string)e.Attribute("name") == "STATUS" && (string)e.Attribute("level") == "detail");
            Assert.Equal("Warning", detailStatus.Value);

            var reread = new EventDetailList();
            reread.LoadFromXml(written.ToString());
            Assert.Equal(first.EventStatus, reread.EventDetails[0].EventStatus);
            Assert.Equal(first.CreationDate, reread.EventDetails[0].CreationDate);
            Assert.Equal(35, reread.EventDetails[1].DetailId);
        }

        [Fact]
        public void IshObjectList_Load_KeepsItsFieldsAsXmlAndReadsLevels()
        {
            string xml =
                "<ishobjects><ishobject ishref=\"GUID-1\" ishtype=\"ISHModule\" ishlogicalref=\"10\" ishversionref=\"11\" ishlngref=\"12\">" +
                "<ishfields><ishfield name=\"FTITLE\" level=\"logical\" ishvaluetype=\"value\">Intro</ishfield></ishfields>" +
                "</ishobject></ishobjects>";

            var list = new IshObjectList();
            list.LoadFromXml(xml);

            var obj = Assert.Single(list.IshObjects);
            Assert.Equal("GUID-1", obj.LogicalId);
            Assert.Equal(ISHType.ISHModule, obj.IshType);
            // ishversionref becomes VersionRef, while the fields are kept whole in
            // InternalObjectXml rather than mapped to properties.
            Assert.Equal(11, obj.VersionRef);
            Assert.Contains("name=\"FTITLE\"", obj.InternalObjectXml);

            var written = XDocument.Parse(list.ToXml()).Root.Element("ishobject");
            Assert.Equal("GUID-1", (string)written.Attribute("ishref"));
            Assert.Equal("ISHModule", (string)written.Attribute("ishtype"));
            // The language ref is written back exactly as it was read.
            Assert.Equal("12", (string)written.Attribute("ishlngref"));
            Assert.Equal("Intro", written.Element("ishfields").Element("ishfield").Value);

            var fields = new IshFieldList();
            // The kept field XML is loaded as a field list, where the level and value type
            // attributes become enum values.
            fields.LoadFromXml(XElement.Parse(obj.InternalObjectXml).ToString());
            var field = Assert.Single(fields.IshFields);
            Assert.Equal(IshLevel.logical, field.Level);
            Assert.Equal(IshValueType.value, field.ValueType);
            Assert.Equal("Intro", field.Value);

            // The written field keeps its logical level and its text.
            var fieldXml = XDocument.Parse(fields.ToXml()).Root.Element("ishfield");
            Assert.Equal("logical", (string)fieldXml.Attribute("level"));
            Assert.Equal("Intro", fieldXml.Value);
        }

        [Fact]
        public void Load_MissingMandatoryField_ThrowsSerializationException()
        {
            var job = new TranslationJob();
            var missingElement = Assert.Throws<SerializationException>(() => job.LoadFromXml(TranslationJobXml(withName: false)));
            // The message names the missing property in quotes.
            Assert.Contains("'Name'", missingElement.Message);

            var list = new IshObjectList();
            // Items are loaded through reflection, so an item's error arrives wrapped.
            var wrapped = Assert.ThrowsAny<Exception>(() => list.LoadFromXml("<ishobjects><ishobject ishtype=\"ISHModule\" /></ishobjects>"));
            // The real SerializationException is the inner exception. It names LogicalId, which
            // the ishobject lacks because it has no ishref.
            var missingAttribute = Assert.IsType<SerializationException>(wrapped.InnerException);
            Assert.Contains("'LogicalId'", missingAttribute.Message);

            var unnamed = new TranslationJob();
            unnamed.LoadFromXml(TranslationJobXml());
            unnamed.Name = null;
            // Writing also checks mandatory values: clearing Name after a successful load makes
            // ToXml throw.
            Assert.Throws<SerializationException>(() => unnamed.ToXml());
        }

        public class DueDateModel : ISerializableModel
        {
            /// <summary>
            /// A nullable DateTime mapped to a single element under /data.
            /// </summary>
            [MappingXPath("/data/due")]
            public DateTime? Due { get; set; }
        }

        public class NestedNameModel : ISerializableModel
        {
            /// <summary>
            /// Both properties end in a name element but under different parents, so ToXml must
            /// create /item/part/name and /item/name separately.
            /// </summary>
            [MappingXPath("/item/part/name")]
            public string PartName { get; set; }

            [MappingXPath("/item/name")]
            public string Name { get; set; }
        }

        [Fact]
        public void NullableDateTime_WriteAndLoad_KeepsTheDate()
        {
            var culture = System.Globalization.CultureInfo.CurrentCulture;
            // The current culture is set to invariant for the round trip and restored in finally,
            // so other tests keep their culture and the date text is written and read under the
            // same culture.
            System.Globalization.CultureInfo.CurrentCulture = System.Globalization.CultureInfo.InvariantCulture;
            try
            {
                var model = new DueDateModel { Due = new DateTime(2021, 3, 25, 14, 7, 9) };
                var reread = new DueDateModel();
                reread.LoadFromXml(model.ToXml());
                // The nullable values must both be present and equal, including the seconds.
                Assert.Equal(model.Due, reread.Due);
            }
            finally
            {
                System.Globalization.CultureInfo.CurrentCulture = culture;
            }
        }

        [Fact]
        public void ToXml_SameElementNameUnderAnotherParent_WritesEachUnderItsOwnParent()
        {
            var written = XDocument.Parse(new NestedNameModel { PartName = "bolt", Name = "pump" }.ToXml());

            // The part's name element and the root's name element each hold their own value.
            Assert.Equal("bolt", (string)written.Root.Element("part").Element("name"));
            Assert.Equal("pump", (string)written.Root.Element("name"));
        }

        [Fact]
        public void LoadCollection_WithoutItsElement_LoadsNothing()
        {
            var job = new TranslationJob();
            // The root is translationjobworkflows rather than translationjobcontainers, so no
            // container element is found and the collection stays empty without an error.
            job.LoadFromXml("<translationjobworkflows />", x => x.Containers);

            Assert.Empty(job.Containers);
        }
    }
}
