using System;
using System.Collections.Generic;
using System.Xml;

namespace Dalvovia.Utilities.ConditionFilter
{
    /// <summary>
    /// Text and XML content can be labeled conditionally and processed by code in order to show or hide content to users of the published output provided they match certain criteria.
    /// <para>
    /// <see cref="ConditionFilter" /> allows easily evaluating if conditions are or aren't met. These conditions are specified using the iSHConditions-format.
    /// This is defined as follows: Operators and operands operate on the product-dependent metadata. In general the ‘AND’-syntax has higher priority compared to the ‘OR’-syntax.
    /// The usage of round brackets is allowed.
    /// </para>
    /// <para>Operand definition: ConditionName:ConditionValue.</para>
    /// <para>Operators: ‘not’, ‘and’, ‘or’.</para>
    /// <example>
    /// <code lang="C#">
    /// ProductDefinition productDefinition = ProductDefinition.Initialize(xmlReader);
    /// string condition = "system:win or (system:win2k.or.solaris) and draft:no";
    /// bool result = false;
    /// try
    /// {
    ///     result = ConditionFilter.EvaluateCondition(productDefinition, condition);
    /// }
    /// catch (ConditionFilterException)
    /// {
    ///     Console.WriteLine("The condition could not be evaluated.");
    /// }
    /// 
    /// ProductDefinition productDefinition = ProductDefinition.Initialize(xmlReader);
    /// string condition = "windows2000:1.5";
    /// ConditionFilter.ValidateConditionSyntax(condition);
    /// result = ConditionFilter.EvaluateCondition(productDefinition, condition);
    /// </code>
    /// </example>
    /// </summary>
    public static class ConditionFilter
    {
        /// <summary>
        /// Attribute that holds the condition expression on an element.
        /// </summary>
        private const String IshConditionAttribute = "ishcondition";
        /// <summary>
        /// Attribute that marks an element as shown or hidden. Any existing copy is removed or
        /// skipped before a new value is written, so an element never carries a stale result.
        /// </summary>
        private const String IshConditionResultAttribute = "ishresult";
        private const String IshConditionResultValueShow = "show";
        private const String IshConditionResultValueHide = "hide";
        /// <summary>
        /// Once more than this many whitespace nodes appear in a row, the extra ones are dropped.
        /// Removing many non-matching siblings would otherwise leave long runs of blank lines. For
        /// example, with 150 consecutive whitespace nodes, the first 100 are kept and 50 are
        /// removed.
        /// </summary>
        private const Int32 MaximumConsecutiveWhiteSpaces = 100;

        /// <summary>
        /// Determines how conditional elements are handled when evaluating a document.
        /// </summary>
        public enum EvaluationMode
        {
            /// <summary>
            /// Elements which don't match the condition are removed, all other elements are left untouched.
            /// </summary>
            Default = 0,

            /// <summary>
            /// Elements which don't match the condition are removed, matching elements get an ishresult="show" attribute.
            /// </summary>
            AddIshResultShow = 1,

            /// <summary>
            /// Matching elements get an ishresult="show" attribute, non-matching elements get an ishresult="hide" attribute.
            /// </summary>
            AddIshResultShowAndHide = 2
        }

        /// <summary>
        /// Checks whether the condition syntax is valid. If this is not the case, a <see cref="ConditionParseErrorException" /> is thrown.
        /// </summary>
        /// <param name="condition">The condition which should be checked for syntax validity.</param>
        public static void ValidateConditionSyntax(String condition)
        {
            // The parse result is thrown away. Only the exceptions the parse throws matter here.
            ConditionParser.ParseCondition(condition);
        }

        /// <summary>
        /// Evaluates whether the specified condition is valid and generates an XML representation of the condition tree of this condition.
        /// </summary>
        /// <param name="condition">The condition which should be evaluated and parsed. <b>Cannot</b> be Null but can be an empty string.</param>
        /// <param name="writer">The writer which should be used for generating XML output.</param>
        public static void ParseCondition(String condition, XmlWriter writer)
        {
            if (writer == null)
            {
                throw new InvalidInputParametersException("writer", "writer is not initialized");
            }

            // ConditionFilterException subtypes pass through unchanged. Any other failure,
            // including one thrown by the writer, is wrapped as a parse error.
            try
            {
                ConditionTreeNode conditionTreeNode = ConditionParser.ParseCondition(condition);
                // A null tree writes nothing, so the writer gets no output at all.
                if (conditionTreeNode != null)
                {
                    conditionTreeNode.WriteXml(writer);
                }
            }
            catch (ConditionFilterException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new ConditionParseErrorException(ex);
            }
        }

