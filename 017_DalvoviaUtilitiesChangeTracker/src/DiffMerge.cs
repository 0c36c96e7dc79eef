/*
 * Merges two change-flagged XML token lists, an old one and a new one, into a single XML stream.
 * In that stream, removed and inserted content is wrapped in ish processing-instruction markers.
 * MergeXML first runs PairTags on each list: it slides changed runs onto balanced tags, spreads
 * modifiedcalc over the enclosing container element and sets modifiedSkip below elements whose
 * changed children are written plain. It then walks both lists with two cursors and hands each
 * stretch to a writer for unchanged, deleted, inserted or container-level changes; the writers
 * move the shared cursors by reference. Every written start tag is pushed onto a TagAction stack,
 * and each end tag must match the top of that stack or a SystemFailureException is thrown.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using Dalvovia.Utilities.Common.Exceptions;
using Dalvovia.Utilities.Logging;


namespace Dalvovia.Utilities.ChangeTracker
{

    /// <summary>
    /// Holds only the two flags that keep the XML declaration and doctype unique in the output, so
    /// a merge writes into whatever stream it is given.
    /// </summary>
    internal class DiffMerge
    {
        /// <summary>
        /// Marker pairs written around content. The plain pairs wrap whole nodes, and the text
        /// pairs wrap removed or inserted runs of character data.
        /// </summary>
        const string IshInsertStart = "<?ish insert_begin?>";
        const string IshInsertEnd = "<?ish insert_end?>";
        const string IshRemoveStart = "<?ish remove_begin?>";
        const string IshRemoveEnd = "<?ish remove_end?>";
        const string IshTextInsertStart = "<?ish text_insert_begin?>";
        const string IshTextInsertEnd = "<?ish text_insert_end?>";
        const string IshTextRemoveStart = "<?ish text_remove_begin?>";
        const string IshTextRemoveEnd = "<?ish text_remove_end?>";
        /// <summary>
        /// Action codes stored in TagAction. An end tag must be written under the same code as its
        /// start tag.
        /// </summary>
        const string InsertAction = "I";
        const string DeleteAction = "D";
        const string UnmodifiedAction = "U";

        /// <summary>
        /// These flags are set but never cleared, so they hold for every later MergeXML call on the
        /// same instance.
        /// </summary>
        bool _xmlDeclarationWritten; //Only one xml declaration can be written to the result.
        bool _xmlDocTypeWritten; //Only one doc type can be written to the result.

        /// <summary>
        /// diffXMLData1 is treated as the old side, whose changes are written as removals, and
        /// diffXMLData2 as the new side, whose changes are written as insertions. Returns true once
        /// any change lies inside an element.
        /// </summary>
        public bool MergeXML(DiffXMLData diffXMLData1, DiffXMLData diffXMLData2, Stream outputStream, Encoding outputEncoding)
        {
            // Set through CheckFoundModification and never reset, so one qualifying entry anywhere
            // makes the method return true.
            bool modificationAlreadyFound = false;
            int index1;
            int index2;

            // The writer is flushed at the end but not disposed, which leaves the caller's stream
            // open.
            var streamWriter = new StreamWriter(outputStream, outputEncoding);

            // Both lists must be paired before the walk, because the branches below read the
            // modifiedcalc and modifiedSkip flags that PairTags sets.
            PairTags(diffXMLData1);
            PairTags(diffXMLData2);

            // Stack of open elements, shared by all writers, so an end tag written by one writer
            // can close a start tag written by another.
            var tags = new List<TagAction>();

            index1 = 0;
            index2 = 0;

            // The branches cover every flag combination. When both modifiedcalc flags are false, a
            // remaining modified flag is caught by the second or third branch; otherwise the
            // fourth or fifth branch runs.
            while (index1 < diffXMLData1.Count && index2 < diffXMLData2.Count)
            {
                // Both entries are plainly unchanged and not inside a changed container, so they
                // are copied as one stretch.
                if (diffXMLData1[index1].modified == false && diffXMLData2[index2].modified == false &&
                    diffXMLData1[index1].modifiedcalc == false && diffXMLData2[index2].modifiedcalc == false)
                {
                    // Unchanged entries are written from the second list, so the new text wins
                    // wherever the lists agree.
                    WriteAllUnmodifiedToOutput(diffXMLData1, ref index1, diffXMLData2, ref index2, streamWriter, tags);
                }
                else if (diffXMLData1[index1].modified && diffXMLData1[index1].modifiedcalc == false)
                {
                    // A direct change in the old list that lies outside any flagged container is
                    // written as a removal. This is checked before the insert case, so removals
                    // come ahead of insertions.
                    WriteAllDeletedToOutput(diffXMLData1, ref index1, diffXMLData2, ref index2, streamWriter, tags,
                        ref modificationAlreadyFound);
                }
                else if (diffXMLData2[index2].modified && diffXMLData2[index2].modifiedcalc == false)
                {
                    // A direct change in the new list outside any flagged container is written as
                    // an insertion.
                    WriteAllInsertedToOutput(diffXMLData1, ref index1, diffXMLData2, ref index2, streamWriter, tags,
                        ref modificationAlreadyFound);
                }
                else if (diffXMLData1[index1].modifiedcalc)
                {
                    // The old list has entered a changed container. Its whole block is written as
                    // removed first, then the matching new block as inserted.
                    ProcessModifiedCalc1(diffXMLData1, ref index1, diffXMLData2, ref index2, streamWriter, tags,
                        ref modificationAlreadyFound);
                }
                else if (diffXMLData2[index2].modifiedcalc)
                {
                    // Only the new list has entered a changed container. Old entries are drained
                    // as removals before the new block is inserted.
                    ProcessModifiedCalc2(diffXMLData1, ref index1, diffXMLData2, ref index2, streamWriter, tags,
                        ref modificationAlreadyFound);
                }
            }

            // This bound stops one entry short of the end of the first list, so its final entry is
            // not written by this loop.
            while (index1 < diffXMLData1.Count - 1)
            {
                CheckFoundModification(diffXMLData1[index1], ref modificationAlreadyFound);
                WriteDeleteToOutput(diffXMLData1, index1, diffXMLData2, ref index2, streamWriter, tags);
                index1++;
            }

            // Whatever is left of the new list is written as insertions. index1 is passed only
            // because WriteInsertToOutput takes it.
            while (index2 < diffXMLData2.Count)
            {
                CheckFoundModification(diffXMLData2[index2], ref modificationAlreadyFound);
                WriteInsertToOutput(diffXMLData1, index1, diffXMLData2, index2, streamWriter, tags);
                index2++;
            }

            // Flush so that all buffered text reaches the stream before the result is returned.
            streamWriter.Flush();
            return modificationAlreadyFound;
        }
        /// <summary>
        /// Adjusts one list's flags in three passes: run sliding, upward propagation into
        /// containers, then downward marking with modifiedSkip. The later passes depend on the
        /// flags the earlier ones set.
        /// </summary>
        private static void PairTags(DiffXMLData diffXMLData)
        {
            int lastModifiedIndex = -1;

            // Finds each maximal run of consecutive modified entries. The run spans
            // lastModifiedIndex to index - 1 and is handled when the first unmodified entry after
            // it is reached. A run that reaches the end of the list is never handled.
            for (int count = diffXMLData.Count, index = 0; index < count; index++)
            {
                if (diffXMLData[index].modified)
                {
                    if (lastModifiedIndex == -1)
                    {
                        lastModifiedIndex = index;
                    }
                }
                else
                {
                    // A run has just ended at index - 1, and index2 marks its last entry.
                    if (lastModifiedIndex > -1)
                    {
                        int index2 = index - 1;

                        bool foundChanges;

                        do
                        {
                            foundChanges = false;
                            // Sliding needs a run of at least two entries, an entry before it and
                            // an entry after it. The condition is checked again after each
                            // one-step shift.
                            if (index2 - lastModifiedIndex > 0 && lastModifiedIndex > 0 && index2 < count - 1)
                            {
                                // A run that starts with an end tag is shifted forward while that
                                // end tag equals the entry after the run. For example, with old
                                // <p>A</p> and new <p>A</p><p>B</p>, a run of </p><p>B becomes
                                // <p>B</p>.
                                if (diffXMLData[lastModifiedIndex].dataType == XmlNodeType.EndElement)
                                {
                                    // hashIndex is compared, so equality is decided by the diff's
                                    // hashing of each entry.
                                    if (diffXMLData[lastModifiedIndex].hashIndex == diffXMLData[index2 + 1].hashIndex)
                                    {
                                        diffXMLData[index2 + 1].modified = true;
                                        diffXMLData[lastModifiedIndex].modified = false;
                                        lastModifiedIndex++;
                                        index2++;
                                        foundChanges = true;
                                    }
                                }
                                else
                                {
                                    // Otherwise, a run that ends with a start tag equal to the
                                    // entry just before it is shifted back one step. For example,
                                    // in new <p>B</p><p>A</p>, a run of B</p><p> becomes <p>B</p>.
                                    if (diffXMLData[index2].dataType == XmlNodeType.Element && diffXMLData[lastModifiedIndex - 1].hashIndex == diffXMLData[index2].hashIndex)
                                    {
                                        diffXMLData[lastModifiedIndex - 1].modified = true;
                                        diffXMLData[index2].modified = false;
                                        lastModifiedIndex--;
                                        index2--;
                                        foundChanges = true;
                                    }
                                }
                            }
                        }
                        while (foundChanges);

                        // Resets the run tracking so that the next modified entry starts a new
                        // run.
                        lastModifiedIndex = -1;
                        index2 = -1;
                    }

                }
            }

            // Each directly modified start or end tag flags its enclosing container as changed.
            // This must run after sliding, so the flags follow the balanced runs.
            for (int index = 0; index < diffXMLData.Count; index++)
            {
                if (diffXMLData[index].dataType == XmlNodeType.Element && diffXMLData[index].modified)
                {
                    UpCalcChangesElement(diffXMLData, index);
                }
                else if (diffXMLData[index].dataType == XmlNodeType.EndElement && diffXMLData[index].modified)
                {
                    // For an end tag, the upward walk starts from the entry named by its
                    // parentElementIndex.
                    UpCalcChangesElement(diffXMLData, diffXMLData[index].parentElementIndex);
                }
            }

            // Runs after the upward pass and only for modified start tags. It marks direct changes
            // under elements that skip child propagation.
            for (int index = 0; index < diffXMLData.Count; index++)
            {
                if (diffXMLData[index].dataType == XmlNodeType.Element && diffXMLData[index].modified)
                {
                    DownCalcChangesElement(diffXMLData, index);
                }
            }

        }

        /// <summary>
        /// Climbs parentElementIndex links from index to the nearest container element. Every
        /// unmodified entry from that container's start through its endElementIndex is then flagged
        /// modifiedcalc, and so is the parent of each of those entries.
        /// </summary>
        private static void UpCalcChangesElement(DiffXMLData diffXMLData, int index)
        {
            int parentIndex = index;
            // Elements named for parent propagation are not containers, so the climb passes
            // through them. It stops at -1 when no container exists above.
            while (parentIndex > -1 && !IsContainerElement(diffXMLData, parentIndex))
            {
                parentIndex = diffXMLData[parentIndex].parentElementIndex;
            }

            // With no container above, nothing is flagged.
            if (parentIndex > -1)
            {
                for (int index3 = diffXMLData[parentIndex].endElementIndex,
                    index2 = parentIndex; index2 <= index3; index2++)
                {
                    if (diffXMLData[index2].modified == false)
                    {
                        diffXMLData[index2].modifiedcalc = true;
                        // Every entry's parent is flagged except the container's own, so the flag
                        // never spreads above the container.
                        if (diffXMLData[index2].dataType != XmlNodeType.Element || index2 != parentIndex)
                        {
                            diffXMLData[diffXMLData[index2].parentElementIndex].modifiedcalc = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Finds the nearest element at or above index whose children are exempt from propagation.
        /// Every directly modified entry strictly between its start and end tags is then marked
        /// modifiedSkip, and the writers output those entries without markers.
        /// </summary>
        private static void DownCalcChangesElement(DiffXMLData diffXMLData, int index)
        {
            try
            {
                int parentIndex = index;

                // Climbs parentElementIndex links. It stops at the first element that
                // IsElementToSkipChildrenPropagation accepts, or at -1.
                while (parentIndex > -1 && !diffXMLData.IsElementToSkipChildrenPropagation(parentIndex))
                {
                    parentIndex = diffXMLData[parentIndex].parentElementIndex;
                }

                if (parentIndex > -1)
                {
                    // The bounds leave out the element's own start and end tags, so the element
                    // itself keeps its markers.
                    for (int index2 = diffXMLData[parentIndex].endElementIndex,
                        index3 = parentIndex + 1; index3 <= index2 - 1; index3++)
                    {
                        if (diffXMLData[index3].modified)
                        {
                            diffXMLData[index3].modifiedSkip = true;
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Reduces a start tag's text to its bare name and reports true unless that name is one of
        /// the parent-propagation elements. For example, &lt;p class="x"&gt; gives p, while
        /// &lt;br/&gt; gives br/.
        /// </summary>
        private static bool IsContainerElement(DiffXMLData diffXMLData, int index)
        {
            string elementName = diffXMLData[index].data;
            // Assumes data is a tag whose first and last characters are the angle brackets. A
            // string shorter than two characters would make Substring throw.
            elementName = elementName.Substring(1, elementName.Length - 2); //strip of '<' and '>'
            int index2 = elementName.IndexOf(' ');
            if (index2 > 0)
                elementName = elementName.Substring(0, index2); //strip of attributes

            return !diffXMLData.IsElementForParentPropagation(elementName);
        }

        /// <summary>
        /// Writes old-list entries as removals while they stay directly modified and outside any
        /// flagged container. It also stops when the new list is exhausted.
        /// </summary>
        private void WriteAllDeletedToOutput(DiffXMLData diffXMLData1, ref int index1, DiffXMLData diffXMLData2, ref int index2, StreamWriter streamWriter, List<TagAction> tags, ref bool modificationAlreadyFound)
        {
            // index2 is in the condition because WriteDeleteToOutput may consume a new-list text
            // entry through its by-ref index2.
            while (index1 < diffXMLData1.Count && index2 < diffXMLData2.Count && diffXMLData1[index1].modified && diffXMLData1[index1].modifiedcalc == false)
            {
                CheckFoundModification(diffXMLData1[index1], ref modificationAlreadyFound);
                WriteDeleteToOutput(diffXMLData1, index1, diffXMLData2, ref index2, streamWriter, tags);
                index1++;
            }
        }

        /// <summary>
        /// Writes one old-list entry as removed. Changed text may instead be paired with the
        /// current new-list text entry and diffed word by word, which moves index2 forward.
        /// </summary>
        private void WriteDeleteToOutput(DiffXMLData diffXMLData1, int index1, DiffXMLData diffXMLData2, ref int index2, StreamWriter streamWriter, List<TagAction> tags)
        {
            switch (diffXMLData1[index1].dataType)
            {
                case XmlNodeType.Element:
                    {
                        string elementName = diffXMLData1[index1].GetElementName();
                        // Under a skip-propagation element, the tag is written plain and pushed as
                        // unmodified, so its end tag must also be written plain.
                        if (diffXMLData1[index1].modifiedSkip == false)
                        {
                            streamWriter.Write(IshRemoveStart + diffXMLData1[index1].data);
                            AddToTagList(tags, elementName, DeleteAction);
                        }
                        else
                        {
                            streamWriter.Write(diffXMLData1[index1].data);
                            AddToTagList(tags, elementName, UnmodifiedAction);
                        }
                    }
                    break;
                case XmlNodeType.EndElement:
                    {
                        string elementName = diffXMLData1[index1].GetElementName();
                        if (diffXMLData1[index1].modifiedSkip == false)
                        {
                            // The pop comes before the write, so a mismatched end tag throws
                            // before anything is written for it.
                            RemoveFromTagList(tags, elementName, DeleteAction);
                            streamWriter.Write(diffXMLData1[index1].data + IshRemoveEnd);
                        }
                        else
                        {
                            RemoveFromTagList(tags, elementName, UnmodifiedAction);
                            streamWriter.Write(diffXMLData1[index1].data);
                        }
                    }
                    break;
                case XmlNodeType.Text:
                case XmlNodeType.SignificantWhitespace:
                    {
                        // Pairing needs the new entry to be Text with the same two flags as the
                        // old one, and both parent elements must be untouched. Text changed inside
                        // otherwise unchanged elements is then shown as an in-place word diff
                        // instead of a whole removal.
                        if (index2 < diffXMLData2.Count &&
                            diffXMLData2[index2].dataType == XmlNodeType.Text &&
                            diffXMLData2[index2].modified == diffXMLData1[index1].modified &&
                            diffXMLData2[index2].modifiedcalc == diffXMLData1[index1].modifiedcalc &&
                            diffXMLData1[diffXMLData1[index1].parentElementIndex].modified == false &&
                            diffXMLData1[diffXMLData1[index1].parentElementIndex].modifiedcalc == false &&
                            diffXMLData2[diffXMLData2[index2].parentElementIndex].modified == false &&
                            diffXMLData2[diffXMLData2[index2].parentElementIndex].modifiedcalc == false)
                        {
                            // If the paired new text is marked modifiedSkip, the old text is
                            // written plain and the new text is dropped.
                            if (diffXMLData2[index2].modifiedSkip != false)
                            {
                                streamWriter.WriteLine(diffXMLData1[index1].data);
                            }
                            else
                            {
                                WriteModifiedText(diffXMLData1[index1].data, diffXMLData2[index2].data, streamWriter,
                                                    diffXMLData1.GetTextCompareOptions);
                            }
                            // The paired new-list text has now been written, so it is consumed
                            // here and not written again as an insertion.
                            index2++;
                        }
                        else
                        {
                            // Unpaired text is written plain when skipped, and otherwise wrapped
                            // whole in text-remove markers.
                            if (diffXMLData1[index1].modifiedSkip != false)
                            {
                                streamWriter.WriteLine(diffXMLData1[index1].data);
                            }
                            else
                            {
                                streamWriter.WriteLine(IshTextRemoveStart + diffXMLData1[index1].data +
                                    IshTextRemoveEnd);
                            }
                        }
                    }
                    break;

                case XmlNodeType.XmlDeclaration:

                    // Shared with WriteInsertToOutput, so the first declaration from either list
                    // is written and every later one is dropped.
                    if (!_xmlDeclarationWritten) //Can only write one xml declaration
                        streamWriter.WriteLine(diffXMLData1[index1].data);

                    _xmlDeclarationWritten = true;
                    break;

                case XmlNodeType.DocumentType:

                    if (!_xmlDocTypeWritten) //Can only write one doc type
                        streamWriter.WriteLine(diffXMLData1[index1].data);

                    _xmlDocTypeWritten = true;
                    break;

                // Processing instructions, comments and empty entries from the old side are
                // dropped and not marked as removed.
                case XmlNodeType.ProcessingInstruction:
                    break;

                case XmlNodeType.Comment:
                    break;

                case XmlNodeType.None:
                    break;

                // Any other node type is written on its own line between the plain remove markers.
                default:
                    streamWriter.WriteLine(IshRemoveStart + diffXMLData1[index1].data + IshRemoveEnd);
                    break;
            }
        }

        /// <summary>
        /// Writes new-list entries as insertions while they stay directly modified and outside any
        /// flagged container. index1 is not advanced.
        /// </summary>
        private void WriteAllInsertedToOutput(DiffXMLData diffXMLData1, ref int index1, DiffXMLData diffXMLData2, ref int index2, StreamWriter streamWriter, List<TagAction> tags, ref bool modificationAlreadyFound)
        {
            while (index2 < diffXMLData2.Count && diffXMLData2[index2].modified && diffXMLData2[index2].modifiedcalc == false)
            {
                CheckFoundModification(diffXMLData2[index2], ref modificationAlreadyFound);
                WriteInsertToOutput(diffXMLData1, index1, diffXMLData2, index2, streamWriter, tags);
                index2++;
            }
        }

        /// <summary>
        /// Writes one new-list entry as inserted. The old-list parameters are not read. Element
        /// tags update the tag stack under Insert, or under Unmodified when modifiedSkip is set.
        /// </summary>
        private void WriteInsertToOutput(DiffXMLData diffXMLData1, int index1, DiffXMLData diffXMLData2, int index2, StreamWriter streamWriter, List<TagAction> tags)
        {
            switch (diffXMLData2[index2].dataType)
            {
                case XmlNodeType.Element:
                    {
                        string elementName = diffXMLData2[index2].GetElementName();
                        if (diffXMLData2[index2].modifiedSkip == false)
                        {
                            streamWriter.Write(IshInsertStart + diffXMLData2[index2].data);
                            AddToTagList(tags, elementName, InsertAction);
                        }
                        else
                        {
                            streamWriter.Write(diffXMLData2[index2].data);
                            AddToTagList(tags, elementName, UnmodifiedAction);
                        }

                    }
                    break;
                case XmlNodeType.EndElement:
                    {
                        string elementName = diffXMLData2[index2].GetElementName();
                        if (diffXMLData2[index2].modifiedSkip == false)
                        {
                            RemoveFromTagList(tags, elementName, InsertAction);
                            streamWriter.Write(diffXMLData2[index2].data + IshInsertEnd);
                        }
                        else
                        {
                            RemoveFromTagList(tags, elementName, UnmodifiedAction);
                            streamWriter.Write(diffXMLData2[index2].data);
                        }
                    }
                    break;
                case XmlNodeType.Text:
                case XmlNodeType.SignificantWhitespace:
                    {
                        // Inserted text is written with Write, not WriteLine, so no line break is
                        // added after it.
                        if (diffXMLData2[index2].modifiedSkip == false)
                        {
                            streamWriter.Write(IshTextInsertStart + diffXMLData2[index2].data + IshTextInsertEnd);
                        }
                        else
                        {
                            streamWriter.Write(diffXMLData2[index2].data);
                        }
                    }
                    break;

                case XmlNodeType.XmlDeclaration:

                    if (!_xmlDeclarationWritten) //Can only write one xml declaration
                        streamWriter.WriteLine(diffXMLData2[index2].data);

                    _xmlDeclarationWritten = true;
                    break;

                case XmlNodeType.DocumentType:

                    if (!_xmlDocTypeWritten) //Can only write one xml doc type
                        streamWriter.WriteLine(diffXMLData2[index2].data);

                    _xmlDocTypeWritten = true;
                    break;

                // Top-level processing instructions and comments (parentElementIndex -1) are
                // written plain. Those inside an element are wrapped in insert markers.
                case XmlNodeType.ProcessingInstruction:

                    if (diffXMLData2[index2].parentElementIndex == -1)
                    {
                        streamWriter.WriteLine(diffXMLData2[index2].data);
                    }
                    else
                    {
                        streamWriter.WriteLine(IshInsertStart + diffXMLData2[index2].data + IshInsertEnd);
                    }
                    break;

                case XmlNodeType.Comment:

                    if (diffXMLData2[index2].parentElementIndex == -1)
                    {
                        streamWriter.WriteLine(diffXMLData2[index2].data);
                    }
                    else
                    {
                        streamWriter.WriteLine(IshInsertStart + diffXMLData2[index2].data + IshInsertEnd);
                    }
                    break;

                case XmlNodeType.None:
                    break;

                default:
                    streamWriter.WriteLine(IshInsertStart + diffXMLData2[index2].data + IshInsertEnd);
                    break;
            }
        }

        /// <summary>
        /// Copies entries while both cursors sit on plainly unchanged entries. Both cursors move
        /// forward together.
        /// </summary>
        private void WriteAllUnmodifiedToOutput(DiffXMLData diffXMLData1, ref int index1, DiffXMLData diffXMLData2, ref int index2, StreamWriter streamWriter, List<TagAction> tags)
        {
            while (index1 < diffXMLData1.Count && index2 < diffXMLData2.Count && diffXMLData1[index1].modified == false && diffXMLData2[index2].modified == false && diffXMLData1[index1].modifiedcalc == false && diffXMLData2[index2].modifiedcalc == false)
            {
                // When both entries are differing end tags and the lists' ElementDepth values
                // differ, only the new-list entry is skipped, without being written. This lets the
                // cursors realign.
                if (diffXMLData1[index1].data.Equals(diffXMLData2[index2].data) == false &&
                    diffXMLData1[index1].dataType == XmlNodeType.EndElement &&
                    diffXMLData2[index2].dataType == XmlNodeType.EndElement &&
                    diffXMLData1.ElementDepth != diffXMLData2.ElementDepth)
                {
                    index2++;
                }
                else
                {
                    // Only the new-list entry is written. The old entry is assumed to match it.
                    WriteUnmodifiedToOutput(diffXMLData2, index2, streamWriter, tags);

                    index1++;
                    index2++;
                }
            }
        }

        /// <summary>
        /// Writes an entry as-is. Start and end tags still push and pop the tag stack, so they keep
        /// the stack balanced.
        /// </summary>
        private static void WriteUnmodifiedToOutput(DiffXMLData diffXMLData2, int index2, StreamWriter streamWriter, List<TagAction> tags)
        {
            switch (diffXMLData2[index2].dataType)
            {
                case XmlNodeType.Element:
                    streamWriter.Write(diffXMLData2[index2].data);
                    AddToTagList(tags, diffXMLData2[index2].GetElementName(), UnmodifiedAction);
                    break;
                case XmlNodeType.EndElement:
                    RemoveFromTagList(tags, diffXMLData2[index2].GetElementName(), UnmodifiedAction);
                    streamWriter.Write(diffXMLData2[index2].data);
                    break;
                case XmlNodeType.Text:
                case XmlNodeType.SignificantWhitespace:
                    streamWriter.Write(diffXMLData2[index2].data);
                    break;
                case XmlNodeType.None:
                    break;
                // Node types other than tags and text get their own line.
                default:
                    streamWriter.WriteLine(diffXMLData2[index2].data);
                    break;
            }
        }

        /// <summary>
        /// Newlines become spaces. TrimSpace applies only to text1. IgnoreSpace collapses whitespace runs,
        /// and IgnoreCase lower-cases both texts, so the written words follow the chosen options.
        /// Words are split on single spaces, with empty words dropped.
        /// </summary>
        private static void WriteModifiedText(string text1, string text2, StreamWriter streamWriter, TextCompareOptions compareOptions)
        {
            text1 = text1.Replace("\n", " ");
            text2 = text2.Replace("\n", " ");

            if (TextCompareOptions.TrimSpace == (compareOptions & TextCompareOptions.TrimSpace))
                text1 = text1.Trim();

            if (TextCompareOptions.IgnoreSpace == (compareOptions & TextCompareOptions.IgnoreSpace))
            {
                text1 = Regex.Replace(text1, @"\s+", " ");
                text2 = Regex.Replace(text2, @"\s+", " ");
            }

            if (TextCompareOptions.IgnoreCase == (compareOptions & TextCompareOptions.IgnoreCase))
            {
                text1 = text1.ToLower();
                text2 = text2.ToLower();
            }

            // For example, "a  b" split on ' ' gives a, an empty word and b. The empty word is
            // dropped, leaving two words.
            string[] words1 = text1.Split(' ').Where(x => !string.IsNullOrEmpty(x)).ToArray();
            string[] words2 = text2.Split(' ').Where(x => !string.IsNullOrEmpty(x)).ToArray();

            // One Hashtable is shared by both lists, so an identical word gets the same hash on
            // both sides and the diff can match it.
            var hashIndex = new Hashtable(words1.Length + words2.Length);

            DiffData diffData1 = new DiffData(words1.Length, hashIndex, compareOptions);
            DiffData diffData2 = new DiffData(words2.Length, hashIndex, compareOptions);

            foreach (string word1 in words1)
                diffData1.Add(new DiffLine(word1));

            foreach (string word2 in words2)
                diffData2.Add(new DiffLine(word2));

            // After DiffText, each DiffLine's modified flag tells whether that word was removed
            // (list 1) or inserted (list 2).
            Diff diff = new Diff();
            diff.DiffText(diffData1, diffData2);

            int word1Index = 0;
            int word2Index = 0;

            bool insertStarted = false;
            bool removeStarted = false;
            // Opening one marker kind always closes the other first, so at most one run is open at
            // a time. For example, "the red car" and "the blue car" give: the, remove red, insert
            // blue, car.
            while (word1Index < diffData1.Count && word2Index < diffData2.Count)
            {
                // A common word closes any open run and is written from the first text.
                if (diffData1[word1Index].modified == false && diffData2[word2Index].modified == false)
                {
                    if (insertStarted)
                    {
                        streamWriter.Write(IshTextInsertEnd);
                        insertStarted = false;
                    }
                    if (removeStarted)
                    {
                        streamWriter.Write(IshTextRemoveEnd);
                        removeStarted = false;
                    }

                    // NormalizeSpace adds the space that the split removed after each word.
                    streamWriter.Write(NormalizeSpace(diffData1[word1Index].data));

                    word1Index++;
                    word2Index++;
                }
                else if (diffData1[word1Index].modified)
                {
                    if (insertStarted)
                    {
                        streamWriter.Write(IshTextInsertEnd);
                        insertStarted = false;
                    }
                    if (removeStarted == false)
                    {
                        streamWriter.Write(IshTextRemoveStart);
                        removeStarted = true;
                    }

                    streamWriter.Write(NormalizeSpace(diffData1[word1Index].data));

                    word1Index++;
                }
                else if (diffData2[word2Index].modified)
                {
                    if (removeStarted)
                    {
                        streamWriter.Write(IshTextRemoveEnd);
                        removeStarted = false;
                    }
                    if (insertStarted == false)
                    {
                        streamWriter.Write(IshTextInsertStart) ;
                        insertStarted = true;
                    }

                    streamWriter.Write(NormalizeSpace(diffData2[word2Index].data));

                    word2Index++;
                }
            }
            // Leftover old words extend or open a remove run.
            while (word1Index < diffData1.Count)
            {
                if (insertStarted)
                {
                    streamWriter.Write(IshTextInsertEnd);
                    insertStarted = false;
                }
                if (removeStarted == false)
                {
                    streamWriter.Write(IshTextRemoveStart);
                    removeStarted = true;
                }
                streamWriter.Write(NormalizeSpace(diffData1[word1Index].data));
                word1Index++;
            }

            // Leftover new words extend or open an insert run.
            while (word2Index < diffData2.Count)
            {
                if (removeStarted)
                {
                    streamWriter.Write(IshTextRemoveEnd);
                    removeStarted = false;
                }
                if (insertStarted == false)
                {
                    streamWriter.Write(IshTextInsertStart);
                    insertStarted = true;
                }

                streamWriter.Write(NormalizeSpace(diffData2[word2Index].data));
                word2Index++;
            }

            // Closes whichever run is still open, so every begin marker written here has its end
            // marker.
            if (insertStarted)
            {
                streamWriter.Write(IshTextInsertEnd);
                insertStarted = false;
            }
            if (removeStarted)
            {
                streamWriter.Write(IshTextRemoveEnd);
                removeStarted = false;
            }
        }

        /// <summary>
        /// Appends one separating space unless the word already ends in a newline. An empty string
        /// becomes a single space.
        /// </summary>
        private static string NormalizeSpace(string s)
        {
            // Do not add a space after a \n
            if (s == String.Empty)
                return s + " ";
            if (s[s.Length - 1] == '\n')
                return s;
            return s + " ";
        }

        /// <summary>
        /// Latches the flag on the first entry that is modified or modifiedcalc, lies inside an
        /// element and is not a processing instruction. Changes to top-level entries such as the
        /// declaration or doctype are therefore not counted.
        /// </summary>
        private static void CheckFoundModification(DiffXMLLine diffXmlLine, ref bool modificationAlreadyFound)
        {
            if (modificationAlreadyFound == true)
                return;

            if (diffXmlLine.modified || diffXmlLine.modifiedcalc)
            {
                if (diffXmlLine.parentElementIndex > -1 && diffXmlLine.dataType != XmlNodeType.ProcessingInstruction)
                {
                    modificationAlreadyFound = true;
                }
            }
        }

        /// <summary>
        /// Writes the old list's run of changed or container-flagged entries as removals. It then
        /// writes new-list entries as insertions until the new side has passed through as many
        /// unmodified entries as the old run held.
        /// </summary>
        private void ProcessModifiedCalc1(DiffXMLData diffXMLData1, ref int index1, DiffXMLData diffXMLData2, ref int index2, StreamWriter streamWriter, List<TagAction> tags, ref bool modificationAlreadyFound)
        {
            // Counts the container-flagged entries that are not directly modified. The second loop
            // uses it to consume the same number of unmodified new-list entries.
            int tagDepth = 0;

            while (index1 < diffXMLData1.Count && (diffXMLData1[index1].modifiedcalc || diffXMLData1[index1].modified))
            {
                CheckFoundModification(diffXMLData1[index1], ref modificationAlreadyFound);
                WriteDeleteToOutput(diffXMLData1, index1, diffXMLData2, ref index2, streamWriter, tags);

                if (diffXMLData1[index1].modified == false)
                    tagDepth++;

                index1++;
            }

            // Records that an equal end tag has already been seen without consuming it. A second
            // sight then ends the loop.
            bool matchingEndTagSeen = false;

            // The loop also continues at depth zero through directly modified new entries that are
            // not start tags, such as trailing inserted text or end tags.
            while (tagDepth > 0 || (tagDepth == 0 && index2 < diffXMLData2.Count && diffXMLData2[index2].modified && diffXMLData2[index2].dataType != XmlNodeType.Element))
            {
                // Each unmodified new-list entry cancels one counted old-list entry. It is counted
                // before any check, even on a pass that consumes nothing.
                if (diffXMLData2[index2].modified == false)
                {
                    tagDepth--;
                    matchingEndTagSeen = false;
                }

                // At depth zero, an unmodified start tag that is followed by unmodified content or
                // another start tag begins the next unchanged stretch. It is left unwritten for
                // the main loop.
                if (tagDepth == 0 && diffXMLData2[index2].modified == false && diffXMLData2[index2].dataType == XmlNodeType.Element && (diffXMLData2[index2 + 1].modified == false || diffXMLData2[index2 + 1].dataType == XmlNodeType.Element))
                {
                    break;
                }

                // An end tag that closes an element opened as inserted is written first, so the
                // tag stack stays balanced.
                if (diffXMLData2[index2].dataType == XmlNodeType.EndElement && tags.Count > 0 && tags.Last().Name == diffXMLData2[index2].GetElementName() && tags.Last().Action == InsertAction)
                {
                    WriteInsertToOutput(diffXMLData1, index1, diffXMLData2, index2, streamWriter, tags);
                    index2++;
                    matchingEndTagSeen = false;
                }
                else
                {
                    // If the end tag matches the first list's next entry with the same ancestor id
                    // at equal depths, nothing is consumed on the first pass. matchingEndTagSeen makes the next
                    // pass break out, so the loop cannot spin on that entry.
                    if (diffXMLData1[index1].data.Equals(diffXMLData2[index2].data) && diffXMLData1[index1].dataType == XmlNodeType.EndElement && diffXMLData2[index2].dataType == XmlNodeType.EndElement && diffXMLData1[index1].idOfAncestorOrSelf == diffXMLData2[index2].idOfAncestorOrSelf)
                    {
                        // At differing depths, the new-list end tag is skipped without being
                        // written, as in WriteAllUnmodifiedToOutput.
                        if (diffXMLData1.ElementDepth != diffXMLData2.ElementDepth)
                        {
                            index2++;
                            matchingEndTagSeen = false;
                        }
                        else
                        {
                            if (matchingEndTagSeen)
                                break;

                            matchingEndTagSeen = true;
                        }
                    }
                    else
                    {
                        WriteInsertToOutput(diffXMLData1, index1, diffXMLData2, index2, streamWriter, tags);
                        index2++;
                        matchingEndTagSeen = false;
                    }
                }
            }
        }

        /// <summary>
        /// Handles a changed container that starts on the new side. It finds the end of the new
        /// run, removes old entries until the depths balance, then writes the whole new run as
        /// insertions.
        /// </summary>
        private void ProcessModifiedCalc2(DiffXMLData diffXMLData1, ref int index1, DiffXMLData diffXMLData2, ref int index2, StreamWriter streamWriter, List<TagAction> tags, ref bool modificationAlreadyFound)
        {
            int tagDepth = 0;

            // i marks the end of the new run. index2 is not moved until the final loop.
            int i = index2;
            while (i < diffXMLData2.Count && (diffXMLData2[i].modifiedcalc || diffXMLData2[i].modified))
            {
                // Container-flagged entries that are not directly modified are counted. An end tag
                // met while the count is still zero is not counted.
                if (diffXMLData2[i].modified == false && (diffXMLData2[i].dataType != XmlNodeType.EndElement || tagDepth != 0))
                {
                    tagDepth++;
                }
                i++;
            }

            // Directly modified old entries that are not start tags are also drained at depth
            // zero.
            while (tagDepth > 0 || (tagDepth == 0 && index1 < diffXMLData1.Count && diffXMLData1[index1].modified && diffXMLData1[index1].dataType != XmlNodeType.Element))
            {
                if (diffXMLData1[index1].modified == false)
                    tagDepth--;

                // As in ProcessModifiedCalc1, an unmodified start tag at depth zero that is
                // followed by unchanged content or another start tag is left for the main loop.
                if (tagDepth == 0 && diffXMLData1[index1].modified == false && diffXMLData1[index1].dataType == XmlNodeType.Element && (diffXMLData1[index1+1].modified == false || diffXMLData1[index1+1].dataType == XmlNodeType.Element))
                {
                    break;
                }

                // An end tag that closes an element opened as deleted is written as deleted, which
                // pops its Delete entry.
                if (diffXMLData1[index1].dataType == XmlNodeType.EndElement && tags.Count > 0 && tags.Last().Name == diffXMLData1[index1].GetElementName() && tags.Last().Action == DeleteAction)
                {
                    CheckFoundModification(diffXMLData1[index1], ref modificationAlreadyFound);
                    WriteDeleteToOutput(diffXMLData1, index1, diffXMLData2, ref index2, streamWriter, tags);
                    index1++;
                }
                else
                {
                    // Reads the new-list entry just before index2. When it is a start tag with the
                    // same name as this old end tag, draining stops, so that end tag is not
                    // written as removed here.
                    if (diffXMLData1[index1].dataType == XmlNodeType.EndElement && diffXMLData2[index2-1].dataType == XmlNodeType.Element && diffXMLData2[index2-1].GetElementName().Equals(diffXMLData1[index1].GetElementName()))
                    {
                        // Extra Move of whole node tag1 // meerdere alinea's met alle gelijke tekst -> worden geinterpreteerd als een MOVE-SORT
                        break;
                    }
                    else
                    {
                        CheckFoundModification(diffXMLData1[index1], ref modificationAlreadyFound);
                        WriteDeleteToOutput(diffXMLData1, index1, diffXMLData2, ref index2, streamWriter, tags);
                        index1++;
                    }
                }
            }

            // Writes the new run found in the first loop. index2 may already have moved past part
            // of it through paired text in WriteDeleteToOutput.
            while (index2 < i)
            {
                CheckFoundModification(diffXMLData2[index2], ref modificationAlreadyFound);
                WriteInsertToOutput(diffXMLData1, index1, diffXMLData2, index2, streamWriter, tags);
                index2++;
            }
        }

        /// <summary>
        /// Pushes an open element together with the action its start tag was written under.
        /// </summary>
        private static void AddToTagList(List<TagAction> tags, string elementName, string action)
        {
            tags.Add(new TagAction { Name = elementName, Action = action });
        }

        /// <summary>
        /// Pops the innermost open element. It throws when the stack is empty, when the name
        /// differs, or when the end tag is written under a different action than its start tag.
        /// </summary>
        private static void RemoveFromTagList(List<TagAction> tags, string elementName, string action)
        {
            if (tags.Count == 0)
                throw new SystemFailureException("There should be minimally one 'start' element in the list.");

            var lastElement = tags.Last();

            if (lastElement.Name != elementName)
                throw new SystemFailureException("Mismatch between last 'start' element '" + lastElement.Name + "' and current 'end' element '" + elementName + "'.");

            if (lastElement.Action != action)
                throw new SystemFailureException("Mismatch between last action '" + lastElement.Action + "' and expected action '" + action + "'.");

            // TagAction has no Equals override, so Remove matches by reference and takes out this
            // exact last entry.
            tags.Remove(lastElement);
        }



        /// <summary>
        /// One open element on the tag stack: its name and the action code its start tag was
        /// written with.
        /// </summary>
        private class TagAction
        {
            public string Name { get; set; }

            public string Action { get; set; }
        }
    }
}
