/*
 * Keeps field definitions in three collections that are filled together: a list that fixes
 * enumeration order, plus lookups by element and by id. The indexers throw InvalidObjectException
 * for an unknown key, while Exists and TryGetValue test without throwing.
 */
using System.Collections;
using System.Collections.Generic;
using Dalvovia.RalreRa.Configuration.Interfaces;

namespace Dalvovia.RalreRa.Configuration
{
    /// <summary>
    /// Field definitions, reachable by element and by id, enumerated in the order they were added.
    /// </summary>
    public class FieldDefinitions : IEnumerable<IFieldDefinition>
    {
        private readonly List<IFieldDefinition> _definitions = new List<IFieldDefinition>();
        private readonly Dictionary<string, IFieldDefinition> _definitionsByElement = new Dictionary<string, IFieldDefinition>();
        private readonly Dictionary<long, IFieldDefinition> _definitionsById = new Dictionary<long, IFieldDefinition>();

        public IFieldDefinition this[string element]
        {
            get
            {
                // Element keys use the default string comparer, so lookup is case-sensitive.
                if (!_definitionsByElement.TryGetValue(element, out IFieldDefinition fieldDefinition))
                {
                    throw new InvalidObjectException("field", element, "element", element);
                }
                return fieldDefinition;
            }
        }

        public IFieldDefinition this[long id]
        {
            get
            {
                if (!_definitionsById.TryGetValue(id, out IFieldDefinition fieldDefinition))
                {
                    throw new InvalidObjectException("field", id.ToString(), "id", id.ToString());
                }
                return fieldDefinition;
            }
        }

        public void Add(IFieldDefinition fieldDefinition)
        {
            // Element and id must both be new. A duplicate element throws before anything is
            // stored. A duplicate id throws after the element entry is already stored, and before
            // the definition is appended to the list.
            _definitionsByElement.Add(fieldDefinition.Element, fieldDefinition);
            _definitionsById.Add(fieldDefinition.Id, fieldDefinition);
            _definitions.Add(fieldDefinition);
        }

        public bool Exists(string element)
        {
            return _definitionsByElement.ContainsKey(element);
        }

        public bool TryGetValue(string element, out IFieldDefinition fieldDefinition)
        {
            return _definitionsByElement.TryGetValue(element, out fieldDefinition);
        }

        /// <summary>
        /// Enumeration follows the list, which is the order of Add calls, not id or element order.
        /// </summary>
        public IEnumerator<IFieldDefinition> GetEnumerator()
        {
            return _definitions.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
