using System;
using System.Collections.Generic;

using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Core;
using Dalvovia.RalreRa.Core.FieldValueObjects;
using Dalvovia.RalreRa.Core.FilterFieldValueObjects;
using Dalvovia.RalreRa.Core.Services.Selector.FilterResultSet;
using Dalvovia.RalreRa.Core.Services.Populator;
using Dalvovia.RalreRa.Core.Services.Selector;
using Dalvovia.RalreRa.Core.Factories;
using Dalvovia.RalreRa.Components.ComponentObjects;
using Dalvovia.RalreRa.Components.PublicationObjects;
using Dalvovia.RalreRa.Components.Factories;
using Dalvovia.RalreRa.Configuration.Interfaces;
using Dalvovia.RalreRa.Configuration.Setup.CardTypeSetup;

namespace Dalvovia.RalreRa.Components.ComponentObjects.Base
{
    /// <summary>
    /// ComponentLogical (PHYS_OBJECT)
    /// </summary>
    public abstract class ComponentLogical : LogicalCard {
        #region Public Virtual Properties/Methods
        /// <summary>
        /// DOC-VERSION-MULTI-LNG = ComponentLogical collection of subcard ComponentVersion
        /// </summary>
        public MultiCardFieldValue VersionReferences {
            // Cast assumes the field is loaded and holds a MultiCardFieldValue; a missing key
            // throws from the dictionary and another type throws InvalidCastException.
            get { return ((MultiCardFieldValue)(FieldValues["DOC-VERSION-MULTI-LNG"])); }
        }

        /// <summary>
        /// Generates a component version with IshType and Logical context
        /// </summary>
        /// <returns></returns>
        protected abstract ComponentVersion GenerateComponentVersion(IshVersionNumber versionNumber);

        /// <summary>
        /// Convenience method, hiding away the direct API.AppendSubCard for the Component domain
        /// Straightforward create a component version with all the right context, tie them together and return the component version
        /// </summary>
        /// <returns></returns>
        public ComponentVersion CreateNewVersion(IshVersionNumber versionNumber) {
            // The version is generated first so the subcard appended to DOC-VERSION-MULTI-LNG is
            // the fully contextualised one returned to the caller.
            ComponentVersion componentVersion = GenerateComponentVersion(versionNumber);
            AppendSubCard("DOC-VERSION-MULTI-LNG", componentVersion);
            // New versions are remembered so UpdateRelationFields can stamp FANCESTOR once this
            // logical card has a CardValue to point to.
            _newVersionCards.Add(componentVersion);
            return componentVersion;
        }

        /// <summary>
        /// Ensures that FANCESTOR is translated into proper cardIds before save
        /// </summary>
        public override void UpdateRelationFields() {
            // FANCESTOR is set only on versions created since the last call; the list is then
            // cleared so a repeated save does not rewrite them.
            if (_newVersionCards.Count > 0) {
                foreach (ComponentVersion componentVersion in _newVersionCards) {
                    componentVersion.SetFieldValue(new FieldValueFactory().CreateFieldValue("FANCESTOR", CardValue));
                }
                _newVersionCards.Clear();
            }
            // Base runs after the ancestors are stamped, so the base relation handling sees the
            // FANCESTOR values already set.
            base.UpdateRelationFields();
        }

        /// <summary>
        /// Checks if translation management is enabled
        /// </summary>
        /// <returns></returns>
        public bool IsTranslationManagementEnabled() {
            // The field stores a negative flag, so the result is inverted. Only the exact element
            // "TRUE" disables translation management; a null value or any other element enables
            // it.
            LOVValue fValue = ((LOVFieldValue)(this.FieldValues["FNOTRANSLATIONMGMT"])).Value;
            if (fValue != null && fValue.Element == "TRUE") {
                return false;
            } else {
                return true;
            }
        }

        /// <summary>
        /// Checks if revisions are enabled
        /// </summary>
        /// <returns></returns>
        public bool RevisionsEnabled() {
            // Same inverted flag as translation management: only "TRUE" disables revisions, and an
            // empty value leaves them enabled.
            LOVValue fValue = ((LOVFieldValue)(this.FieldValues["FISHNOREVISIONS"])).Value;
            if (fValue != null && fValue.Element == "TRUE") {
                return false;
            } else {
                return true;
            }
        }

