/*
 * These tests cover what a plug-in engine sees through a managed-object context, using a fake that
 * keeps field values in memory for the logical, version and language levels. The base context
 * decides which levels are reachable from the context's own level. It also decides which fields
 * are protected or read-only, and checks each write before the fake's setter records it. The same
 * tests cover the conditions and product definition built from the context's properties, and how
 * SDK types and levels convert to configuration ones and back. An annotation context over a reply
 * closes the file.
 */
using System;
using System.Collections.Generic;
using Dalvovia.RalreRa.Business.Plugins;
using Dalvovia.RalreRa.Business.Plugins.Base;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Core.FieldValueObjects;
using Dalvovia.RalreRa.Core.FieldValueObjects.Base;
using Dalvovia.RalreRa.Plugins.Host;
using Dalvovia.RalreRa.Plugins.SDK;
using Dalvovia.Utilities.Common.Exceptions;
using Dalvovia.Utilities.ConditionFilter;
using Xunit;
using Dalvovia.RalreRa.Components.AnnotationObjects;
using Dalvovia.Tests.Components;
using RalreRaInvalidOperationException = Dalvovia.Utilities.Common.Exceptions.RalreRaInvalidOperationException;
using ActionProtectedFieldException = Dalvovia.Utilities.Common.Exceptions.ActionProtectedFieldException;
using ConfigurationFieldType = Dalvovia.RalreRa.Configuration.FieldType;
using ConfigurationIshValueType = Dalvovia.RalreRa.Configuration.IshValueType;
using SdkFieldType = Dalvovia.RalreRa.Plugins.SDK.FieldType;
using SdkIshValueType = Dalvovia.RalreRa.Plugins.SDK.IshValueType;

namespace Dalvovia.Tests.Business
{
    /// <summary>
    /// A managed-object plug-in context over field values held in memory per level, the way the
    /// document and publication contexts hold the cards they read from the database.
    /// </summary>
    internal sealed class FakeManagedObjectContext : BaseManagedObjectContext
    {
        /// <summary>
        /// Only these three levels have storage; looking up any other level in this dictionary
        /// would throw KeyNotFoundException.
        /// </summary>
        private readonly Dictionary<IshLevel, FieldValues> _fieldValues = new Dictionary<IshLevel, FieldValues>
        {
            { IshLevel.Logical, new FieldValues() },
            { IshLevel.Version, new FieldValues() },
            { IshLevel.Language, new FieldValues() },
        };

        /// <summary>
        /// These property values become the conditions checked in the tests below: action, type,
        /// map id, version, language and user group.
        /// </summary>
        public FakeManagedObjectContext(CurrentAction action, IshLevel level) : base(action)
        {
            IshLevel = level;
            IshType = IshType.ISHModule;
            LogicalId = "GUID-MODULE";
            MapId = "GUID-MAP";
            Version = "2";
            // An empty LOVValues is set on purpose, so the DOC-LANGUAGE condition exists but holds
            // no values.
            DocumentLanguage = new LOVValues();
            UserGroup = new List<string> { "VUSERGROUPDEFAULTDEPARTMENT" };
            // Every stored level gets the same no-access field (CARD-TYPE) and read-only field
            // (FISHCREATEDBY).
            foreach (var l in new[] { IshLevel.Logical, IshLevel.Version, IshLevel.Language })
            {
                SystemFieldsNoAccess.Add(l, new List<string> { "CARD-TYPE" });
                SystemFieldsReadOnly.Add(l, new List<string> { "FISHCREATEDBY" });
            }
        }

        /// <summary>
        /// Names are added only after write validation passes, so this list shows which writes got
        /// through.
        /// </summary>
        public List<string> Written { get; } = new List<string>();

        public void Add(IshLevel level, FieldValue fieldValue)
        {
            // Values are keyed by their field definition within the level's FieldValues.
            _fieldValues[level].Add(fieldValue.FieldDefinition, fieldValue);
        }

        /// <summary>
        /// Exposes the protected BuildBasicCondition so tests can inspect the raw condition
        /// dictionary.
        /// </summary>
        public Dictionary<string, List<string>> Conditions() => BuildBasicCondition();