        /// <summary>
        /// Reads the specified XML and generates a condition based on the XML.
        /// </summary>
        /// <param name="reader">The reader which should be used to read the XML.</param>
        /// <returns>A condition representing the specified XML.</returns>
        public static String GenerateCondition(XmlReader reader)
        {
            if (reader == null)
            {
                throw new InvalidInputParametersException("reader", "reader is not initialized");
            }

            try
            {
                // ToString on a null tree would throw a NullReferenceException, and that surfaces
                // wrapped as a ConditionParseErrorException.
                ConditionTreeNode condition = ConditionParser.ParseCondition(reader);
                return condition.ToString();
            }
            catch (ConditionFilterException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new ConditionParseErrorException(ex);
            }
        }

        /// <summary>
        /// Checks whether the specified product properties are matching the specified condition.
        /// </summary>
        /// <param name="productDefinition">The product definition.</param>
        /// <param name="condition">The condition used for evaluating.</param>
        /// <returns>True if the condition is met.</returns>
        public static bool EvaluateCondition(ProductDefinition productDefinition, String condition)
        {
            if (productDefinition == null)
            {
                throw new InvalidInputParametersException("productDefinition", "productDefinition is not initialized");
            }

            try
            {
                ConditionTreeNode conditionTreeNode = ConditionParser.ParseCondition(condition);
                // A condition that yields no tree (null) counts as met.
                if (conditionTreeNode != null)
                {
                    return conditionTreeNode.Evaluate(productDefinition);
                }

                // No tree means there is no restriction, so the result is true.
                return (true);
            }
            catch (ConditionFilterException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new ConditionEvaluationErrorException(ex);
            }
        }

