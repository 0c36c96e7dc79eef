/*
 * Tests that read the API's XML for requested metadata, filters, field values, search queries,
 * background-task fields and translation-job workflows into their object forms. xUnit creates a
 * new instance of this class for each test and disposes it afterwards, so every test runs inside
 * its own BorderControlConfigurationScope. While that scope is open, the field sets built from XML
 * look up FTITLE, FSTATUS and FAUTHOR in its configuration. Any other field name would throw
 * KeyNotFoundException. Some tests pass a configuration directly instead of relying on the current
 * one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Dalvovia.RalreRa.BorderControl;
using Dalvovia.RalreRa.BorderControl.Fields;
using Dalvovia.RalreRa.BorderControl.MetadataBinding;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Interfaces;
using Dalvovia.RalreRa.Core;
using Dalvovia.Utilities.Common.Exceptions;
using Dalvovia.Tests.Core;
using Xunit;
using System.IO;
using System.Xml.XPath;
using Dalvovia.RalreRa.BorderControl.BackgroundTask;
using Dalvovia.RalreRa.BorderControl.IshTranslationJob;
using Dalvovia.RalreRa.BorderControl.Search;

namespace Dalvovia.Tests.BorderControl
{
    /// <summary>
    /// Reading the API's requested-metadata, filter and field XML into field sets. The field
    /// definitions come from the project configuration (a stand-in that knows FTITLE, FSTATUS and
    /// FAUTHOR as text fields).
    /// </summary>
    public class FieldSetParsingTests : IDisposable
    {
        /// <summary>
        /// The field initializer runs before each test body, so the configuration is already
        /// current when a test parses XML.
        /// </summary>
        private readonly BorderControlConfigurationScope _scope = new BorderControlConfigurationScope();

        /// <summary>
        /// Closes the scope that was opened for this test once the test has finished.
        /// </summary>
        public void Dispose()
        {
            _scope.Dispose();
        }

        [Fact]
        public void RequestedMetadata_IsReadPerElementLevelAndValueType()
        {
            // The level "lng" is read as ISHLevel.Language. FTITLE has no ishvaluetype attribute,
            // so its value type is IshValueType.none.
            var requested = new IshRequestedFields(
                "<ishfields>" +
                "<ishfield name=\"FTITLE\" level=\"logical\"/>" +
                "<ishfield name=\"FSTATUS\" level=\"lng\" ishvaluetype=\"value\"/>" +
                "</ishfields>");

            Assert.Equal(2, requested.Count);
            Assert.True(requested.HasLevel(ISHLevel.Logical));
            Assert.True(requested.HasLevel(ISHLevel.Language));
            Assert.False(requested.HasLevel(ISHLevel.Version));
            // Exists matches element, level and value type together, so FSTATUS is found at
            // Language but not at Logical.
            Assert.True(requested.Exists("FTITLE", ISHLevel.Logical, IshValueType.none));
            Assert.True(requested.Exists("FSTATUS", ISHLevel.Language, IshValueType.value));
            Assert.False(requested.Exists("FSTATUS", ISHLevel.Logical, IshValueType.value));
        }

        [Fact]
        public void RequestedMetadata_WithoutLevel_IsOnLevelNone()
        {
            // With no level attribute, a requested field lands on ISHLevel.None. The field-values
            // test further down shows that IshFields puts such a field on Logical instead.
            var requested = new IshRequestedFields("<ishfields><ishfield name=\"FAUTHOR\"/></ishfields>");

            IshRequestedField field = Assert.Single(requested);
            Assert.Equal("FAUTHOR", field.Element);
            Assert.Equal(ISHLevel.None, field.IshLevel);
            Assert.Equal(IshValueType.none, field.IshValueType);
        }

        [Fact]
        public void RequestedMetadata_SameFieldTwice_IsKeptOnce()
        {
            // Two identical requests collapse into one entry. The filter test further down keeps
            // both copies of a repeated field.
            var requested = new IshRequestedFields(
                "<ishfields>" +
                "<ishfield name=\"FTITLE\" level=\"logical\" ishvaluetype=\"value\"/>" +
                "<ishfield name=\"FTITLE\" level=\"logical\" ishvaluetype=\"value\"/>" +
                "</ishfields>");

            Assert.Single(requested);
        }

        [Fact]
        public void RequestedMetadata_GivenAsFields_SameFieldTwice_IsKeptOnce()
        {
            // The params constructor also collapses duplicates. Each field here gets its
            // configuration passed in directly.
            var requested = new IshRequestedFields(
                new IshRequestedField("FTITLE", ISHLevel.Logical, IshValueType.value, _scope.Configuration),
                new IshRequestedField("FTITLE", ISHLevel.Logical, IshValueType.value, _scope.Configuration));

            Assert.Single(requested);
        }

        [Fact]
        public void RequestedMetadata_ElementValueTypeOnTextField_FallsBackToValue()
        {
            // FTITLE is a text field, so a requested "element" value type is stored as "value".
            var requested = new IshRequestedFields("<ishfields><ishfield name=\"FTITLE\" level=\"logical\" ishvaluetype=\"element\"/></ishfields>");

            Assert.True(requested.Exists("FTITLE", ISHLevel.Logical, IshValueType.value));
            Assert.False(requested.Exists("FTITLE", ISHLevel.Logical, IshValueType.element));
        }

        [Fact]
        public void RequestedMetadata_EmptyString_GivesAnEmptySet()
        {
            // An empty string gives an empty set rather than a parse error.
            var requested = new IshRequestedFields(string.Empty);

            Assert.Equal(0, requested.Count);
        }

        [Fact]
        public void RequestedMetadata_MalformedXml_ThrowsXmlException()
        {
            // ThrowsAny also accepts subclasses of XmlException. The ishfield element is never
            // closed, so the text is not well-formed XML.
            Assert.ThrowsAny<XmlException>(() =>
                new IshRequestedFields("<ishfields><ishfield name=\"FTITLE\" level=\"logical\"></ishfields>"));
        }

        [Fact]
        public void RequestedMetadata_WithoutIshfieldsNode_ThrowsXmlParseError()
        {
            // This XML is well-formed but its root is not ishfields, so the error is
            // XMLParseErrorException rather than XmlException.
            Assert.Throws<XMLParseErrorException>(() =>
                new IshRequestedFields("<fields><ishfield name=\"FTITLE\" level=\"logical\"/></fields>"));
        }

        [Fact]
        public void RequestedMetadata_UnknownLevel_IsRejectedByTheConfiguration()
        {
            // The rejected level value appears in quotes in the exception message, e.g. 'chapter'.
            ConfigurationException exception = Assert.ThrowsAny<ConfigurationException>(() =>
                new IshRequestedFields("<ishfields><ishfield name=\"FTITLE\" level=\"chapter\"/></ishfields>"));
            Assert.Contains("'chapter'", exception.Message);
        }

        [Fact]
        public void FilterMetadata_IsReadWithLevelOperatorAndValue()
        {
            // The element's text becomes the single filter value, and the "%" in it is kept as
            // written. A missing ishvaluetype gives IshValueType.none, just as it does for
            // requested fields.
            var filter = new IshFilterFields(
                "<ishfields>" +
                "<ishfield name=\"FTITLE\" level=\"logical\" ishoperator=\"like\">Intro%</ishfield>" +
                "<ishfield name=\"FSTATUS\" level=\"lng\" ishoperator=\"equal\" ishvaluetype=\"value\">Released</ishfield>" +
                "</ishfields>");

            Assert.Equal(2, filter.Count);
            Assert.True(filter.HasLevel(ISHLevel.Logical));
            Assert.True(filter.HasLevel(ISHLevel.Language));

            IshFilterField title = filter.Single(f => f.Element == "FTITLE");
            Assert.Equal(ISHLevel.Logical, title.IshLevel);
            Assert.Equal(FilterFieldValueOperator.Like, title.IshOperator);
            Assert.Equal(IshValueType.none, title.IshValueType);
            Assert.Equal(new[] { "Intro%" }, title.FilterValues.ToArray());

            IshFilterField status = filter.Single(f => f.Element == "FSTATUS");
            Assert.Equal(FilterFieldValueOperator.Equal, status.IshOperator);
            Assert.Equal(IshValueType.value, status.IshValueType);
            Assert.Equal(new[] { "Released" }, status.FilterValues.ToArray());
        }

        [Fact]
        public void FilterMetadata_SameFieldTwice_KeepsBothInOrder()
        {
            // Two conditions on the same field can form a range, such as after A and before M.
            // Both are kept, in document order.
            var filter = new IshFilterFields(
                "<ishfields>" +
                "<ishfield name=\"FTITLE\" level=\"logical\" ishoperator=\"greaterthan\">A</ishfield>" +
                "<ishfield name=\"FTITLE\" level=\"logical\" ishoperator=\"lessthan\">M</ishfield>" +
                "</ishfields>");

            Assert.Equal(2, filter.Count);
            Assert.Equal(
                new[] { FilterFieldValueOperator.GreaterThan, FilterFieldValueOperator.LessThan },
                filter.Select(f => f.IshOperator).ToArray());
        }

        [Fact]
        public void FilterMetadata_EmptyOperatorWithoutValue_HasNoValues()
        {
            // The "empty" operator takes no value, so a self-closing element gives an empty list
            // of values.
            var filter = new IshFilterFields("<ishfields><ishfield name=\"FAUTHOR\" level=\"logical\" ishoperator=\"empty\"/></ishfields>");

            IshFilterField author = Assert.Single(filter);
            Assert.Equal(FilterFieldValueOperator.Empty, author.IshOperator);
            Assert.Empty(author.FilterValues);
        }

        [Fact]
        public void FilterMetadata_UnknownOperator_ThrowsNotImplemented()
        {
            // The exception type is written out in full because "using System" also brings
            // System.NotImplementedException into scope.
            Assert.Throws<Dalvovia.Utilities.Common.Exceptions.NotImplementedException>(() =>
                new IshFilterFields("<ishfields><ishfield name=\"FTITLE\" level=\"logical\" ishoperator=\"startswith\">In</ishfield></ishfields>"));
        }

        [Fact]
        public void FilterMetadata_LabelValueType_IsRejected()
        {
            // A filter on the text field FTITLE that asks for the "label" value type throws
            // instead of falling back.
            Assert.Throws<InvalidValueTypeForFieldTypeException>(() =>
                new IshFilterFields("<ishfields><ishfield name=\"FTITLE\" level=\"logical\" ishoperator=\"equal\" ishvaluetype=\"label\">x</ishfield></ishfields>"));
        }

        [Fact]
        public void FieldValues_AreReadPerElementAndLevel()
        {
            // IshFields takes the configuration as an argument. Each value is stored under its
            // element and level.
            var fields = new IshFields(
                "<ishfields>" +
                "<ishfield name=\"FTITLE\" level=\"logical\">Getting started</ishfield>" +
                "<ishfield name=\"FAUTHOR\" level=\"lng\" ishvaluetype=\"value\">admin</ishfield>" +
                "</ishfields>",
                _scope.Configuration);

            Assert.Equal(2, fields.Count);
            Assert.True(fields.Exists("FTITLE", ISHLevel.Logical));
            Assert.True(fields.TryGetValue("FAUTHOR", ISHLevel.Language, out IshField author));
            Assert.Equal(IshValueType.value, author.IshValueType);
            // FAUTHOR was given only at the "lng" level, so it is not found on Logical.
            Assert.False(fields.Exists("FAUTHOR", ISHLevel.Logical));
        }

        [Fact]
        public void FieldValues_WithoutLevel_AreOnTheLogicalLevel()
        {
            // With no level attribute, a field value lands on ISHLevel.Logical.
            var fields = new IshFields("<ishfields><ishfield name=\"FTITLE\">Getting started</ishfield></ishfields>", _scope.Configuration);

            Assert.True(fields.Exists("FTITLE", ISHLevel.Logical));
        }

        [Fact]
        public void SearchQuery_WithAnAndOperator_IsRead()
        {
            // An empty <and> group gives an and token with no children, and the <ishsort/> element
            // next to it is accepted.
            var query = new IshSearchQuery("<ishquery><and></and><ishsort/></ishquery>");

            Assert.Equal(IshSearchTokenType.and, query.IshSearchToken.Type);
            Assert.Equal(0, query.IshSearchToken.Count);
        }

        [Fact]
        public void SearchToken_ParsedContainsValue_TakesItsFieldsFromTheGivenConfiguration()
        {
            // This configuration answers every field name with an indexable text field called
            // FNOTES. The scope's configuration does not know FNOTES, so the test passes only if
            // Generate uses the configuration it is given.
            IProjectConfiguration configuration = FakeProxy<IProjectConfiguration>.Create(new Dictionary<string, Func<object[], object>>
            {
                ["GetFieldDefinition"] = args => new FakeFieldDefinition(104, "FNOTES", FieldType.Text, indexable: true),
            });

            using (new CallContextScope())
            {
                // With contains, the value "alpha beta" holds two words.
                IshSearchToken token = IshSearchTokenGenerator.Generate("FNOTES", ISHLevel.Logical, IshSearchOperator.contains, "alpha beta", IshValueType.value, configuration);

                Assert.Contains("FNOTES", token.ToString());
            }
        }

        [Fact]
        public void BackgroundTaskField_ValueWithAnAmpersand_IsReadUnescaped()
        {
            // The XML reader decodes &amp; into &, and Value gives back that decoded text.
            XPathNavigator navigator = new XPathDocument(new StringReader("<ishfield name=\"EVENTTYPE\">a &amp; b</ishfield>")).CreateNavigator();
            // Moves from the document root onto the ishfield element, which is where the
            // constructor reads from.
            navigator.MoveToFirstChild();

            Assert.Equal("a & b", new IshBackgroundTaskField(navigator).Value);
        }

        [Fact]
        public void TranslationJobWorkflows_Ref_IsWrittenBack()
        {
            // The ref attribute is kept when the XML is read, and ToString writes it back out.
            var workflows = new IshTranslationJobWorkflows("<translationjobworkflows ref=\"GUID-1234\"></translationjobworkflows>");

            Assert.Contains("ref=\"GUID-1234\"", workflows.ToString());
        }
    }
}
