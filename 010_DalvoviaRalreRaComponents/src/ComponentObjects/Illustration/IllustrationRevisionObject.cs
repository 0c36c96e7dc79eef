using System;

using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Interfaces;
using Dalvovia.RalreRa.Components.ComponentObjects;
using Dalvovia.RalreRa.Core;
using Dalvovia.RalreRa.Core.FieldValueObjects;
using Dalvovia.RalreRa.Components.ComponentObjects.Base;

namespace Dalvovia.RalreRa.Components.ComponentObjects.Illustration {
    /// <summary>
    /// Pairs an illustration object with one revision; every other member is read through
    /// ComponentObject, so nothing here can drift from it.
    /// </summary>
    public class IllustrationRevisionObject : ComponentRevisionObject {
        public IllustrationObject ComponentObject {
            get;
            private set;
        }
        public IllustrationVersionObject VersionObject {
            get { return ComponentObject.VersionObject; }
        }                    // ComponentObject must have link to the corresponding VersionObject
        public IllustrationLogical Logical {                                                    // ComponentObject has a link to the corresponding Logical through it's VersionObject
            get { return VersionObject.Logical; }
        }
        public IllustrationVersion Version {                                           // ComponentObject has a link to the corresponding Version through it's VersionObject
            get { return VersionObject.Version; }
        }
        public IllustrationLanguage Language { get { return ComponentObject.Language; } }                     // ComponentObject has a link to the corresponding Language (needed for LanguageCard members as well)
        public LOVFieldValue ResolutionFieldValue {
            get { return Language.ResolutionFieldValue; }
        }
        public string Resolution {
            get { return Language.Resolution; }
        }

        /// <summary>
        /// Only the component object is stored here; the revision is held by the base.
        /// </summary>
        public IllustrationRevisionObject(IllustrationObject componentObject, Revision revision) : base(componentObject, revision) {
            ComponentObject = componentObject;
        }
    }
}