        /// <summary>
        /// Evaluates the condition attributes from the xml document. Matching elements will get a <c>ishresult="show"</c> attribute appended, if not the element gets removed from the XML.
        /// </summary>
        /// <param name="productDefinition">The properties which should be matched against the condition.</param>
        /// <param name="xmlDocument">The XML which contains the conditional attribute(s).</param>
        /// <param name="evaluationMode">
        /// Sets the evaluation mode for the XML document and decides which value <c>ishresult</c>-attribute should get. There are three possible values:
        /// Default, this removes all elements which don't match the condition from the XML and leave all other elements untouched.
        /// AddIshResultShow, adds the ishresult="show" attribute to all elements which did match the condition, elements which did not match the condition are removed.
        /// And AddIshResultShowAndHide, when set this adds ishresult="show" to matching elements and ishresult="hide" to non-matching elements instead of removing them from the XML.
        /// </param>
        /// <exception cref="ConditionFilterException">
        /// If the xmlDocument parameter is <see langword="null"/> an <see cref="InvalidInputParametersException" /> is thrown.
        /// </exception>
        public static void EvaluateDocument(ProductDefinition productDefinition, XmlDocument xmlDocument, EvaluationMode evaluationMode = EvaluationMode.Default)
        {
            // validate input parameters:
            if (productDefinition == null)
                throw new InvalidInputParametersException("productDefinition", "productDefinition is not initialized");
            // The null checks sit outside the try, so they throw InvalidInputParametersException
            // directly and are never wrapped.
            if (xmlDocument == null)
                throw new InvalidInputParametersException("xmlDocument", "xmlDocument is not initialized");

            try
            {
                // get nodes with condition attribute:
                XmlNodeList nodes = xmlDocument.SelectNodes("//*[@" + IshConditionAttribute + "]");
                // With no conditional elements the document is left completely unchanged,
                // including any ishresult attributes already present.
                if (nodes == null || nodes.Count == 0)
                    return;

                // find document node:
                XmlDocument document = xmlDocument.DocumentElement?.OwnerDocument;
                // A document without a root element stops here. The document returned is the one
                // used to create the ishresult attributes below.
                if (document == null)
                    throw new InvalidInputParametersException("xmlDocument", "Invalid xmlDocument");

                // list which stores the nodes to be removed, used to skip their descendants:
                List<XmlNode> nodesToRemove = new List<XmlNode>();

                // and a dictionary which stores parent nodes and amount of to be removed children. Removing whitespaces which occur more than 100 times consecutively.
                Dictionary<XmlNode, Int32> removedNodes = new Dictionary<XmlNode, Int32>();

                // iterate over every conditional node, skipping the root element and descendants of nodes to be removed:
                foreach (XmlNode node in nodes)
                {
                    // The root element is never evaluated, removed or marked, even when it carries
                    // a condition. Removing the root would leave no document.
                    if (node == xmlDocument.DocumentElement)
                        continue;

                    // A node inside a subtree that is already being removed or hidden is not
                    // evaluated. Its fate follows the ancestor, so it keeps its old attributes
                    // untouched. This relies on SelectNodes returning nodes in document order,
                    // ancestors before descendants.
                    if (AncestorInList(node, nodesToRemove))
                        continue;

                    // remove ishresult attribute if exists:
                    node.Attributes?.RemoveNamedItem(IshConditionResultAttribute);

                    // The XPath guarantees the attribute exists, so GetNamedItem is not null here.
                    String condition = node.Attributes?.GetNamedItem(IshConditionAttribute).Value;
                    if (!productDefinition.EvaluateCondition(condition))
                    {
                        // Added in every mode, hide mode too. That way descendants are skipped,
                        // and in hide mode they are neither evaluated nor marked.
                        nodesToRemove.Add(node);
                        if (evaluationMode == EvaluationMode.AddIshResultShowAndHide)
                        {
                            XmlAttribute ishResult = document.CreateAttribute(IshConditionResultAttribute);
                            ishResult.Value = IshConditionResultValueHide;
                            node.Attributes?.Append(ishResult);
                        }
                        else
                        {
                            // Counts the direct children removed per parent. Only a parent that
                            // loses more than MaximumConsecutiveWhiteSpaces children has its
                            // whitespace trimmed later.
                            XmlNode parentNode = node.ParentNode;
                            if (parentNode != null)
                            {
                                if (removedNodes.TryGetValue(parentNode, out Int32 childrenToBeRemoved))
                                {
                                    removedNodes[parentNode] = ++childrenToBeRemoved;
                                }
                                else
                                {
                                    removedNodes.Add(parentNode, 1);
                                }
                            }
                        }
                    }
                    else if (evaluationMode == EvaluationMode.AddIshResultShow || evaluationMode == EvaluationMode.AddIshResultShowAndHide)
                    {
                        XmlAttribute ishResult = document.CreateAttribute(IshConditionResultAttribute);
                        ishResult.Value = IshConditionResultValueShow;
                        node.Attributes?.Append(ishResult);
                    }
                }

                // remove nodes to be removed if EvaluationMode is not AddIshResultShowAndHide and list is not empty, only these nodes will get really removed:
                if (evaluationMode == EvaluationMode.AddIshResultShowAndHide || nodesToRemove.Count == 0)
                    return;

                // Removal happens after the loop, not inside it. That keeps the node list stable
                // and lets AncestorInList see every pending removal.
                foreach (XmlNode node in nodesToRemove)
                {
                    node.ParentNode?.RemoveChild(node);
                }

                // check for consecutively removed nodes and remove whitespaces:
                List<XmlNode> whitespaceNodesToBeRemoved = new List<XmlNode>();
                // Parents that lost 100 or fewer children are never scanned.
                foreach (KeyValuePair<XmlNode, Int32> parentNode in removedNodes)
                {
                    if (parentNode.Value > MaximumConsecutiveWhiteSpaces)
                    {
                        Int32 whitespaceCount = 0;
                        foreach (XmlNode node in parentNode.Key.ChildNodes)
                        {
                            // Any non-whitespace child resets the count. Only whitespace from the
                            // 101st consecutive node onward is collected. For example, 103
                            // whitespace nodes in a row give 3 nodes to remove.
                            if (node.NodeType == XmlNodeType.Whitespace || node.NodeType == XmlNodeType.SignificantWhitespace)
                            {
                                if (whitespaceCount >= MaximumConsecutiveWhiteSpaces)
                                {
                                    whitespaceNodesToBeRemoved.Add(node);
                                }

                                ++whitespaceCount;
                            }
                            else
                            {
                                whitespaceCount = 0;
                            }
                        }
                    }
                }

                // Removal is done separately because changing ChildNodes while enumerating it
                // would break the enumeration.
                foreach (XmlNode node in whitespaceNodesToBeRemoved)
                {
                    node.ParentNode?.RemoveChild(node);
                }
            }
            catch (ConditionFilterException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new ConditionEvaluationErrorException(ex);
            }
        }

