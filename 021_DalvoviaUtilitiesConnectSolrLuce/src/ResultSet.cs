/*
 * Turns an XML search response into a list of typed documents in one streaming pass started from
 * the constructor. Initialize reads the total hit count from the result element and hands each doc
 * element to AddResultSetEntry, which reads fields until the closing doc tag. Scalar converters
 * build one value object per field, and an array field collects all its children in one object.
 * Each reader method leaves the reader on a field's closing tag, so the enclosing loop resumes at
 * the next sibling.
 */
#region using

using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml;

#endregion

namespace Dalvovia.Utilities.Connect.SolrLucene
{
    public class ResultSet
    {
        private readonly string _xmlSolrLuceneResult;
        private readonly List<ResultSetEntry> _entries;

        /// <summary>
        /// Taken from numFound, so it can exceed Count when the response holds only part of the
        /// matches, and it stays 0 when no result element is read.
        /// </summary>
        public long TotalHits { get; private set; }
        public long Count => _entries.Count;

        public ResultSet(string xmlSolrLuceneResult)
        {
            this._xmlSolrLuceneResult = xmlSolrLuceneResult;
            this._entries = new List<ResultSetEntry>();
            this.TotalHits = 0;
            // Parsing runs here, so malformed XML or an unparsable field value throws from the
            // constructor.
            Initialize();
        }

        /// <summary>
        /// A public GetEnumerator lets foreach walk the entries in document order even without
        /// IEnumerable.
        /// </summary>
        public IEnumerator<ResultSetEntry> GetEnumerator()
        {
            return _entries.GetEnumerator();
        }

        private void Initialize()
        {
            StringReader stringReader = null;

            try
            {
                stringReader = new StringReader(_xmlSolrLuceneResult);
                var xmlReaderSettings = new XmlReaderSettings();
                xmlReaderSettings.IgnoreComments = true;
                xmlReaderSettings.IgnoreProcessingInstructions = true;
                xmlReaderSettings.IgnoreWhitespace = false;
                xmlReaderSettings.CloseInput = true;

                using (XmlReader xmlReader = XmlReader.Create(stringReader, xmlReaderSettings))
                {
                    // With CloseInput the XmlReader now owns the StringReader, so the reference is
                    // cleared, and the finally block disposes it only if XmlReader.Create threw
                    // first.
                    stringReader = null;

                    while (xmlReader.Read())
                    {
                        if (xmlReader.NodeType != XmlNodeType.Element) continue;
                        // Names are compared in lower case, so Result or DOC also match. Elements
                        // inside a doc are consumed by AddResultSetEntry and never reach this
                        // switch.
                        switch (xmlReader.Name.ToLower())
                        {
                            case "result":
                                // A missing numFound gives null, which Convert.ToInt64 turns into
                                // 0, while non-numeric text throws.
                                TotalHits = Convert.ToInt64(xmlReader.GetAttribute("numFound"));
                                break;
                            case "doc":
                                AddResultSetEntry(xmlReader);
                                break;
                        }
                    }
                }
            }
            finally
            {
                stringReader?.Dispose();
            }
        }

        /// <summary>
        /// The entry is added before its fields are read, so it is listed even when it has no
        /// fields. Reading starts after the doc start tag and returns on the doc end tag, where
        /// Initialize's next Read continues.
        /// </summary>
        private void AddResultSetEntry(XmlReader xmlReader)
        {
            var resultSetEntry = new ResultSetEntry();
            _entries.Add(resultSetEntry);

            while (xmlReader.Read())
            {
                switch (xmlReader.NodeType)
                {
                    case XmlNodeType.Element:
                        switch (xmlReader.Name.ToLower())
                        {
                            case "long":
                            case "int":
                                resultSetEntry.Add(ConvertLongNodeToResultFieldValue(xmlReader));
                                break;
                            case "double":
                            case "float":
                                resultSetEntry.Add(ConvertDoubleNodeToResultFieldValue(xmlReader));
                                break;
                            case "date":
                                resultSetEntry.Add(ConvertDateNodeToResultFieldValue(xmlReader));
                                break;
                            case "arr":
                                var arrayFieldValue = ConvertArrayNodeToResultFieldValue(xmlReader);
                                if (arrayFieldValue != null)
                                    resultSetEntry.Add(arrayFieldValue);
                                break;
                            // Any element name not matched above, str included, is stored as raw
                            // text.
                            default: //"str":
                                resultSetEntry.Add(ConvertStringNodeToResultFieldValue(xmlReader));
                                break;
                        }
                        break;
                    // Closing tags of fields also arrive here, and only the doc end tag, matched
                    // case-sensitively, ends the entry.
                    case XmlNodeType.EndElement:
                        if(xmlReader.Name == "doc")
                            return;
                        break;
                }
            }
        }

