/*
 * Indexes the InitialStates elements under one status configuration root by user role and keeps
 * that index and the XML in step. The constructor parses every existing element. AddValue,
 * SetValue and RemoveValue act only on the user-role list, known by the DUSERROLE element of the
 * list definition passed in, and add, rename or remove entries. Every path into the index goes
 * through the private Add, which rejects a second entry for the same role.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Dalvovia.RalreRa.Configuration.Setup.LOV;
using Dalvovia.RalreRa.Components.LovObjects;
using Dalvovia.Utilities.Common;
using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Components.Settings.Status
{
    public class InitialStatuses
    {
        private const string UserRoleLovElement = "DUSERROLE";

        /// <summary>
        /// IsUsed checks values from this status list against the statuses of every entry.
        /// </summary>
        private readonly LOVDefinition _statusLovDefinition;
        private readonly XElement _rootElement;
        private readonly Dictionary<string, InitialStatus> _initialStatuses;

        /// <summary>
        /// Builds a new list of the role keys on each call.
        /// </summary>
        public List<string> UsedUserRoles => _initialStatuses.Keys.ToList();

        public InitialStatuses(LOVDefinition statusLovDefinition, XElement rootElement)
        {
            _statusLovDefinition = statusLovDefinition;
            _rootElement = rootElement;
            _initialStatuses = new Dictionary<string, InitialStatus>();

            foreach (XElement initialStatusXml in rootElement.Elements(InitialStatus.ElementName).Select(el => el))
            {
                Add(new InitialStatus(initialStatusXml));
            }
        }

        /// <summary>
        /// A public GetEnumerator is enough for foreach over the entries.
        /// </summary>
        public IEnumerator<InitialStatus> GetEnumerator()
        {
            return new DictionaryEnumerator<string, InitialStatus>(_initialStatuses);
        }

        public bool TryGetValue(string userRole, out InitialStatus initialStatus)
        {
            return _initialStatuses.TryGetValue(userRole, out initialStatus);
        }

        internal bool IsUsed(LOVDefinition lovDefinition, LovValue lovValue)
        {
            if (lovValue.LovId == _statusLovDefinition.Id)
            {
                foreach (InitialStatus initialStatus in _initialStatuses.Values)
                {
                    if (initialStatus.Contains(lovValue))
                    {
                        return true;
                    }
                }

                return false;
            }

            // For other lists, only the user-role definition is checked, by role name.
            if (lovDefinition.Element == UserRoleLovElement)
            {
                return UsedUserRoles.Contains(lovValue.Value);
            }
            return false;
        }

        internal void AddValue(LOVDefinition lovDefinition, LovValue lovValue)
        {
            if (lovDefinition.Element != UserRoleLovElement)
            {
                return;
            }

            InitialStatus initialStatus = new InitialStatus(lovValue);
            // The role name is compared before the XML is touched, so an existing role is left as
            // it is.
            if (_initialStatuses.ContainsKey(initialStatus.UserRole))
            {
                return;
            }

            _rootElement.Add(initialStatus.Xml);
            Add(initialStatus);
        }

        internal void SetValue(LOVDefinition lovDefinition, LovValue lovValue)
        {
            if (lovDefinition.Element != UserRoleLovElement)
            {
                return;
            }

            // Renames look up by the old value; a role without an entry is ignored.
            if (!_initialStatuses.TryGetValue(lovValue.OriginalValue, out InitialStatus initialStatus))
            {
                return;
            }

            // The entry is taken out before its role changes and then re-added under the new key.
            // Example: renaming Author to Writer moves the entry from key Author to key Writer. If
            // the new value is empty, the setter keeps the old name and the entry returns under
            // Author.
            _initialStatuses.Remove(lovValue.OriginalValue);
            initialStatus.UserRole = lovValue.Value;
            Add(initialStatus);
        }

        internal void RemoveValue(LOVDefinition lovDefinition, LovValue lovValue)
        {
            if (lovDefinition.Element != UserRoleLovElement)
            {
                return;
            }

            if (!_initialStatuses.TryGetValue(lovValue.Value, out InitialStatus initialStatus))
            {
                return;
            }

            _initialStatuses.Remove(lovValue.Value);
            // Detaching the element keeps the XML in step with the index.
            initialStatus.Xml.Remove();
        }

        private void Add(InitialStatus initialStatus)
        {
            if (_initialStatuses.ContainsKey(initialStatus.UserRole))
            {
                // Raised both while parsing and when an add or rename would give two entries the
                // same role.
                throw new XMLParseErrorException("Status Configuration XML", $"Duplicate initial status for user role '{initialStatus.UserRole}'");
            }

            _initialStatuses.Add(initialStatus.UserRole, initialStatus);
        }
    }
}
