/*
 * Object models over status configuration XML. StatusDefinitions groups Status elements under
 * DraftStates, ReleaseCandidateStates and ReleasedStates. It keeps one index keyed by element plus
 * a list per group, and edits the XML in place when list values are added, relabelled or removed.
 * StatusTransitions wraps each FromStatus element in a StatusTransition, which reads the source
 * ref, an optional user role and a ToStatus carrying card types and ISHField conditions.
 * TranslationJobStatusConfiguration binds the base status configuration to the DTRANSJOBSTATUS
 * list and adds user-role usage, renaming and validation. It is obtained through Create or through
 * Get from the configuration card.
 */
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Interfaces;
using Dalvovia.RalreRa.Configuration.Setup.LOV;
using Dalvovia.RalreRa.Components.Settings.Base;
using Dalvovia.RalreRa.Components.Settings.Status.Base;
using Dalvovia.RalreRa.Core;
using Dalvovia.RalreRa.Core.FieldValueObjects.Base;
using Dalvovia.RalreRa.Core.Services.Populator;
using Dalvovia.Utilities.Common;
using Dalvovia.Utilities.Common.Exceptions;
using Dalvovia.Utilities.Logging;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Serialization;
using System.Xml.XPath;
using Dalvovia.RalreRa.Core.Management;
using Dalvovia.RalreRa.Components.LovObjects;
using Dalvovia.RalreRa.Components.Settings.Report;

namespace Dalvovia.RalreRa.Components.Settings.Status {
    public class StatusDefinitions {

        internal const string ElementName = "StateDefinition";
        internal const string DraftStatusElementName = "DraftStates";
        internal const string ReleasedCandidateStatusElementName = "ReleaseCandidateStates";
        internal const string ReleasedStatusElementName = "ReleasedStates";

        /// <summary>
        /// _statusTypes maps each group to its container element so that new Status XML can be
        /// appended there. _statusTypeList keeps each group's definitions in document order.
        /// _statusDefinitions indexes all groups by element, so an element must be unique across
        /// all three groups.
        /// </summary>
        private readonly Dictionary<StatusType, XElement> _statusTypes = new Dictionary<StatusType, XElement>();
        private readonly Dictionary<StatusType, List<StatusDefinition>> _statusTypeList = new Dictionary<StatusType, List<StatusDefinition>>();
        private readonly Dictionary<string, StatusDefinition> _statusDefinitions = new Dictionary<string, StatusDefinition>();
        private readonly LOVDefinition _statusLovDefinition;

        public XElement Xml { get; }

        /// <summary>
        /// Throws KeyNotFoundException for an unknown element. TryGetStatusDefinitionByElement is
        /// the non-throwing lookup.
        /// </summary>
        public StatusDefinition this[string element] => _statusDefinitions[element];

        /// <summary>
        /// Every child must be one of the three group names, matched by local name. Any other child
        /// throws NotImplementedException. A group that appears twice throws ArgumentException from
        /// the dictionary Add in InitializeStatusType.
        /// </summary>
        public StatusDefinitions(LOVDefinition statusLovDefinition, XElement statusDefinitions) {
            _statusLovDefinition = statusLovDefinition;
            Xml = statusDefinitions;

            foreach (XElement definition in Xml.Elements()) {
                switch (definition.Name.LocalName) {
                    case DraftStatusElementName:
                        InitializeStatusType(StatusType.Draft, definition);
                        break;
                    case ReleasedStatusElementName:
                        InitializeStatusType(StatusType.Released, definition);
                        break;
                    case ReleasedCandidateStatusElementName:
                        InitializeStatusType(StatusType.ReleaseCandidate, definition);
                        break;
                    default:
                        throw new Dalvovia.Utilities.Common.Exceptions.NotImplementedException($"Invalid status type '{definition.Name.LocalName}'");
                }
            }
        }

        public override string ToString() => Xml.ToString();

        /// <summary>
        /// A group absent from the XML yields an empty LovValues. Otherwise the group's element
        /// codes, in document order, are resolved against the status list through
        /// LOVValueManagement.
        /// </summary>
        public LovValues GetStatuses(StatusType statusType) {
            if (!_statusTypeList.ContainsKey(statusType)) {
                return new LovValues();
            }
            List<string> statusElements = new List<string>();
            foreach (StatusDefinition statusDefinition in _statusTypeList[statusType]) {
                statusElements.Add(statusDefinition.Element);
            }
            return new LovValues(new LOVValueManagement().GetLOVValues(_statusLovDefinition.Id, statusElements, true));
        }

