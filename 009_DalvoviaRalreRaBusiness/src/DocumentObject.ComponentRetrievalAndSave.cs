/*
 * Private helpers of the document object service that find, read, save, check out and delete
 * document objects at logical, version and language level. Retrieval creates a
 * DocumentObjectSelectorService for a requested level. When GetStartingFilterValues finds usable
 * values in the metadata filter, it seeds the selector's Filter call with them; Refine then
 * applies the whole metadata filter, and the result set becomes a ComponentInformationSet. Reading
 * metadata builds a FieldSet from the requested fields, fills it through PopulatorService,
 * converts the information set into IshObjects and can attach available actions. Update overloads
 * resolve the target object before delegating to broader overloads, while Delete runs reference
 * checks, plugins and the flush inside one transaction scope.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Transactions;
using NLog;
using Dalvovia.RalreRa.BorderControl;
using Dalvovia.RalreRa.BorderControl.Factories;
using Dalvovia.RalreRa.BorderControl.Fields;
using Dalvovia.RalreRa.BorderControl.Helpers;
using Dalvovia.RalreRa.BorderControl.IshObject;
using Dalvovia.RalreRa.Business.Base;
using Dalvovia.RalreRa.Business.Plugins;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Setup.CardTypeSetup;
using Dalvovia.RalreRa.Core;
using Dalvovia.RalreRa.Core.Helpers;
using Dalvovia.RalreRa.Components.ComponentObjects;
using Dalvovia.RalreRa.Components.ComponentObjects.Base;
using Dalvovia.RalreRa.Components.ComponentObjects.Containers;
using Dalvovia.RalreRa.Components.Factories;
using Dalvovia.RalreRa.Components.FolderObjects;
using Dalvovia.RalreRa.Components.PublicationObjects;
using Dalvovia.RalreRa.Core.FieldValueObjects;
using Dalvovia.RalreRa.Core.FilterFieldValueObjects;
using Dalvovia.RalreRa.Core.Services;
using Dalvovia.RalreRa.Core.Services.Depositor;
using Dalvovia.RalreRa.Core.Services.Populator;
using Dalvovia.RalreRa.Core.Services.Selector;
using Dalvovia.RalreRa.Core.Services.Selector.FilterResultSet;
using Dalvovia.RalreRa.Plugins.Host;
using Dalvovia.Utilities;
using Dalvovia.Utilities.Common;
using Dalvovia.Utilities.Common.Exceptions;
using Dalvovia.Utilities.Logging.Tokens;
using Dalvovia.RalreRa.Business.Factories;
using Dalvovia.RalreRa.Business.Helpers;
using Dalvovia.Utilities.Names;
using Enumerations = Dalvovia.RalreRa.Configuration.Enumerations;
using Revision = Dalvovia.RalreRa.Components.ComponentObjects.Revision;
using static Dalvovia.RalreRa.Components.Factories.InformationSetFactory;
using static Dalvovia.RalreRa.BorderControl.Factories.FieldSetFactory;

namespace Dalvovia.RalreRa.Business
{
    /// <summary>Document object service.</summary>
    public partial class DocumentObject : BusinessClass, Interfaces.IDocumentObject
    {
        #region Private methods split in various topics

        #region Document object retrieval and live time
        /// <summary>
        /// Wraps TryGetComponentObject and turns a failed lookup into ObjectNotFoundException.
        /// ishVersion is passed by ref, so the caller sees whatever version the lookup settles on,
        /// and that same value is used to build the object name in the exception.
        /// </summary>
        private ComponentObject GetComponentObject(string logicalId, CardTypes cardTypes, ref IshVersion ishVersion, IshLovValue ishLanguage, IshLovValue ishResolution, bool writable, out ComponentInformationSet informationSet)
        {
            ComponentObject component;
            bool succeeded = TryGetComponentObject(logicalId, cardTypes, ref ishVersion, ishLanguage, ishResolution, writable, out informationSet, out component);
            if (false == succeeded)
            {
                // An empty resolution is passed on as null rather than as an empty LOV value when
                // the object name is built.
                LOVValue resolutionLOV = ishResolution.IsEmpty() ? null : ishResolution.LovValue;
                string objectName = ComponentLanguage.GetObjectName(logicalId, ishVersion.ToString(), ishLanguage.LovValue, resolutionLOV);
                throw new ObjectNotFoundException("language object", objectName, "co", objectName);
            }
            return component;
        }

        /// <summary>
        /// Delegates to the typed overload with an empty IshType list, which GetCardTypes turns
        /// into the card types used for selection.
        /// </summary>
        private ComponentInformationSet RetrieveComponents(UniqueStringList logicalIds, ISHLevel requestedLevel, IshFilterFields ishFieldsMetadataFilter)
        {
            return RetrieveComponents(new UniqueList<IshType>(), logicalIds, requestedLevel, ishFieldsMetadataFilter);
        }

        /// <summary>
        /// Converts the metadata filter once; the same FilterFieldValues collection serves both to
        /// pick starting values and as the input to Refine. The two branches differ only in how the
        /// first Filter call is narrowed.
        /// </summary>
        private ComponentInformationSet RetrieveComponents(UniqueList<IshType> ishTypeFilter, UniqueStringList logicalIds, ISHLevel requestedLevel, IshFilterFields ishFieldsMetadataFilter)
        {
            CardTypes cardTypes = GetCardTypes(ishTypeFilter);
            ComponentInformationSet informationSet = null;

            FilterFieldValues metadataFilterFieldValues = CoreFilterFieldValueFactory.GenerateFilterFieldValues(ishFieldsMetadataFilter);
            // see if we can find version,en,publish parameters(in that order) and selected any of those first
            DocumentObjectSelectorService documentObjectSelectorService = new DocumentObjectSelectorService(requestedLevel);
            // Any usable starting value narrows the first selection. For example, a filter with
            // Version Equal "2" plus a Title condition sets version and makes Title the
            // firstFilterFieldValue, and both go into Filter along with the logical ids and card
            // types.
            if (GetStartingFilterValues(metadataFilterFieldValues, out StringFilterFieldValue version, out StringFilterFieldValue branchNumber, out LOVFilterFieldValue language, out LOVFilterFieldValue resolution, out NumberFilterFieldValue statusType, out FilterFieldValue firstFilterFieldValue))
            {
                ObjectFilterResultSet objectFilterResultSet;
                documentObjectSelectorService.Filter(out objectFilterResultSet, logicalIds, cardTypes, version, branchNumber, language, resolution, statusType, firstFilterFieldValue);
                // If a startingFilterValue is found, the filter implementation hasn't returned an error so we can continue with the rest of metadata filter
                documentObjectSelectorService.Refine(ref objectFilterResultSet, metadataFilterFieldValues); // don't pass the presorted ones
                informationSet = GenerateComponentInformationSet(objectFilterResultSet);
            }
            else
            {
                // With no starting values, Filter selects by logical ids and card types alone, and
                // Refine does all of the metadata narrowing.
                ObjectFilterResultSet objectFilterResultSet;
                documentObjectSelectorService.Filter(out objectFilterResultSet, logicalIds, cardTypes);
                documentObjectSelectorService.Refine(ref objectFilterResultSet, metadataFilterFieldValues);
                informationSet = GenerateComponentInformationSet(objectFilterResultSet);
            }
            return informationSet;
        }

        /// <summary>
        /// Same delegation as RetrieveComponents: an empty IshType list is passed to the typed
        /// overload.
        /// </summary>
        private ComponentInformationSet RetrieveComponentsByIshLngRefs(UniqueLongList lngRefs, FilterFieldValues metadataFilterFieldValues)
        {
            return RetrieveComponentsByIshLngRefs(new UniqueList<IshType>(), lngRefs, metadataFilterFieldValues);
        }

        /// <summary>
        /// Retrieves all the ComponentLanguages with that specific lngRef.
        /// </summary>
        private ComponentInformationSet RetrieveComponentsByIshLngRefs(UniqueList<IshType> ishTypeFilter, UniqueLongList lngRefs, FilterFieldValues metadataFilterFieldValues)
        {
            // Works like RetrieveComponents, except that the objects are selected by language card
            // references instead of logical ids.
            CardTypes cardTypes = GetCardTypes(ishTypeFilter);
            ComponentInformationSet informationSet = null;
            // The level is fixed at Language because the input is lngRefs. It is given both to the
            // selector constructor and to each Filter call.
            ISHLevel requestedLevel = ISHLevel.Language;

            // see if we can find version,en,publish parameters(in that order) and selected any of those first
            DocumentObjectSelectorService documentObjectSelectorService = new DocumentObjectSelectorService(requestedLevel);
            if (GetStartingFilterValues(metadataFilterFieldValues, out StringFilterFieldValue version, out StringFilterFieldValue branchNumber, out LOVFilterFieldValue language, out LOVFilterFieldValue resolution, out NumberFilterFieldValue statusType, out FilterFieldValue firstFilterFieldValue))
            {
                ObjectFilterResultSet objectFilterResultSet;
                documentObjectSelectorService.Filter(out objectFilterResultSet, lngRefs, requestedLevel, cardTypes, version, branchNumber, language, resolution, statusType, firstFilterFieldValue);
                // If a startingFilterValue is found, the filter implementation hasn't returned an error so we can continue with the rest of metadata filter
                documentObjectSelectorService.Refine(ref objectFilterResultSet, metadataFilterFieldValues); // don't pass the presorted ones
                informationSet = GenerateComponentInformationSet(objectFilterResultSet);
            }
            else
            {
                ObjectFilterResultSet objectFilterResultSet;
                documentObjectSelectorService.Filter(out objectFilterResultSet, lngRefs, requestedLevel, cardTypes);
                documentObjectSelectorService.Refine(ref objectFilterResultSet, metadataFilterFieldValues);
                informationSet = GenerateComponentInformationSet(objectFilterResultSet);
            }
            return informationSet;
        }
        #endregion
        #region Document object metadata

        /// <summary>
        /// Builds the field set for every card type present in the information set, fills it, and
        /// converts the set into IshObjects. Actions are added afterwards, and only when
        /// includeActions is set; ishParentFolder is used only for that step.
        /// </summary>
        private IshObjects GetMetadata(ComponentInformationSet informationSet, IshRequestedFields ishFieldsRequestedMetadata, bool includeActions = false, IIshFolder ishParentFolder = null)
        {
            // Generate comes from FieldSetFactory through the static using.
            FieldSet fieldSet = Generate(ishFieldsRequestedMetadata, informationSet.GetCardTypes(), false);
            if (includeActions)
            {
                // The validation fields are added before Fill, so the populator loads them in the
                // same pass as the requested metadata, ready for the action provider later.
                AddValidationFields(fieldSet, informationSet);
            }

            PopulatorService populatorService = new PopulatorService();
            populatorService.Fill(informationSet, fieldSet);

            IshObjects ishObjects = new IshObjects();
            // GenerateIshObjects appends into the list passed by ref, so it starts from a fresh
            // empty IshObjects.
            IshObjectFactory.GenerateIshObjects(informationSet, ref ishObjects);

            // Populate AvailableActions for components
            if (includeActions)
            {
                // Do not change this construction to LINQ, because it is harder to read and it must be forced into single thread (auto)
                foreach (BaseIshObject ishObject in ishObjects)
                {
                    // Only component objects get actions; any other kind of IshObject in the list
                    // is left as generated.
                    IshObjectComponent ishObjectComponent = ishObject as IshObjectComponent;
                    if (ishObjectComponent != null)
                    {
                        // Actions are computed for the most specific object loaded for this entry
                        // (language, then version, then logical).
                        ishObject.AvailableActions = ActionProvider.Value.GetActions(GetDeepestLevelComponent(ishObjectComponent), ishParentFolder);
                    }
                }
            }
            return ishObjects;
        } // private IshObjects GetMetadata( ... )

        /// <summary>
        /// For each logical-level card type, adds Status, StatusType, CheckedOut and CheckedOutBy.
        /// Card types of other levels get no extra fields.
        /// </summary>
        private void AddValidationFields(FieldSet fieldSet, Core.InformationSet informationSet)
        {
            // Only validation data for the logical level is required (status properties)
            foreach (CardType cardType in informationSet.GetCardTypes(ISHLevel.Logical))
            {
                fieldSet.Add(cardType.CardTypeElement, FieldNames.Status, true);
                fieldSet.Add(cardType.CardTypeElement, FieldNames.StatusType, true);
                fieldSet.Add(cardType.CardTypeElement, FieldNames.CheckedOut, true);
                fieldSet.Add(cardType.CardTypeElement, FieldNames.CheckedOutBy, true);
            }
        }

        /// <summary>
        /// Picks the deepest level that is present. An entry that has a ComponentObject yields it
        /// even if version and logical objects also exist. An entry with only a version object
        /// yields that, and otherwise the ComponentLogical is returned, which may itself be null.
        /// </summary>
        private object GetDeepestLevelComponent(IshObjectComponent ishObjectComponent)
        {
            if (ishObjectComponent.ComponentObject != null)
            {
                return ishObjectComponent.ComponentObject;
            }
            else if (ishObjectComponent.ComponentVersionObject != null)
            {
                return ishObjectComponent.ComponentVersionObject;
            }
            else
            {
                return ishObjectComponent.ComponentLogical;
            }
        }
        #endregion
        #region Document object eventdata
        // Needs to be exact same code as Webtop SynchronizationHelper 
        private static Int64 RaiseEvent(string eventType, string description, int maximumProgress = 1 /* minimal allowed value*/)
        {
            // Starts the event with progress 0 of maximumProgress and returns the Int64 that
            // StartEvent gives back.
            EventMonitor eventMonitor = new EventMonitor();
            // guid starts empty and is passed by ref; whatever StartEvent writes into it is not
            // used here.
            string guid = string.Empty;
            return eventMonitor.StartEvent(eventType, description, 0, maximumProgress, ref guid);
        }

        /// <summary>
        /// Loads the language-level objects for the given lngRefs and fills them with no requested
        /// metadata, so only what the populator loads by default is present. It returns the
        /// ComponentObjects of that set.
        /// </summary>
        private ComponentObjectList GetComponentObjects(UniqueLongList lngRefs)
        {
            // An empty FilterFieldValues makes GetStartingFilterValues return false, so selection
            // uses only the lngRefs and card types.
            ComponentInformationSet informationSet = this.RetrieveComponentsByIshLngRefs(lngRefs, new FilterFieldValues());
            // The card types come from GetCardTypes(false), not from the information set, and they
            // determine which fields Generate sets up.
            CardTypes cardTypes = GetCardTypes(false);
            FieldSet fieldSet = FieldSetFactory.Generate(new IshRequestedFields(), cardTypes, false);
            PopulatorService populatorService = new PopulatorService();
            populatorService.Fill(informationSet, fieldSet);
            return informationSet.ComponentObjects;
        }

        /// <summary>
        /// Writes an ishobjects root with one ishobject element per component. Each element carries
        /// the logical id as ishref, the IshType as ishtype and the language card id as ishlngref.
        /// An empty list yields just the empty root.
        /// </summary>
        private static string GetEventDataXml(ComponentObjectList componentObjects)
        {
            // Needs to be exact same XML as Webtop SynchronizationHelper event data
            using (IshXmlWriter writer = new IshXmlWriter(false))
            {
                writer.WriteStartElement("ishobjects");

                foreach (ComponentObject componentObject in componentObjects)
                {
                    writer.WriteStartElement("ishobject");
                    writer.WriteAttributeString("ishref", componentObject.LogicalId);
                    writer.WriteAttributeString("ishtype", Enumerations.ToStringFast(componentObject.IshType));
                    writer.WriteAttributeString("ishlngref", IshConverter.ToString(componentObject.Language.CardId));
                    writer.WriteEndElement();
                }

                // Closes the root before the text is taken, so the string returned below is a
                // complete document.
                writer.WriteEndElement();

                // Be carefull removing .ToString(), because Dispose wraps up the Xml document making the returned object invalid 
                return writer.ToString();
            }
        }
        #endregion

        #region Document object starting filters
        /// <summary>
        /// Scans every filter once and keeps at most one value per slot. Version, BranchNumber,
        /// ObjectLanguage and Resolution are taken only with operator Equal or None, and the first
        /// match wins. StatusType is taken with any operator, and a later one overwrites an earlier
        /// one. Any other field fills firstFilterFieldValue with the first one seen, whatever its
        /// operator. Returns true if any slot was set.
        /// </summary>
        private bool GetStartingFilterValues(FilterFieldValues metadataFilterFieldValues, out StringFilterFieldValue version, out StringFilterFieldValue branchNumber, out LOVFilterFieldValue language, out LOVFilterFieldValue resolution, out NumberFilterFieldValue statusType, out FilterFieldValue firstFilterFieldValue)
        {
            bool result = false;
            version = null;
            branchNumber = null;
            language = null;
            resolution = null;
            statusType = null;
            firstFilterFieldValue = null;

            foreach (FilterFieldValue filterFieldValue in metadataFilterFieldValues)
            {
                switch (filterFieldValue.FieldDefinition.Element)
                {
                    // Example: filters Version Equal "1", Version Equal "2" and Title Like "x"
                    // give version "1", ignore the second version, set firstFilterFieldValue to
                    // Title and return true.
                    case FieldNames.Version:
                        // A Version filter with any other operator only reaches this break. It is
                        // not taken as firstFilterFieldValue and is left for Refine.
                        if (filterFieldValue.IshOperator == FilterFieldValueOperator.Equal || filterFieldValue.IshOperator == FilterFieldValueOperator.None)
                        {
                            if (version == null)
                            {
                                // The cast requires a StringFilterFieldValue; a Version filter of
                                // any other concrete type throws InvalidCastException here.
                                version = (StringFilterFieldValue)filterFieldValue;
                                result = true;
                            }
                        }
                        break;
                    case FieldNames.BranchNumber:
                        if (filterFieldValue.IshOperator == FilterFieldValueOperator.Equal || filterFieldValue.IshOperator == FilterFieldValueOperator.None)
                        {
                            if (branchNumber == null)
                            {
                                branchNumber = (StringFilterFieldValue)filterFieldValue;
                                result = true;
                            }
                        }
                        break;

                    case FieldNames.ObjectLanguage:
                        if (filterFieldValue.IshOperator == FilterFieldValueOperator.Equal || filterFieldValue.IshOperator == FilterFieldValueOperator.None)
                        {
                            if (language == null)
                            {
                                // Language and resolution are cast to LOVFilterFieldValue, so they
                                // must arrive as LOV filters.
                                language = (LOVFilterFieldValue)filterFieldValue;
                                result = true;
                            }
                        }
                        break;

                    case FieldNames.Resolution:
                        if (filterFieldValue.IshOperator == FilterFieldValueOperator.Equal || filterFieldValue.IshOperator == FilterFieldValueOperator.None)
                        {
                            if (resolution == null)
                            {
                                resolution = (LOVFilterFieldValue)filterFieldValue;
                                result = true;
                            }
                        }
                        break;
                    case FieldNames.StatusType:
                        // Unlike the cases above, there is no operator check and no null check, so
                        // the last StatusType filter in the collection is the one kept.
                        statusType = (NumberFilterFieldValue)filterFieldValue;
                        result = true;
                        break;
                    default:
                        // Only the first field without its own slot becomes firstFilterFieldValue;
                        // later ones are handled only by Refine.
                        if (firstFilterFieldValue == null)
                        {
                            firstFilterFieldValue = filterFieldValue;
                            result = true;
                        }
                        break;
                }
            }

            return result;
        }
        #endregion
        #region Document object save option
        /// <summary>
        /// Loads the language object by its card reference using the card types from
        /// GetCardTypes(true). It applies the read-only validation rule and then delegates with
        /// TransactionScopeOption.Required, so the update joins an ambient transaction or starts
        /// one.
        /// </summary>
        private void Update(long lngRef, IshFields ishFields, IshRequiredCurrentFields ishRequiredCurrentFields, string edtId, byte[] data, CurrentAction currentAction)
        {
            ComponentInformationSet informationSet;
            ComponentObject componentObject = ComponentObject.Get(lngRef, GetCardTypes(true), out informationSet);
            ValidateDenyReadOnlyValidationRule(componentObject);
            Update(informationSet, componentObject, ishFields, ishRequiredCurrentFields, edtId, data, currentAction, TransactionScopeOption.Required);
        }

        /// <summary>
        /// Same flow as the byte-array overload, with the content supplied as a file path.
        /// </summary>
        private void Update(long lngRef, IshFields ishFields, IshRequiredCurrentFields ishRequiredCurrentFields, string edtId, string filePath, CurrentAction currentAction)
        {
            ComponentInformationSet informationSet;
            ComponentObject componentObject = ComponentObject.Get(lngRef, GetCardTypes(true), out informationSet);
            ValidateDenyReadOnlyValidationRule(componentObject);
            Update(informationSet, componentObject, ishFields, ishRequiredCurrentFields, edtId, filePath, currentAction, TransactionScopeOption.Required);
        }

        /// <summary>
        /// Same flow for stream content. This overload goes through UpdateComponentObject and
        /// returns its string result.
        /// </summary>
        private string Update(long lngRef, IshFields ishFields, IshRequiredCurrentFields ishRequiredCurrentFields, string edtId, Stream data, CurrentAction currentAction)
        {
            ComponentInformationSet informationSet;
            ComponentObject componentObject = ComponentObject.Get(lngRef, GetCardTypes(true), out informationSet);
            ValidateDenyReadOnlyValidationRule(componentObject);
            return UpdateComponentObject(informationSet, componentObject, ishFields, ishRequiredCurrentFields, edtId, data, currentAction, TransactionScopeOption.Required);
        }

        /// <summary>
        /// RequestedLevelFactory works out from the fields and identifiers whether the logical,
        /// version or language object is meant, and the switch resolves and updates that object.
        /// ishVersion is passed by ref through the version and language lookups, so the caller can
        /// see the version that was resolved.
        /// </summary>
        private void Update(string logicalId, ref IshVersion ishVersion, IshLovValue language, IshLovValue resolution, IshFields ishFields, IshRequiredCurrentFields ishRequiredCurrentFields, string edtId, byte[] data, CurrentAction currentAction)
        {
            CardTypes cardTypes = GetCardTypes(true);

            ISHLevel requestedLevel =
                RequestedLevelFactory.Calculate(
                    ishFields,
                    ishRequiredCurrentFields,
                    logicalId,
                    ishVersion,
                    language,
                    resolution);

            ComponentInformationSet informationSet;

            switch (requestedLevel)
            {
                case ISHLevel.Logical:
                    ComponentLogical componentLogical = ComponentLogical.Get(logicalId, cardTypes, out informationSet);
                    // At logical level, the read-only rule is applied here before the update.
                    ValidateDenyReadOnlyValidationRule(componentLogical);
                    Update(informationSet, componentLogical, ishFields, ishRequiredCurrentFields, currentAction);
                    break;
                case ISHLevel.Version:
                    // The true argument, like the one for the language case, is the writable flag
                    // the lookup is given.
                    ComponentVersionObject componentVersionObject = GetComponentVersionObject(logicalId, cardTypes, ref ishVersion, true, out informationSet);
                    Update(informationSet, componentVersionObject, ishFields, ishRequiredCurrentFields, currentAction);
                    break;
                case ISHLevel.Language:
                    ComponentObject componentObject = GetComponentObject(logicalId, cardTypes, ref ishVersion, language, resolution, true, out informationSet);
                    IshField docLanguageIshField;
                    // This check applies only when the fields hold a language-level ObjectLanguage
                    // value.
                    if (ishFields.TryGetValue(FieldNames.ObjectLanguage, ISHLevel.Language, out docLanguageIshField))
                    {
                        // Corrent replace-ALL vs replace-ALL-discard functionality
                        if (!((MultiLOVFieldValue)GetFieldValue(docLanguageIshField, componentObject.Language)).Value.ContainsKey(language.Id))
                        {
                            // Raised when the new doc-language value, read against the current
                            // language object, no longer contains the language being updated. For
                            // example, updating an "en" object with a value listing only "fr" ends
                            // here.
                            throw new ReplaceAllLanguagesNotAllowedException(language.Value, docLanguageIshField.Value);
                        }
                    }
                    Update(informationSet, componentObject, ishFields, ishRequiredCurrentFields, edtId, data, currentAction, TransactionScopeOption.Required);
                    break;
                default:
                    // RequestedLevelFactory may return a level this switch does not handle; such a
                    // level is reported as a system failure.
                    throw new SystemFailureException("Unexpected requested level: " + requestedLevel.ToString());
            }
        }
        #endregion
        #region Document object checkout option
        /// <summary>
        /// Performs the checkout and then builds the response. It fills the requested metadata,
        /// loads the current revision if there is one, adds a new revision object, validates the
        /// set and converts it into IshObjects. CheckOutComponentObject must run first so the
        /// filled values reflect the checked-out state.
        /// </summary>
        private IshObjects CheckOut(ComponentInformationSet informationSet, ComponentObject componentObject, IshRequiredCurrentFields ishRequiredCurrentFields, IshRequestedFields ishFieldsRequestedMetadata)
        {
            // Every later step reads from the same information set, so it must already hold
            // componentObject.
            CheckOutComponentObject(informationSet, componentObject, ishRequiredCurrentFields);

            // After CheckOut, we always fill up the requested fields
            FieldSet fieldSet = FieldSetFactory.Generate(ishFieldsRequestedMetadata, informationSet.GetCardTypes(), false);
            PopulatorService populatorService = new PopulatorService();
            populatorService.Fill(informationSet, fieldSet);

            if (componentObject.Language.CurrentRevision != null)
            {
                // fill up revision → Needed for ishobject.Folder
                populatorService.FillCurrentRevision(informationSet);
            }

            // create a new checkout revision for the user to work on (steal lock by just overwriting revision)
            ComponentRevisionObject componentRevisionObject = ComponentObjectFactory.GenerateComponentRevisionObject(componentObject, new Revision(componentObject.Language));
            // The new revision object is added before Validate and GenerateIshObjects, so both see
            // it as part of the set.
            informationSet.Add(componentRevisionObject);

            // Validate runs on the complete set, including the new revision, before any IshObjects
            // are produced from it.
            informationSet.Validate();

            IshObjects ishObjects = new IshObjects();
            IshObjectFactory.GenerateIshObjects(informationSet, ref ishObjects);
            return ishObjects;
        }
        #endregion
        #region Document object delete option
        private void Delete(ComponentInformationSet informationSet, ComponentLogical componentLogical, IshRequiredCurrentFields ishRequiredCurrentFields, ISHLevel originalLevel)
        {
            // The timer token is closed in the finally block, whether the delete succeeds or
            // fails.
            TimerToken timerToken = LogService.MethodEnter(true);
            string blockTimeStampId = string.Empty;

            // The block is set only for a logical-level delete and is reset in finally with the
            // same id.
            if (originalLevel == ISHLevel.Logical)
            {
                // Since we are deleting a logical and all subsequent version/language object, we are not allowed to trigger an additional EventProcessorService
                blockTimeStampId = BlockTimeStampHelper.Set();
            }

            try
            {
                CardTypes cardTypes = informationSet.GetCardTypes();
                // All work happens in one Required transaction scope. Complete is reached only if
                // nothing throws, so any exception leaves the scope uncompleted and the
                // transaction is not committed.
                using (TransactionScope transactionScope = GetTransactionScope(TransactionScopeOption.Required))
                {
                    // The set is locked before any fields are loaded or checks are made.
                    informationSet.Lock();

                    // Just make sure we got all required fields (like metadata flags and extra XmlSchema or folder columns)
                    FieldSet requiredFieldSet = new FieldSet();
                    // The required-current-fields, the extra delete fields and the plugin
                    // working-set fields all go into one field set, and that set is filled in a
                    // single pass.
                    AppendToFieldSet(requiredFieldSet, ishRequiredCurrentFields, cardTypes);
                    AddAdditionalFieldsForDelete(requiredFieldSet, componentLogical);

                    DeleteDocumentObjectContext deleteDocumentContext = new DeleteDocumentObjectContext(componentLogical, CurrentAction.Delete, PluginTypesConverter.ConvertIshLevel(originalLevel));

                    string configurationXml;
                    // The plugin engine is created before the Fill so that the fields named in its
                    // configuration are loaded along with the rest.
                    DeletePluginEngine pluginEngine = CreateDeletePluginEngine(deleteDocumentContext, out configurationXml);
                    AppendPluginWorkingSetToFieldSet(requiredFieldSet, configurationXml, cardTypes);
                    PopulatorService populatorService = new PopulatorService();
                    populatorService.Fill(informationSet, requiredFieldSet);

                    // Runs after the Fill, so the comparison uses freshly loaded values.
                    ValidateCurrentMetadataIsAsRequired(componentLogical, ishRequiredCurrentFields);

                    // we need a securityoverride, else we can't load all referencing documents and check references within folders
                    using (new OverrideSecurity())
                    {
                        // Any containing card whose IshRef differs from this logical's own element
                        // is another object referencing it, and the delete stops with
                        // ReferencedException.
                        foreach (var card in ContainingLogicalId(componentLogical.Element).List)
                        {
                            if (card.IshRef != componentLogical.Element)
                            {
                                // exit with dependency warning as last resort trying to delete a logical being referenenced
                                throw new ReferencedException();
                            }
                        }
                        // An object used as a resource on a publication cannot be deleted. The
                        // exception names that publication's title and version.
                        if (componentLogical.IsResourceOnPublication(out PublicationObject publicationObject))
                        {
                            string objectName = publicationObject.Logical.Title.ToString();
                            string versionNumber = publicationObject.VersionNumber.ToString();
                            throw new ObjectUsedAsResourceException(componentLogical.Element, objectName, versionNumber);
                        }
                        // Only master documents are checked for use as a publication master.
                        if(componentLogical.IshType == ISHType.ISHMasterDoc && componentLogical.IsMasterOnPublication(out PublicationObject publicationObject2))
                        {
                            string objectName = publicationObject2.Logical.Title.ToString();
                            string versionNumber = publicationObject2.VersionNumber.ToString();
                            throw new ObjectUsedAsMasterRefException(componentLogical.Element, objectName, versionNumber);
                        }
                    }

                    // check if this is the main object then we will look into the versions
                    if (originalLevel == ISHLevel.Logical)
                    {
                        // For a logical-level delete, every version of the logical is found first.
                        // If there are any, the delete is either refused by configuration or each
                        // version is deleted before the logical itself.
                        ObjectFilterResultSet objectFilterResultSet = FindAllVersionObjects(componentLogical.Id, cardTypes);
                        if (objectFilterResultSet.Count > 0)
                        {
                            // With the deny option set, a logical that still has versions cannot
                            // be deleted together with them; a logical without versions passes
                            // this check.
                            if (ProjectConfiguration.Current.DocumentObjDeleteDenyExpandedLogicalObjectDelete == true)
                            {
                                throw new RalreRaInvalidOperationException("Deleting the object including versions and languages is not allowed (DALVOVIA_RALRERA_DocumentObjDelete_DenyExpandedLogicalObjectDelete)");
                            }
                            // we have found versions and we need to sort out each action
                            // below we will call the version Delete MULTIPLE times, once per version object
                            ComponentInformationSet ComponentVersion = new ComponentInformationSet();
                            // A separate set is seeded with the logical before the found version
                            // objects are generated into it. Each version is then deleted through
                            // the version-level overload, with the original level passed on.
                            ComponentVersion.Add(componentLogical);
                            GenerateComponentInformationSet(objectFilterResultSet, ref ComponentVersion);

                            foreach (var componentVersionObject in ComponentVersion.ComponentVersionObjects)
                            {
                                Delete(ComponentVersion, componentVersionObject, ishRequiredCurrentFields, false, originalLevel);
                            }
                        }
                    }

                    // Plugins run after the versions are handled and before the logical is flagged
                    // and flushed.
                    pluginEngine.RunPlugins();

                    // We were not allowed to flag .FlagForDeletion() before we could determine if there are references
                    componentLogical.FlagForDeletion();
                    // Flushing the set writes the deletion flagged just above.
                    DepositorService informationSetDeleter = new DepositorService();
                    informationSetDeleter.Flush(informationSet);

                    // Queued event tasks are submitted before Complete, inside the same
                    // transaction scope.
                    deleteDocumentContext.GetEventQueue().SubmitAddedTasks();

                    // no exception so far, complete the transaction
                    transactionScope.Complete();
                } // transactionScope
            }
            catch (Exception exception)
            {
                // The error is logged and rethrown with throw;, which keeps the original stack
                // trace.
                LogService.ErrorException(null, exception);
                throw;
            }
            finally
            {
                // Mirrors the set at the start: the block is reset only when it was set, that is,
                // for a logical-level delete.
                if (originalLevel == ISHLevel.Logical)
                {
                    BlockTimeStampHelper.Reset(blockTimeStampId);
                }
                LogService.MethodExit(timerToken);
            }
        }
        #endregion

        #endregion
    } // class
} // namespace