        /// <summary>
        /// Runs only the write check, without setting a value, so tests can assert on protection
        /// alone.
        /// </summary>
        public void Write(string name, IshLevel level) => ValidateFieldOnWrite(name, level);

        protected override void SetFieldValueByLevel(string name, IshLevel level, FieldValue fieldValue)
        {
            // Validation comes first, so a rejected name never reaches Written.
            ValidateFieldOnWrite(name, level);
            Written.Add(name);
        }

        protected override FieldValues GetFieldValuesByLevel(IshLevel level) => _fieldValues[level];

        protected override ProductDefinition GenerateProductDefinition()
        {
            var conditions = BuildBasicCondition();
            // Each level lists itself and every shallower level. For Language that is logical,
            // version and lng, so a language context matches conditions on all three.
            AppendIshLevelCondition(conditions, IshLevel, "ISHLevel", new Dictionary<IshLevel, List<string>>
            {
                { IshLevel.Logical, new List<string> { "logical" } },
                { IshLevel.Version, new List<string> { "logical", "version" } },
                { IshLevel.Language, new List<string> { "logical", "version", "lng" } },
            });
            return new ProductDefinition(conditions);
        }
    }

    /// <summary>
    /// The SDK enums the plug-in engines see and the configuration enums the server works with.
    /// </summary>
    public class PluginTypesConverterTests
    {
        /// <summary>
        /// These four types each go to the SDK and back unchanged.
        /// </summary>
        [Fact]
        public void ConvertIshType_TheSdkTypes_RoundTrip()
        {
            foreach (ISHType ishType in new[] { ISHType.ISHModule, ISHType.ISHUser, ISHType.ISHXEP, ISHType.ISHExternalPub })
            {
                Assert.Equal(ishType, PluginTypesConverter.ConvertIshType(PluginTypesConverter.ConvertIshType(ishType)));
            }
        }

        [Fact]
        public void ConvertIshType_Folder_RoundTrips()
        {
            // The folder type is checked in each direction separately rather than as a round trip.
            Assert.Equal(IshType.ISHFolder, PluginTypesConverter.ConvertIshType(ISHType.ISHFolder));
            Assert.Equal(ISHType.ISHFolder, PluginTypesConverter.ConvertIshType(IshType.ISHFolder));
        }

        [Fact]
        public void ConvertIshLevel_TheSdkLevels_RoundTrip()
        {
            foreach (ISHLevel ishLevel in new[] { ISHLevel.Application, ISHLevel.Language, ISHLevel.ManualError, ISHLevel.Validation, ISHLevel.Reply })
            {
                Assert.Equal(ishLevel, PluginTypesConverter.ConvertIshLevel(PluginTypesConverter.ConvertIshLevel(ishLevel)));
            }
            // BackgroundTask has no SDK level, so converting it throws.
            Assert.Throws<RalreRaInvalidOperationException>(() => PluginTypesConverter.ConvertIshLevel(ISHLevel.BackgroundTask));
        }

        [Fact]
        public void ConvertIshValueType_TheSdkValueTypes_RoundTrip()
        {
            foreach (ConfigurationIshValueType valueType in new[] { ConfigurationIshValueType.element, ConfigurationIshValueType.Text, ConfigurationIshValueType.value, ConfigurationIshValueType.Expression, ConfigurationIshValueType.FloatingValue })
            {
                Assert.Equal(valueType, PluginTypesConverter.ConvertIshValueType(PluginTypesConverter.ConvertIshValueType(valueType)));
            }
            // The SDK id value type has no configuration counterpart and throws.
            Assert.Throws<RalreRaInvalidOperationException>(() => PluginTypesConverter.ConvertIshValueType(SdkIshValueType.id));
        }
    }

    /// <summary>
    /// What a plug-in engine reads from and writes to a managed object through its context.
    /// </summary>
    public class PluginMetadataContextTests
    {
        private static FakeManagedObjectContext LanguageContext()
        {
            // A language-level context with one field on each level. FISHCREATEDBY is also on the
            // read-only list.
            var context = new FakeManagedObjectContext(CurrentAction.Update, IshLevel.Language);
            context.Add(IshLevel.Logical, new StringFieldValue(new FakeFieldDefinition(1, "FTITLE", ConfigurationFieldType.Text)));
            context.Add(IshLevel.Version, new NumberFieldValue(new FakeFieldDefinition(1, "FVERSIONNUMBER", ConfigurationFieldType.Number)));
            context.Add(IshLevel.Language, new StringFieldValue(new FakeFieldDefinition(1, "FISHCREATEDBY", ConfigurationFieldType.Text)));
            return context;
        }

