/*
 * These tests check metadata binding without a database: which value types FieldValueResolver
 * turns into labels, the properties reported when a field has no bindings, and the contexts handed
 * to binding handlers. With no handler loaded, every resolve returns false. The list overload
 * still yields an empty list and the string overload yields null. Contexts for levels the SDK does
 * not know, and filters over no fields, throw rather than guess.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dalvovia.RalreRa.BorderControl.Fields;
using Dalvovia.RalreRa.Business.MetadataBindingObjects;
using Dalvovia.RalreRa.Business.MetadataBindingObjects.Helpers;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Core.FieldValueObjects;
using Dalvovia.RalreRa.Plugins.SDK;
using Dalvovia.RalreRa.Plugins.SDK.Extensions.MetadataBinding;
using Dalvovia.Utilities.Common.Exceptions;
using Xunit;
using RalreRaInvalidOperationException = Dalvovia.Utilities.Common.Exceptions.RalreRaInvalidOperationException;
using ConfigurationFieldType = Dalvovia.RalreRa.Configuration.FieldType;
using ConfigurationIshValueType = Dalvovia.RalreRa.Configuration.IshValueType;

namespace Dalvovia.Tests.Business
{
    /// <summary>
    /// Metadata binding: which requested fields get their stored tag ids resolved to labels, and the
    /// contexts handed to the binding handlers. A handler and the extension configuration that names
    /// it live in the database, so only the paths that need neither are covered here.
    /// </summary>
    public class FieldValueResolverTests
    {
        /// <summary>
        /// Each call builds a new string value over a text field named FTAGS, so no state carries
        /// over between cases.
        /// </summary>
        private static StringFieldValue TagField() => new StringFieldValue(new FakeFieldDefinition(1, "FTAGS", ConfigurationFieldType.Text));

        [Theory]
        [InlineData(ConfigurationIshValueType.element)]
        [InlineData(ConfigurationIshValueType.id)]
        [InlineData(ConfigurationIshValueType.label)]
        public void ValueTypesThatAreNotResolved_GiveNoLabels(ConfigurationIshValueType valueType)
        {
            // element, id and label are returned as stored and never resolved.
            var resolver = new FieldValueResolver();

            // The list overload reports false but still hands back an empty list, not null.
            Assert.False(resolver.TryResolve(TagField(), valueType, out List<string> labels));
            Assert.NotNull(labels);
            Assert.Empty(labels);
            // The string overload reports false with null, so the two overloads signal no labels
            // differently.
            Assert.False(resolver.TryResolve(TagField(), valueType, out string joined));
            Assert.Null(joined);
        }

        [Fact]
        public void AResolvedValueType_WithoutAHandlerForTheField_GivesNoLabels()
        {
            var resolver = new FieldValueResolver();

            // value is a type that does get resolved, but with no handler loaded for FTAGS there
            // are still no labels.
            Assert.False(resolver.TryResolve(TagField(), ConfigurationIshValueType.value, out List<string> labels));
            Assert.Empty(labels);
        }

        [Fact]
        public void LoadFields_WithNothingRequested_CallsNoHandler()
        {
            var resolver = new FieldValueResolver();

            // Loading with nothing requested leaves the resolver with no handler, so the resolve
            // below still fails.
            resolver.LoadFields(new IshFields(), new IshRequestedFields());

            Assert.False(resolver.TryResolve(TagField(), ConfigurationIshValueType.value, out List<string> labels));
            Assert.Empty(labels);
        }
    }

    public class MetadataBindingHelperTests
    {
        [Fact]
        public void NoBindings_GiveDefaultProperties()
        {
            // Passing null for the bindings gives the defaults: smart tagging not allowed and no
            // source reference.
            var properties = MetadataBindingHelper.GetMetadataBindingProperties(null, new FakeFieldDefinition(1, "FTAGS", ConfigurationFieldType.Text), true, ISHType.ISHModule);

            Assert.False(properties.AllowOnSmartTagging);
            Assert.Null(properties.SourceRef);
        }
    }

    public class MetadataBindingContextTests
    {
        [Fact]
        public void ContextsForALevelTheSdkDoesNotKnow_Throw()
        {
            // BackgroundTask has no SDK counterpart, so building a tag-retrieval context for it
            // throws, as the level conversion does.
            Assert.Throws<RalreRaInvalidOperationException>(() => RetrieveTagsContext.Create("FTAGS", ISHLevel.BackgroundTask, "", null, "en", 1));
        }

        [Fact]
        public void FieldsFilter_OverNoFields_HasNothingToGive()
        {
            // Over an empty set of fields, availability checks give false, while typed reads and
            // type lookups throw rather than returning null.
            IFieldsFilter filter = new FieldsFilter(new IshFields());

            Assert.False(filter.IsFieldAvailable("FTAGS", IshLevel.Logical));
            Assert.Throws<RalreRaInvalidOperationException>(() => filter.GetStringFieldValue("FTAGS", IshLevel.Logical));
            Assert.Throws<RalreRaInvalidOperationException>(() => filter.GetFieldType("FTAGS", IshLevel.Logical));
        }
    }
}
