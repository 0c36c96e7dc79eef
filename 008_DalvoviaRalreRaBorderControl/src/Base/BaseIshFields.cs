using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml.XPath;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Interfaces;
using Dalvovia.RalreRa.BorderControl.Fields;
using Dalvovia.Utilities.Common;
using Dalvovia.Utilities.Common.Exceptions;
using Dalvovia.Utilities.Common.Helpers;

namespace Dalvovia.RalreRa.BorderControl.Base
{
    /// <summary>
    /// Abstract base class for IshManagedProperties
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public abstract class BaseIshFields<T>: IIshFields<T>, IIshFields<T, ISHLevel>
        where T: IIshKeyField
    {
        /// <summary>
        /// Index of the same fields grouped by level. It is kept in step with IshFields by
        /// AddIshField and Remove.
        /// </summary>
        protected Dictionary<ISHLevel, List<T>> IshFieldsByIshLevel { get; }  = new Dictionary<ISHLevel, List<T>>();
        /// <summary>
        /// Keys are compared ordinally, so case matters. A second field with an existing key makes
        /// Dictionary.Add throw.
        /// </summary>
        protected Dictionary<string, T> IshFields { get; } = new Dictionary<string, T>(StringComparer.Ordinal);
        private readonly IProjectConfiguration _configuration;
        /// <summary>
        /// With no configuration given, this falls back to ProjectConfiguration.Current, read again
        /// on each access.
        /// </summary>
        protected IProjectConfiguration Configuration => _configuration != null ? _configuration : ProjectConfiguration.Current;

        public List<T> this[ISHLevel ishLevel]
        {
            get
            {
                if (IshFieldsByIshLevel.TryGetValue(ishLevel, out List<T> ishFields))
                {
                    return ishFields;
                }
                // For an unknown level, a new empty list is returned and not stored, so adding to
                // it changes nothing. For a known level, the live list is returned.
                return new List<T>();
            }
        }

        /// <summary>
        /// Creates an empty ish fields object
        /// </summary>
        protected BaseIshFields()
        {
        }

        /// <summary>
        /// Creates an ish fields object by given xml metadata string
        /// </summary>
        /// <param name="xmlIshFields">xml metadata string</param>
        /// <param name="configuration"></param>
        protected BaseIshFields(string xmlIshFields, IProjectConfiguration configuration = null)
        {
            _configuration = configuration;
            // A null or empty string gives an empty collection without parsing, but the
            // configuration is still kept.
            if (string.IsNullOrEmpty(xmlIshFields)) return;

            using (var stringReader = IshXmlHelper.CreateXmlReader(xmlIshFields))
            {
                var document = new XPathDocument(stringReader);
                FillIshFields(document.CreateNavigator());
            }
        }

        public int Count => IshFields.Count;

        /// <summary>
        /// Adds a new ish field
        /// </summary>
        /// <param name="ishField">the new ish field</param>
        public void Add(T ishField)
        {
            AddIshField(ishField);
        }

        /// <summary>
        /// Removes an ish field
        /// </summary>
        /// <param name="ishField">the ish field to be removed</param>
        public void Remove(T ishField)
        {
            //Remove from IshFields
            if (IshFields.TryGetValue(ishField.Key, out var value))
            {
                // Removal from the key map goes by key only, even if the stored instance differs.
                // Removal from the level list relies on the equality of T.
                IshFields.Remove(ishField.Key);
            }

            //Remove from IshFieldsByIshLevel
            if (IshFieldsByIshLevel.TryGetValue(ishField.IshLevel, out var list))
            {
                list.Remove(ishField);
                // An emptied level list is dropped from the map, so HasLevel no longer reports that
                // level after its last field is removed.
                if (list.Count == 0)
                    IshFieldsByIshLevel.Remove(ishField.IshLevel);
                else
                    IshFieldsByIshLevel[ishField.IshLevel] = list;
            }
        }


        public IEnumerator<T> GetEnumerator()
        {
            return new DictionaryEnumerator<string, T>(IshFields);
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// Use to check if this collection has ishFields of a certain level at all.
        /// </summary>
        /// <returns>True if any ish field is present in the given level.</returns>
        public bool HasLevel(ISHLevel ishLevel)
        {
            return IshFieldsByIshLevel.ContainsKey(ishLevel);
        }
        
        /// <summary>
        /// Use this method to see within the full set of ishfields what is the topmost level present in the collection. We definitely need this for validations.
        /// </summary>
        /// <returns>The first level that you find will be returned, hand back top-down. So as soon as Document is found it is returned, otherwise page, then module etc.</returns>
        public ISHLevel MaximumLevel()
        {
            // An empty collection reports Lng, the same result as when none of the checked
            // levels is present.
            if (Count <= 0)
                return ISHLevel.Language;
            if (HasLevel(ISHLevel.Language))
                return ISHLevel.Language;
            if (HasLevel(ISHLevel.Version))
                return ISHLevel.Version;
            if (HasLevel(ISHLevel.Logical))
                return ISHLevel.Logical;
            if (HasLevel(ISHLevel.Logical))
                return ISHLevel.Logical;
            return ISHLevel.Language;
        }
        
        protected abstract T CreateFieldInstance(XPathNavigator documentNavigator);

        protected virtual void AddIshField(T ishField)
        {
            // This throws on a duplicate key before the level map is touched, so both maps stay
            // consistent.
            IshFields.Add(ishField.Key, ishField);

            if (!IshFieldsByIshLevel.TryGetValue(ishField.IshLevel, out var ishFieldList))
            {
                ishFieldList = new List<T>();
            }
            ishFieldList.Add(ishField);
            IshFieldsByIshLevel[ishField.IshLevel] = ishFieldList;
        }

        private void FillIshFields(XPathNavigator documentNavigator)
        {
            XPathNavigator fieldsNavigator;
            // The navigator may point at the ishfields element itself or at its parent, such as
            // the document root.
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

            // Only direct ishfield children are read. Other elements are ignored.
            XPathNodeIterator ishFields = fieldsNavigator.Select("ishfield");
            while (ishFields.MoveNext())
            {
                AddIshField(CreateFieldInstance(ishFields.Current));
            }
        }
    }
}
