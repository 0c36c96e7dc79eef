using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Interfaces;
using Dalvovia.RalreRa.Components.ComponentObjects.Base;
using Dalvovia.RalreRa.Core;
using Dalvovia.RalreRa.Core.FieldValueObjects.Base;
using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Components.ComponentObjects.Illustration {
    /// <summary>
    /// Illustration language card; unlike libraries it carries a resolution.
    /// </summary>
    public class IllustrationLanguage : ComponentLanguage {
        /// <summary>
        /// Only works on existing cards in the database
        /// </summary>
        /// <param name="cardId">CARDID of the FISHLGCARD_N</param>
        public IllustrationLanguage(long cardId) : base(cardId, ISHType.ISHIllustration) { }

        /// <summary>
        /// Constructor for a new Illustration test with given LogicalId, Resolution, Language and Source Language.
        /// Remember that the Illustration version (version and sourcelanguage) should be updated to the logical!
        /// </summary>
        /// <param name="logicalId"></param>
        /// <param name="language"></param>
        /// <param name="sourceLanguage"></param>
        /// <param name="resolution"></param>
        public IllustrationLanguage(string logicalId, LOVValues language, LOVValue sourceLanguage, LOVValue resolution)
            : base(ISHType.ISHIllustration, logicalId, language, sourceLanguage, resolution) {
        }

        public IllustrationLanguage(long cardId, IProjectConfiguration projectConfiguration) : base(cardId, ISHType.ISHIllustration, projectConfiguration) { }

        /// <summary>
        /// FRESOLUTION may only be set while the card is New; after that the resolution is fixed
        /// and setting it throws.
        /// </summary>
        public override void SetFieldValue(FieldValue fieldValue) {
            if (fieldValue.FieldDefinition.Element == "FRESOLUTION" && LevelCardStatus != LevelCardStatus.Create) {
                throw new ActionProtectedFieldException(fieldValue.FieldDefinition.Element, LevelCardStatus.ToString(), "");
            }
            base.SetFieldValue(fieldValue);
        }
    }
}
