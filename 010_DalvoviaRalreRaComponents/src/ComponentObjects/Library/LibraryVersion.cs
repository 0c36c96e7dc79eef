using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Interfaces;
using Dalvovia.RalreRa.Core;
using Dalvovia.RalreRa.Core.Factories;
using Dalvovia.RalreRa.Components.ComponentObjects.Base;
using Dalvovia.RalreRa.Components.ComponentObjects;

namespace Dalvovia.RalreRa.Components.ComponentObjects.Library {
    /// <summary>
    /// Version level of a library, addressed by card id or by version number and tied to the
    /// CMS_LIBRARY type.
    /// </summary>
    public class LibraryVersion : ComponentVersion {
        /// <summary>
        /// Only works on existing cards in the database
        /// </summary>
        /// <param name="cardId">CARDID of the FISHLVCARD_L</param>
        public LibraryVersion(long cardId) : base(cardId, ISHType.ISHLibrary) { }
        /// <summary>
        /// Only works on existing versions in the database
        /// </summary>
        /// <param name="versionNumber">Valid IshVersionNumber to check in database</param>
        public LibraryVersion(IshVersionNumber versionNumber) : base(ISHType.ISHLibrary, versionNumber) { }

        #region LanguageCard handling
        /// <summary>
        /// Library languages take no resolution, so the resolution argument is dropped here; only
        /// illustrations keep one per language.
        /// </summary>
        protected override ComponentLanguage GenerateComponentLanguage(string logicalId, LOVValues language, LOVValue sourceLanguage, LOVValue resolution) {
            return new LibraryLanguage(logicalId, language, sourceLanguage);
        } 
        #endregion
    }
}
