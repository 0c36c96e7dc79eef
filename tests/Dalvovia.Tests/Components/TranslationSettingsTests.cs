/*
 * Checks how translation settings are read from their XML: parameters with their resolution
 * restrictions, groups of translation statuses, the fields copied from the source, and the
 * language paths. Read parses a fresh TranslationXmlConfiguration on each call, so tests that
 * change it don't see each other's edits. Changes made through the parsed objects show up in
 * ToString. The last test goes through TranslationConfiguration.Create, on a stored settings value
 * and a fake project configuration, to check which statuses count as used.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dalvovia.RalreRa.Components;
using Dalvovia.RalreRa.Components.Settings.Translation;
using Dalvovia.RalreRa.Configuration;
using InvalidValueException = Dalvovia.Utilities.Common.Exceptions.InvalidValueException;
using RequiredParameterNotFoundException = Dalvovia.Utilities.Common.Exceptions.RequiredParameterNotFoundException;
using Xunit;
using Dalvovia.RalreRa.Configuration.Interfaces;
using Dalvovia.RalreRa.Configuration.Setup.LOV;

namespace Dalvovia.Tests.Components.Settings
{
    /// <summary>
    /// The translation settings as read from their XML.
    /// </summary>
    public class TranslationSettingsTests
    {
        /// <summary>
        /// Contains two parameters (one holding an element and a value restriction), two separate
        /// status groups, one copy-from-source field group, and three language paths in which en
        /// and de are sources and fr is reached from both.
        /// </summary>
        private const string TranslationXml =
            "<translationconfiguration version=\"2.1\">" +
            "  <parameters>" +
            "    <parameter name=\"ResolutionRestriction\">" +
            "      <resolution ishvaluetype=\"element\">VRESOLUTIONHIGH</resolution>" +
            "      <resolution>Low</resolution>" +
            "    </parameter>" +
            "    <parameter name=\"Other\" />" +
            "  </parameters>" +
            "  <translationstatuses>" +
            "    <status type=\"Initial\" ishref=\"VSTATUSTOBETRANSLATED\" />" +
            "    <status type=\"InTranslation\" ishref=\"VSTATUSINTRANSLATION\" />" +
            "    <status type=\"TranslationApproved\" ishref=\"VSTATUSTRANSLATED\" />" +
            "  </translationstatuses>" +
            "  <translationstatuses>" +
            "    <status type=\"Automatic\" ishref=\"VSTATUSDRAFT\" />" +
            "  </translationstatuses>" +
            "  <translationobject>" +
            "    <copyfromsource>" +
            "      <ishfields>" +
            "        <ishfield name=\"FTITLE\" level=\"logical\" />" +
            "        <ishfield name=\"FRESOLUTION\" level=\"lng\" />" +
            "      </ishfields>" +
            "    </copyfromsource>" +
            "  </translationobject>" +
            "  <languagepaths>" +
            "    <languagepath from=\"en\" to=\"de\" />" +
            "    <languagepath from=\"en\" to=\"fr\" />" +
            "    <languagepath from=\"de\" to=\"fr\" />" +
            "  </languagepaths>" +
            "</translationconfiguration>";

        private static TranslationXmlConfiguration Read() => new TranslationXmlConfiguration(TranslationXml);

        [Fact]
        public void TranslationConfiguration_Empty_IsRefused()
        {
            // Empty and null XML are refused alike, with a missing-parameter error rather than a
            // parse error.
            Assert.Throws<RequiredParameterNotFoundException>(() => new TranslationXmlConfiguration(string.Empty));
            Assert.Throws<RequiredParameterNotFoundException>(() => new TranslationXmlConfiguration(null));
        }

        [Fact]
        public void Parameters_AreKeyedByName()
        {
            Parameters parameters = Read().Parameters;
            Assert.True(parameters.ContainsKey("ResolutionRestriction"));
            Assert.True(parameters.ContainsKey("Other"));
            // Parameter names are matched case-sensitively.
            Assert.False(parameters.ContainsKey("resolutionrestriction"));
            Assert.Equal(2, parameters["ResolutionRestriction"].Resolutions.Count);
            // A parameter without resolution children gives an empty list, not null.
            Assert.Empty(parameters["Other"].Resolutions);
        }

        [Fact]
        public void Parameters_UnknownNameThrowsThroughTheIndexer()
        {
            Parameters parameters = Read().Parameters;
            Assert.False(parameters.TryGetValue("Missing", out Parameter _));
            // The indexer throws InvalidValueException for an unknown name, so TryGetValue is the
            // way to probe for one.
            Assert.Throws<InvalidValueException>(() => parameters["Missing"]);
        }

        [Fact]
        public void Resolution_ValueTypeIsElementOnlyWhenSaidSo()
        {
            List<Resolution> resolutions = Read().Parameters["ResolutionRestriction"].Resolutions;
            Assert.Equal("element", resolutions[0].IshValueType);
            Assert.Equal("VRESOLUTIONHIGH", resolutions[0].Value);
            // Without an ishvaluetype attribute the type defaults to value.
            Assert.Equal("value", resolutions[1].IshValueType);
            Assert.Equal("Low", resolutions[1].Value);
        }

        [Fact]
        public void TranslationManagement_SkipsRestrictedResolutions()
        {
            TranslationXmlConfiguration configuration = Read();
            // The element form is compared with the element, the value form with the value.
            Assert.False(configuration.RunTranslationManagementOnResolution(new LOVValue(1, "VRESOLUTIONHIGH", "High", string.Empty)));
            // Low matches through the value form alone; its element VRESOLUTIONLOW is listed
            // nowhere.
            Assert.False(configuration.RunTranslationManagementOnResolution(new LOVValue(1, "VRESOLUTIONLOW", "Low", string.Empty)));
            // Medium matches neither restriction, so translation management runs on it.
            Assert.True(configuration.RunTranslationManagementOnResolution(new LOVValue(1, "VRESOLUTIONMEDIUM", "Medium", string.Empty)));
            // The element of the first restriction is not compared with a value.
            Assert.True(configuration.RunTranslationManagementOnResolution(new LOVValue(1, "VRESOLUTIONOTHER", "VRESOLUTIONHIGH", string.Empty)));
        }

        [Fact]
        public void TranslationManagement_RunsOnEveryResolutionWithoutRestriction()
        {
            TranslationXmlConfiguration configuration = new TranslationXmlConfiguration(
                "<translationconfiguration version=\"2.1\"><parameters /></translationconfiguration>");
            // With no ResolutionRestriction parameter, every resolution is allowed.
            Assert.True(configuration.RunTranslationManagementOnResolution(new LOVValue(1, "VRESOLUTIONHIGH", "High", string.Empty)));
        }

        [Fact]
        public void TranslationStatuses_AreReadPerGroupInDocumentOrder()
        {
            List<TranslationStatuses> groups = Read().TranslationStatusesGroups;
            // Each translationstatuses element stays its own group instead of being merged with
            // the others.
            Assert.Equal(2, groups.Count);

            List<TranslationStatus> first = new List<TranslationStatus>();
            foreach (TranslationStatus status in groups[0])
            {
                first.Add(status);
            }
            Assert.Equal(new[] { "VSTATUSTOBETRANSLATED", "VSTATUSINTRANSLATION", "VSTATUSTRANSLATED" }, first.Select(s => s.Reference));
            // The parsed enum follows the type attribute of each status, in document order.
            Assert.Equal(new[] { TranslationStatusType.Initial, TranslationStatusType.InTranslation, TranslationStatusType.TranslationApproved },
                first.Select(s => s.TranslationStatusType));

            foreach (TranslationStatus status in groups[1])
            {
                Assert.Equal(TranslationStatusType.Automatic, status.TranslationStatusType);
                // Type keeps the attribute text, while TranslationStatusType holds the parsed
                // enum.
                Assert.Equal("Automatic", status.Type);
            }
        }

        [Fact]
        public void TranslationStatus_UnknownTypeThrowsWhenRead()
        {
            // This XML has no version attribute and an unknown status type, yet it is read without
            // error.
            TranslationXmlConfiguration configuration = new TranslationXmlConfiguration(
                "<translationconfiguration><translationstatuses><status type=\"Unknown\" ishref=\"VSTATUSX\" /></translationstatuses></translationconfiguration>");
            foreach (TranslationStatus status in configuration.TranslationStatusesGroups[0])
            {
                // The unknown type only fails when the enum is asked for, and it fails with
                // ArgumentOutOfRangeException.
                Assert.Throws<ArgumentOutOfRangeException>(() => status.TranslationStatusType);
            }
        }

        [Fact]
        public void TranslationObject_CopiesTheListedFieldsFromTheSource()
        {
            CopyFromSource copyFromSource = Read().TranslationObject.CopyFromSource;
            // The single ishfields element forms one group holding both fields, even though their
            // level attributes differ.
            Assert.Single(copyFromSource.IshFields);
            Assert.Equal(new[] { "FTITLE", "FRESOLUTION" }, copyFromSource.IshFields[0].Fields.Select(f => f.Name));
        }

        [Fact]
        public void LanguagePaths_GiveTheSourcesOfATarget()
        {
            LanguagePaths languagePaths = Read().LanguagePaths;
            Assert.Equal(3, languagePaths.LanguagePathList.Count);
            Assert.True(languagePaths.ContainsSourceLanguage("en"));
            // fr only appears as a target, so it isn't a source language.
            Assert.False(languagePaths.ContainsSourceLanguage("fr"));
            // The sources of fr come in path order: en, then de.
            Assert.Equal(new[] { "en", "de" }, languagePaths.GetPossibleSourceLanguages("fr"));
            Assert.Equal(new[] { "en" }, languagePaths.GetPossibleSourceLanguages("de"));
            // No path leads into en, so it has no sources.
            Assert.Empty(languagePaths.GetPossibleSourceLanguages("en"));
            // Without a target, each distinct source is listed once in order of first use: en from
            // the first path, de from the third.
            Assert.Equal(new[] { "en", "de" }, languagePaths.GetPossibleSourceLanguages());
        }

        [Fact]
        public void LanguagePath_ChangesAreWrittenIntoTheXml()
        {
            TranslationXmlConfiguration configuration = Read();
            configuration.LanguagePaths.LanguagePathList[0].To = "nl";
            // Setting To on a parsed path changes its attribute, so ToString gives the new target.
            Assert.Contains("to=\"nl\"", configuration.ToString());
        }

        [Fact]
        public void TranslatedStatus_IsInUseWhenNoTranslationStatusesAreConfigured()
        {
            IProjectConfiguration configuration = FakeProxy<IProjectConfiguration>.Create(new Dictionary<string, Func<object[], object>>
            {
                ["GetLOVDefinition"] = args => new LOVDefinition(7, "DSTATUS"),
            });
            // The settings have no translationstatuses element, and the test expects
            // VSTATUSTRANSLATED to count as used anyway.
            TranslationConfiguration translationConfiguration = TranslationConfiguration.Create(ComponentsTestFakes.SettingsValue(
                "<translationconfiguration version=\"2.1\"><parameters /><languagepaths /></translationconfiguration>", stored: true), configuration);

            // The value's first argument, 7, is the same number the fake gives the DSTATUS
            // definition, which every lookup returns.
            Assert.True(translationConfiguration.IsUsed(new Dalvovia.RalreRa.Components.LovObjects.LovValue(7, "VSTATUSTRANSLATED", "Translated", string.Empty)));
        }
    }
}
