using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Interfaces;
using Dalvovia.RalreRa.Core;
using Dalvovia.RalreRa.Core.Factories;
using Dalvovia.RalreRa.Components.ComponentObjects.Base;

namespace Dalvovia.RalreRa.Components.ComponentObjects.Illustration {
    /// <summary>
    /// Illustration version, addressed by card id or by version number and tied to the
    /// CMS_ILLUSTRATION type.
    /// </summary>
    public class IllustrationVersion : ComponentVersion {
        /// <summary>
        /// Only works on existing cards in the database
        /// </summary>
        /// <param name="cardId">CARDID of the FISHLVCARD_L</param>
        public IllustrationVersion(long cardId) : base(cardId, ISHType.ISHIllustration) { }
        /// <summary>
        /// Only works on existing versions in the database
        /// </summary>
        /// <param name="versionNumber">Valid IshVersionNumber to check in database</param>
        public IllustrationVersion(IshVersionNumber versionNumber) : base(ISHType.ISHIllustration, versionNumber) { }


        /// <summary>
        /// Only works on existing cards in the database, also used by MetadataVTSGenerationService, hence the need for a custom ProjectConfiguration!
        /// </summary>
        public IllustrationVersion(long cardId, IProjectConfiguration projectConfiguration) : base(cardId, ISHType.ISHIllustration, projectConfiguration) { }


        #region LanguageCard handling
        /// <summary>
        /// Passes the resolution on, so new illustration languages start with one, while library
        /// versions drop it.
        /// </summary>
        protected override ComponentLanguage GenerateComponentLanguage(string logicalId, LOVValues language, LOVValue sourceLanguage, LOVValue resolution) {
            return new IllustrationLanguage(logicalId, language, sourceLanguage, resolution);
        } 
        #endregion
    }
}