        public bool TryGetStatusDefinitionByElement(string element, out StatusDefinition statusDefinition) => _statusDefinitions.TryGetValue(element, out statusDefinition);

        /// <summary>
        /// Enumerates the element-keyed index rather than the group lists. The foreach loops in
        /// StatusConfiguration bind to this method by pattern.
        /// </summary>
        public IEnumerator<StatusDefinition> GetEnumerator() => new DictionaryEnumerator<string, StatusDefinition>(_statusDefinitions);

        internal bool IsUsed(LOVDefinition lovDefinition, LovValue lovValue) {
            return false;
        }

        /// <summary>
        /// Every status added this way goes into the draft group.
        /// </summary>
        internal void AddValue(LOVDefinition lovDefinition, LovValue lovValue) {
            AddStatus(lovValue, StatusType.Draft);
        }

        internal void SetValue(LOVDefinition lovDefinition, LovValue lovValue) {
            UpdateStatus(lovValue);
        }

        internal void RemoveValue(LOVDefinition lovDefinition, LovValue lovValue) {
            RemoveStatus(lovValue);
        }

        /// <summary>
        /// Only direct children named Status without a namespace are read. A duplicate element,
        /// even one from another group, throws XMLParseErrorException.
        /// </summary>
        private void InitializeStatusType(StatusType statusType, XElement rootElement) {
            _statusTypes.Add(statusType, rootElement);
            List<StatusDefinition> statusDefinitions = new List<StatusDefinition>();
            foreach (XElement statusElement in rootElement.Elements(XName.Get("Status"))) {
                StatusDefinition statusDefinition = new StatusDefinition(statusElement, statusType);
                if (_statusDefinitions.ContainsKey(statusDefinition.Element)) {
                    throw new XMLParseErrorException("Status Configuration XML", $"Duplicate status '{statusDefinition.Element}'");
                }
                _statusDefinitions.Add(statusDefinition.Element, statusDefinition);
                statusDefinitions.Add(statusDefinition);
            }
            _statusTypeList.Add(statusType, statusDefinitions);
        }

        /// <summary>
        /// The new definition's XML is appended under the group's container element. The group must
        /// exist in the XML, or the _statusTypes lookup throws KeyNotFoundException.
        /// </summary>
        private void AddStatus(LovValue status, StatusType statusType) {
            if (status.LovId != _statusLovDefinition.Id) { return; }
            StatusDefinition statusDefinition = new StatusDefinition(status, statusType);
            _statusTypes[statusType].Add(statusDefinition.Xml);
            if (_statusDefinitions.ContainsKey(statusDefinition.Element)) {
                throw new XMLParseErrorException("Status Configuration XML", $"Duplicate status '{statusDefinition.Element}'");
            }
            _statusDefinitions.Add(statusDefinition.Element, statusDefinition);
            _statusTypeList[statusType].Add(statusDefinition);
        }

        /// <summary>
        /// Unknown elements are ignored, and only the label changes.
        /// </summary>
        private void UpdateStatus(LovValue status) {
            if (status.LovId != _statusLovDefinition.Id) { return; }
            if (_statusDefinitions.TryGetValue(status.Element, out StatusDefinition statusDefinition)) {
                statusDefinition.Value = status.Value;
            }
        }

        /// <summary>
        /// The definition is dropped from the index and from its group list, and its element is
        /// detached from the document, so all three views stay in step. Unknown elements are
        /// ignored.
        /// </summary>
        private void RemoveStatus(LovValue status) {
            if (status.LovId != _statusLovDefinition.Id) { return; }
            if (!_statusDefinitions.TryGetValue(status.Element, out StatusDefinition statusDefinition)) { return; }

            _statusDefinitions.Remove(statusDefinition.Element);
            _statusTypeList[statusDefinition.StatusType].Remove(statusDefinition);
            statusDefinition.Xml.Remove();
        }
    }

    public class StatusTransition {

        internal const string ElementName = "FromStatus";
        private const string FromStatusReferenceAttribute = "ref";
        private const string FromStatusUserRoleAttribute = "userrole";
        private const string ToStatusElementName = "ToStatus";
        private const string ToStatusReferenceAttribute = "ref";
        private const string MetaDataConditionElementName = "MetaDataCondition";
        private const string CardTypeElementName = "Cardtype";
        private const string CardTypeValueAttribute = "value";

