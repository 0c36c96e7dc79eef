/*
 * Represents one language card of a component, either loaded from an existing card id or created
 * new with its logical id written to FMAPID and FANCESTOR registered as a relation field. Typed
 * properties read the status, status type, revision log and source language out of FieldValues by
 * field name. CreateRevision stores a new Revision and flags the card, and a later
 * UpdateRelationFields links that revision into the "ED" field, so CreateRevision must run first
 * for the link to be made. Object names join the ancestor's logical id and version with this
 * card's language and resolution.
 */
using System;

using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Interfaces;
using Dalvovia.RalreRa.Core;
using Dalvovia.RalreRa.Core.Factories;
using Dalvovia.RalreRa.Core.FieldValueObjects;
using Dalvovia.RalreRa.Core.FieldValueObjects.Base;
using Dalvovia.RalreRa.Core.Management;
using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Components.ComponentObjects.Base {
    public abstract class ComponentLanguage : LanguageCard {
        #region constructors

        internal ComponentLanguage(long cardId, ISHType ishType)
            : base(cardId, ishType) {
        }
        /// <summary>
        /// Constructor for a new card: adding FANCESTOR to RelationFields means that field is
        /// treated as a relation field, and the logical id is kept in FMAPID.
        /// </summary>
        internal ComponentLanguage(ISHType ishType, string logicalId, LOVValues language, LOVValue sourceLanguage, LOVValue resolution) : base(ishType, language, sourceLanguage, resolution) {
            RelationFields.Add("FANCESTOR");
            SetFieldValue(new FieldValueFactory().CreateFieldValue("FMAPID", logicalId));
        }

        protected ComponentLanguage(long cardId, ISHType ishType, IProjectConfiguration configuration)
            : base(cardId, ishType, configuration) { }
        #endregion

        #region properties
        /// <summary>
        /// These properties cast the stored field value on every read, so a field of another type
        /// makes the cast throw InvalidCastException.
        /// </summary>
        public LOVFieldValue Status {
            get { return (LOVFieldValue)FieldValues["FSTATUS"]; }
        }
        public NumberFieldValue StatusTypeFieldValue {
            get { return (NumberFieldValue)FieldValues["FISHSTATUSTYPE"]; }
        }
        public StatusType StatusType {
            // Turns the numeric FISHSTATUSTYPE value into a StatusType through
            // Enumerations.ToStatusType.
            get { return Dalvovia.RalreRa.Configuration.Enumerations.ToStatusType(StatusTypeFieldValue.Value); }
        }
        public RevisionInformation RevisionInformation {
            // Builds a new RevisionInformation from the long-string revision log field on each
            // read.
            get { return RevisionInformation.Create((LongStringFieldValue)FieldValues["FISHREVISIONLOG"]); }
        }
        public LOVFieldValue SourceLanguageFieldValue {
            get { return (LOVFieldValue)FieldValues["FSOURCELANGUAGE"]; }
        }
        public string SourceLanguage {
            get { return SourceLanguageFieldValue.ToString(); }
        }
        /// <summary>
        /// Ancestor of this Translation container card.
        /// </summary>
        internal ComponentVersionObject Ancestor { get; set; }
        #endregion

        /// <summary>
        /// Checks only when the status field reports Updated; an unchanged status passes without
        /// looking at allowedStatuses. If no allowed value equals the current one, the exception
        /// and the from, to and allowed values are logged before the exception is thrown.
        /// </summary>
        public void CheckValidStatusTransition(LovObjects.Lov allowedStatuses) {
            LOVFieldValue statusFieldValue = this.Status;
            if (CheckFieldValueStatus(statusFieldValue) == FieldValueStatus.Updated) {
                bool allowedStatus = false;
                foreach (LovObjects.LovValue status in allowedStatuses.Values) {
                    if (Status.Value.Equals(status)) {
                        allowedStatus = true;
                        break;
                    }
                }
                if (!allowedStatus) {
                    InvalidStatusTransitionException exception = new InvalidStatusTransitionException(ObjectName);
                    LogService.ErrorException(null, exception);
                    LogService.ErrorVariables(new string[] { "FromStatus", "ToStatus", "Allowed statuses" }, new object[] { Status.OriginalValue, Status.Value, allowedStatuses.Values.ToString() });
                    throw exception;
                }
            }
        }

        #region CreateRevision
        /// <summary>
        /// Holds the revision made by the last CreateRevision call; it stays null until then, and
        /// UpdateRelationFields reads it.
        /// </summary>
        private Revision _newDocumentCard;
        /// <summary>
        /// Each call replaces the held revision, so only the latest one is linked by
        /// UpdateRelationFields.
        /// </summary>
        public Revision CreateRevision(EDT edt) {
            _newDocumentCard = new Revision(this, edt);
            FlagForUpdatePending();
            return _newDocumentCard;
        }
        #endregion
        #region UpdateRelationFields
        /// <summary>
        /// Base relation fields are updated first; then the card value of the held revision, looked
        /// up by its card type and id, is written into the field defined as "ED".
        /// </summary>
        public override void UpdateRelationFields() {
            //! Only after a new ldDocumentCard has been created, we can link it to the languagecard
            base.UpdateRelationFields();
            if (_newDocumentCard != null) {
                CardValue cardValue = CardValueManagement.Create(_newDocumentCard.CardTypeElement).GetCardValue(_newDocumentCard.CardId, false);
                SetFieldValue(new FieldValueFactory().CreateFieldValue(ProjectConfiguration.Current.GetFieldDefinition("ED"), cardValue));
            }
        } 
        #endregion

        #region GetObjectName
        /// <summary>
        /// Any exception while composing the ancestor-based name is caught, and the method falls
        /// back to the base name, as it does when Ancestor is null.
        /// </summary>
        protected override string GetObjectName() {
            try {
                if (Ancestor == null) {
                    return base.GetObjectName();
                }
                else {
                    return GetObjectName(Ancestor.LogicalId, Ancestor.VersionNumber.ToString(), DocumentLanguage, Resolution);
                }
            }
            catch {
                return base.GetObjectName();
            }
        }
        /// <summary>
        /// A null language or resolution becomes an empty part. For example, logical id "L1",
        /// version "2", language "en" and no resolution give "L1=2=en=".
        /// </summary>
        public static string GetObjectName(string logicalId, string versionNumber, LOVValue language, LOVValue resolution) {
            return GetObjectName(logicalId, versionNumber, language == null ? string.Empty : language.Value, resolution == null ? string.Empty : resolution.Value);
        }
        private static string GetObjectName(string logicalId, string versionNumber, string language, string resolution) {
            return logicalId + "=" + versionNumber + "=" + language + "=" + resolution;
        }
        #endregion
    }
}