        [Fact]
        public void FieldAvailability_FollowsTheLevelsAndTheFieldsPresent()
        {
            var context = LanguageContext();

            // A field is available only on the level it was added to, and only if that level is
            // reachable from the context.
            Assert.True(context.IsFieldAvailable("FTITLE", IshLevel.Logical));
            Assert.True(context.IsFieldAvailable("FVERSIONNUMBER", IshLevel.Version));
            Assert.False(context.IsFieldAvailable("FTITLE", IshLevel.Version));
            // Project is not one of the stored levels; asking about it gives false rather than an
            // error.
            Assert.False(context.IsFieldAvailable("FTITLE", IshLevel.Project));
        }

        [Fact]
        public void LogicalContext_CannotReachDeeperLevels()
        {
            var context = new FakeManagedObjectContext(CurrentAction.Create, IshLevel.Logical);
            context.Add(IshLevel.Logical, new StringFieldValue(new FakeFieldDefinition(1, "FTITLE", ConfigurationFieldType.Text)));

            // From a logical context the version level is out of reach. Availability reports
            // false, while a type lookup on a deeper level throws.
            Assert.False(context.IsFieldAvailable("FTITLE", IshLevel.Version));
            Assert.Throws<RalreRaInvalidOperationException>(() => context.GetFieldType("FTITLE", IshLevel.Language));
        }

        [Fact]
        public void NoAccessFields_AreProtected_InEveryCase()
        {
            var context = LanguageContext();

            // The lower-case "card-type" is still caught, so the no-access match ignores case.
            // Protection throws even from an availability check.
            Assert.Throws<ActionProtectedFieldException>(() => context.IsFieldAvailable("card-type", IshLevel.Logical));
            Assert.Throws<ActionProtectedFieldException>(() => context.GetFieldType("CARD-TYPE", IshLevel.Version));
            Assert.Throws<ActionProtectedFieldException>(() => context.Write("CARD-TYPE", IshLevel.Language));
        }

        [Fact]
        public void ReadOnlyFields_CanBeRead_ButNotWritten()
        {
            var context = LanguageContext();

            // A read-only field counts as available and can be read, but writing it throws.
            Assert.True(context.IsFieldAvailable("FISHCREATEDBY", IshLevel.Language));
            Assert.Throws<ActionProtectedFieldException>(() => context.Write("FISHCREATEDBY", IshLevel.Language));
            // An ordinary field at a reachable level passes the write check without throwing.
            context.Write("FTITLE", IshLevel.Logical);
        }

        [Fact]
        public void FieldTypes_AreReportedInSdkTerms()
        {
            var context = LanguageContext();

            // Configuration Text is reported to plug-ins as the SDK String type.
            Assert.Equal(SdkFieldType.String, context.GetFieldType("FTITLE", IshLevel.Logical));
            Assert.Equal(SdkFieldType.Number, context.GetFieldType("FVERSIONNUMBER", IshLevel.Version));
        }

        [Fact]
        public void TypedReads_RejectFieldsOfAnotherType_AndUnknownFields()
        {
            var context = LanguageContext();

            // A typed read on a field of another type throws, as does a type lookup on an absent
            // field.
            Assert.Throws<RalreRaInvalidOperationException>(() => context.GetNumberFieldValue("FTITLE", IshLevel.Logical));
            Assert.Throws<RalreRaInvalidOperationException>(() => context.GetStringFieldValue("FVERSIONNUMBER", IshLevel.Version));
            Assert.Throws<RalreRaInvalidOperationException>(() => context.GetMultiStringFieldValue("FTITLE", IshLevel.Logical));
            Assert.Throws<RalreRaInvalidOperationException>(() => context.GetFieldType("FNOTTHERE", IshLevel.Logical));
            // The number field was added without a value, so reading it gives null.
            Assert.Null(context.GetNumberFieldValue("FVERSIONNUMBER", IshLevel.Version));
        }

