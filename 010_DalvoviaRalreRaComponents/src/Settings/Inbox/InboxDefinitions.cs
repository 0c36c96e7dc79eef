/*
 * Builds inbox definitions from the inbox children of an element and indexes each one twice, by id
 * and by name, so that either can be looked up. Ids and names share one key space for duplicate
 * checks, and enumeration walks the id index.
 */
using System.Collections.Generic;
using System.Xml.Linq;
using Dalvovia.RalreRa.Configuration.Interfaces;
using Dalvovia.Utilities.Common;
using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Components.Settings.Inbox
{
    public class InboxDefinitions
    {
        // Inits
        private readonly Dictionary<string, InboxDefinition> _listByName;
        /// <summary>
        /// Both indexes hold the same definitions, because Add writes to both only after the
        /// duplicate check passes.
        /// </summary>
        private readonly Dictionary<string, InboxDefinition> _listById;
        internal const string ElementName = "inboxDefinitions";


        // Properties
        public XElement Xml { get; }

        // Constructors
        public InboxDefinitions(XElement xml, IProjectConfiguration projectConfiguration)
        {
            _listById = new Dictionary<string, InboxDefinition>();
            _listByName = new Dictionary<string, InboxDefinition>();
            Xml = xml;

            foreach (var xElement in Xml.Elements("inbox"))
            {
                var inboxDefinition = new InboxDefinition(xElement, projectConfiguration);
                Add(inboxDefinition);
            }
        }

        // Methods
        public bool ContainsKey(string key) {
            // Matches the key against names and ids together, so a name equal to another inbox's
            // id counts as taken.
            return _listByName.ContainsKey(key) || _listById.ContainsKey(key);
        }

        protected void Add(InboxDefinition inboxDefinition) {
            // For example, an inbox named X that comes after one with id X is rejected. Because
            // both checks run before either write, a failed add leaves both indexes unchanged.
            if (ContainsKey(inboxDefinition.Name) || ContainsKey(inboxDefinition.Id))
                throw new XMLParseErrorException("Inbox Configuration XML", "Duplicate inbox definition '" + inboxDefinition.Name + ".'");
            _listById.Add(inboxDefinition.Id, inboxDefinition);
            _listByName.Add(inboxDefinition.Name, inboxDefinition);
        }

        public bool TryGetValueByName(string name, out InboxDefinition value) {
            return _listByName.TryGetValue(name, out value);
        }

        public bool TryGetValueById(string id, out InboxDefinition value) {
            return _listById.TryGetValue(id, out value);
        }

        public IEnumerator<InboxDefinition> GetEnumerator() {
            return new DictionaryEnumerator<string, InboxDefinition>(_listById);
        }
    }
}
