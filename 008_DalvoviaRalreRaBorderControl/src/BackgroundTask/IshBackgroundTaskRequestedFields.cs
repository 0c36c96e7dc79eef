/*
 * Holds the fields requested for background tasks, built from an XML string, from a node iterator
 * or one field at a time. Every path goes through AddIshField, which fills two maps. One is keyed
 * by level, element and value type and backs enumeration and Count. The other groups fields by
 * level and backs HasLevel.
 */
using System;
using System.Collections.Generic;
using System.Xml.XPath;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.Utilities.Common.Helpers;

namespace Dalvovia.RalreRa.BorderControl.BackgroundTask
{
    public class IshBackgroundTaskRequestedFields
    {
        /// <summary>
        /// Fields grouped by level. Every added field is appended here, even one whose key already
        /// exists in _ishFields.
        /// </summary>
        private Dictionary<ISHBackgroundTaskLevel, List<IshBackgroundTaskRequestedField>> _ishFieldsByLevel =
                new Dictionary<ISHBackgroundTaskLevel, List<IshBackgroundTaskRequestedField>>();

        /// <summary>
        /// Keys come from CreateIshFieldsKey and compare ordinally, so keys that differ only in
        /// case stay distinct. The first field added under a key is the one kept.
        /// </summary>
        private Dictionary<string, IshBackgroundTaskRequestedField> _ishFields =
                new Dictionary<string, IshBackgroundTaskRequestedField>(StringComparer.Ordinal);

        public System.Collections.Generic.IEnumerator<IshBackgroundTaskRequestedField> GetEnumerator()
        {
            return _ishFields.Values.GetEnumerator();
        }

        public int Count
        {
            get { return _ishFields.Count; }
        }

        public IshBackgroundTaskRequestedFields()
        {
            //do nothing empty ctor    
        }

        /// <summary>
        /// A null or empty string leaves the collection empty.
        /// </summary>
        public IshBackgroundTaskRequestedFields(string xmlIshFields)
        {
            if (!string.IsNullOrEmpty(xmlIshFields))
            {
                using (var xmlReader = IshXmlHelper.CreateXmlReader(xmlIshFields))
                {
                    var requestedDocument = new XPathDocument(xmlReader);
                    FillIshFields(requestedDocument.CreateNavigator());
                }
            }
        }

        public IshBackgroundTaskRequestedFields(XPathNodeIterator ishFields)
        {
            InitializeFromXml(ishFields);
        }

        public void Add(IshBackgroundTaskRequestedField ishField)
        {
            AddIshField(ishField);
        }

        private static string CreateIshFieldsKey(string element, ISHBackgroundTaskLevel level, IshValueType ishValueType)
        {
            // Joins level, element and value type with the "=" separator, so the same element
            // requested at two levels or with two value types gives two keys.
            return level.ToStringFast() + Constants.KeyFieldsDictionarySeparator +
                   (element + Constants.KeyFieldsDictionarySeparator) + ishValueType.ToStringFast();
        }

        public bool HasLevel(ISHBackgroundTaskLevel level)
        {
            return _ishFieldsByLevel.ContainsKey(level);
        }

        private void AddIshField(IshBackgroundTaskRequestedField ishField)
        {
            var ishFieldsKey = CreateIshFieldsKey(ishField.Element, ishField.Level, ishField.ValueType);
            if (!_ishFields.ContainsKey(ishFieldsKey))
            {
                _ishFields.Add(ishFieldsKey, ishField);
            }

            if (!_ishFieldsByLevel.TryGetValue(ishField.Level, out List <IshBackgroundTaskRequestedField> list))
            {
                list = new List<IshBackgroundTaskRequestedField>();
            }

            list.Add(ishField);
            // Storing the list back matters only when it was just created; for an existing list
            // this writes the same reference again.
            _ishFieldsByLevel[ishField.Level] = list;
        }

        private void FillIshFields(XPathNavigator documentNavigator)
        {
            XPathNavigator ishFieldsNavigator;

            // Validate document format
            if (documentNavigator.Name != Constants.IshFieldsNode)
            {
                // A navigator from XPathDocument.CreateNavigator sits on the root node, whose Name
                // is empty, so this branch selects the ishfields child, or null if there is none.
                ishFieldsNavigator = documentNavigator.SelectSingleNode(Constants.IshFieldsNode);
            }
            else
            {
                ishFieldsNavigator = documentNavigator;
            }

            // A null navigator gives a null iterator, which InitializeFromXml reads as no fields.
            var iterator = ishFieldsNavigator?.Select(Constants.IshFieldNode);
            InitializeFromXml(iterator);
        }

        private void InitializeFromXml(XPathNodeIterator fields)
        {
            while (fields != null && fields.MoveNext())
            {
                AddIshField(new IshBackgroundTaskRequestedField(fields.Current));
            }
        }
    }
}
