using System.Collections;
using System.Collections.Generic;
using System.Xml.XPath;
using Dalvovia.RalreRa.BorderControl.Fields;
using Dalvovia.Utilities.Common;
using Dalvovia.Utilities.Common.Exceptions;
using Dalvovia.Utilities.Common.Helpers;
using Dalvovia.RalreRa.Configuration;

namespace Dalvovia.RalreRa.BorderControl.Base
{
    /// <summary>
    /// Abstract base class for IshManagedPropertiesFilter and IshBackgroundTaskFilterFields
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <typeparam name="TLevel"></typeparam>
    public abstract class BaseIshFilterFields<T, TLevel> : IIshFields<T, TLevel>
        where T : IIshField<TLevel>
    {
        /// <summary>
        /// This is a list, not a keyed map, so duplicate filters are allowed and keep their
        /// insertion order.
        /// </summary>
        protected List<T> IshFilterFields { get; } = new List<T>();

        /// <summary>
        /// Creates an ish filter fields object by given xml metadata string
        /// </summary>
        /// <param name="ishFields">xml metadata string</param>
        protected BaseIshFilterFields(XPathNavigator ishFields)
        {
            FillIshFilterFields(ishFields);
        }

        /// <summary>
        /// Creates an ish filter fields object by given xml metadata string
        /// </summary>
        /// <param name="xmlIshFields">xml metadata string</param>
        protected BaseIshFilterFields(string xmlIshFields)
        {
            // Only the exact empty string is skipped. A null string is passed on to the XML
            // reader.
            if (xmlIshFields == string.Empty) return;

            using (var stringReader = IshXmlHelper.CreateXmlReader(xmlIshFields))
            {
                var document = new XPathDocument(stringReader);
                FillIshFilterFields(document.CreateNavigator());
            }
        }

        /// <summary>
        /// Creates an empty ish filter fields object
        /// </summary>
        protected BaseIshFilterFields()
        {
        }

        /// <summary>
        /// Filters grouped by level. Only Add(T) keeps this in step with IshFilterFields.
        /// </summary>
        protected Dictionary<TLevel, List<T>> IshFieldsByIshLevel { get; } = new Dictionary<TLevel, List<T>>();

        /// <summary>
        /// Implementations parse one ishfield element and should call Add(T), so that both the list
        /// and the level index are updated.
        /// </summary>
        protected abstract void Add(XPathNavigator documentNavigator);

        public int Count => IshFilterFields.Count;

        public IEnumerator<T> GetEnumerator()
        {
            return IshFilterFields.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// Use to check if this collection has ishFields of a certain level at all.
        /// </summary>
        /// <param name="ishLevel">Requested ishLevel</param>
        /// <returns>True if any ish filter field is present in the given level.</returns>
        public bool HasLevel(TLevel ishLevel)
        {
            return IshFieldsByIshLevel.ContainsKey(ishLevel);
        }

        /// <summary>
        /// Adds a new ish filter field
        /// </summary>
        /// <param name="ishFilterField">the new ish filter field</param>
        public void Add(T ishFilterField)
        {
            IshFilterFields.Add(ishFilterField);

            if (!IshFieldsByIshLevel.TryGetValue(ishFilterField.IshLevel, out var ishFilterFieldList))
            {
                ishFilterFieldList = new List<T>();
            }
            ishFilterFieldList.Add(ishFilterField);
            IshFieldsByIshLevel[ishFilterField.IshLevel] = ishFilterFieldList;
        }

        protected void FillIshFilterFields(XPathNavigator documentNavigator)
        {
            XPathNavigator fieldsNavigator;
            // The navigator may be on the ishfields element or on its parent. Without either,
            // parsing fails.
            if (documentNavigator.Name != "ishfields")
            {
                fieldsNavigator = documentNavigator.SelectSingleNode("ishfields");
            }
            else
            {
                fieldsNavigator = documentNavigator;
            }

            if (fieldsNavigator == null)
            {
                throw new XMLParseErrorException("documentNavigator", "Node \"ishfields\" was not found");
            }

            XPathNodeIterator ishFields = fieldsNavigator.Select("ishfield");
            while (ishFields.MoveNext())
            {
               // This runs from the base constructor, before the derived constructor body has run,
               // so overrides must not rely on state set there.
               Add(ishFields.Current);
            }
        }
    }
}
