/*
 * Base for status workflow configurations. Status definitions, transitions and initial statuses
 * are parsed from one XML document and tied to a status list chosen by the subclass and to the
 * DUSERROLE list. The constructor resolves both list definitions and builds the three collections
 * from the StateDefinition and Transitions children and from the root itself. AddValue, SetValue
 * and RemoveValue pass changes to status-list values into those collections, then clear Validated
 * so the next Validate runs its checks again. Validate cross-checks the XML against the current
 * list values in both directions. Subclasses add user-role checks through the protected helpers.
 */
using System;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using Dalvovia.RalreRa.Core;
using Dalvovia.Utilities.Common;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.Utilities.Logging;
using Dalvovia.Utilities.Common.Exceptions;
using Dalvovia.RalreRa.Core.FieldValueObjects.Base;
using Dalvovia.RalreRa.Core.Management;
using Dalvovia.RalreRa.Core.Services.Populator;
using Dalvovia.RalreRa.Configuration.Interfaces;
using Dalvovia.RalreRa.Configuration.Setup.LOV;
using Dalvovia.RalreRa.Components.Settings.Base;
using Dalvovia.RalreRa.Components.LovObjects;
using Dalvovia.Utilities.ConditionFilter;

namespace Dalvovia.RalreRa.Components.Settings.Status.Base {
    public abstract class StatusConfiguration : XmlConfiguration {

        public LOVDefinition StatusLovDefinition { get; private set; }
        protected LOVDefinition UserRoleLovDefinition { get; private set; }

        public StatusDefinitions StatusDefinitions { get; private set; }
        public StatusTransitions StatusTransitions { get; private set; }
        public InitialStatuses InitialStatuses { get; private set; }

        /// <summary>
        /// Initialize reads Xml.Root, so it can only run after the base constructor has loaded the
        /// XML.
        /// </summary>
        internal StatusConfiguration(XmlConfiguration.ConfigurationType configurationType, string statusLovElement, FieldValue fieldValue, string versionNumber, IProjectConfiguration configuration) : base(configurationType, fieldValue, versionNumber, configuration) {
            Initialize(statusLovElement);
        }

        /// <summary>
        /// A status counts as used only when an initial status or a transition refers to it. Having
        /// a definition alone does not count.
        /// </summary>
        public override bool IsUsed(LovValue lovValue) {
            if (lovValue.LovId != StatusLovDefinition.Id) { return false; }
            return InitialStatuses.IsUsed(StatusLovDefinition, lovValue) || StatusTransitions.IsUsed(StatusLovDefinition, lovValue);
        }

        /// <summary>
        /// A new value is added only to the definitions, which place it in the draft group.
        /// Transitions and initial statuses stay unchanged.
        /// </summary>
        public override void AddValue(LovValue lovValue) {
            if (lovValue.LovId != StatusLovDefinition.Id) { return; }
            StatusDefinitions.AddValue(StatusLovDefinition, lovValue);
            Validated = false;
        }

        /// <summary>
        /// The value goes to all three collections, and each decides from the definition passed
        /// whether it acts.
        /// </summary>
        public override void SetValue(LovValue lovValue) {
            if (lovValue.LovId != StatusLovDefinition.Id) { return; }
            StatusDefinitions.SetValue(StatusLovDefinition, lovValue);
            StatusTransitions.SetValue(StatusLovDefinition, lovValue);
            InitialStatuses.SetValue(StatusLovDefinition, lovValue);
            Validated = false;
        }

        /// <summary>
        /// Only the definition is removed. References in transitions or initial statuses stay in
        /// place and are left for Validate to check.
        /// </summary>
        public override void RemoveValue(LovValue lovValue) {
            if (lovValue.LovId != StatusLovDefinition.Id) { return; }
            StatusDefinitions.RemoveValue(StatusLovDefinition, lovValue);
            Validated = false;
        }

        /// <summary>
        /// The order matters. ValidateStatusDefinitions rewrites stale labels before
        /// ValidateStatusDefinitionsForLOVValues compares labels, so a label difference alone never
        /// fails: only a missing element does. Each check throws on its first failure.
        /// </summary>
        public override void Validate() {
            base.Validate();

            if (Validated == true) { return; }
            LOVValues statuses = new LOVValueManagement().GetLOVValues(StatusLovDefinition.Id);
            ValidateStatusDefinitions(statuses);
            ValidateStatusDefinitionsForLOVValues(statuses);
            ValidateInitialStatuses(statuses);
            ValidateStatusTransitions(statuses);         
        }

        private void Initialize(string statusLovElement) {
            StatusLovDefinition = GetLOVDefinition(statusLovElement);
            UserRoleLovDefinition = GetLOVDefinition("DUSERROLE");

            StatusDefinitions = new StatusDefinitions(StatusLovDefinition, Xml.Root?.Element(StatusDefinitions.ElementName));
            StatusTransitions = new StatusTransitions(StatusLovDefinition, Xml.Root?.Element(StatusTransitions.ElementName));
            // Initial statuses are read from the whole root rather than from one child element.
            InitialStatuses = new InitialStatuses(StatusLovDefinition, Xml.Root);
        }

