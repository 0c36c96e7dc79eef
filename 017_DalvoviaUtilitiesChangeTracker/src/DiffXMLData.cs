/*
 * Flattens a stream of XML reader nodes into a list of DiffXMLLine entries, one per start tag, end
 * tag, text block or other markup, and gives each entry a hash number so that two documents can be
 * compared line by line. Add works as a small state machine: it holds a start tag until its
 * attributes arrive, a DOCTYPE until its values arrive, and consecutive text until some other node
 * arrives, then passes each finished line to _AddLine. _AddLine builds a hash key from the line's
 * compare text, the compare options and its place in the tree, which it tracks with a stack of
 * open start-tag indices, and it links each end tag back to its start tag. The lookup methods
 * follow those links, and Save writes the list together with its change flags.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System.Text.RegularExpressions;

namespace Dalvovia.Utilities.ChangeTracker
{
    /// <summary>
    /// All supported xml compare options
    /// </summary>
    [Flags]
    public enum XMLCompareOptions : int
    {
        /// <summary>
        /// No options
        /// </summary>
        Default = 0,
        /// <summary>
        /// Trim the text
        /// </summary>
        TrimSpace = 1,
        /// <summary>
        /// Ignore case while comparing
        /// </summary>
        IgnoreCase = 2,
        /// <summary>
        /// Ignore all spaces while comparing
        /// </summary>
        IgnoreSpace = 4,
        /// <summary>
        /// Do not compare individual words
        /// </summary>
        NoWordCompare = 128,
        /// <summary>
        /// Ignore condition attributes while comparing
        /// </summary>
        IgnoreConditionAttributes = 256
    };

    /// <summary>
    /// Stores information about the XML
    /// </summary>
    class DiffXMLData : DiffData
    {
        /// <summary>
        /// Bit flags that are tested with (options &amp; flag) == flag. The same bits are also
        /// passed to the base class as TextCompareOptions.
        /// </summary>
        XMLCompareOptions _xmlCompareOptions;
        string[] _elementsForParentPropagation;
        /// <summary>
        /// Maps element names to their position in the configured array. Only whether a key is
        /// present matters. It stays null when the setting is null or empty, and the lookups then
        /// return false.
        /// </summary>
        Hashtable _elementsForParentPropagationHashTable;
        string[] _elementsToSkipChildrenPropagation;
        Hashtable _elementsToSkipChildrenPropagationHashTable;
        string[] _attributesToIgnore;
        Hashtable _attributesToIgnoreHashTable;
        /// <summary>
        /// Indices into _diffLines of the start tags that are still open. The top is the parent of
        /// the next line added, and the -1 sentinel at the bottom means no parent element.
        /// </summary>
        Stack<int> _parentElementIndexStack;
        /// <summary>
        /// Attribute name and value pairs of the start tag or DOCTYPE being buffered. The sorted
        /// order makes the output order independent of document order.
        /// </summary>
        SortedList<string, string> _attributeList;
        /// <summary>
        /// The top holds the value of the nearest enclosing id attribute, or an empty string when
        /// there is none. Each start tag pushes a copy of the top, and each end tag pops it.
        /// </summary>
        Stack<string> _idStack;
        /// <summary>
        /// Name of the start tag waiting for its attributes. It is non-null only between an Element
        /// node and the next node that is not part of its attributes.
        /// </summary>
        string _currInsideStartElement;
        string _currInsideAttribute;
        /// <summary>
        /// Name of the DOCTYPE whose PUBLIC/SYSTEM values and text are still being collected.
        /// </summary>
        string _currInsideDocType;
        string _currDocTypeText;
        /// <summary>
        /// Text gathered from consecutive Text nodes. It is flushed by _HandleTextEnd when any
        /// other kind of node arrives.
        /// </summary>
        string _currInsideText;
        SortedList<string, string> _curIgnoredAttributes;
        /// <summary>
        /// Set from the reader for the pending start tag. It tells Add to create an end tag when
        /// the reader does not send one.
        /// </summary>
        bool _isEmptyElement;

        /// <summary>
        /// Element name of the first start tag that has no parent element.
        /// </summary>
        public string RootNode { get; private set; }

        /// <summary>
        /// Depth passed in with the most recent start tag. Add compares it with the depth of an
        /// incoming end tag to decide whether that end tag closes the pending empty element.
        /// </summary>
        public int ElementDepth { get; private set; }

        #region DiffData overrides

        /// <summary>
        /// Returns the XML option bits reinterpreted as TextCompareOptions. Bits with no
        /// TextCompareOptions name, such as NoWordCompare, are carried along as plain values.
        /// </summary>
        public TextCompareOptions GetTextCompareOptions
        {
            get { return (TextCompareOptions)_xmlCompareOptions; }
        }

        /// <summary>
        /// Stores one finished line and gives it a hash number, a parent index and an id. Lines
        /// with the same key receive the same number, through the hash table inherited from the
        /// base class.
        /// </summary>
        private void _AddLine(DiffXMLLine diffXMLLine)
        {
            // First we should add the XML declaration since the ISHOnline2LocProcessor 
            // and the view in the web may rely on this to verify certain operations
            if (_diffLines.Count == 0 && diffXMLLine.dataType != XmlNodeType.XmlDeclaration)
                _AddLine(new DiffXMLLine("<?xml version=\"1.0\" encoding=\"utf-16\"?>", XmlNodeType.XmlDeclaration, false));

            // Newlines are replaced only in the key. The line's own data keeps them.
            string modifiedData = diffXMLLine.compareData.Replace('\n', ' ');
            // Both values are read from the stack tops before this line pushes or pops anything.
            // For an end tag, parentElementIndex therefore holds the index of its own start tag.
            diffXMLLine.idOfAncestorOrSelf = _idStack.Peek();
            diffXMLLine.parentElementIndex = _parentElementIndexStack.Peek();

            object match;

            switch (diffXMLLine.dataType)
            {
                // Trimming, whitespace collapsing and lower-casing apply only to text lines and to
                // the None copy that follows each text line. Tags, comments and other markup are
                // hashed exactly as given.
                case XmlNodeType.None:
                case XmlNodeType.Text:
                    #region Apply Options
                    if ((int)XMLCompareOptions.TrimSpace == ((int)_xmlCompareOptions & (int)XMLCompareOptions.TrimSpace))
                        modifiedData = modifiedData.Trim();
                    if ((int)XMLCompareOptions.IgnoreSpace == ((int)_xmlCompareOptions & (int)XMLCompareOptions.IgnoreSpace))
                        modifiedData = Regex.Replace(modifiedData, @"\s+", " ");
                    if ((int)XMLCompareOptions.IgnoreCase == ((int)_xmlCompareOptions & (int)XMLCompareOptions.IgnoreCase))
                        modifiedData = modifiedData.ToLower();
                    #endregion
                    break;
            }

            // For the root element, only its name is used in the key, so changes to the root's
            // attributes never stop the two roots from matching.
            if (diffXMLLine.parentElementIndex == -1 && diffXMLLine.dataType == XmlNodeType.Element)
            {
                this.RootNode = diffXMLLine.GetElementName();
                modifiedData = "<" + this.RootNode + ">";
            }

            switch (diffXMLLine.dataType)
            {
                case XmlNodeType.Element:
                    // Pushes the index this line is about to receive, because it equals
                    // _diffLines.Count before the Add at the end of this method.
                    _parentElementIndexStack.Push(_diffLines.Count);
                    break;
                case XmlNodeType.EndElement:
                    // After the pop, the start tag at parentElementIndex records this end tag's
                    // index in its endElementIndex. The later lookups use that field to treat an
                    // element as closed.
                    _parentElementIndexStack.Pop();
                    ((DiffXMLLine)_diffLines[diffXMLLine.parentElementIndex]).endElementIndex = _diffLines.Count;
                    break;
            }

            // Ties the key to the tree position. For example, a child tag of a root tag at index 1
            // gets "<p> :depth=3:parentmatch=<root hash>", because its own push raises the stack
            // count from 2 to 3. The same text under a different parent therefore gets a different
            // key.
            if (diffXMLLine.parentElementIndex > -1)
                modifiedData += " :depth=" + Convert.ToString(_parentElementIndexStack.Count) + ":parentmatch=" + ((DiffXMLLine)_diffLines[diffXMLLine.parentElementIndex]).hashIndex;

            // Hashtable returns null for a missing key. A new key gets Count + 1, so the first
            // distinct key is numbered 1. The table is supplied to the constructor, so any other
            // instance built with the same table numbers equal keys in the same way.
            match = _hashTable[modifiedData];
            if (match == null)
            {
                int nHash = _hashTable.Count + 1;
                _hashTable[modifiedData] = nHash;
                diffXMLLine.hashIndex = nHash;
            }
            else
                diffXMLLine.hashIndex = (int)match;

            _diffLines.Add(diffXMLLine);
        }

        /// <summary>
        /// Emits the buffered start tag. The data field gets every attribute, while the compare
        /// text leaves out ignored attributes, so ignored attributes stay in the output but do not
        /// affect the hash.
        /// </summary>
        private void _HandleStartElementEnd()
        {
            string id = _idStack.Peek();
            DiffXMLLine diffXMLLine;
            string startElementWithAttributes = "";
            _curIgnoredAttributes = new SortedList<string, string>();
            string modifiedData = "<" + _currInsideStartElement;
            startElementWithAttributes = "<" + _currInsideStartElement;

            #region Ignore attributes
            string currAttr, currValue;
            string currAttrValue;
            #region Handle the modified data
            // Attributes are visited in the sorted order of _attributeList, so two start tags that
            // differ only in attribute order produce the same line.
            foreach (var kvp in _attributeList)
            {
                currAttr = kvp.Key;
                currValue = kvp.Value;
                currAttrValue = XMLAttributeValue(currValue);

                modifiedData += " " + currAttr + "=\"" + currAttrValue + "\"";
                // Only the compare text skips ignored attributes. modifiedData above always
                // contains them.
                if (!IsAttributeToIgnore(currAttr))
                {
                    startElementWithAttributes += " " + currAttr + "=\"" + currAttrValue + "\"";
                }
            }
            #endregion
            #endregion

            modifiedData += ">";
            startElementWithAttributes += ">";
            // Here the first argument becomes the line's data and the second becomes compareData,
            // which _AddLine hashes.
            diffXMLLine = new DiffXMLLine(modifiedData, startElementWithAttributes, XmlNodeType.Element, _isEmptyElement);
            _AddLine(diffXMLLine);

            // Clears the buffer so that the next node is no longer treated as part of this tag.
            _currInsideStartElement = null;
            _currInsideAttribute = null;
            _isEmptyElement = false;

            _attributeList.Clear();
        }

        /// <summary>
        /// Rebuilds the DOCTYPE from its buffered values. With PUBLIC "p" and SYSTEM "s", sorting
        /// puts PUBLIC first and gives "&lt;!DOCTYPE name PUBLIC \"p\"", then SYSTEM appends only "
        /// \"s\"", so the result is "&lt;!DOCTYPE name PUBLIC \"p\" \"s\"&gt;".
        /// </summary>
        private void _HandleDocTypeEnd()
        {
            DiffXMLLine diffXMLLine;
            string docTypeWithAttributes = "<!DOCTYPE " + _currInsideDocType;
            foreach (var attribute in _attributeList)
            {
                // Once a PUBLIC or SYSTEM keyword has been written, a following PUBLIC or SYSTEM
                // value is written without its keyword.
                if ((docTypeWithAttributes.IndexOf("PUBLIC") >= 0 || docTypeWithAttributes.IndexOf("SYSTEM") >= 0) && (attribute.Key.Equals("SYSTEM") || attribute.Key.Equals("PUBLIC")))
                    docTypeWithAttributes += " \"" + attribute.Value + "\"";
                else
                    docTypeWithAttributes = docTypeWithAttributes + " " + attribute.Key + " \"" + attribute.Value + "\"";
            }

            docTypeWithAttributes += ">";
            diffXMLLine = new DiffXMLLine(docTypeWithAttributes, XmlNodeType.DocumentType, false);
            _AddLine(diffXMLLine);

            _currInsideDocType = null;
            _currInsideAttribute = null;
            _currDocTypeText = null;
            _attributeList.Clear();
        }

        /// <summary>
        /// Each text block is stored as two lines: the Text line and a None-typed copy of it.
        /// </summary>
        private void _HandleTextEnd()
        {
            DiffXMLLine diffXMLLine = new DiffXMLLine(_currInsideText, XmlNodeType.Text, false);
            _AddLine(diffXMLLine);

            // The copy has the same compare text and is added under the same stack state, so its
            // key and hash number match the Text line's.
            DiffXMLLine diffXMLLineEnd = new DiffXMLLine(diffXMLLine);
            diffXMLLineEnd.dataType = XmlNodeType.None;
            _AddLine(diffXMLLineEnd);

            _currInsideText = null;
        }

        /// <summary>
        /// Receives nodes in reader order. Pending start-tag, DOCTYPE and text buffers are closed
        /// first, in that order, and only then is the incoming node itself handled by the switch
        /// below.
        /// </summary>
        public void Add(DiffXMLLine diffXMLLine, int elementDepth)
        {
            // An Attribute node, or the Text node that carries an attribute's value, keeps the
            // start tag open. Any other node closes the start tag.
            if ((_currInsideStartElement != null) &&
              (diffXMLLine.dataType != XmlNodeType.Attribute)
            )
            {
                if ((_currInsideAttribute == null) || (diffXMLLine.dataType != XmlNodeType.Text))
                    if (_isEmptyElement == true)
                    {
                        // When an empty element is followed by something other than its matching
                        // end tag at the same depth, an end tag is created. The recursive call
                        // closes the start tag, adds the "</name>" line and pops the id, and then
                        // this call goes on with the current node.
                        if ((diffXMLLine.dataType != XmlNodeType.EndElement) || (ElementDepth != elementDepth))
                            Add(new DiffXMLLine(GetElementName(_currInsideStartElement), XmlNodeType.EndElement, true), ElementDepth);
                        else
                            _HandleStartElementEnd();
                    }
                    else
                        // XMLNODE is close tag for ELEMENT
                        _HandleStartElementEnd();
            }

            // The DOCTYPE's own text value is collected and then dropped here. Any other node
            // except attribute traffic ends the DOCTYPE.
            if (_currInsideDocType != null && diffXMLLine.dataType != XmlNodeType.Attribute)
                if ((_currInsideAttribute == null) || (diffXMLLine.dataType != XmlNodeType.Text))
                    // XMLNODE is a DOCTYPE value
                    if (diffXMLLine.dataType == XmlNodeType.Text)
                    {
                        if (diffXMLLine.data != string.Empty)
                            _currDocTypeText += diffXMLLine.data;
                        return;
                    }
                    else
                        // XMLNODE ends the DOCTYPE
                        _HandleDocTypeEnd();

            if (_currInsideText != null)
            {
                // In XMLNODE processing instruction, so get out rest of trimming process
                if (diffXMLLine.dataType == XmlNodeType.ProcessingInstruction)
                    return;

                // In XMLNODE text so no new ELEMENT node yet (START ELEMENT = ELEMENT_END text ELEMENT_END)
                if (diffXMLLine.dataType == XmlNodeType.Text)
                {
                    _currInsideText += diffXMLLine.data;
                    return;
                }
                // XMLNODE is a new element, this we found the END of the element TEXT BLOCK.
                // and we can let the process fall down to add this Text node now.
                else
                    _HandleTextEnd();
            }


            switch (diffXMLLine.dataType)
            {
                case XmlNodeType.Text:
                    // any ELEMENT this TEXT is (only structurually maintained) part of
                    if (_currInsideAttribute != null)
                    {
                        _attributeList.Add(_currInsideAttribute, diffXMLLine.data);
                        // An id value replaces the copy pushed for this element, so the element
                        // and its descendants report this id through idOfAncestorOrSelf.
                        if (_currInsideAttribute == "id")
                        {
                            _idStack.Pop();
                            _idStack.Push(diffXMLLine.data);
                        }
                        _currInsideAttribute = null;
                        return;
                    }
                    _currInsideText = diffXMLLine.data;
                    return;
                case XmlNodeType.Attribute:
                    _currInsideAttribute = diffXMLLine.data;
                    return;
                case XmlNodeType.Element:
                    _currInsideStartElement = diffXMLLine.data;
                    _isEmptyElement = diffXMLLine.isEmptyElement;
                    ElementDepth = elementDepth;
                    _currInsideAttribute = null;
                    // The element inherits the enclosing id until an id attribute of its own
                    // replaces it.
                    _idStack.Push(_idStack.Peek());
                    return;
                case XmlNodeType.EndElement:
                    // Only data gets the markup. compareData still holds the bare name, and
                    // _AddLine builds the key from compareData.
                    diffXMLLine.data = "</" + diffXMLLine.data + ">";
                    _AddLine(diffXMLLine);
                    _idStack.Pop();
                    return;
                case XmlNodeType.Comment:
                    diffXMLLine.data = "<!-- " + diffXMLLine.data + " -->";
                    _AddLine(diffXMLLine);
                    return;
                case XmlNodeType.CDATA:
                    diffXMLLine.data = "<![CDATA[" + diffXMLLine.data + "]]>";
                    _AddLine(diffXMLLine);
                    return;
                case XmlNodeType.Notation:
                    diffXMLLine.data = "<!NOTATION " + diffXMLLine.data + " >";
                    _AddLine(diffXMLLine);
                    return;
                case XmlNodeType.ProcessingInstruction:
                    diffXMLLine.data = "<?" + diffXMLLine.data + "?>";
                    _AddLine(diffXMLLine);
                    return;
                case XmlNodeType.XmlDeclaration:
                    diffXMLLine.data = "<?xml " + diffXMLLine.data + " ?>";
                    _AddLine(diffXMLLine);
                    return;
                case XmlNodeType.EntityReference:
                    diffXMLLine.data = "&" + diffXMLLine.data + ";";
                    _AddLine(diffXMLLine);
                    return;
                // Can only occur once per tag instance, so we don't have to worry about any attribute or text later on, process it right away.
                // When we find an end tag we must make sure it gets emptied from our buffers.
                case XmlNodeType.DocumentType:
                    _currInsideDocType = diffXMLLine.data;
                    return;
                case XmlNodeType.SignificantWhitespace:
                    _AddLine(diffXMLLine);
                    return;
                case XmlNodeType.Document:
                    return;
                // Node kinds that have no case, such as Whitespace or Entity, throw
                // NotSupportedException.
                default:
                    throw new System.NotSupportedException();
            }
        }

        /// <summary>
        /// Returns the name up to the first space, removing a surrounding "&lt;" and "&gt;" when
        /// the string starts with "&lt;". For the raw names Add passes in, the name is returned
        /// unchanged.
        /// </summary>
        private string GetElementName(string str)
        {
            string element = str;
            if (element[0] == '<')
                element = str.Substring(1, str.Length - 2);
            int spaceIndex = element.IndexOf(' ');
            if (spaceIndex > 0)
                element = element.Substring(0, spaceIndex);
            return element;
        }

        /// <summary>
        /// The two stacks start with sentinel entries, so Peek in _AddLine always has a value, even
        /// for the first line.
        /// </summary>
        public DiffXMLData(int capacity, Hashtable hashTable, XMLCompareOptions xmlCompareOptions, Settings changeTrackerSettings)
          : base(capacity, hashTable, (TextCompareOptions)xmlCompareOptions)
        {
            var elementsForParentPropagation = changeTrackerSettings.ElementsForParentPropagation;
            var elementsToSkipChildrenPropagation = changeTrackerSettings.ElementsToSkipChildrenPropagation;
            var attributesToIgnore = changeTrackerSettings.AttributesToIgnore;
            
            
                _xmlCompareOptions = xmlCompareOptions;
            _idStack = new Stack<string>();
            _idStack.Push("");
            _parentElementIndexStack = new Stack<int>();
            _parentElementIndexStack.Push(-1);
            _attributeList = new SortedList<string, string>();

            _elementsForParentPropagation = elementsForParentPropagation;
            if (_elementsForParentPropagation != null && _elementsForParentPropagation.Length > 0)
            {
                _elementsForParentPropagationHashTable = new Hashtable(_elementsForParentPropagation.Length);
                for (int i = 0; i < _elementsForParentPropagation.Length; i++)
                    _elementsForParentPropagationHashTable[_elementsForParentPropagation[i]] = i;
            }

            _elementsToSkipChildrenPropagation = elementsToSkipChildrenPropagation;
            if (_elementsToSkipChildrenPropagation != null && _elementsToSkipChildrenPropagation.Length > 0)
            {
                _elementsToSkipChildrenPropagationHashTable = new Hashtable(_elementsToSkipChildrenPropagation.Length);
                for (int i = 0; i < _elementsToSkipChildrenPropagation.Length; i++)
                    _elementsToSkipChildrenPropagationHashTable[_elementsToSkipChildrenPropagation[i]] = i;
            }
            // Copy the attributes to ignore from the given context
            _attributesToIgnore = attributesToIgnore;
            _attributesToIgnoreHashTable = new Hashtable();
            // With IgnoreConditionAttributes set, two fixed attribute names are added to the
            // ignore table along with the configured names.
            if ((int)XMLCompareOptions.IgnoreConditionAttributes == ((int)_xmlCompareOptions & (int)XMLCompareOptions.IgnoreConditionAttributes))
            {
                _attributesToIgnoreHashTable.Add("ishcondition", 0);
                _attributesToIgnoreHashTable.Add("ishresult", 1);
            }
            if (_attributesToIgnore != null && _attributesToIgnore.Length > 0)
            {
                for (int i = 0; i < _attributesToIgnore.Length; i++)
                    _attributesToIgnoreHashTable[_attributesToIgnore[i]] = i + 2;
            }
        }

        public DiffXMLLine this[int index]
        {
            get { return (DiffXMLLine)_diffLines[index]; }
        }

        /// <summary>
        /// Returns true only when elementName appears in the configured parent-propagation list.
        /// </summary>
        public bool IsElementForParentPropagation(string elementName)
        {
            if (_elementsForParentPropagationHashTable == null)
                return false;
            object obj = null;
            if (_elementsForParentPropagationHashTable.ContainsKey(elementName))
                obj = _elementsForParentPropagationHashTable[elementName];
            return obj != null;
        }

        /// <summary>
        /// Walks up the parent links from the line at index, excluding the line itself, and returns
        /// true at the first closed ancestor whose name is in the skip-children list. The loop
        /// stops at a line whose parent index is not above 0, so it checks the root element but
        /// goes no further.
        /// </summary>
        public bool HasAncestorElementToSkipChildrenPropagation(int index)
        {
            if (_elementsToSkipChildrenPropagationHashTable == null)
                return false;
            object obj = null;
            try
            {
                int ancestorIndex = index;

                while (this[ancestorIndex].parentElementIndex > 0)
                {
                    ancestorIndex = this[ancestorIndex].parentElementIndex;
                    // Only ancestors that have a recorded end tag, or that are empty elements, are
                    // checked.
                    if (this[ancestorIndex].endElementIndex > -1 || this[ancestorIndex].isEmptyElement)
                    {
                        string elementName = this[ancestorIndex].GetElementName();
                        if (!String.IsNullOrEmpty(elementName) && _elementsToSkipChildrenPropagationHashTable.ContainsKey(elementName))
                            obj = _elementsToSkipChildrenPropagationHashTable[elementName];
                        if (obj != null)
                            break;
                    }
                }
            }
            catch (Exception)
            {
                // An index outside the list makes the indexer throw, and this catch turns that
                // into a false result.
                obj = null;
            }
            return obj != null;
        }

        public bool IsElementToSkipChildrenPropagation(int index)
        {
            if (_elementsToSkipChildrenPropagationHashTable == null)
                return false;
            object obj = null;
            string elementName = this[index].GetElementName();
            if (_elementsToSkipChildrenPropagationHashTable.ContainsKey(elementName))
                obj = _elementsToSkipChildrenPropagationHashTable[elementName];
            return obj != null;
        }

        public bool IsElementToSkipChildrenPropagation(string elementName)
        {
            if (_elementsToSkipChildrenPropagationHashTable == null)
                return false;
            // Hashtable returns null for a missing key, so a name that is not configured gives
            // false.
            return _elementsToSkipChildrenPropagationHashTable[elementName] != null;
        }

        private bool IsAttributeToIgnore(string attribute)
        {
            if (_attributesToIgnoreHashTable == null)
                return false;
            return _attributesToIgnoreHashTable[attribute] != null;
        }

        /// <summary>
        /// Escapes double quotes because _HandleStartElementEnd writes each value inside double
        /// quotes. An empty value is returned as it is. A null value makes Equals throw, and the
        /// catch returns it unchanged.
        /// </summary>
        private string XMLAttributeValue(string attributeValue)
        {
            try
            {
                if (attributeValue.Equals(string.Empty))
                    return attributeValue;
                else
                    return attributeValue.Replace("\"", "&quot;");
            }
            catch
            {
                return attributeValue;
            }
        }

        public void Save(string filePath)
        {
            try
            {
                System.IO.StreamWriter sw = System.IO.File.CreateText(filePath);
                sw.WriteLine("###  MCL  Description");
                sw.WriteLine("----------------------------------------------------------------------------------------------");
                for (int i = 0; i < _diffLines.Count; i++)
                {
                    sw.Write(String.Format("{0} ", i.ToString().PadLeft(3, ' ')));
                    sw.Write('[');
                    sw.Write(this[i].modified ? 'M' : ' ');
                    sw.Write(this[i].modifiedcalc ? 'C' : ' ');
                    sw.Write(this[i].modifiedSkip ? 'S' : ' ');
                    sw.Write("]\t");
                    sw.WriteLine(this[i].data);
                }
                sw.Flush();
                sw.Close();
            }
            catch (Exception)
            {
            }
        }

        #endregion
    }
}