        [Fact]
        public void Writes_OnMissingOrProtectedFields_FailBeforeAnythingIsWritten()
        {
            var context = LanguageContext();

            // An absent field, a no-access field and a level deeper than a logical context each
            // throw before the setter records anything.
            Assert.Throws<RalreRaInvalidOperationException>(() => context.SetStringFieldValue("FNOTTHERE", IshLevel.Logical, "x"));
            Assert.Throws<ActionProtectedFieldException>(() => context.SetStringFieldValue("CARD-TYPE", IshLevel.Logical, "x"));
            Assert.Throws<RalreRaInvalidOperationException>(() => new FakeManagedObjectContext(CurrentAction.Create, IshLevel.Logical).SetStringFieldValue("FTITLE", IshLevel.Version, "x"));
            // None of the rejected writes got as far as being recorded.
            Assert.Empty(context.Written);
        }

        [Fact]
        public void Conditions_HandedToThePluginEngine_DescribeTheObject()
        {
            var conditions = LanguageContext().Conditions();

            // Each condition holds a list of strings: the action and type by their enum names, the
            // map id under FMAPID, and the version under VERSION.
            Assert.Equal(new[] { "Update" }, conditions["CurrentAction"]);
            Assert.Equal(new[] { "ISHModule" }, conditions["ISHType"]);
            Assert.Equal(new[] { "GUID-MAP" }, conditions["FMAPID"]);
            Assert.Equal(new[] { "2" }, conditions["VERSION"]);
            // An empty language list still gives a DOC-LANGUAGE key, just with no values.
            Assert.Empty(conditions["DOC-LANGUAGE"]);
            Assert.Equal(new[] { "VUSERGROUPDEFAULTDEPARTMENT" }, conditions["ISHUserGroup"]);
        }

        [Fact]
        public void Conditions_LeaveOutWhatTheContextDoesNotHave()
        {
            // CurrentAction.Empty and a DocumentLanguage that was never set produce no key at all,
            // unlike the empty list above.
            var conditions = new FakeManagedObjectContext(CurrentAction.Empty, IshLevel.Logical).Conditions();

            Assert.False(conditions.ContainsKey("CurrentAction"));
            Assert.False(conditions.ContainsKey("DOC-LANGUAGE"));
        }

        [Fact]
        public void ProductDefinition_CarriesTheLevelAndEveryShallowerLevel()
        {
            var product = LanguageContext().GetProductDefinition();

            // The language context carries lng and the shallower logical level together.
            Assert.True(product.EvaluateCondition("ISHLevel = lng"));
            Assert.True(product.EvaluateCondition("ISHLevel = logical"));
            Assert.True(product.EvaluateCondition("ISHType = ISHModule"));
            Assert.False(product.EvaluateCondition("ISHType = ISHPublication"));

            var logical = new FakeManagedObjectContext(CurrentAction.Create, IshLevel.Logical).GetProductDefinition();
            // A logical context carries only logical, so a condition on lng fails.
            Assert.False(logical.EvaluateCondition("ISHLevel = lng"));
        }

        [Fact]
        public void ReplyContext_HasNoAnnotationLevel()
        {
            // The reply is built inside a configuration scope and given a multi-card user group
            // field before the context is created over it.
            using (new CurrentConfigurationScope(ComponentsTestFakes.ProjectConfiguration()))
            {
                var reply = new Reply(7);
                var userGroup = new FakeFieldDefinition(1, "FUSERGROUP", ConfigurationFieldType.Card, multiValue: true);
                reply.FieldValues.Add(userGroup, new MultiCardFieldValue(userGroup));
                var context = new AnnotationContext(reply, CurrentAction.Update);

                // A reply context has no annotation level: the availability check gives false and
                // a string read at that level throws.
                Assert.False(context.IsFieldAvailable("FISHANNOTATIONTEXT", IshLevel.Annotation));
                Assert.Throws<RalreRaInvalidOperationException>(() => context.GetFieldValueAsString("FISHANNOTATIONTEXT", IshLevel.Annotation));
            }
        }
    }
}