        /// <summary>
        /// ReadString gathers the element's text and normally leaves the reader on the field's end
        /// tag, which the outer loop then steps past. ReadEndElement runs only when the reader is
        /// elsewhere, and the double and date converters follow the same pattern.
        /// </summary>
        private ResultFieldValue ConvertLongNodeToResultFieldValue(XmlReader xmlReader)
        {
            var resultLongFieldValue = new ResultLongFieldValue(xmlReader.GetAttribute("name"));
            resultLongFieldValue.Add(xmlReader.ReadString());
            if (xmlReader.NodeType != XmlNodeType.EndElement)
                xmlReader.ReadEndElement();
            return resultLongFieldValue;
        }

        private ResultFieldValue ConvertDoubleNodeToResultFieldValue(XmlReader xmlReader)
        {
            var resultDoubleFieldValue = new ResultDoubleFieldValue(xmlReader.GetAttribute("name"));
            resultDoubleFieldValue.Add(xmlReader.ReadString());
            if (xmlReader.NodeType != XmlNodeType.EndElement)
                xmlReader.ReadEndElement();
            return resultDoubleFieldValue;
        }

        private ResultFieldValue ConvertDateNodeToResultFieldValue(XmlReader xmlReader)
        {
            var resultDateFieldValue = new ResultDateFieldValue(xmlReader.GetAttribute("name"));
            resultDateFieldValue.Add(xmlReader.ReadString());
            if (xmlReader.NodeType != XmlNodeType.EndElement)
                xmlReader.ReadEndElement();
            return resultDateFieldValue;
        }

        /// <summary>
        /// This converter also accepts a self-closing element. ReadString yields an empty string,
        /// and because there is no separate end tag, the IsEmptyElement check skips ReadEndElement.
        /// </summary>
        private ResultFieldValue ConvertStringNodeToResultFieldValue(XmlReader xmlReader)
        {
            var resultStringFieldValue = new ResultStringFieldValue(xmlReader.GetAttribute("name"));
            resultStringFieldValue.Add(xmlReader.ReadString());
            if (xmlReader.NodeType != XmlNodeType.EndElement && !xmlReader.IsEmptyElement)
                xmlReader.ReadEndElement();
            return resultStringFieldValue;
        }

        /// <summary>
        /// Returns null for a self-closing or childless array, and the caller then adds no field,
        /// so a later lookup of it gives null.
        /// </summary>
        private ResultFieldValue ConvertArrayNodeToResultFieldValue(XmlReader xmlReader)
        {
            ResultFieldValue resultFieldValue = null;
            string fieldName = xmlReader.GetAttribute("name");
            if (xmlReader.IsEmptyElement)
                return resultFieldValue;

            // The first child's tag fixes the value type, and later children go through that same
            // object's Add whatever their tag. Children long 3 and long 7 give one
            // ResultLongFieldValue holding 3 and 7, while a str child followed by a long child
            // gives strings only.
            while (xmlReader.Read())
            {
                switch (xmlReader.NodeType)
                {
                    case XmlNodeType.Element:
                        switch (xmlReader.Name.ToLower())
                        {
                            case "long":
                            case "int":
                                if (resultFieldValue == null)
                                    resultFieldValue = new ResultLongFieldValue(fieldName);
                                resultFieldValue.Add(xmlReader.ReadString());
                                if (xmlReader.NodeType != XmlNodeType.EndElement)
                                    xmlReader.ReadEndElement();
                                break;
                            case "double":
                            case "float":
                                if (resultFieldValue == null)
                                    resultFieldValue = new ResultDoubleFieldValue(fieldName);
                                resultFieldValue.Add(xmlReader.ReadString());
                                if (xmlReader.NodeType != XmlNodeType.EndElement)
                                    xmlReader.ReadEndElement();
                                break;
                            case "date":
                                if (resultFieldValue == null)
                                    resultFieldValue = new ResultDateFieldValue(fieldName);
                                resultFieldValue.Add(xmlReader.ReadString());
                                if (xmlReader.NodeType != XmlNodeType.EndElement)
                                    xmlReader.ReadEndElement();
                                break;
                            default: //"str":
                                if (resultFieldValue == null)
                                    resultFieldValue = new ResultStringFieldValue(fieldName);
                                resultFieldValue.Add(xmlReader.ReadString());
                                if (xmlReader.NodeType != XmlNodeType.EndElement && !xmlReader.IsEmptyElement)
                                    xmlReader.ReadEndElement();
                                break;
                        }
                        break;
                    // Child end tags are passed over by ReadString and the following Read, so the
                    // first end tag seen here is the array's own.
                    case XmlNodeType.EndElement:
                        return resultFieldValue;
                }
            }

            return resultFieldValue;
        }
    }
}