        /// <summary>
        /// Evaluates the condition attributes from the xml document while transforming it to the specified output XmlWriter.
        /// </summary>
        /// <param name="productDefinition">The properties which should be matched against the condition.</param>
        /// <param name="xmlReader">This is the input document, its condition attributes/nodes will be handled according to the specified <paramref name="evaluationMode" />.</param>
        /// <param name="xmlWriter">Where matching elements will be written to given the specified <paramref name="evaluationMode" />.</param>
        /// <param name="evaluationMode">
        /// Sets the evaluation mode for the XML document and decides which value <c>ishresult</c>-attribute should get. There are three possible values:
        /// Default, this removes all elements which don't match the condition from the XML and leave all other elements untouched.
        /// AddIshResultShow, adds the ishresult="show" attribute to all elements which did match the condition, elements which did not match the condition are removed.
        /// And AddIshResultShowAndHide, when set this adds ishresult="show" to matching elements and ishresult="hide" to non-matching elements instead of removing them from the XML.
        /// </param>
        /// <exception cref="ConditionFilterException">
        /// If the xmlDocument parameter is <see langword="null"/> an <see cref="InvalidInputParametersException" /> is thrown.
        /// </exception>
        public static void EvaluateDocument(ProductDefinition productDefinition, XmlReader xmlReader, XmlWriter xmlWriter, EvaluationMode evaluationMode)
        {
            // validate input parameters:
            if (productDefinition == null)
                throw new InvalidInputParametersException("productDefinition", "productDefinition is not initialized");
            if (xmlReader == null)
                throw new InvalidInputParametersException("xmlReader", "xmlReader is not initialized");
            if (xmlWriter == null)
                throw new InvalidInputParametersException("xmlWriter", "xmlWriter is not initialized");

            // Declared outside the loop so the count of consecutive whitespace nodes carries
            // across element boundaries. Only written elements and other non-whitespace nodes
            // reset it.
            Int32 whitespaceCount = 0;
            try
            {
                // Holds the depth of the non-matching element whose subtree is being skipped or
                // copied without evaluation.
                Int32 rootDepth = -1; // -1 means we're not skipping over children, a positive integer indicates we're inside a non-matching condition and will skip untill we find the root non-matching element's EndElement
                // The first Read moves to the first node, which may be an XML declaration or a
                // comment rather than the root element.
                xmlReader.Read(); // move to root element
                while (!xmlReader.EOF)
                {
                    if (rootDepth == -1) // we're not skipping nodes and outside a non-matching conditional XML-subtree
                    {
                        if (xmlReader.NodeType == XmlNodeType.Element)
                        {
                            Boolean isEmptyElement = xmlReader.IsEmptyElement;
                            String prefix = xmlReader.Prefix;
                            String localName = xmlReader.LocalName;
                            String ns = xmlReader.NamespaceURI;
                            Int32 depth = xmlReader.Depth;

                            Boolean handleCondition = false;
                            Boolean evaluationResult = true;
                            // Depth 0 is the root, and its condition is never evaluated, which
                            // matches the XmlDocument overload. MoveToAttribute leaves the reader
                            // on the attribute. The attribute loop below moves it again, and the
                            // Read at the end returns it to node content.
                            if (depth > 0 && xmlReader.HasAttributes && xmlReader.MoveToAttribute(IshConditionAttribute))
                            {
                                handleCondition = true;
                                String condition = xmlReader.Value;
                                evaluationResult = productDefinition.EvaluateCondition(condition);
                            }

                            // An element is written when it has no condition, when it matches, or
                            // in hide mode. Otherwise the start tag is dropped, and only a
                            // non-empty element then skips its subtree.
                            if (!handleCondition || evaluationResult || evaluationMode == EvaluationMode.AddIshResultShowAndHide)
                            {
                                // write start element:
                                xmlWriter.WriteStartElement(prefix, localName, ns);

                                // write existing attributes, skip ishresult and default attributes
                                if (xmlReader.MoveToFirstAttribute())
                                {
                                    do
                                    {
                                        // The old ishresult attribute is dropped so the element
                                        // ends up with at most one. Attributes that come only from
                                        // schema defaults are not copied.
                                        if (xmlReader.Name != IshConditionResultAttribute && !xmlReader.IsDefault)
                                        {
                                            xmlWriter.WriteAttributeString(xmlReader.Prefix, xmlReader.LocalName, xmlReader.NamespaceURI, xmlReader.Value);
                                        }
                                    }
                                    while (xmlReader.MoveToNextAttribute());
                                }

                                // write result attribute:
                                if (depth > 0 & handleCondition)
                                {
                                    if (evaluationResult && (evaluationMode == EvaluationMode.AddIshResultShow || evaluationMode == EvaluationMode.AddIshResultShowAndHide))
                                    {
                                        xmlWriter.WriteAttributeString(IshConditionResultAttribute, IshConditionResultValueShow);
                                    }
                                    else if (!evaluationResult && evaluationMode == EvaluationMode.AddIshResultShowAndHide)
                                    {
                                        xmlWriter.WriteAttributeString(IshConditionResultAttribute, IshConditionResultValueHide);
                                    }
                                }

                                // finalize empty element:
                                if (isEmptyElement)
                                {
                                    xmlWriter.WriteEndElement();
                                }

                                // reset the consecutive whitespace counter:
                                whitespaceCount = 0;
                            }

                            // Empty elements have no subtree to skip. For a non-empty element that
                            // does not match, the start tag is either dropped or, in hide mode,
                            // already written. In both cases the children are handled by skipping
                            // mode, and WriteNode there copies the closing EndElement.
                            if (!evaluationResult && !isEmptyElement)
                            {
                                rootDepth = depth; // this indicates where to stop skipping, currently looking for the EndElement of the root node
                            }

                            xmlReader.Read(); // read next
                        }
                        else if (xmlReader.NodeType == XmlNodeType.Whitespace)
                        {
                            // Whitespace beyond the maximum is read past without being written.
                            if (whitespaceCount >= MaximumConsecutiveWhiteSpaces)
                            {
                                xmlReader.Read(); // forced moveToNextNode
                                whitespaceCount ++;
                            }
                            else
                            {
                                whitespaceCount ++;
                                // WriteNode copies the node and advances the reader, so no
                                // separate Read is needed.
                                xmlWriter.WriteNode(xmlReader, false); // including attributes usually is a bug
                            }
                        }
                        else // not whitespace nor element, hopefully text, cdata, comments, entities, ...
                        {
                            whitespaceCount = 0;
                            // WriteNode copies an EndElement as well. That closes elements opened
                            // by WriteStartElement above.
                            xmlWriter.WriteNode(xmlReader, false); // including attributes usually is a bug
                        }
                    }
                    else // in between skipping mode
                    {
                        // Reaching rootDepth means this is the EndElement of the skipped element.
                        // The node is still handled below, so in hide mode its closing tag is
                        // written and in removal mode Skip passes over it.
                        if (xmlReader.Depth == rootDepth) // we're back on the root last level
                        {
                            rootDepth = -1; // indicate we're back to matching levels
                        }

                        if (evaluationMode == EvaluationMode.AddIshResultShowAndHide)
                        {
                            // In hide mode the descendants are copied unchanged. Their conditions
                            // are not evaluated and their old ishresult attributes stay.
                            xmlWriter.WriteNode(xmlReader, false); // write node thogether with its subnodes to have proper subreaderdepth calculation (Skip only works on the current depth, xmlReader.Read() doesn't work because that doesn't move to next element when possible)
                        }
                        else
                        {
                            xmlReader.Skip(); // skip node thogether with subnodes, positions xmlReader on the next sibling-or-close (Read does not skip subnodes)
                        }
                    }
                }
            }
            catch (ConditionFilterException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new ConditionEvaluationErrorException(ex);
            }
        }

