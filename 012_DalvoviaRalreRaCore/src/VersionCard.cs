/*
 * Models the version-level card of an object, exposing its VERSION and FISHBRANCHNR string fields
 * and a parsed version number. A card is either built from an existing card id or created new from
 * an exact version number, which fills VERSION, NAME and FISHBRANCHNR. After creation the
 * SetFieldValue override locks the two version fields. Write access depends on the card's
 * FUSERGROUP value.
 */
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Interfaces;
using Dalvovia.RalreRa.Core.FieldValueObjects;
using Dalvovia.RalreRa.Core.FieldValueObjects.Base;
using Dalvovia.RalreRa.Core.Factories;
using Dalvovia.RalreRa.Core.Identity;
using Dalvovia.Utilities.Common;
using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Core {
    /// <summary>
    /// The card of the version level.
    /// </summary>
    public class VersionCard : LevelCard {

        public StringFieldValue Version {
            get { return (StringFieldValue)this.FieldValues["VERSION"]; }
        }
        public IshVersionNumber VersionNumber {
            // Parses the VERSION field text into a new IshVersionNumber on each read, so it always
            // reflects the field's current value.
            get { return new IshVersionNumber(this.Version.ToString()); }
        }
        public StringFieldValue BranchNumber {
            get { return (StringFieldValue)this.FieldValues["FISHBRANCHNR"]; }
        }

        public VersionCard(long cardId, ISHType ishType) : base(cardId, ishType, ISHLevel.Version) {
        }

        public VersionCard(long cardId, ISHType ishType, IProjectConfiguration configuration) : base(cardId, ishType, ISHLevel.Version, configuration) {
        }

        public VersionCard(ISHType ishType, IshVersionNumber versionNumber) : base(new ElementName("VersionCard").ToString(), ishType, ISHLevel.Version) {
            // Rejects version numbers that are not exact before any field is set.
            if (!versionNumber.IsExactVersionNumber) {
                throw new InvalidParameterException("ishVersionNumber", versionNumber.ToString(), "Version '" + versionNumber + "' is not an exact version number.");
            }
            FieldValueFactory valueFactory = new FieldValueFactory(null);
            // These calls go through the SetFieldValue override below, so they only succeed while
            // LevelCardStatus is Create.
            SetFieldValue(valueFactory.CreateFieldValue("VERSION", versionNumber.ToString(), this));
            SetFieldValue(valueFactory.CreateFieldValue("NAME", versionNumber.ToString(), this));
            SetFieldValue(valueFactory.CreateFieldValue("FISHBRANCHNR", versionNumber.BranchNumber, this));
        }

        public override bool ReadOnly() {
            MultiCardFieldValue userGroup = (MultiCardFieldValue)this.FieldValues["FUSERGROUP"];
            // Read-only when the current authorization has no write access on the card's
            // FUSERGROUP value.
            return !Authorization.Current.HasWriteAccessOn(userGroup);
        }

        public override void SetFieldValue(FieldValue fieldValue) {
            // VERSION and FISHBRANCHNR can be set only while the card is being created, and any
            // other status throws ActionProtectedFieldException. All other fields go straight to
            // the base.
            if (fieldValue.FieldDefinition.Element == "VERSION" && this.LevelCardStatus != LevelCardStatus.Create) {
                throw new ActionProtectedFieldException(fieldValue.FieldDefinition.Element, LevelCardStatus.ToString(), "");
            }
            if (fieldValue.FieldDefinition.Element == "FISHBRANCHNR" && this.LevelCardStatus != LevelCardStatus.Create) {
                throw new ActionProtectedFieldException(fieldValue.FieldDefinition.Element, LevelCardStatus.ToString(), "");
            }
            base.SetFieldValue(fieldValue);
        }
    }
}
