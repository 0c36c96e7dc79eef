/*
 * Collects requested event fields from code or from an ishfields XML fragment and indexes them
 * twice. One index is keyed by level, element and value type for exact lookups. The other groups
 * fields by level so callers can ask whether a level was requested at all. Every addition goes
 * through AddIshField, which keeps both indexes up to date.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.XPath;
using Dalvovia.RalreRa.BorderControl.Base;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Interfaces;
using Dalvovia.RalreRa.Configuration.Setup.Table;
using Dalvovia.RalreRa.Core;
using Dalvovia.Utilities.Common.Exceptions;
using Dalvovia.Utilities.Common.Helpers;

namespace Dalvovia.RalreRa.BorderControl
{
    public class IshEventRequestedFields
    {
        /// <summary>
        ///     Gets the number of ishfields.
        /// </summary>
        /// <value>The number of ishfields.</value>
        public int Count
        {
            // This counts distinct level/element/value type keys, so a repeated field added later
            // is not counted again.
            get { return _ishFields.Count; }
        }

        #region Private Members

        /// <summary>
        /// Holds every field added for each level, repeats included; a level is present only once
        /// at least one field has been added for it.
        /// </summary>
        private readonly Dictionary<ISHEventMonitorLevel, List<IshEventRequestedField>> _ishFieldsByLevel;

        /// <summary>
        /// Keys come from CreateIshFieldsKey and are compared ordinally, so element names match
        /// with case sensitivity.
        /// </summary>
        private readonly Dictionary<string, IshEventRequestedField> _ishFields;

        #endregion

        #region Constructors

        public IshEventRequestedFields()
        {
            this._ishFieldsByLevel = new Dictionary<ISHEventMonitorLevel, List<IshEventRequestedField>>();
            this._ishFields = new Dictionary<string, IshEventRequestedField>(StringComparer.Ordinal);
        }

        public IshEventRequestedFields(string xmlIshFields)
        {
            this._ishFieldsByLevel = new Dictionary<ISHEventMonitorLevel, List<IshEventRequestedField>>();
            this._ishFields = new Dictionary<string, IshEventRequestedField>(StringComparer.Ordinal);

            // A null or empty string gives an empty collection instead of a parse error.
            if (string.IsNullOrEmpty(xmlIshFields))
            {
                return;
            }

            // The XPathDocument loads the whole document, so the reader can be disposed once
            // filling has finished.
            using (XmlReader xmlReader = IshXmlHelper.CreateXmlReader(xmlIshFields))
            {
                XPathDocument xdoc = new XPathDocument(xmlReader);
                FillIshFields(xdoc.CreateNavigator());
            }
        }

        #endregion

        #region Public Methods

        public void Add(IshEventRequestedField ishField)
        {
            AddIshField(ishField);
        }

        /// <summary>
        /// Requires an exact match on all three parts; to search across all value types, use the
        /// two-argument Contains.
        /// </summary>
        public bool TryGetValue(string element, ISHEventMonitorLevel level, IshValueType valueType, out IshEventRequestedField ishField)
        {
            return _ishFields.TryGetValue(IshEventRequestedFields.CreateIshFieldsKey(element, level, valueType), out ishField);
        }

        public IEnumerator<IshEventRequestedField> GetEnumerator()
        {
            return this._ishFields.Values.GetEnumerator();
        }

        public bool HasLevel(ISHEventMonitorLevel level)
        {
            return _ishFieldsByLevel.ContainsKey(level);
        }

        public bool Contains(string element, ISHEventMonitorLevel level, IshValueType valueType)
        {
            return _ishFields.ContainsKey(IshEventRequestedFields.CreateIshFieldsKey(element, level, valueType));
        }

        /// <summary>
        /// Check if this entity holds the field for any IshValueType.
        /// </summary>
        /// <param name="element"></param>
        /// <param name="level"></param>
        /// <returns></returns>
        public bool Contains(string element, ISHEventMonitorLevel level)
        {
            // Tries each known value type in turn and stops at the first one found, so the result
            // is true if any value type was requested for the element at that level.
            bool returnValue = Contains(element, level, IshValueType.value);
            if (!returnValue)
                returnValue = Contains(element, level, IshValueType.element);
            if (!returnValue)
                returnValue = Contains(element, level, IshValueType.id);
            if (!returnValue)
                returnValue = Contains(element, level, IshValueType.label);
            if (!returnValue)
                returnValue = Contains(element, level, IshValueType.none);
            return returnValue;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Creates the ishfields key.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <param name="level">The level.</param>
        /// <returns></returns>
        private static string CreateIshFieldsKey(string element, ISHEventMonitorLevel level, IshValueType valueType)
        {
            // For example, level Progress, element STATUS and value type value give the key made
            // of the three text forms joined by '=' in that order.
            return String.Concat(level.ToStringFast(), '=', element, '=', valueType.ToStringFast());
        }

        private void AddIshField(IshEventRequestedField ishField)
        {
            var ishFieldKey = IshEventRequestedFields.CreateIshFieldsKey(ishField.Element, ishField.Level, ishField.ValueType);
            // For a duplicate key, the field added first stays in the keyed lookup.
            if (!this._ishFields.ContainsKey(ishFieldKey))
            {
                this._ishFields.Add(ishFieldKey, ishField);
            }

            List<IshEventRequestedField> ishFields;
            // The level list is appended to even when the key already existed; writing it back
            // creates the entry the first time a level is seen.
            if (!this._ishFieldsByLevel.TryGetValue(ishField.Level, out ishFields))
            {
                ishFields = new List<IshEventRequestedField>();
            }

            ishFields.Add(ishField);
            this._ishFieldsByLevel[ishField.Level] = ishFields;
        }

        private void FillIshFields(XPathNavigator documentNavigator)
        {
            // Accepts either a navigator positioned on ishfields itself or one from which
            // ishfields is a direct child, such as the document root.
            XPathNavigator ishFieldsNavigator = documentNavigator.Name != "ishfields" ? documentNavigator.SelectSingleNode("ishfields") : documentNavigator;

            if (ishFieldsNavigator == null)
            {
                throw new XMLParseErrorException("documentNavigator", "Node \"ishfields\" was not found");
            }

            // Only direct ishfield children are read, and each one becomes a field through its XML
            // constructor, which reads the level and value type attributes.
            XPathNodeIterator ishFieldIterator = ishFieldsNavigator.Select("ishfield");
            while (ishFieldIterator.MoveNext())
            {
                AddIshField(new IshEventRequestedField(ishFieldIterator.Current));
            }
        }

        #endregion
    }
}