        /// <summary>
        /// Evaluates the condition attributes from the xml document while transforming it to the specified output XmlDocument.
        /// </summary>
        /// <param name="productDefinition">The properties which should be matched against the condition.</param>
        /// <param name="xmlInDocument">This is the input document, its condition attributes/nodes will be handled according to the specified <paramref name="evaluationMode" />.</param>
        /// <param name="xmlOutDocument">Where matching elements will be written to given the specified <paramref name="evaluationMode" />.</param>
        /// <param name="evaluationMode">
        /// Sets the evaluation mode for the XML document and decides which value <c>ishresult</c>-attribute should get. There are three possible values:
        /// Default, this removes all elements which don't match the condition from the XML and leave all other elements untouched.
        /// AddIshResultShow, adds the ishresult="show" attribute to all elements which did match the condition, elements which did not match the condition are removed.
        /// And AddIshResultShowAndHide, when set this adds ishresult="show" to matching elements and ishresult="hide" to non-matching elements instead of removing them from the XML.
        /// </param>
        /// <exception cref="ConditionFilterException">
        /// If any of the parameters is <see langword="null"/> an <see cref="InvalidInputParametersException" /> is thrown.
        /// </exception>
        public static void EvaluateDocument(ProductDefinition productDefinition, XmlDocument xmlInDocument, XmlDocument xmlOutDocument, EvaluationMode evaluationMode)
        {
            // validate input parameters:
            if (productDefinition == null)
                throw new InvalidInputParametersException("productDefinition", "productDefinition is not initialized");
            // The null checks sit outside the try, so they throw InvalidInputParametersException
            // directly and are never wrapped.
            if (xmlInDocument == null)
                throw new InvalidInputParametersException("xmlInDocument", "xmlInDocument is not initialized");
            if (xmlOutDocument == null)
                throw new InvalidInputParametersException("xmlOutDocument", "xmlOutDocument is not initialized");
            // The output is cleared before the input is read. If both were the same object, the
            // input would be destroyed.
            if (xmlInDocument == xmlOutDocument)
                throw new InvalidInputParametersException("xmlOutDocument", "xmlOutDocument and xmlInDocument cannot be the same object");

            try
            {
                using (XmlNodeReader reader = new XmlNodeReader(xmlInDocument))
                {
                    // Any existing content of the output document is discarded, so the result
                    // replaces it rather than being appended to it.
                    if (xmlOutDocument.DocumentElement != null)
                    {
                        xmlOutDocument.RemoveAll(); // removes root
                    }                    

                    // The writer appends to the now-empty document. Disposing it commits the
                    // written content into xmlOutDocument.
                    using (XmlWriter writer = xmlOutDocument.CreateNavigator()?.AppendChild())
                    {
                        EvaluateDocument(productDefinition, reader, writer, evaluationMode);
                    }
                }
            }
            catch (ConditionFilterException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new ConditionEvaluationErrorException(ex);
            }
        }

