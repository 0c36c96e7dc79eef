/*
 * Checks the condition filter: syntax errors, turning a condition into XML and back, and
 * evaluating conditions against the values of a product definition, either one condition at a time
 * or across a whole document. ToXml writes the tree that ParseCondition builds into a string.
 * Product gives each name a list of values that a condition can match.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using Dalvovia.Utilities.ConditionFilter;
using Xunit;
using Filter = Dalvovia.Utilities.ConditionFilter.ConditionFilter;

namespace Dalvovia.Tests.ConditionFilter
{
    /// <summary>
    /// The condition language of the condition filter: syntax checks, the XML form of a condition
    /// tree and back, and evaluation against a product definition.
    /// </summary>
    public class ConditionFilterTests
    {
        private static ProductDefinition Product()
        {
            // DOC-LANGUAGE holds two values, so a condition can match either of them.
            return new ProductDefinition(new Dictionary<string, List<string>>
            {
                { "ISHType", new List<string> { "ISHModule" } },
                { "VERSION", new List<string> { "3" } },
                { "DOC-LANGUAGE", new List<string> { "en", "VLANGUAGEEN" } },
            });
        }

        private static string ToXml(string condition)
        {
            var sb = new StringBuilder();
            // Leaving out the XML declaration means the string holds only the condition tree, and
            // disposing the writer flushes it into the builder.
            using (XmlWriter writer = XmlWriter.Create(sb, new XmlWriterSettings { OmitXmlDeclaration = true }))
            {
                Filter.ParseCondition(condition, writer);
            }
            return sb.ToString();
        }

        [Fact]
        public void ParseCondition_ThenGenerateCondition_RoundTrips()
        {
            string xml = ToXml("a = 1 or b != 'x y' and c in (1, 2.5, 1.2.3)");

            string generated;
            using (XmlReader reader = XmlReader.Create(new StringReader(xml)))
            {
                generated = Filter.GenerateCondition(reader);
            }

            // The first two expressions are nested in an Or that sits inside the outer And.
            Assert.StartsWith("<And><Or><SingleExpression>", xml);
            // Comparing XML rather than text means only the tree has to survive the round trip,
            // not the spacing or quoting of the condition.
            Assert.Equal(xml, ToXml(generated));
        }

        [Fact]
        public void EvaluateCondition_ProductValues_AreMatched()
        {
            ProductDefinition product = Product();

            // VERSION holds 3, so the comparison with 2 holds.
            Assert.True(Filter.EvaluateCondition(product, "ISHType = ISHModule and VERSION > 2"));
            Assert.True(Filter.EvaluateCondition(product, "DOC-LANGUAGE in (de, en)"));
            Assert.False(Filter.EvaluateCondition(product, "not(VERSION = 3)"));
            // A name the product lacks makes the condition false rather than throwing.
            Assert.False(Filter.EvaluateCondition(product, "UNKNOWN = x"));
            // An empty condition passes.
            Assert.True(Filter.EvaluateCondition(product, ""));
        }

        [Fact]
        public void EvaluateDocument_FailingCondition_RemovesTheElement()
        {
            var document = new XmlDocument();
            document.LoadXml("<root><a ishcondition=\"ISHType=ISHModule\">keep</a><b ishcondition=\"VERSION &gt; 5\">drop</b><c/></root>");

            Filter.EvaluateDocument(Product(), document, Filter.EvaluationMode.AddIshResultShow);

            // a passes and gets ishresult show, b fails and is removed along with its text, and c
            // has no condition and is left as it is.
            Assert.Equal("<root><a ishcondition=\"ISHType=ISHModule\" ishresult=\"show\">keep</a><c /></root>", document.OuterXml);
        }

        [Fact]
        public void ParseCondition_MalformedCondition_ThrowsTheSyntaxException()
        {
            var exception = Assert.Throws<MissingCloseBracketException>(() => Filter.ValidateConditionSyntax("(a = 1"));

            Assert.IsAssignableFrom<ConditionFilterException>(exception);
            // The condition is six characters long, so position 7 is just past its end; nothing
            // was found there, and the arrow marks where parsing stopped.
            Assert.Equal("Missing \")\", found \"\" at position 7 in condition \"(a = 1<--\".", exception.Description);
        }
    }
}
