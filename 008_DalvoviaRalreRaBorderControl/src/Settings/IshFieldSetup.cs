/*
 * Holds the type definitions of a setup, keyed by the string form of each definition's Name, and
 * lets callers look them up by string or by IshType. The IshType overload compares its ToString
 * result with that key. Enumeration yields the definitions, and ToString wraps their XML in an
 * ishfieldsetup element.
 */
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Dalvovia.RalreRa.BorderControl.Base;
using Dalvovia.RalreRa.BorderControl.Helpers;
using Dalvovia.Utilities.Common;

namespace Dalvovia.RalreRa.BorderControl.Settings
{
    public class IshFieldSetup
    {
        private Dictionary<string, IshTypeDefinition> _typeDefinitions;

        public IshTypeDefinition this[string ishType]
        {
            // Throws KeyNotFoundException for an unknown name; use TryGetValue when a name may be
            // absent.
            get { return _typeDefinitions[ishType]; }
        }
        
        public IshFieldSetup()
        {
            _typeDefinitions = new Dictionary<string, IshTypeDefinition>();
        }
        public void Add(IshTypeDefinition typeDefinition)
        {
            // Dictionary.Add throws ArgumentException when a definition with the same name string
            // was already added.
            _typeDefinitions.Add(typeDefinition.Name.ToString(), typeDefinition);
        }
        public bool TryGetValue(IshType ishType, out IshTypeDefinition ishTypeDefinition)
        {
            return _typeDefinitions.TryGetValue(ishType.ToString(), out ishTypeDefinition);
        }

        /// <summary>
        /// <para>Retrieves the IshTypeDefinition based on the name of the IshType</para>
        /// </summary>
        public bool TryGetValue(string ishType, out IshTypeDefinition ishTypeDefinition)
        {
            return _typeDefinitions.TryGetValue(ishType, out ishTypeDefinition);
        }

        /// <summary>
        /// Debugging purposes only
        /// </summary>
        public override string ToString()
        {
            using (var xmlwriter = new IshXmlWriter(false))
            {
                xmlwriter.WriteStartElement("ishfieldsetup");
                // foreach works through the public GetEnumerator below, even though the class
                // declares no enumerable interface.
                foreach (IshTypeDefinition definition in this)
                {
                    definition.GetXml(xmlwriter);
                }
                xmlwriter.WriteEndElement();
                return xmlwriter.ToString();
            }
        }

        public IEnumerator<IshTypeDefinition> GetEnumerator()
        {
            return new DictionaryEnumerator<string, IshTypeDefinition>(_typeDefinitions);
        }
    }
}