        /// <summary>
        /// Adds a specified condition to the feature report.
        /// </summary>
        /// <param name="featureReport">The report to be extended.</param>
        /// <param name="condition">The condition of which all features need to be written to the report.</param>
        public static void ExtendFeatureReportWithCondition(FeatureReport featureReport, String condition)
        {
            if (featureReport == null)
            {
                throw new InvalidInputParametersException("featureReport", "featureReport is not initialized");
            }

            try
            {
                // An empty parse result (null) adds nothing to the report.
                ConditionTreeNode conditionTreeNode = ConditionParser.ParseCondition(condition);
                if (conditionTreeNode != null)
                {
                    conditionTreeNode.ExtendFeatureReport(featureReport);
                }
            }
            catch (ConditionFilterException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new ConditionParseErrorException(ex);
            }
        }

        /// <summary>
        /// Adds all conditions within the specified document to the feature report.
        /// </summary>
        /// <param name="featureReport">The report to be extended.</param>
        /// <param name="xmlReader">The reader containing the conditions.</param>
        public static void ExtendFeatureReportWithDocument(FeatureReport featureReport, XmlReader xmlReader)
        {
            if (featureReport == null)
            {
                throw new InvalidInputParametersException("featureReport", "featureReport is not initialized");
            }

            if (xmlReader == null)
            {
                throw new InvalidInputParametersException("xmlReader", "xmlReader is not initialized");
            }

            try
            {
                while (xmlReader.Read())
                {
                    // The root element's condition is skipped, the same as in EvaluateDocument.
                    // Conditions come only from ishcondition attributes.
                    if (xmlReader.NodeType == XmlNodeType.Element && xmlReader.Depth > 0 && xmlReader.HasAttributes && xmlReader.MoveToAttribute(IshConditionAttribute))
                    {
                        // Each attribute is parsed on its own. A ConditionFilterException thrown
                        // by one of them stops the whole scan and propagates.
                        ExtendFeatureReportWithCondition(featureReport, xmlReader.Value);
                    }
                }
            }
            catch (ConditionFilterException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new ConditionParseErrorException(ex);
            }
        }

