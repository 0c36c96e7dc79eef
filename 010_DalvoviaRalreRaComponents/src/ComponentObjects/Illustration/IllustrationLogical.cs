using Dalvovia.Utilities.Common.Exceptions;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Interfaces;
using Dalvovia.RalreRa.Components.ComponentObjects.Base;
using Dalvovia.RalreRa.Core;

namespace Dalvovia.RalreRa.Components.ComponentObjects.Illustration {
    /// <summary>
    /// Logical level of an illustration, loaded by card id, optionally with its own project
    /// configuration, or created new from an element.
    /// </summary>
    public class IllustrationLogical : ComponentLogical {
        /// <summary>
        /// Only works on existing cards in the database
        /// </summary>
        /// <param name="cardId">CARDID of the FISHLGCARD_N</param>
        public IllustrationLogical(long cardId)
            : base(cardId, ISHType.ISHIllustration) {
        }
        /// <summary>
        /// Only works on existing cards in the database, also used by MetadataVTSGenerationService, hence the need for a custom ProjectConfiguration!
        /// </summary>
        /// <param name="cardId">CARDID of the FISHLLCARD_L</param>
        public IllustrationLogical(long cardId, IProjectConfiguration configuration) : base(cardId, ISHType.ISHIllustration, configuration) { }
        
        /// <summary>
        /// New logical card with specified logical Id
        /// </summary>
        /// <param name="element">Original element of the logical</param>
        public IllustrationLogical(string element) : base(element, ISHType.ISHIllustration) { }

        #region overrides base
        /// <summary>
        /// Makes sure versions created from this logical are illustration versions.
        /// </summary>
        protected override ComponentVersion GenerateComponentVersion(IshVersionNumber versionNumber) {
            return new IllustrationVersion(versionNumber);
        }
        #endregion

    }
}