        /// <summary>
        /// Each definition's Element must exist in the list. A differing label is replaced by the
        /// list's label: definition "S1" labelled "Old", with list value "S1" labelled "New", ends
        /// up as "New".
        /// </summary>
        private void ValidateStatusDefinitions(LOVValues statuses) {
            foreach (StatusDefinition statusDefinition in StatusDefinitions) {
                LOVValue statusValue;
                if (statuses.TryGetValue(statusDefinition.Element, out statusValue)) {
                    if (statusDefinition.Value != statusValue.Value) {
                        statusDefinition.Value = statusValue.Value;
                    }
                }
                else {
                    throw new XMLParseErrorException(Type.ToString(), $"The status definition '{statusDefinition.Element}' with label '{statusDefinition.Value}' is invalid");
                }
            }
        }

        /// <summary>
        /// This is the reverse direction: every list value needs a definition with the same
        /// Element. After the sync above, that definition's label must also match.
        /// </summary>
        private void ValidateStatusDefinitionsForLOVValues(LOVValues statuses) {
            foreach (LOVValue status in statuses) {
                if (!StatusDefinitions.TryGetStatusDefinitionByElement(status.Element, out StatusDefinition statusDefinition)) {
                    throw new XMLParseErrorException(Type.ToString(), $"The LOV Status {status.Element} is missing StatusDefinition.");
                }
                if (status.Value != statusDefinition.Value) {
                    throw new XMLParseErrorException(Type.ToString(), $"The status definition '{statusDefinition.Element}' with label '{statusDefinition.Value}' is invalid");
                }
            }
        }

        /// <summary>
        /// Every key of every initial status's Statuses map must be a list element.
        /// </summary>
        private void ValidateInitialStatuses(LOVValues statuses) {
            foreach (InitialStatus initialStatus in InitialStatuses) {
                foreach (string status in initialStatus.Statuses.Keys) {
                    if (!statuses.ContainsKey(status)) {
                        throw new XMLParseErrorException(Type.ToString(), $"The initial status '{status}' is invalid");
                    }
                }
            }
        }

        /// <summary>
        /// Both ends of a transition must be list elements, and the from-status is checked first.
        /// </summary>
        private void ValidateStatusTransitions(LOVValues statuses) {
            foreach (StatusTransition statusTransition in StatusTransitions) {
                if (!statuses.ContainsKey(statusTransition.FromStatus)) {
                    throw new XMLParseErrorException(Type.ToString(), $"The FROM-status '{statusTransition.FromStatus}' is invalid");
                }
                if (!statuses.ContainsKey(statusTransition.ToStatus.Name)) {
                    throw new XMLParseErrorException(Type.ToString(), $"The TO-status '{statusTransition.ToStatus.Name}' is invalid");
                }
            }
        }

        /// <summary>
        /// Roles are matched by label through IsValidUserRole. An empty role passes only when
        /// allowEmpty is true; otherwise it throws with empty quotes in the message.
        /// </summary>
        protected void ValidateUserRolesOnInitialStatuses(LOVValues userRoles, bool allowEmpty) {
            foreach (InitialStatus initialStatus in InitialStatuses) {
                string userRole = initialStatus.UserRole;
                if (!string.IsNullOrEmpty(userRole)) {
                    if (!IsValidUserRole(userRoles, userRole)) {
                        throw new XMLParseErrorException(Type.ToString(), $"The user role '{userRole}' is invalid");
                    }
                }
                else if (!allowEmpty) {
                    throw new XMLParseErrorException(Type.ToString(), $"The user role '{userRole}' is invalid");
                }
            }
        }

        /// <summary>
        /// An empty role on a transition is always accepted. Only non-empty roles are looked up.
        /// </summary>
        protected void ValidateUserRolesOnStatusTransitions(LOVValues userRoles) {
            foreach (StatusTransition statusTransition in StatusTransitions) {
                string userRole = statusTransition.UserRole;
                if (!string.IsNullOrEmpty(userRole) && !IsValidUserRole(userRoles, userRole)) {
                    throw new XMLParseErrorException(Type.ToString(), $"The user role '{userRole}' is invalid");
                }
            }
        }

        /// <summary>
        /// A linear scan comparing the role with each value's label using ordinal string equality.
        /// Element codes are not compared.
        /// </summary>
        private bool IsValidUserRole(LOVValues userRoles, string userRole) {
            foreach (LOVValue lovValue in userRoles) {
                if (lovValue.Value == userRole) {
                    return true;
                }
            }
            return false;
        }
    }
}
