using System;

using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Interfaces;
using Dalvovia.RalreRa.Core;
using Dalvovia.RalreRa.Core.Factories;
using Dalvovia.RalreRa.Core.FieldValueObjects;
using Dalvovia.RalreRa.Core.Management;
using Dalvovia.RalreRa.Components.ComponentObjects;
using Dalvovia.RalreRa.Components.ComponentObjects.Base;
using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Components.ComponentObjects.Illustration {
    /// <summary>
    /// One illustration language together with its version object; logical and version are always
    /// reached through VersionObject.
    /// </summary>
    public class IllustrationObject : ComponentObject {
        #region properties
        public IllustrationVersionObject VersionObject { get; private set; }                    // ComponentObject must have link to the corresponding VersionObject
        public IllustrationLogical Logical {                                                    // ComponentObject has a link to the corresponding Logical through it's VersionObject
            get {
                return VersionObject.Logical;
            }
        }
        public IllustrationVersion Version {                                           // ComponentObject has a link to the corresponding Version through it's VersionObject
            get {
                return VersionObject.Version;
            }
        }
        public IllustrationLanguage Language { get; private set; }                     // ComponentObject has a link to the corresponding Language (needed for LanguageCard members as well)

        /// <summary>
        /// Read through the base Language, which is the same card as the typed Language set in the
        /// constructor.
        /// </summary>
        public LOVFieldValue ResolutionFieldValue {
            get { return base.Language.ResolutionFieldValue; }
        }
        public string Resolution {
            get { return base.Language.Resolution; }
        }
        #endregion

        /// <summary>
        /// Both arguments also go to the base, so the typed and base views share the same objects.
        /// </summary>
        public IllustrationObject(IllustrationVersionObject versionObject, IllustrationLanguage language) : base(versionObject, language) {
            VersionObject = versionObject;
            Language = language;
        }
    }
}