        public XElement Xml { get; }
        public ToStatus ToStatus { get; private set; }
        public string FromStatus { get; private set; }
        /// <summary>
        /// A missing attribute reads as an empty string. The setter ignores null or empty input, so
        /// a role cannot be cleared through it.
        /// </summary>
        public string UserRole {
            get {
                XAttribute userRoleAttribute = Xml.Attribute(XName.Get(FromStatusUserRoleAttribute));
                return (userRoleAttribute != null) ? userRoleAttribute.Value : string.Empty;
            }
            internal set {
                if (!string.IsNullOrEmpty(value)) {
                    Xml.SetAttributeValue(XName.Get(FromStatusUserRoleAttribute), value);
                }
            }
        }

        /// <summary>
        /// FromStatus is null when the ref is absent. ToStatus is set only when a ToStatus child
        /// exists, and only the first such child is used. MetaDataCondition is optional, and both
        /// helpers return empty collections for it.
        /// </summary>
        public StatusTransition(XElement xml) {
            Xml = xml;
            FromStatus = Xml.Attribute(XName.Get(FromStatusReferenceAttribute))?.Value;
            XElement toStatusElement = Xml.Element(XName.Get(ToStatusElementName));
            if (toStatusElement != null) {
                XElement metaDataConditionElement = toStatusElement.Element(XName.Get(MetaDataConditionElementName));
                var toStatus = toStatusElement.Attribute(XName.Get(ToStatusReferenceAttribute))?.Value;
                ToStatus = new ToStatus(toStatus, GetCardTypes(metaDataConditionElement), GetFields(metaDataConditionElement));
            }
        }

        public override string ToString() => Xml.ToString();

        /// <summary>
        /// Each Cardtype value attribute is converted with Enumerations.ToCardTypeElement.
        /// </summary>
        private UniqueList<CardTypeElement> GetCardTypes(XElement metadataCondition) {
            UniqueList<CardTypeElement> cardTypes = new UniqueList<CardTypeElement>();
            if (metadataCondition == null) {
                return cardTypes;
            }
            foreach (XElement cardTypeElement in metadataCondition.Elements(CardTypeElementName)) {
                cardTypes.Add(Dalvovia.RalreRa.Configuration.Enumerations.ToCardTypeElement(cardTypeElement.Attribute(CardTypeValueAttribute)?.Value));
            }
            return cardTypes;
        }

        private List<ISHField> GetFields(XElement metadataCondition) {
            List<ISHField> fields = new List<ISHField>(); ;
            if (metadataCondition == null) {
                return fields;
            }
            foreach (XElement fieldElement in metadataCondition.Elements("ISHField")) {
                fields.Add(new ISHField(fieldElement));
            }
            return fields;
        }
    }

    public class StatusTransitions {

        internal const string ElementName = "Transitions";

        private readonly LOVDefinition _statusLovDefinition;

        public XElement Xml { get; }

        private readonly List<StatusTransition> _statusTransitions = new List<StatusTransition>();

        public StatusTransitions(LOVDefinition statusLovDefinition, XElement statusTransitions) {
            _statusLovDefinition = statusLovDefinition;
            Xml = statusTransitions;

            // Only direct FromStatus children are wrapped, in document order, which is also the
            // enumeration order.
            foreach (XElement fromStatusElement in Xml.Elements("FromStatus")) {
                _statusTransitions.Add(new StatusTransition(fromStatusElement));
            }
        }

        public IEnumerator<StatusTransition> GetEnumerator() => _statusTransitions.GetEnumerator();

        public override string ToString() => Xml.ToString();

        /// <summary>
        /// Status values match by Element against either end of a transition. Role values are
        /// recognised by the DUSERROLE element name and match by label, because transitions store
        /// roles as labels: a role labelled "Editor" is used if any transition has
        /// userrole="Editor".
        /// </summary>
        internal bool IsUsed(LOVDefinition lovDefinition, LovValue lovValue) {
            if (lovDefinition.Id == _statusLovDefinition.Id) {
                foreach (StatusTransition statusTransition in _statusTransitions) {
                    if (statusTransition.FromStatus == lovValue.Element) {
                        return true;
                    }
                    if (statusTransition.ToStatus.Name == lovValue.Element) {
                        return true;
                    }
                }
            }
            else if (lovDefinition.Element == "DUSERROLE") {
                foreach (StatusTransition statusTransition in _statusTransitions) {
                    if (statusTransition.UserRole == lovValue.Value) {
                        return true;
                    }
                }
            }
            return false;
        }

        internal void AddValue(LOVDefinition lovDefinition, LovValue lovValue) {
        }

