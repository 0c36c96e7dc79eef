using System;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Core;
using Dalvovia.RalreRa.Core.FieldValueObjects;
using Dalvovia.RalreRa.Core.Services.Selector.FilterResultSet;
using Dalvovia.RalreRa.Core.Factories;
using Dalvovia.RalreRa.Core.Services.Selector;
using Dalvovia.RalreRa.Components.Base;
using Dalvovia.RalreRa.Components.Factories;
using Dalvovia.Utilities.Common;
using Dalvovia.Utilities.Common.Exceptions;
using Dalvovia.Utilities.Common.Exceptions.RelatedInfo.Base;
using Dalvovia.Utilities.Common.Exceptions.RelatedInfo;
using Dalvovia.RalreRa.Configuration.Interfaces;
using Dalvovia.RalreRa.Configuration.Setup.CardTypeSetup;

namespace Dalvovia.RalreRa.Components.ComponentObjects.Base {
    /// <summary>
    /// ComponentObject containing also the ComponentRevision.
    /// </summary>
    public abstract class ComponentRevisionObject {
        /// <summary>
        /// ComponentObject (featuring ComponentLogical and ComponentVersion)
        /// </summary>
        public ComponentObject ComponentObject { get; }

        /// <summary>
        /// Revision
        /// </summary>
        public Revision Revision { get; }

        #region Properties: Promoted properties of children objects

        /// <summary>
        /// VersionObject (subObject of ComponentObject)
        /// </summary>
        public ComponentVersionObject VersionObject {
            // All promoted properties delegate to ComponentObject, so they always follow the
            // wrapped object and are never stored separately.
            get { return this.ComponentObject.VersionObject; }
        }

        /// <summary>
        /// ComponentLogical (subObject of ComponentObject)
        /// </summary>
        public ComponentLogical Logical {
            get { return this.ComponentObject.Logical; }
        }

        /// <summary>
        /// ComponentVersion (subObject of ComponentObject)
        /// </summary>
        public ComponentVersion Version {
            get { return this.ComponentObject.Version; }
        }
        /// <summary>
        /// Mockable
        /// </summary>
        /// <returns></returns>
        public ComponentLanguage Language {
            get { return this.ComponentObject.Language; }
        }

        /// <summary>
        /// LogicalId
        /// </summary>
        public string LogicalId {
            get { return this.ComponentObject.LogicalId; }
        }
        /// <summary>
        /// The Ish TYPE of the ComponentObject (used duing Merge!)
        /// </summary>
        public ISHType IshType {
            get { return ComponentObject.IshType; }
        }
        /// <summary>
        /// Disambigate name that the API generates: "LogicalId=BinaryVersion==ISHLNG" (subObject of ComponentObject)
        /// </summary>
        public string ObjectName { get { return this.Language.ObjectName; } }

        /// <summary>
        /// Version number (subObject of ComponentObject)
        /// </summary>
        public StringFieldValue VersionNumber { get { return ComponentObject.VersionNumber; } }

        /// <summary>
        /// Language aka DocumentLanguage (subObject of ComponentObject)
        /// </summary>
        public MultiLOVFieldValue DocumentLanguageFieldValue { get { return this.ComponentObject.DocumentLanguageFieldValue; } }

        /// <summary>
        /// Language aka DocumentLanguage (subObject of ComponentObject)
        /// </summary>
        public string DocumentLanguage { get { return this.ComponentObject.DocumentLanguage; } }
        #endregion Promoted properties of children objects
        #region Constructor(s)

        /// <summary>
        /// ComponentRevisionObject encapsulates the ComponentObject with the Revision
        /// </summary>
        /// <param name="componentObject"></param>
        /// <param name="revision"></param>
        public ComponentRevisionObject(ComponentObject componentObject, Revision revision) {
            // Revision is held beside the component object; nothing here checks that it belongs to
            // that language.
            this.ComponentObject = componentObject;
            this.Revision = revision;
        }

        #endregion
        #region Static methods

        /// <summary>
        /// Create a ComponentRevisionObject and related subcards
        /// </summary>
        /// <param name="componentObject"></param>
        /// <param name="edt"></param>
        /// <returns></returns>
        public static ComponentRevisionObject Create(ComponentObject componentObject, EDT edt) {
            // The revision is created on the language card, so it hangs under the language of the
            // given component object.
            Revision revision = componentObject.Language.CreateRevision(edt);

            return ComponentObjectFactory.GenerateComponentRevisionObject(componentObject, revision);
        }

        /// <summary>
        /// Query VOS API Revision(), returns a ComponentRevisionObject. Exception if not found
        /// </summary>
        /// <param name="lngRef"></param>
        /// <returns></returns>
        public static ComponentRevisionObject Get(long lngRef) {
            // The selector takes a list, so the single reference is wrapped in one.
            UniqueLongList lngRefs = new UniqueLongList();
            lngRefs.Add(lngRef);

            RevisionObjectFilterResultSet filterResultSet;
            DocumentObjectSelectorService thisSelectorService = new DocumentObjectSelectorService(ISHLevel.Revision);
            // Revision-level selector keyed on language references, loading no extra relations, so
            // the result holds only the revision-level data.
            thisSelectorService.Filter(out filterResultSet, lngRefs, ISHLevel.Language, DocumentRelations.None);

            ComponentInformationSet informationSet = InformationSetFactory.GenerateComponentInformationSet(filterResultSet);
            ComponentRevisionObject componentRevisionObject;
            // Lookup is by the language reference, not by a revision id; failure raises the
            // not-found error with an empty id.
            if (!informationSet.ComponentRevisionObjects.TryGetValue(lngRef, out componentRevisionObject)) {
                throw new ObjectNotFoundException("language object", "", "c", lngRef.ToString());
            }
            return componentRevisionObject;
        }

        /// <summary>
        /// Query VOS API byFilter with logicalId:=(list of all)revisionId, returns a ComponentRevisionObject. Exception if not found
        /// </summary>
        /// <param name="revisionId"></param>
        /// <param name="informationSet"></param>
        /// <returns></returns>
        public static ComponentRevisionObject Get(string revisionId, out ComponentInformationSet informationSet) {
            UniqueStringList revisionIds = new UniqueStringList();
            revisionIds.Add(revisionId);
            RevisionObjectFilterResultSet filterResultSet;
            DocumentObjectSelectorService thisSelectorService = new DocumentObjectSelectorService(ISHLevel.Revision);
            // Only the ED relation is followed; the revision arrives with its version and
            // language cards.
            thisSelectorService.Filter(out filterResultSet, revisionIds, DocumentRelations.None); // Load on FVERSION, FLANGUAGE
            informationSet = InformationSetFactory.GenerateComponentInformationSet(filterResultSet);

            ComponentRevisionObject componentRevisionObject;
            // Here the key is the revision id; a revision that was not returned raises the
            // not-found error.
            if (!informationSet.ComponentRevisionObjects.TryGetValue(revisionId, out componentRevisionObject)) {
                throw new ObjectNotFoundException("revision", "", "ce", revisionId);
            }
            return componentRevisionObject;
        }

        /// <summary>
        /// Query VOS API byFilter with logicalId:=revisionId, returns a ComponentRevisionObject. Exception if not found
        /// </summary>
        /// <param name="revisionId"></param>
        /// <returns></returns>
        public static ComponentRevisionObject Get(string revisionId) {
            ComponentInformationSet informationSet;
            // Convenience overload that discards the information set; the lookup and not-found
            // rule are the same.
            return Get(revisionId, out informationSet);
        }
        #endregion
    }
}
