using System;
using System.Collections.Generic;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Interfaces;
using Dalvovia.RalreRa.Core.Table.FieldValues;

namespace Dalvovia.RalreRa.BorderControl
{
    /// <summary>
    /// A data container containing IshEventFields for an event.
    /// </summary>
    public class IshEventFields
    {
        private readonly Dictionary<ISHEventMonitorLevel, List<IshEventField>> _ishFieldsByLevel = new Dictionary<ISHEventMonitorLevel, List<IshEventField>>();
        /// <summary>
        /// The key is formed as level, then "=", then element. It is compared ordinally, so element
        /// names are case-sensitive.
        /// </summary>
        private readonly Dictionary<string, IshEventField> _ishFields = new Dictionary<string, IshEventField>(StringComparer.Ordinal);

        /// <summary>
        /// Gets the number of Ishfields contained int this data object.
        /// </summary>
        /// <value>
        /// The count.
        /// </value>
        public int Count
        {
            get
            {
                // This counts unique keys only; the per-level lists also keep duplicates and can
                // hold more entries.
                return _ishFields.Count;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="IshEventFields"/> class.
        /// </summary>
        public IshEventFields()
        {
        }
        /// <summary>
        /// Adds the specified ish field.
        /// </summary>
        public void Add(IshEventField field)
        {
            AddIshField(field);
        }
        /// <summary>
        /// Adds the specified field value.
        /// </summary>
        /// <param name="fieldValue">The field value.</param>
        /// <param name="level">The level.</param>
        public void Add(TableFieldValue fieldValue, ISHEventMonitorLevel level)
        {
            // The element name comes from the column definition. A date column whose value has the
            // wrong type throws inside the constructor.
            IshEventField ishField = new IshEventField(fieldValue.ColumnDefinition.Name, level, fieldValue);
            AddIshField(ishField);
        }
        /// <summary>
        /// Adds all the fields to the list.
        /// </summary>
        /// <param name="fields">The fields to add.</param>
        public void AddRange(List<IshEventField> fields)
        {
            foreach(IshEventField field in fields)
            {
                AddIshField(field);
            }
        }
        /// <summary>
        /// Adds all the fields to the list.
        /// </summary>
        /// <param name="fieldValues">The field values to convert to event fields. These will then be added.</param>
        /// <param name="level">The level.</param>
        public void AddRange(List<TableFieldValue> fieldValues, ISHEventMonitorLevel level)
        {
            foreach(TableFieldValue fieldValue in fieldValues)
            {
                IshEventField ishField = new IshEventField(fieldValue.ColumnDefinition.Name, level, fieldValue);
                AddIshField(ishField);
            }
        }
        /// <summary>
        /// Attempts to retrieve the value with the given element, if it exists within the level.
        /// </summary>
        /// <param name="element">The element name.</param>
        /// <param name="level">The level of the event.</param>
        /// <param name="ishField">The ish field object containing the columns value.</param>
        public bool TryGetValue(string element, ISHEventMonitorLevel level, out IshEventField ishField)
        {
            return _ishFields.TryGetValue(CreateIshFieldsKey(element, level), out ishField);
        }

        /// <summary>
        /// Returns an enumerator that iterates through a collection.
        /// </summary>
        /// <returns>
        /// An <see cref="T:System.Collections.IEnumerator"/> object that can be used to iterate through the collection.
        /// </returns>
        public IEnumerator<IshEventField> GetEnumerator()
        {
            return _ishFields.Values.GetEnumerator();
        }
        /// <summary>
        /// Determines whether the requested level is available .
        /// </summary>
        /// <param name="level">The level in question.</param>
        public bool HasLevel(ISHEventMonitorLevel level)
        {
            // This is true once any field has been added at that level, even if its key was a
            // duplicate.
            return _ishFieldsByLevel.ContainsKey(level);
        }
        /// <summary>
        /// Determines whether the specified element and level is in this object.
        /// </summary>
        /// <param name="element">The element in question.</param>
        /// <param name="level">The level of the event.</param>
        /// <returns>
        /// Returns <see langword="true" /> if the specified key is found; otherwise, <see langword="false" />.
        /// </returns>
        public bool Contains(string element, ISHEventMonitorLevel level)
        {
            return _ishFields.ContainsKey(CreateIshFieldsKey(element, level));
        }

        private static string CreateIshFieldsKey(string element, ISHEventMonitorLevel level)
        {
            // The level comes first, so the same element on two levels yields two distinct keys.
            return level.ToStringFast() + "=" + element;
        }
        private void AddIshField(IshEventField ishField)
        {
            string key = CreateIshFieldsKey(ishField.Element, ishField.Level);
            // For a duplicate key the first field wins in the lookup, but the later field is still
            // appended to its level's list below.
            if (!_ishFields.ContainsKey(key))
            {
                _ishFields.Add(key, ishField);
            }
            if (!_ishFieldsByLevel.TryGetValue(ishField.Level, out List<IshEventField> ishFieldsOfSameLevel))
            {
                ishFieldsOfSameLevel = new List<IshEventField>();
            }
            ishFieldsOfSameLevel.Add(ishField);
            // Storing the list back matters only when it was just created; an existing list is
            // reassigned to itself.
            _ishFieldsByLevel[ishField.Level] = ishFieldsOfSameLevel;
        }
    }
}
