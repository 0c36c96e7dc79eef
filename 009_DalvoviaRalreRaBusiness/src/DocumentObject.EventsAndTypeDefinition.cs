/*
 * Provides the document-object business operations: smart-tagging a language object's stored
 * content, and queuing publish or generic events as background tasks. It also builds the per-type
 * field definitions that flag each field's visibility, variability and mandatory state, finds
 * objects whose link fields point at a logical id, and resolves version or language objects from
 * an exact or a "latest" version number. The public methods follow the same pattern: log entry,
 * log and rethrow any exception, log exit in finally. The event methods write the event record and
 * its background task inside one transaction scope, so both are committed together or not at all.
 * The private lookup helpers can replace the caller's IshVersion by ref with the concrete version
 * they resolved, and later steps build names and event data from that value.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Transactions;
using Dalvovia.RalreRa.BorderControl;
using Dalvovia.RalreRa.BorderControl.Fields;
using Dalvovia.RalreRa.BorderControl.IshObject;
using Dalvovia.RalreRa.BorderControl.MetadataBinding;
using Dalvovia.RalreRa.BorderControl.Settings;
using Dalvovia.RalreRa.Business.Base;
using Dalvovia.RalreRa.Business.Factories;
using Dalvovia.RalreRa.Business.Helpers.Workflow;
using Dalvovia.RalreRa.Business.Interfaces;
using Dalvovia.RalreRa.Business.MetadataBindingObjects.Helpers;
using Dalvovia.RalreRa.Business.Validation;
using Dalvovia.RalreRa.Business.Validation.Actions.Rules.DocumentObject;
using Dalvovia.RalreRa.Components;
using Dalvovia.RalreRa.Components.ComponentObjects;
using Dalvovia.RalreRa.Components.ComponentObjects.Base;
using Dalvovia.RalreRa.Components.ComponentObjects.Containers;
using Dalvovia.RalreRa.Components.Factories;
using Dalvovia.RalreRa.Components.LovObjects;
using Dalvovia.RalreRa.Components.Settings.Extension;
using Dalvovia.RalreRa.Configuration.Setup.CardTypeSetup;
using Dalvovia.RalreRa.Core;
using Dalvovia.RalreRa.Core.FilterFieldValueObjects;
using Dalvovia.RalreRa.Core.Services.Populator;
using Dalvovia.RalreRa.Core.Services.Selector;
using Dalvovia.RalreRa.Core.Services.Selector.FilterResultSet;
using Dalvovia.Utilities.Common;
using Dalvovia.Utilities.Common.Exceptions;
using Dalvovia.Utilities.Logging.Tokens;
using static Dalvovia.RalreRa.Business.Validation.ValidationContextFactory;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Interfaces;
using Enumerations = Dalvovia.RalreRa.Configuration.Enumerations;

namespace Dalvovia.RalreRa.Business
{
    /// <summary>
    /// Contains the business functionality for Document Objects. It inherits from the abstract BusinessClass.
    /// </summary>
    public partial class DocumentObject : BusinessClass, IDocumentObject
    {
        #region IDocumentObject Implementation

        /// <summary>
        /// Smart-tags one language object: loads it by reference, copies its revision content into
        /// memory, and hands the bytes to MetadataBinding.SmartTag together with the content type,
        /// object name, document language and the caller's UI language and overwrite flag.
        /// </summary>
        public IshSmartTagResult SmartTagByIshLngRef(long lngRef, IshFieldTags ishFieldTags, string uiLanguage = null, bool overwrite = false)
        {
            TimerToken tt = LogService.MethodEnter();
            try
            {
                // The language object supplies both the XML language and the revision whose EDT
                // and content are passed on, so every input to SmartTag comes from this one
                // lookup.
                ComponentRevisionObject cvo = ComponentRevisionObject.Get(lngRef);
                string xmlLanguage = cvo.DocumentLanguage;
                Components.EDT edt = cvo.Revision.EDT; // Represents the content type of the document.

                using (MemoryStream content = new MemoryStream())
                {
                    // The whole revision content is buffered in the stream, and ToArray below
                    // copies it out. Memory use grows with the document size.
                    cvo.Revision.AppendContentToStream(content);

                    String nodeName = cvo.ObjectName;
                    return MetadataBinding.SmartTag(ishFieldTags, uiLanguage, edt, content.ToArray(), nodeName, xmlLanguage, overwrite);
                }
            }
            catch (Exception exception)
            {
                // The bare throw keeps the original stack trace after logging, so callers see the
                // real failure point.
                LogService.ErrorException(exception: exception);
                throw;
            }
            finally
            {
                // Runs on success and on failure, so every MethodEnter timer token is closed.
                LogService.MethodExit(tt);
            }
        }

        /// <summary>
        /// Queues a publish job. It resolves the publication version, and the compare version when
        /// one is given, serializes every publish option into event XML, then records the event and
        /// creates the background task in one transaction. It returns the event id.
        /// </summary>
        public long RaisePublishEvent(string logicalId, IshVersion version, IshLovValue outputFormat, IshLovValues languages, UniqueStringList resources, IshLovValue baseline, Baseline.AutoCompleteMode autoCompleteMode, IshLovValue workingLanguage, IshLovValue workingResolution, IshLovValues fallbackLanguages, IshLovValues resourceFallbackLanguages, IshLovValues illustrationFallbackLanguages, string xmlProductDefinition,
            IshVersion compareVersion, string compareVersionStartDocument, UniqueStringList compareVersionResources, IshLovValue compareVersionBaseline, string compareVersionXmlProductDefinition, IshLovValue eventType, IshParameters ishParameters)
        {
            TimerToken tt = LogService.MethodEnter();
            try
            {
                // These card types scope both the main lookup and the compare lookup below.
                CardTypes cardTypes = GetCardTypes(false);
                ComponentInformationSet informationSet;
                // Throws if the version cannot be found. When the requested version number is not
                // exact, the lookup replaces version by ref with the resolved number, so the event
                // data and details below carry the concrete version.
                string ishType = Enumerations.ToStringFast(GetComponentVersionObject(logicalId, cardTypes, ref version, false, out informationSet).IshType);
                
                // The compare version is resolved only when one was supplied, so a publish without
                // comparison skips this lookup.
                if (!compareVersion.IsEmpty())
                {
                    if (string.IsNullOrEmpty(compareVersionStartDocument))
                    {
                        // With no separate start document, the comparison runs against the same
                        // logical object that is being published.
                        compareVersionStartDocument = logicalId;
                    }
                    // This call confirms that the compare version exists, throwing if not, and
                    // resolves it by ref the same way as the main version. The information set it
                    // outputs overwrites the earlier one.
                    GetComponentVersionObject(compareVersionStartDocument, cardTypes, ref compareVersion, false, out informationSet);
                }

                // Gets the already-resolved version and compareVersion values, so the background
                // task works on fixed versions rather than a "latest" request.
                Helpers.PublishEventData publishEventData = new Helpers.PublishEventData(logicalId, version, ishType, outputFormat, languages, resources, baseline, autoCompleteMode, 
                    workingLanguage, workingResolution, fallbackLanguages, resourceFallbackLanguages, illustrationFallbackLanguages, xmlProductDefinition,
                    compareVersion, compareVersionStartDocument, compareVersionResources, compareVersionBaseline, compareVersionXmlProductDefinition, ishParameters);
                string xmlEventData = publishEventData.ToString();
                
                // Human-readable description stored with the event. If the LovValues ToString call
                // joins the values with its argument, the languages en and fr render as 'en', 'fr'
                // inside the surrounding quotes.
                string eventDetails = $"Publish process for {ishType} {logicalId}={version.VersionNumber} in '{outputFormat.Value}' for '{languages.LovValues.ToString("', '")}'";
                // The suffix is added based on the event data's own Compare flag, not on
                // compareVersion directly.
                if (publishEventData.Compare)
                {
                    eventDetails += $" with compare using {compareVersionStartDocument}={compareVersion.VersionNumber}";
                }

                long eventId;
                // Starting the event and creating its task share one transaction. If either call
                // throws, Complete is never reached and both writes roll back when the scope is
                // disposed.
                using (TransactionScope scope = GetTransactionScope(TransactionScopeOption.Required))
                {
                    EventMonitor eventMonitor = new EventMonitor();
                    // StartEvent takes the client IP by ref, so it needs a variable. An empty
                    // string is passed in and the value it may hold afterwards is not used here.
                    string eventClientIP = "";
                    eventId = eventMonitor.StartEvent(eventType.Value, eventDetails, 0, 1, ref eventClientIP);
                    BackgroundTask backgroundTask = new BackgroundTask();
                    // eventId is passed by ref, so the id returned below is whatever value it
                    // holds after the task is created.
                    backgroundTask.CreateBackgroundTask(eventType, xmlEventData, ref eventId);

                    scope.Complete();
                }
                // Returned after the using block has disposed the completed scope, that is, after
                // the transaction has been committed.
                return eventId;
            }
            catch (Exception exception)
            {
                LogService.ErrorException(exception: exception);
                throw;
            }
            finally
            {
                LogService.MethodExit(tt);
            }
        }

        /// <summary>
        /// Handles asynchronous event execution. Records the event and creates a background task that handles it.
        /// </summary>
        /// <param name="lngRefs">(Required) The IshLngRefs</param>
        /// <param name="eventType">(Required) The event type</param>
        /// <param name="taskId">(Required) Task Id. Returned for tracking purpose</param>
        /// <returns>
        /// The event id.
        /// </returns>
        public long RaiseEventByIshLngRefs(UniqueLongList lngRefs, IshLovValue eventType, out long taskId)
        {
            // Same logging pattern as the other public methods. The timer token is closed in
            // finally even when the lookup or the transaction fails.
            TimerToken tt = LogService.MethodEnter();
            
            try
            {
                // The list's Count is used both in the event description and as the count passed
                // to RaiseEvent, so both reflect the objects actually resolved, not the number of
                // input references.
                ComponentObjectList componentObjectList = GetComponentObjects(lngRefs);
                string eventDetails = $"Executing {eventType} for {componentObjectList.Count} language objects";
                // The event XML is built before the transaction opens, so a failure while building
                // it never starts an event.
                string xmlEventData = GetEventDataXml(componentObjectList);

                // The event record and its background task are committed together, as in
                // RaisePublishEvent.
                using (TransactionScope scope = GetTransactionScope(TransactionScopeOption.Required))
                {
                    long eventId;
                    eventId = RaiseEvent(eventType.Value, eventDetails, componentObjectList.Count);

                    BackgroundTask backgroundTask = new BackgroundTask();
                    // taskId is assigned only here. If an exception escapes earlier, the out value
                    // is never observed by the caller.
                    taskId = backgroundTask.CreateBackgroundTask(eventType, xmlEventData, ref eventId);

                    scope.Complete();
                    // Returning from inside the using block still disposes the scope first, and
                    // the transaction commits at that point because Complete was called.
                    return eventId;
                }
            }
            catch (Exception exception)
            {
                LogService.ErrorException(exception: exception);
                throw;
            }
            finally
            {
                LogService.MethodExit(tt);
            }
        }

        /// <summary>
        /// Determines whether the specified ishObject can be updated. Throws an exception if not.
        /// </summary>
        /// <param name="ishObject">Is the ishObject.</param>
        /// <param name="throwException">Determines whether an exception is to be thrown if the object cannot be updated.</param>
        /// <returns>true if the object can be updated. Otherwise it throws exception. - throwException is true - or returns false when throwException is false</returns>
        public bool AllowUpdate(BaseIshObject ishObject, bool throwException = true)
        {
            // The as-cast yields null for any object that is not an IshObjectComponent, and the
            // null-conditional then passes a null component object into the context. How that case
            // is judged is left to the validation rule.
            IshObjectComponent ishObjectComponent = ishObject as IshObjectComponent;
            IValidationContext ctx = CreateValidationContext(ishObjectComponent?.ComponentObject, throwException);
            // The throwException flag travels inside the validation context. Whether the rule
            // throws or returns false is decided there.
            return new UpdateDocumentObjectActionRule().Validate(ctx);
        }


        #endregion

        #region BusinessClass Members
        /// <summary>
        /// Builds the field definitions for one object type. For each of the logical, version and
        /// language levels, it walks the configured fields, drops the private ones, and derives
        /// each field's flags from whether the field appears in the system-field lists for read,
        /// create and update.
        /// </summary>
        internal override IshTypeDefinition GetIshTypeDefinition(ISHType ishType, MetadataBindings metadataBindings, bool enableSmartTagging)
        {
            TimerToken tt = LogService.MethodEnter("ishType", Enumerations.ToStringFast(ishType));
            // Created before the try block, so it exists for the return inside the try.
            IshTypeDefinition ishTypeDefinition = new IshTypeDefinition(ishType);
            try
            {
                // GetPrivateSystemFields returns a fresh list, so adding to it here does not
                // change the lists built by InitializeSystemFields. The three added names are left
                // out of the type definition entirely, even where they also appear in the read or
                // update lists.
                List<string> privateSystemFields = GetPrivateSystemFields();
                privateSystemFields.Add("FISHREUSABLEOBJECTS");
                privateSystemFields.Add("FINCLUDEDOBJECTS");
                privateSystemFields.Add("FANCESTOR");

                // With this class's InitializeSystemFields, the create list holds only the private
                // fields, which are skipped below. As a result, isUpdatable is true for every
                // field that reaches the definition.
                List<string> systemFieldsRead = InitializeSystemFields(crudMode.Read);
                List<string> systemFieldsCreate = InitializeSystemFields(crudMode.Create);
                List<string> systemFieldsUpdate = InitializeSystemFields(crudMode.Update);
                // For every type except illustrations, DOC-LANGUAGE is put into the update list,
                // which makes its isVariable flag false. The Contains check avoids adding it
                // twice.
                if (ishType != ISHType.ISHIllustration && !systemFieldsUpdate.Contains("DOC-LANGUAGE"))
                {
                    systemFieldsUpdate.Add("DOC-LANGUAGE");
                }
                // The levels are processed in this fixed order, so the definition lists the
                // logical fields first, then the version fields, then the language fields.
                foreach (ISHLevel level in new ISHLevel[3] { ISHLevel.Logical, ISHLevel.Version, ISHLevel.Language })
                {
                    CardTypeElement cardTypeElement = Enumerations.ToCardTypeElement(ishType, level);
                    // A field counts as mandatory when it is present in the minimal definitions
                    // for the same card type element.
                    FieldDefinitions fieldDefinitionsMinimal = GetMinimalFieldDefinitions(cardTypeElement);
                    foreach (IFieldDefinition field in GetFieldDefinitions(cardTypeElement))
                    {
                        if (privateSystemFields.Contains(field.Element))
                        {
                            continue;
                        }
                        // Worked flags: FISHLASTMODIFIEDON is in the read and update lists, so it
                        // gets isVisible false and isVariable false. FRESOLUTION is only in the
                        // update list, so it stays visible but gets isVariable false.
                        bool isVisible = !systemFieldsRead.Contains(field.Element);
                        bool isUpdatable = !systemFieldsCreate.Contains(field.Element);
                        bool isVariable = !systemFieldsUpdate.Contains(field.Element);
                        bool isMandatory = fieldDefinitionsMinimal.Exists(field.Element);
                        bool isIndexable = field.Indexable;
                        // The smart-tagging permission and source reference come from the metadata
                        // bindings for this field and type.
                        MetadataBindingProperties metadataBindingProperties = MetadataBindingHelper.GetMetadataBindingProperties(metadataBindings, field, enableSmartTagging, ishType);

                        // For these two access fields, the mandatory flag is forced to false, and
                        // the overload with one more boolean is used, also set to false. What that
                        // extra flag controls is defined by IshFieldDefinition.
                        if (field.Element == "READ-ACCESS" || field.Element == "FUSERGROUP")
                        {
                            ishTypeDefinition.Add(new IshFieldDefinition(field, level, isVisible, isUpdatable, isVariable, isIndexable, false, false, metadataBindingProperties.AllowOnSmartTagging, metadataBindingProperties.SourceRef));
                            continue;
                        }

                        ishTypeDefinition.Add(new IshFieldDefinition(field, level, isVisible, isUpdatable, isVariable, isIndexable, isMandatory, metadataBindingProperties.AllowOnSmartTagging, metadataBindingProperties.SourceRef));
                    }
                }

                return ishTypeDefinition;
            }
            catch (Exception exception)
            {
                LogService.ErrorException(exception: exception);
                throw;
            }
            finally
            {
                LogService.MethodExit(tt);
            }
        }

        /// <summary>
        /// Returns a new list on each call, so callers may add to it safely without affecting other
        /// callers.
        /// </summary>
        private List<string> GetPrivateSystemFields()
        {
            return new List<string> { "FISHCONTEXTS", "DOC-VERSION-MULTI-LNG", "LNG-VERSION" };
        }

        /// <summary>
        /// Builds the list of system-managed field names for one mode. Read and Update share the
        /// same large set, Update also gets FRESOLUTION, and every mode gets the private fields. As
        /// a result, Create gets only the private fields.
        /// </summary>
        protected override List<string> InitializeSystemFields(crudMode crudMode)
        {

            List<string> systemFields = new List<string>();

            if (crudMode == crudMode.Read || crudMode == crudMode.Update)
            {
                systemFields.Add("FINHERITEDLANGUAGES");
                systemFields.Add("FISHRELEASELABEL");
                systemFields.Add("FREUSEDINVERSION");
                systemFields.Add("FISHLASTMODIFIEDBY");
                systemFields.Add("FISHLASTMODIFIEDON");
                systemFields.Add("FISHVARINUSE");
                systemFields.Add("FISHVARASSIGNED");
                systemFields.Add("FISHFRAGMENTLINKS");
                systemFields.Add("FISHTARGETS");
                systemFields.Add("FISHLINKS");
                systemFields.Add("FISHHYPERLINKS");
                systemFields.Add("FISHIMAGELINKS");
                systemFields.Add("FISHREUSABLEOBJECTS");
                systemFields.Add("FISHCONDITIONS");
                systemFields.Add("FISHPLUGINS");
                systemFields.Add("FSYSTEMLOCK");
                systemFields.Add("FISHWORDCOUNT");
                systemFields.Add("FISHTRANSLATIONLOAD");
                systemFields.Add("FISHTOBETRANSLWC");
                systemFields.Add("FTRANSLSTARTDATE");
                systemFields.Add("NAME");
                systemFields.Add("FANCESTOR");
                systemFields.Add("VERSION");
                systemFields.Add("FISHBRANCHNR");
                systemFields.Add("FMAPID");
                systemFields.Add("FISHSTATUSTYPE");
                systemFields.Add("FISHREVCOUNTER");
                systemFields.Add("FISHREVISIONLOG");
                systemFields.Add("FHISTORYLOGGING");
                systemFields.Add("CHECKED-OUT");
                systemFields.Add("FISHCHECKEDOUTBY");
                systemFields.Add("ED");
                systemFields.Add("FISHREVISIONS");
                systemFields.Add("CREATED-ON");
                systemFields.Add("MODIFIED-ON");
                systemFields.Add("READ-ACCESS");
                systemFields.Add("FUSERGROUP");
            }
            // FRESOLUTION is only in the update list, so it stays visible but is marked as not
            // variable.
            if (crudMode == crudMode.Update)
                systemFields.Add("FRESOLUTION");

            // Appended for every mode, including Create, where these are the only entries.
            foreach (string field in GetPrivateSystemFields())
            {
                systemFields.Add(field);
            }
            return systemFields;
        }
        #endregion

        #region Private Methods / Logic

        /// <summary>
        /// Executes a hypermedia links (xref and include references) search. Searches for document objects.
        /// </summary>
        /// <param name="logicalId">The logical ID</param>
        /// <param name="componentLogical">Object of ComponentLogical. Pass null if logical ID is unknown in database.</param>
        /// <param name="linkType">The type of links to search for</param>
        /// <param name="cardTypes">Array of card types to filter for</param>
        /// <param name="statusFilter">A status element filter</param>
        /// <param name="ishFieldsMetadataFilter">List of metadata filters</param>
        /// <param name="ishFieldsRequestedMetadata">List of metadata fields to be retrieved</param>
        /// <returns>The requested metadata.</returns>
        private IshObjects ContainingLogicalId(string logicalId, ComponentLogical componentLogical, IshLinkType linkType,
            CardTypes cardTypes, StatusFilter statusFilter, IshFilterFields ishFieldsMetadataFilter, IshRequestedFields ishFieldsRequestedMetadata)
        {
            //Add the status filter to the ishFieldsMetadataFilter
            if (statusFilter != Core.StatusFilter.DraftOrLatestReleasedVersions)
                ishFieldsMetadataFilter.Add(IshFilterFieldFactory.ToIshFilterField(statusFilter));

            // The search runs at language level, so results are language objects that hold the
            // link fields.
            ISHLevel ishLevel = ISHLevel.Language;
            // ishFieldsMetadataFilter already includes the status filter added above, unless the
            // status is DraftOrLatestReleasedVersions. That also changes the caller's collection.
            // The same filter values are used to derive the starting values and to refine the
            // result later.
            FilterFieldValues systemMetadataFilter = CoreFilterFieldValueFactory.GenerateFilterFieldValues(ishFieldsMetadataFilter);

            StringFilterFieldValue versionAndReleaseFilterFieldValue;
            StringFilterFieldValue branchNumberFilterFieldValue;
            LOVFilterFieldValue authorFilterFieldValue;
            LOVFilterFieldValue languageFilterFieldValue;
            NumberFilterFieldValue logicalValidPeriodFilterFieldValue;
            // Pulls the version, branch, author, language and valid-period values out of the
            // metadata filter. These values bound the union search below.
            GetStartingFilterValues(systemMetadataFilter, out versionAndReleaseFilterFieldValue, out branchNumberFilterFieldValue,
                                 out authorFilterFieldValue, out languageFilterFieldValue, out logicalValidPeriodFilterFieldValue,
                                 out FilterFieldValue resolution);

            List<IFieldDefinition> objectFieldDefinitions = new List<IFieldDefinition>();
            // Holds one filter per link field, keyed by the counter i below.
            FilterFieldValues objectIdFilter = new FilterFieldValues();

            #region Define field definitions to filter on

            // When the logical object is known, the link fields are chosen by its type, so
            // card-typed link fields can be matched against its card value.
            if (componentLogical != null)
            {
                if (linkType == IshLinkType.ContentLink || linkType == IshLinkType.All)
                {
                    // Reusable objects are found only through FISHREUSABLEOBJECTS. The other link
                    // fields are not searched for them.
                    if (componentLogical.IshType == ISHType.ISHReusedObj)
                    {
                        objectFieldDefinitions.Add(GetFieldDefinition("FISHREUSABLEOBJECTS"));
                    }
                    else
                    {
                        // Illustrations search FISHIMAGELINKS as well as FISHLINKS. For example,
                        // linkType All on an illustration yields FISHIMAGELINKS, FISHLINKS and
                        // FISHHYPERLINKS.
                        if (componentLogical.IshType == ISHType.ISHIllustration)
                        {
                            objectFieldDefinitions.Add(GetFieldDefinition("FISHIMAGELINKS"));
                            //Add also normal links in case an image is used in a table with a table as fragment link
                        }
                        objectFieldDefinitions.Add(GetFieldDefinition("FISHLINKS"));
                    }
                }
                if (linkType == IshLinkType.HyperLink || linkType == IshLinkType.All)
                {
                    objectFieldDefinitions.Add(GetFieldDefinition("FISHHYPERLINKS"));
                }
            }
            else
            {
                // Without a known logical object there is no card value to match, so only
                // text-typed link fields are kept below, and they are matched on the logicalId
                // string.
                List<string> fieldDefinitionMetadata = new List<string>();
                if (linkType == IshLinkType.ContentLink || linkType == IshLinkType.All)
                {
                    fieldDefinitionMetadata.Add("FISHIMAGELINKS");
                    fieldDefinitionMetadata.Add("FISHLINKS");
                }
                if (linkType == IshLinkType.HyperLink || linkType == IshLinkType.All)
                {
                    fieldDefinitionMetadata.Add("FISHHYPERLINKS");
                }
                foreach (string fieldDefinition in fieldDefinitionMetadata)
                {
                    IFieldDefinition fd = GetFieldDefinition(fieldDefinition);
                    if (fd.Type != FieldType.Text)
                        continue;
                    else
                        objectFieldDefinitions.Add(fd);
                }
            }
            // Keys start at 1 and increase by one per link field. With three fields the filter
            // keys are 1, 2 and 3.
            int i = 0;

            foreach (IFieldDefinition fieldDefinition in objectFieldDefinitions)
            {
                i += 1;
                // Card-typed fields match the logical object's card value, and text fields match
                // the logicalId string. Any other field type throws before the search starts.
                switch (fieldDefinition.Type)
                {
                    case FieldType.Card:
                    case FieldType.CardReference:
                        CardFilterFieldValue cardFilterFieldValue =
                            (CardFilterFieldValue)Core.Factories.FilterFieldValueFactory.Generate(fieldDefinition,
                                                                                                  ISHLevel.Language,
                                                                                                  componentLogical?.CardValue,
                                                                                                  FilterFieldValueOperator.Equal);
                        objectIdFilter.Add(i, cardFilterFieldValue);
                        break;
                    case FieldType.Text:
                        StringFilterFieldValue stringFilterFieldValue =
                            (StringFilterFieldValue)Core.Factories.FilterFieldValueFactory.Generate(fieldDefinition,
                                                                                                    ISHLevel.Language,
                                                                                                    logicalId,
                                                                                                    FilterFieldValueOperator.Equal);
                        objectIdFilter.Add(i, stringFilterFieldValue);
                        break;
                    default:
                        throw new Dalvovia.Utilities.Common.Exceptions.NotImplementedException("Invalid FieldType '" + fieldDefinition.Type +
                                                          "'. The link field should be of type 'CARD', 'CARDREFERENCE' or 'STRING'.");
                }
            }

            #endregion

            // All the keyed link filters are combined with the starting values in one FilterUnion
            // call. The unnumbered Refine call after it then narrows the result with the full
            // metadata filter.
            DocumentObjectSelectorService service = new DocumentObjectSelectorService(ishLevel);
            ObjectFilterResultSet originalResultSet;
            service.FilterUnion(out originalResultSet, objectIdFilter, cardTypes, versionAndReleaseFilterFieldValue,
                 branchNumberFilterFieldValue, authorFilterFieldValue,
                 languageFilterFieldValue, logicalValidPeriodFilterFieldValue);

            // we refine the final result with the real system metadata filter
            service.Refine(ref originalResultSet, systemMetadataFilter);

            // now fetch the ComponentObject with their requested metadata
            ComponentInformationSet informationSet = InformationSetFactory.GenerateComponentInformationSet(originalResultSet);
            // The metadata is loaded only for the objects that passed both the link filters and
            // the refinement.
            return GetMetadata(informationSet, ishFieldsRequestedMetadata);
        }

        /// <summary>
        /// Searches for all Document Objects where the provided logical ID is included.
        /// Gets  where the objects come from by discovering the logicalId.
        /// </summary>
        /// <param name="logicalId">Specifies which object ID to search.</param>
        /// <returns>The containing objects as List</returns>
        private IshObjects ContainingLogicalId(string logicalId)
        {
            // Resolves the logical object first, so its type can decide which link fields are
            // searched.
            CardTypes cardTypes = GetCardTypes(true);
            ComponentLogical componentLogical;
            ComponentInformationSet informationSet;

            // An unknown logical id returns an empty result instead of throwing.
            if (ComponentLogical.TryGetComponentLogical(logicalId, cardTypes, out informationSet, out componentLogical))
            {
                // Passes the stored Id of the resolved object, with all link types, no extra
                // metadata filters and no requested fields. DraftOrLatestReleasedVersions means no
                // status filter is added.
                return ContainingLogicalId(componentLogical.Id, componentLogical, IshLinkType.All, cardTypes,
                                           Core.StatusFilter.DraftOrLatestReleasedVersions, new IshFilterFields(), new IshRequestedFields());
            }
            return new IshObjects();
        }

        /// <summary>
        /// Loads FSTATUS into the information set before asking the workflow engine. The engine
        /// combines the object, the current user's role labels and the activity filter to list the
        /// statuses the object may move to.
        /// </summary>
        private IshLovs GetPossibleTargetStatuses(ComponentInformationSet informationSet, ComponentObject componentObject, Core.ActivityFilter activityFilter)
        {
            FieldSet fieldSet = new FieldSet();
            fieldSet.Add(componentObject.Language.CardTypeElement, "FSTATUS", true);
            PopulatorService populator = new PopulatorService();
            // Filling the set here makes the status field available to the workflow engine call
            // below.
            populator.Fill(informationSet, fieldSet);

            var workflowEngine = WorkflowEngine.Create(TargetStatus.ContentObject);
            return new IshLovs(workflowEngine.GetPossibleTargetStatuses(componentObject, GetUserRoleLabels(), activityFilter));
        }

        /// <summary>
        /// An empty type filter falls back to GetCardTypes(true). Otherwise the card types come
        /// from the listed types, one Add per entry.
        /// </summary>
        private static CardTypes GetCardTypes(UniqueList<IshType> ishTypeFilter)
        {
            CardTypes cardTypes;

            if (ishTypeFilter.Count == 0)
            {
                cardTypes = GetCardTypes(true);
            }
            else
            {
                cardTypes = new CardTypes();
                foreach (IshType ishType in ishTypeFilter)
                {
                    cardTypes.Add(ishType.CardType);
                }
            }
            return cardTypes;
        }


        /// <summary>
        /// Tries to get a component version object for a version.
        /// </summary>
        /// <param name="logicalId">The logical identifier of the object to be retrieved.</param>
        /// <param name="ishVersion">The version.</param>
        /// <param name="writable">if set to <c>true</c> [writable].</param>
        /// <param name="informationSet">The InformationSet of the retrieved object.</param>
        /// <param name="componentVersionObject">The retrieved component version object.</param>
        /// <returns></returns>
        private bool TryGetComponentVersionObject(string logicalId, CardTypes cardTypes, ref IshVersion ishVersion, bool writable,
            out ComponentInformationSet informationSet,
            out ComponentVersionObject componentVersionObject)
        {
            // An empty version throws instead of returning false, so the false result means only
            // that no object was found.
            if (ishVersion.IsEmpty())
            {
                VersionIsMandatoryException exc = new VersionIsMandatoryException();
                exc.Parameters.Add("reason",
                    "Version is mandatory when Metadata XML contains fields of the level 'version'.");
                throw exc;
            }

            bool foundVersionObject;
            // An exact version number is looked up directly. Any other number is resolved to the
            // latest matching version.
            if (ishVersion.VersionNumber.IsExactVersionNumber)
            {
                foundVersionObject = Helpers.DocumentObject.DocumentObjectVersionHelper.TryGetVersion(cardTypes, logicalId, ishVersion, out componentVersionObject, out informationSet);
            }
            else
            {
                foundVersionObject = Helpers.DocumentObject.DocumentObjectVersionHelper.TryGetLatestVersion(cardTypes, logicalId, ishVersion.VersionNumber, out componentVersionObject, out informationSet);
                // The caller's version is replaced with the concrete number found, and false is
                // passed as the third argument.
                if (foundVersionObject)
                    ishVersion = new IshVersion(ishVersion.ObjectName, componentVersionObject.VersionNumber.ToString(), false);
            }

            // Failed or read-only lookups return at once. Writable lookups also run the read-only
            // validation before reporting success.
            if (!foundVersionObject || !writable)
                return foundVersionObject;
            ValidateDenyReadOnlyValidationRule(componentVersionObject);
            return true;
        }

        /// <summary>
        /// Gets a component version object for a version.
        /// </summary>
        /// <param name="logicalId">The logical identifier of the object to be retrieved.</param>
        /// <param name="ishVersion">The version.</param>
        /// <param name="writable">if set to <c>true</c> [writable].</param>
        /// <param name="informationSet">The InformationSet of the retrieved object.</param>
        /// <returns>
        /// A ComponentVersionObject object.
        /// </returns>
        private ComponentVersionObject GetComponentVersionObject(string logicalId, CardTypes cardTypes, ref IshVersion ishVersion, bool writable,
            out ComponentInformationSet informationSet)
        {
            // Turns a false result from the try-variant into ObjectNotFoundException.
            ComponentVersionObject componentVersionObject;
            if (!TryGetComponentVersionObject(logicalId, cardTypes, ref ishVersion, writable, out informationSet, out componentVersionObject))
            {
                // The name in the exception uses the version as it stands. It is only replaced
                // when a latest-version lookup succeeds, so on failure it is the requested value.
                string objectName = ComponentVersion.GetObjectName(logicalId, ishVersion.ToString());
                throw new ObjectNotFoundException("version object", objectName, "vo", objectName);
            }
            return componentVersionObject;
        }

        /// <summary>
        /// Retrieves the component object by language (and resolution if applicable)
        /// </summary>
        /// <param name="logicalId"></param>
        /// <param name="ishVersion">The version</param>
        /// <param name="ishLanguage">The language</param>
        /// <param name="ishResolution">The resolution</param>
        /// <param name="writable">if set to <c>true</c> [writable].</param>
        /// <param name="informationSet">The InformationSet of the retrieved object.</param>
        /// <param name="componentObject">The retrieved component object.</param>
        /// <returns>
        /// true if the component object was found.
        /// </returns>
        private bool TryGetComponentObject(string logicalId, CardTypes cardTypes, ref IshVersion ishVersion, IshLovValue ishLanguage, IshLovValue ishResolution, bool writable,
            out ComponentInformationSet informationSet,
            out ComponentObject componentObject)
        {
            // Language-level lookup. Missing version or language throws. An empty resolution only
            // removes that constraint.
            if (ishVersion.IsEmpty())
            {
                VersionIsMandatoryException exc = new VersionIsMandatoryException();
                exc.Parameters.Add("reason",
                    "Version is mandatory when Metadata XML contains fields of the level 'lng'.");
                throw exc;
            }
            // The language filter must not be null, which is checked below. The resolution filter
            // may be null when no resolution is given.
            LOVFilterFieldValue languageFilterFieldValue = CoreFilterFieldValueFactory.GenerateLanguageFilterFieldValue(ishLanguage);
            LOVFilterFieldValue resolutionFilterFieldValue = CoreFilterFieldValueFactory.GenerateResolutionFilterFieldValue(ishResolution);
            if (languageFilterFieldValue == null)
            {
                LanguageIsMandatoryException exc = new LanguageIsMandatoryException();
                exc.Parameters.Add("reason",
                    "Language is mandatory when Metadata XML contains fields of the level 'lng'.");
                throw exc;
            }

            // null means "no resolution" in the key lookup below, matching objects that have no
            // resolution.
            LovValue resolution = ishResolution.IsEmpty() ? null : ishResolution.LovValue;
            ObjectFilterResultSet resultObject;
            DocumentObjectSelectorService service = new DocumentObjectSelectorService(ISHLevel.Language);

            bool foundLngObject;
            // An exact version filters on the version and branch number. Otherwise the latest
            // version is selected for the language.
            if (ishVersion.VersionNumber.IsExactVersionNumber)
            {
                StringFilterFieldValue versionValueFilterFieldValue = CoreFilterFieldValueFactory.GenerateVersionFilterFieldValue(ishVersion);
                StringFilterFieldValue branchNumberFilterFieldValue = CoreFilterFieldValueFactory.GenerateBranchNumberFilterFieldValue(ishVersion);
                // Explicit null values are passed because Filter takes these positions, but this
                // lookup does not restrict on them.
                NumberFilterFieldValue logicalValidPeriodFilterFieldValue = null; // not used
                FilterFieldValue aliasFilterFieldValue = null; // not used

                service.Filter(out resultObject, new UniqueStringList(logicalId), cardTypes, versionValueFilterFieldValue, branchNumberFilterFieldValue,
                    languageFilterFieldValue, resolutionFilterFieldValue, logicalValidPeriodFilterFieldValue, aliasFilterFieldValue);
                informationSet = InformationSetFactory.GenerateComponentInformationSet(resultObject);
                // The lookup key is logical id, version string, language and resolution. It must
                // match what the filter returned, or the result is false.
                foundLngObject = informationSet.ComponentObjects.TryGetValue(logicalId, ishVersion.ToString(), ishLanguage.LovValue, resolution, out componentObject);
            }
            else
            {
                service.FilterLatestVersion(out resultObject, new UniqueStringList(logicalId), cardTypes, ishVersion.VersionNumber, languageFilterFieldValue, resolutionFilterFieldValue,
                    null); // not used logicalValidPeriodFilterFieldValue
                informationSet = InformationSetFactory.GenerateComponentInformationSet(resultObject);
                // string.Empty takes the place of the version part of the key, because the
                // concrete version is known only after the latest version has been selected.
                foundLngObject = informationSet.ComponentObjects.TryGetValue(logicalId, string.Empty, ishLanguage.LovValue, resolution, out componentObject);
                if (foundLngObject)
                    ishVersion = new IshVersion(ishVersion.ObjectName, componentObject.VersionNumber.ToString(), false);
            }

            // Same ending as the version lookup: writable results must pass the read-only
            // validation before true is returned.
            if (!foundLngObject || !writable)
                return foundLngObject;
            ValidateDenyReadOnlyValidationRule(componentObject);
            return true;
        }
        #endregion
    }
}