        /// <summary>
        /// Adds all conditions within the specified XML document to the feature report.
        /// </summary>
        /// <param name="featureReport">The report to be extended.</param>
        /// <param name="xmlDocument">The XML document containing the conditions.</param>
        public static void ExtendFeatureReportWithDocument(FeatureReport featureReport, XmlDocument xmlDocument)
        {
            if (featureReport == null)
            {
                throw new InvalidInputParametersException("featureReport", "featureReport is not initialized");
            }

            if (xmlDocument == null)
            {
                throw new InvalidInputParametersException("xmlDocument", "xmlDocument is not initialized");
            }

            // The reader is disposed after the scan. Unlike the reader overload, this call is not
            // wrapped, because the overload already converts failures.
            using (XmlNodeReader reader = new XmlNodeReader(xmlDocument))
            {
                ExtendFeatureReportWithDocument(featureReport, reader);
            }
        }

        /// <summary>
        /// Validates whether the specified condition name is valid.
        /// </summary>
        /// <param name="conditionName">The condition name which should be validated.</param>
        public static void ValidateConditionName(String conditionName)
        {
            new ConditionName(conditionName).Validate();
        }

        /// <summary>
        /// Validates and returns a condition name in a format that is compatible with the product definition.
        /// </summary>
        /// <param name="conditionName">The condition name which should be transformed.</param>
        /// <returns>a condition name.</returns>
        public static String ToConditionName(String conditionName)
        {
            return new ConditionName(conditionName).InternalName;
        }

        /// <summary>
        /// Validates whether the specified condition value is valid.
        /// </summary>
        /// <param name="conditionValue">The condition value which should be validated.</param>
        public static void ValidateConditionValue(String conditionValue)
        {
            ConditionValue.Validate(conditionValue);
        }

        /// <summary>
        /// Validates and returns a condition value in a format that is compatible with the product definition.
        /// </summary>
        /// <param name="conditionValue">The condition value which should be transformed.</param>
        /// <returns>a condition value.</returns>
        public static String ToConditionValue(String conditionValue)
        {
            return new ConditionValue(conditionValue).InternalValue;
        }

        /// <summary>
        /// Tests whether a condition string value is escaped.
        /// </summary>
        /// <param name="conditionValue">The condition value which should be tested.</param>
        /// <returns>True if the condition value is escaped.</returns>
        public static Boolean IsConditionValueEscaped(String conditionValue)
        {
            return ConditionParser.IsConditionValueEscaped(conditionValue, true);
        }

        /// <summary>
        /// Escapes and returns an unescaped condition string value.
        /// </summary>
        /// <param name="conditionValue">The condition value to be escaped</param>
        /// <returns>An escaped condition string value.</returns>
        public static String EscapeConditionValue(String conditionValue)
        {
            return ConditionParser.EscapeConditionValue(conditionValue, true);
        }

        /// <summary>
        /// Unescapes and returns an escaped condition string value.
        /// </summary>
        /// <param name="conditionValue">The condition value to be unescaped</param>
        /// <returns>An unescaped condition string value.</returns>
        public static String UnescapeConditionValue(String conditionValue)
        {
            return ConditionParser.UnescapeConditionValue(conditionValue);
        }

        /// <summary>
        /// Walks up from the node's parent, so the node itself is not checked. Each step runs a
        /// linear Contains over the list.
        /// </summary>
        private static Boolean AncestorInList(XmlNode node, ICollection<XmlNode> nodeList)
        {
            if (nodeList.Count == 0)
            {
                return false;
            }

            XmlNode parent = node.ParentNode;
            while (parent != null)
            {
                if (nodeList.Contains(parent))
                {
                    return true;
                }

                parent = parent.ParentNode;
            }

            return false;
        }
    }
}