        /// <summary>
        /// Determines if this ComponentLogical is referenced by a publication through Resources link
        /// </summary>
        /// <param name="publicationObject"></param>
        /// <returns></returns>
        public bool IsResourceOnPublication(out PublicationObject publicationObject) {
            return IsReferencedByPublication("FISHRESOURCES", out publicationObject);
        }
        /// <summary>
        /// Determines if this ComponentLogical is referenced by a publication through master reference
        /// </summary>
        /// <param name="publicationObject"></param>
        /// <returns></returns>
        public bool IsMasterOnPublication(out PublicationObject publicationObject) {
            return IsReferencedByPublication("FISHMASTERREF", out publicationObject);
        }
        /// <summary>
        /// Determines if a publication references this ComponentLogical through the given field
        /// </summary>
        /// <returns></returns>
        private bool IsReferencedByPublication(string fieldElement, out PublicationObject publicationObject) {
            // Initialised up front so the out parameter is null whenever no referencing
            // publication is found.
            publicationObject = null;
            // are there any publications that contain this ComponentLogical? 
            FilterFieldValues filterFieldValues = new FilterFieldValues();
            // Matches publication outputs whose version-level field holds this logical card's
            // Element.
            filterFieldValues.Add(1, FilterFieldValueFactory.Generate(fieldElement, ISHLevel.Version, Element, FilterFieldValueOperator.Equal));

            PublicationInformationSet publicationInformationSet;
            PublicationOutputSelectorService thisSelectorService = new PublicationOutputSelectorService(ISHLevel.Version);
            ObjectFilterResultSet publicationObjectFilterResultSet;
            // Find all PublicationOutputs where Publication references this ComponentObject
            thisSelectorService.Filter(out publicationObjectFilterResultSet, null, null, filterFieldValues);
            if (publicationObjectFilterResultSet.Count > 0) {
                // grab the filtered information
                publicationInformationSet = InformationSetFactory.GeneratePublicationInformationSet(publicationObjectFilterResultSet);
                // Only the first publication is returned; with several matches, which one comes
                // first is decided by the information set's enumeration order.
                IEnumerator<PublicationObject> iEnumerator = publicationInformationSet.PublicationObjects.GetEnumerator();
                iEnumerator.MoveNext();
                FieldSet fieldSet = new FieldSet();
                fieldSet.Add(CardTypeElement.CTPUBLICATIONOUTPUT, "FTITLE", true); // filter TRUE
                // FTITLE is filled on the whole set after the enumerator is taken; Current is read
                // afterwards so the returned object carries the populated title.
                new PopulatorService().Fill(publicationInformationSet, fieldSet);
                publicationObject = iEnumerator.Current;
                return true;
            } else {
                return false;
            }
        }
        #endregion

        #region Static Methods
        /// <summary>
        /// Wrapper VOS API Latest(), returns a generated ComponentLogical and the corresponding ComponentInformationSet
        /// </summary>
        /// <param name="logicalId"></param>
        /// <param name="cardTypes"></param>
        /// <param name="informationSet"></param>
        /// <returns>ComponentLogical object</returns>
        public static ComponentLogical Get(string logicalId, CardTypes cardTypes, out ComponentInformationSet informationSet) {
            ComponentLogical componentLogical;

            // Get is the throwing form of TryGetComponentLogical; the same information set is
            // still handed back through the out parameter.
            if (!TryGetComponentLogical(logicalId, cardTypes, out informationSet, out componentLogical))
                throw new Utilities.Common.Exceptions.ObjectNotFoundException("logical object", logicalId, "ce", logicalId);

            return componentLogical;
        }

        /// <summary>
        /// Wrapper VOS API Latest(), returns True and ComponentLogical object when found, otherwise False and an empty ComponentLogical
        /// </summary>
        /// <param name="logicalId"></param>
        /// <param name="cardTypes"></param>
        /// <param name="informationSet"></param>
        /// <param name="componentLogical"></param>
        /// <returns></returns>
        public static bool TryGetComponentLogical(string logicalId, CardTypes cardTypes, out ComponentInformationSet informationSet, out ComponentLogical componentLogical) {
            // Filters at logical level by card id, so only a component logical stored under
            // logicalId counts as found.
            DocumentObjectSelectorService thisSelectorService = new DocumentObjectSelectorService(ISHLevel.Logical);
            ObjectFilterResultSet filterResults;

            // Find logical based upon CardID on Logical Level
            thisSelectorService.Filter(out filterResults, logicalId, cardTypes);

            // Generate the ComponentInformationSet out of the FilterResultSet
            informationSet = InformationSetFactory.GenerateComponentInformationSet(filterResults);
            // False when the id was not in the results; componentLogical is then left at its
            // default.
            return informationSet.ComponentLogicals.TryGetValue(logicalId, out componentLogical);
        }

        #endregion

        #region Instance fields

        /// <summary>
        /// Readonly: the list is created once per instance and only cleared, never replaced.
        /// </summary>
        private readonly List<ComponentVersion> _newVersionCards = new List<ComponentVersion>();

        #endregion
        #region Constructors

        /// <summary>
        /// Instantiates the known ComponentLogical 
        /// </summary>
        /// <param name="cardId"></param>
        /// <param name="ishType"></param>
        internal ComponentLogical(long cardId, ISHType ishType)
            : base(cardId, ishType) { }

        /// <summary>
        /// Unlike the cardId overload, this builds a card identified by element.
        /// </summary>
        internal ComponentLogical(string element, ISHType ishType)
             : base(element, ishType) { }

        /// <summary>
        /// Needed for getting all the ComponentLogicals from the configuration
        /// </summary>
        /// <param name="cardId"></param>
        /// <param name="ishType"></param>
        protected ComponentLogical(long cardId, ISHType ishType, IProjectConfiguration configuration)
            : base(cardId, ishType, configuration) { }

        #endregion
    }
}
