/*
 * Base for XML-backed collections that map names to typed entries. It keeps the source element
 * alongside a name-keyed dictionary, which derived classes fill through Add and Remove. Lookups go
 * through the indexer, TryGetValue or ContainsKey, and the public GetEnumerator lets foreach walk
 * the entries.
 */
using System.Collections;
using System.Collections.Generic;
using System.Xml.Linq;
using Dalvovia.RalreRa.Core;
using Dalvovia.Utilities.Common;
using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Components.Settings.Base
{
    public abstract class ContainerElement<T>
    {
        public XElement Xml { get; private set; }
        protected Dictionary<string, T> List { get; set; }

        public T this[string name]
        {
            get
            {
                // Unknown names throw InvalidValueException instead of returning a default; use
                // TryGetValue or ContainsKey to test first.
                if (!TryGetValue(name, out T value))
                {
                    throw new InvalidValueException(name, string.Empty);
                }

                return value;
            }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="xml"></param>
        public ContainerElement(XElement xml)
        {
            List = new Dictionary<string, T>();
            Xml = xml;
        }

        public IEnumerator<T> GetEnumerator()
        {
            return new DictionaryEnumerator<string, T>(List);
        }

        public bool TryGetValue(string name, out T value)
        {
            return List.TryGetValue(name, out value);
        }

        public bool ContainsKey(string name)
        {
            return List.ContainsKey(name);
        }

        public override string ToString()
        {
            return Xml.ToString();
        }

        protected void Add(string name, T element)
        {
            // Dictionary.Add throws ArgumentException on a duplicate name, so a derived loader
            // cannot register the same name twice.
            List.Add(name, element);
        }

        protected void Remove(string name)
        {
            // Removing a name that is not present does nothing.
            List.Remove(name);
        }
    }
}