        /// <summary>
        /// Only role renames apply here. Transitions whose role equals OriginalValue take the new
        /// label, so "Editor" becomes "Reviewer". Status relabels need nothing, because transitions
        /// refer to statuses by element.
        /// </summary>
        internal void SetValue(LOVDefinition lovDefinition, LovValue lovValue) {
            if (lovDefinition.Element == "DUSERROLE") {
                foreach (StatusTransition statusTransition in _statusTransitions) {
                    if (statusTransition.UserRole == lovValue.OriginalValue) {
                        statusTransition.UserRole = lovValue.Value;
                    }
                }
            }
        }

        internal void RemoveValue(LOVDefinition lovDefinition, LovValue lovValue) {
        }
    }

    /// <summary>
    /// Holds the target ref plus the card-type and field conditions under MetaDataCondition. It is
    /// read-only outside this class.
    /// </summary>
    public class ToStatus {

        public string Name { get; private set; }
        public UniqueList<CardTypeElement> CardTypes { get; private set; }
        public List<ISHField> Fields { get; private set; }

        internal ToStatus(string name, UniqueList<CardTypeElement> cardTypes, List<ISHField> fields) {
            Name = name;
            CardTypes = cardTypes;
            Fields = fields;
        }
    }

    #region -- Status Types --

    /// <summary>
    /// The private constructor leaves Create and Get as the only ways to obtain an instance.
    /// </summary>
    public class TranslationJobStatusConfiguration : StatusConfiguration {

        public const string ExpectedVersion = "1.0";

        private TranslationJobStatusConfiguration(FieldValue fieldValue, IProjectConfiguration configuration) : base(ConfigurationType.IshTranslationJobStatusConfiguration,
                "DTRANSJOBSTATUS", fieldValue, ExpectedVersion, configuration) {
        }

        /// <summary>
        /// The base covers status values. Role values, which the base never looks at, are then
        /// looked up by label in initial statuses and transitions.
        /// </summary>
        public override bool IsUsed(LovValue lovValue) {
            if (base.IsUsed(lovValue) == true) { return true; }
            if (lovValue.LovId == UserRoleLovDefinition.Id) {
                if (InitialStatuses.IsUsed(UserRoleLovDefinition, lovValue)) {
                    return true;
                }
                else if (StatusTransitions.IsUsed(UserRoleLovDefinition, lovValue)) {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Status label changes go to the base setting first; role values are handled here.
        /// </summary>
        public override void SetValue(LovValue lovValue) {
            base.SetValue(lovValue);
            // The base SetValue returns early for values outside the status list, so role values
            // are handled only in this branch.
            if (lovValue.LovId == UserRoleLovDefinition.Id) {
                StatusTransitions.SetValue(UserRoleLovDefinition, lovValue);
                InitialStatuses.SetValue(UserRoleLovDefinition, lovValue);
            }
        }

        /// <summary>
        /// The base status checks run first. Then the same Validated short-circuit applies, and
        /// roles are checked with empty roles allowed on initial statuses.
        /// </summary>
        public override void Validate() {
            base.Validate();

            if (Validated == true) { return; }

            LOVValues userRoles = new LOVValueManagement().GetLOVValues(UserRoleLovDefinition.Id);
            ValidateUserRolesOnInitialStatuses(userRoles, true);
            ValidateUserRolesOnStatusTransitions(userRoles);
        }

        protected override string GetSchema() {
            return Resources.Schema_IshTranslationJobStatusConfiguration;
        }

        /// <summary>
        /// Returns only an instance that passed Validate, or throws.
        /// </summary>
        public static TranslationJobStatusConfiguration Create(FieldValue fieldValue, IProjectConfiguration configuration = null) {
            TranslationJobStatusConfiguration translationJobStatusConfiguration = new TranslationJobStatusConfiguration(fieldValue, configuration);
            translationJobStatusConfiguration.Validate();
            return translationJobStatusConfiguration;
        }

        /// <summary>
        /// Same flow as ReportConfiguration.Get, but for the FISHTRANSJOBSTATECONFIG field and the
        /// TranslationJobStatusConfiguration property.
        /// </summary>
        public static TranslationJobStatusConfiguration Get() {
            InformationSet transactionalInformationSet;
            ConfigurationCard configurationCard = ConfigurationCard.Get(out transactionalInformationSet);
            if (!configurationCard.FieldValues.ContainsKey("FISHTRANSJOBSTATECONFIG")) {
                FieldSet populatedFieldSet = new FieldSet();
                populatedFieldSet.Add(CardTypeElement.CTCONFIGURATION, "FISHTRANSJOBSTATECONFIG", true);
                new PopulatorService().Fill(transactionalInformationSet, populatedFieldSet);
            }
            return configurationCard.TranslationJobStatusConfiguration;
        }
    }
    #endregion
}
