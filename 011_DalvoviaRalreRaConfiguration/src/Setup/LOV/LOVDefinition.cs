/*
 * Keeps LOV definitions, each a numeric id paired with an element name, and looks them up by
 * either key. LOVDefinitions stores each definition in a map keyed by element and records
 * id-to-element in a second map, so a lookup by id goes through the element name. Add is the only
 * way in, and it fills both maps. Equality and hashing of a definition use only the id. A failed
 * lookup surfaces as InvalidObjectException rather than the dictionary's own exception.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using System.Text;
using Dalvovia.Utilities.Common;

namespace Dalvovia.RalreRa.Configuration.Setup.LOV
{
    public class LOVDefinition
    {
        public long Id { get; }
        public string Element { get; }

        public LOVDefinition(long id, string element)
        {
            Id = id;
            Element = element;
        }

        public override string ToString()
        {
            return Element;
        }

        public override bool Equals(object obj)
        {
            return Equals((LOVDefinition)obj);
        }

        /// <summary>
        /// Derived from http://msdn.microsoft.com/en-us/library/ms173147%28v=vs.80%29.aspx
        /// </summary>
        public bool Equals(LOVDefinition lovDefinition)
        {
            // If parameter is null return false.
            if ((Object)lovDefinition == null)
                return false;

            // Element is ignored, so two definitions with the same Id and different elements
            // compare equal; this keeps Equals consistent with GetHashCode.
            return this.Id == lovDefinition.Id;
        }

        public override int GetHashCode()
        {
            return Id.GetHashCode();
        }

    }

    public class LOVDefinitions
    {
        /// <summary>
        /// Primary store keyed by element; every lookup, including the one by id, ends in this map.
        /// </summary>
        private Dictionary<string, LOVDefinition> _definitions;

        //BE CAREFUL: this bidirectional LOV arrays are assumed to be in sync!!!
        Dictionary<long, string> _lovIds;

        public LOVDefinition this[string element]
        {
            get
            {
                // Any failure, whether a missing key or a null element, becomes
                // InvalidObjectException, so callers see one error type.
                try
                {
                    return _definitions[element];
                }
                catch
                {
                    throw new InvalidObjectException("LOV", element, "le", element);
                }
            }
        }

        public LOVDefinition this[long id]
        {
            get
            {
                try
                {
                    // Two lookups: id to element through _lovIds, then element to definition; a
                    // miss in either map raises the same InvalidObjectException.
                    return _definitions[_lovIds[id]];
                }
                catch
                {
                    throw new InvalidObjectException("LOV", id.ToString(), "l", id.ToString());
                }
            }
        }

        public LOVDefinitions()
        {
            _lovIds = new Dictionary<long, string>();
            _definitions = new Dictionary<string, LOVDefinition>(StringComparer.Ordinal); // case sensitive
        }

        public void Add(LOVDefinition lovDefinition)
        {
            // Element goes in first; a duplicate element makes Dictionary.Add throw
            // ArgumentException before the id map is touched.
            _definitions.Add(lovDefinition.Element, lovDefinition);
            _lovIds.Add(lovDefinition.Id, lovDefinition.Element);
        }

        public bool Exists(string element)
        {
            // A null element makes TryGetValue throw ArgumentNullException, which the catch turns
            // into false.
            try
            {
                LOVDefinition definition = null;
                return _definitions.TryGetValue(element, out definition);
            }
            catch
            {
                return false;
            }
        }

        public void Remove(string lovElement)
        {
            try
            {
                _definitions.Remove(lovElement);
            }
            catch
            {
                throw new InvalidObjectException("LOV", lovElement, "le", lovElement);
            }
        }

        public IEnumerator<LOVDefinition> GetEnumerator()
        {
            return new DictionaryEnumerator<string, LOVDefinition>(_definitions);
        }

        public string ToString(string valueSeparator)
        {
            StringBuilder definitions = new StringBuilder();
            // Joins element names, not ids, in the dictionary's enumeration order; elements A and
            // B with separator ", " give "A, B", and an empty set gives an empty string.
            foreach (string element in _definitions.Keys)
            {
                if (definitions.Length > 0)
                {
                    definitions.Append(valueSeparator);
                }
                definitions.Append(element);
            }
            return definitions.ToString();
        }

        public override string ToString()
        {
            return ToString(", ");
        }
    }
}
