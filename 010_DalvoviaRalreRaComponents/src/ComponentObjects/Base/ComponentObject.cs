using System;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Core;
using Dalvovia.RalreRa.Core.FieldValueObjects;
using Dalvovia.RalreRa.Core.FilterFieldValueObjects;
using Dalvovia.RalreRa.Core.Interfaces;
using Dalvovia.RalreRa.Core.Services.Selector.FilterResultSet;
using Dalvovia.RalreRa.Core.Services.Selector;
using Dalvovia.RalreRa.Core.Factories;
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
    /// Computer Object for Components, encompasses: ComponentLogical (BINARY), ComponentVersion (BINARY VERSION) and ComponentLanguage (BINARY LANGUAGE VERSION).
    /// </summary>
    public abstract class ComponentObject {
        /// <summary>
        /// Cached query result; null means not yet queried. Once set, later calls reuse it and
        /// never query again for this instance.
        /// </summary>
        private ObjectFilterResultSet _releasedPublicationOutputs;
        /// <summary>
        /// ComponentLogical (merge InformationSet, needed for FKEY at least)
        /// </summary>
        public ComponentVersionObject VersionObject { get; }
        /// <summary>
        /// ComponentLogical (merge InformationSet, needed for FKEY at least)
        /// </summary>
        public ComponentLogical Logical { get { return this.VersionObject.Logical; } }
        /// <summary>
        /// ComponentVersion (merge InformationSet, needed for FKEY at least)
        /// </summary>
        public ComponentVersion Version { get { return this.VersionObject.Version; } }

        /// <summary>
        /// Mockable
        /// </summary>
        /// <returns></returns>
        public ComponentLanguage Language { get; }

        /// <summary>
        /// LogicalId
        /// </summary>
        public string LogicalId { get { return this.VersionObject.LogicalId; } }
        /// <summary>
        /// The Ish TYPE of the ComponentObject (used duing Merge!)
        /// </summary>
        public virtual ISHType IshType { get { return VersionObject.IshType; } }
        /// <summary>
        /// Disambigate name that the API generates: "LogicalId=BinaryVersion==ISHLNG"
        /// </summary>
        public string ObjectName { get { return this.Language.ObjectName; } }

        /// <summary>
        /// Information
        /// </summary>
        public StringFieldValue VersionNumber { get { return VersionObject.VersionNumber; } }

        /// <summary>
        /// Information
        /// </summary>
        public MultiLOVFieldValue DocumentLanguageFieldValue { get { return Language.DocumentLanguageFieldValue; } }
        /// <summary>
        /// Information
        /// </summary>
        public string DocumentLanguage { get { return Language.DocumentLanguage; } }
        /// <summary>
        /// Information
        /// </summary>
        public string SourceLanguage { get { return Language.SourceLanguage; } }
        /// <summary>
        /// Information
        /// </summary>
        public MultiCardFieldValue UserGroup { get { return this.Language.UserGroup; } }

        #region ComponentObject primary membership, similar to RevisionVersion.Ancestor

        /// <summary>
        /// Permits to derive other subCards like ComponentVersion and ComponentLogical
        /// </summary>
        /// <param name="componentVersionObject"></param>
        /// <param name="componentLanguage"></param>
        public ComponentObject(ComponentVersionObject componentVersionObject, ComponentLanguage componentLanguage) {
            // VersionObject supplies Logical, Version and LogicalId, so those properties always
            // reflect the version object passed here.
            this.VersionObject = componentVersionObject;
            this.Language = componentLanguage;

            // Linking the language to its version object lets it derive its context from the
            // version.
            this.Language.Ancestor = componentVersionObject;
        }
        #endregion

        #region Methods
        /// <summary>
        /// Builds the related information of this ComponentObject, including the status when available
        /// </summary>
        /// <returns></returns>
        public BaseRelatedInfo GetRelatedInfo() {
            Core.FieldValueObjects.Base.FieldValue fieldValue;
            // The status variant is built only when the language has FSTATUS loaded; otherwise the
            // plain language info is returned.
            if (Language.FieldValues.TryGetValue("FSTATUS", out fieldValue)) {
                string fValue;
                // The flag passed to ToString depends on whether the status was updated, keeping
                // the reported status in line with the change in progress.
                if (fieldValue.IsUpdated())
                    fValue = fieldValue.ToString(IshValueType.ishentity, true);
                else
                    fValue = fieldValue.ToString(IshValueType.ishentity, false);
                return new RelatedInfoLanguageWithStatus(
                    LogicalId, Dalvovia.RalreRa.Configuration.Enumerations.ToStringFast(IshType), "", this.Logical.CardId.ToString(), this.Version.CardId.ToString(), this.VersionNumber.ToString(), this.Language.CardId.ToString(), DocumentLanguage, Language.Resolution, fValue);
            } else {
                return new RelatedInfoLanguage(
                    LogicalId, Dalvovia.RalreRa.Configuration.Enumerations.ToStringFast(IshType), "", this.Logical.CardId.ToString(), this.Version.CardId.ToString(), this.VersionNumber.ToString(), this.Language.CardId.ToString(), DocumentLanguage, Language.Resolution);
            }
        }

        /// <summary>
        /// Checks if there are any publication outputs with a baseline of this component
        /// </summary>
        /// <returns></returns>
        public bool InReleasedPublicationOutput() {
            if (_releasedPublicationOutputs != null) {
                return _releasedPublicationOutputs.Count > 0;
            } else {
                // Short-circuits before any query: a status type below 20 can never count as
                // released, so nothing is cached and the next call checks again.
                StatusType relatedLanguageStatusType = Language.StatusType;
                const int releasedDownLimit = (int)StatusType.Released;
                if ((int)relatedLanguageStatusType < releasedDownLimit) {
                    return false;
                }
                MultiCardFieldValue fValues = (MultiCardFieldValue)Version.FieldValues["FISHRELEASELABEL"];
                // A version with no release label has no baseline to search, so it is not
                // released; the result is not cached in this case either.
                if (fValues.IsEmpty()) {
                    return false;
                }

                // Outputs are matched by baselines taken from the release labels, and by the same
                // document language with status type at least 20, the same limit used above.
                CardFilterFieldValue baselineFilter = (CardFilterFieldValue)FilterFieldValueFactory.Generate("FISHBASELINE", ISHLevel.Version, fValues.Value, FilterFieldValueOperator.In);
                LOVFilterFieldValue documentLanguageFilter = (LOVFilterFieldValue)FilterFieldValueFactory.Generate("DOC-LANGUAGE", ISHLevel.Language, Language.DocumentLanguageFieldValue.Value, FilterFieldValueOperator.In);
                NumberFilterFieldValue minimalStatusFilter = (NumberFilterFieldValue)FilterFieldValueFactory.Generate("FISHSTATUSTYPE", ISHLevel.Language, releasedDownLimit.ToString(), FilterFieldValueOperator.GreaterThanOrEqual);

                PublicationOutputSelectorService publicationOutputSelectorService = new PublicationOutputSelectorService(ISHLevel.Language);
                // The result set is stored in the cache field, so later calls skip the status and
                // label checks entirely.
                publicationOutputSelectorService.RetrieveByBaseline(out _releasedPublicationOutputs, baselineFilter, documentLanguageFilter, minimalStatusFilter);
                return _releasedPublicationOutputs.Count > 0; // Any outputs at all?

            }
        }

        #endregion

        #region Static Methods

        /// <summary>
        /// If the language object doesn't exist, exception is throw from Get
        /// </summary>
        /// <param name="lngRef"></param>
        /// <returns></returns>
        public static ComponentObject Get(long lngRef, CardTypes cardTypes, out ComponentInformationSet informationSet) {
            // Retrieves at language level by card reference; the card types decide which related
            // cards are loaded into the information set.
            ObjectFilterResultSet filterResultSet;
            DocumentObjectSelectorService thisSelectorService = new DocumentObjectSelectorService(ISHLevel.Language);
            thisSelectorService.Filter(out filterResultSet, lngRef, ISHLevel.Language, cardTypes);
            informationSet = InformationSetFactory.GenerateComponentInformationSet(filterResultSet);

            ComponentObject component;
            // The returned object is looked up by the same lngRef, so a result without that key
            // throws even if other objects came back.
            if (!informationSet.ComponentObjects.TryGetValue(lngRef, out component)) {
                throw new ObjectNotFoundException("language object", lngRef.ToString(), "c", lngRef.ToString());
            }
            return component;
        }

        /// <summary>
        /// Creates a ComponentObject (could be extended to calculate the lngRef as well)
        /// </summary>
        /// <param name="componentVersionObject"></param>
        /// <param name="language"></param>
        /// <param name="sourceLanguage"></param>
        /// <param name="resolution"></param>
        /// <returns></returns>
        public static ComponentObject Create(ComponentVersionObject componentVersionObject, LOVValues language, LOVValue sourceLanguage, LOVValue resolution) {
            ComponentLanguage componentLanguage = componentVersionObject.Version.CreateNewLanguage(componentVersionObject.LogicalId, language, sourceLanguage, resolution);
            // Ancestor is set here as well as in the constructor, so the link holds whatever the
            // factory builds.
            componentLanguage.Ancestor = componentVersionObject;
            return ComponentObjectFactory.GenerateComponentObject(componentVersionObject, componentLanguage);
        }
        #endregion
    }
}
