/*
 * Drives the XML change tracker on small documents and checks the markup it produces. Removed and
 * inserted text and elements are marked with ish processing instructions, each begin paired with
 * an end. Compare.XmlDiff is called on strings and on XmlDocument instances, and its return value
 * reports whether any difference was found. The lower-level path parses each version with
 * ISHSaxParser into a DiffXMLData, compares the two with Diff.DiffText, and writes the merged
 * result with DiffMerge.MergeXML.
 */
using System.Collections;
using System.IO;
using System.Text;
using System.Xml;
using Dalvovia.Utilities.ChangeTracker;
using Xunit;

namespace Dalvovia.Tests.ChangeTracker
{
    public class ChangeTrackerTests
    {
        /// <summary>
        /// Version2 changes one word of the first paragraph, keeps the second, and appends a third,
        /// which gives a text change, an unchanged element and an inserted element.
        /// </summary>
        private const string Version1 = "<doc><p>the red car</p><p>same</p></doc>";
        private const string Version2 = "<doc><p>the blue car</p><p>same</p><p>new one</p></doc>";

        [Fact]
        public void XmlDiff_MarksChangedWordsAndInsertedElements()
        {
            // The (string)null cast selects one constructor overload. Compare is disposable, hence
            // the using block.
            using (var compare = new Compare((string)null, new Settings()))
            {
                string output = null;
                Assert.True(compare.XmlDiff(Version1, Version2, XMLCompareOptions.Default, ref output));

                // Words are compared together with their trailing space, so the removed and
                // inserted runs are "red " and "blue ", and the unchanged word is written as "car
                // ".
                Assert.Contains("<p>the <?ish text_remove_begin?>red <?ish text_remove_end?><?ish text_insert_begin?>blue <?ish text_insert_end?>car </p>", output);
                Assert.Contains("<p>same</p>", output);
                Assert.Contains("<?ish insert_begin?><p><?ish text_insert_begin?>new one<?ish text_insert_end?></p><?ish insert_end?></doc>", output);
            }
        }

        [Fact]
        public void XmlDiff_OfEqualDocuments_MarksNothing()
        {
            using (var compare = new Compare((string)null, new Settings()))
            {
                string output = null;
                // Equal inputs return false but still write the document to output, with no
                // markers.
                Assert.False(compare.XmlDiff(Version1, Version1, XMLCompareOptions.Default, ref output));
                Assert.DoesNotContain("<?ish", output);
                Assert.Contains("<doc><p>the red car</p><p>same</p></doc>", output);
            }
        }

        [Fact]
        public void XmlDiff_OnDocuments_GivesALoadableMarkedDocument()
        {
            var doc1 = new XmlDocument();
            doc1.LoadXml("<doc><p>a</p><q>x</q></doc>");
            var doc2 = new XmlDocument();
            doc2.LoadXml("<doc><p>a</p></doc>");
            var result = new XmlDocument();

            using (var compare = new Compare((string)null, new Settings()))
                Assert.True(compare.XmlDiff(doc1, doc2, XMLCompareOptions.Default, result));

            Assert.Equal("doc", result.DocumentElement.Name);
            // Child 0 is the unchanged p, child 1 is the remove_begin instruction before the
            // removed q, and child 2 is the q element itself. Only the instruction's data is
            // checked, not its target.
            var first = (XmlProcessingInstruction)result.DocumentElement.ChildNodes[1];
            Assert.Equal("remove_begin", first.Data);
            Assert.Equal("q", result.DocumentElement.ChildNodes[2].Name);
        }

        [Fact]
        public void MergeXML_WritesBothParsedVersionsWithBalancedMarkers()
        {
            var namespaces = new Hashtable();
            // Both DiffXMLData instances share one namespace Hashtable and are built with the same
            // options.
            var data1 = new DiffXMLData(50, namespaces, XMLCompareOptions.Default, new Settings());
            var data2 = new DiffXMLData(50, namespaces, XMLCompareOptions.Default, new Settings());
            var parser = new ISHSaxParser();
            parser.ParseXML(new MemoryStream(Encoding.UTF8.GetBytes("<doc><a>1</a><b>2</b></doc>")), data1, null);
            parser.ParseXML(new MemoryStream(Encoding.UTF8.GetBytes("<doc><b>2</b><c>3</c></doc>")), data2, null);
            // The two parsed versions are compared first, and MergeXML is then given the same two
            // instances.
            new Diff().DiffText(data1, data2);

            using (var output = new MemoryStream())
            {
                // UTF8Encoding(false) writes no byte-order mark, so the bytes decode straight back
                // to text.
                Assert.True(new DiffMerge().MergeXML(data1, data2, output, new UTF8Encoding(false)));
                string merged = Encoding.UTF8.GetString(output.ToArray());

                Assert.Contains("<?ish remove_begin?><a>", merged);
                Assert.Contains("<b>2</b>", merged);
                Assert.Contains("<?ish insert_begin?><c>", merged);
                // Every _begin marker needs an _end marker. Only the counts are compared, not the
                // nesting.
                Assert.Equal(CountOf(merged, "_begin?>"), CountOf(merged, "_end?>"));
                // Loading from the doc element onward proves that the merged body is well-formed,
                // while skipping anything written before it, such as an XML declaration.
                new XmlDocument().LoadXml(merged.Substring(merged.IndexOf("<doc>")));
            }
        }

        private static int CountOf(string text, string value)
        {
            int count = 0;
            // The search restarts one character past each hit, so overlapping hits are counted
            // too; for "aaa" and "aa" the count is 2. IndexOf returning -1 ends the loop.
            for (int i = text.IndexOf(value); i >= 0; i = text.IndexOf(value, i + 1))
                count++;
            return count;
        }
    }
}
