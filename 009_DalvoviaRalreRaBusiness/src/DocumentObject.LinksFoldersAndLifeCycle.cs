using System;
using System.Collections.Generic;
using System.Linq;
using Dalvovia.RalreRa.BorderControl;
using Dalvovia.RalreRa.BorderControl.Fields;
using Dalvovia.RalreRa.BorderControl.Factories;
using Dalvovia.RalreRa.BorderControl.IshObject;
using Dalvovia.RalreRa.Business.Base;
using Dalvovia.RalreRa.Business.Factories;
using Dalvovia.RalreRa.Business.Interfaces;
using Dalvovia.RalreRa.Components;
using Dalvovia.RalreRa.Components.Base;
using Dalvovia.RalreRa.Components.ComponentObjects;
using Dalvovia.RalreRa.Components.ComponentObjects.Base;
using Dalvovia.RalreRa.Components.Factories;
using Dalvovia.RalreRa.Components.FolderObjects;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Interfaces;
using Dalvovia.RalreRa.Configuration.Setup.CardTypeSetup;
using Dalvovia.RalreRa.Core;
using Dalvovia.RalreRa.Core.Factories;
using Dalvovia.RalreRa.Core.FieldValueObjects;
using Dalvovia.RalreRa.Core.FieldValueObjects.Base;
using Dalvovia.RalreRa.Core.FilterFieldValueObjects;
using Dalvovia.RalreRa.Core.Services.Populator;
using Dalvovia.RalreRa.Core.Services.Selector;
using Dalvovia.RalreRa.Core.Services.Selector.FilterResultSet;
using Dalvovia.Utilities.Common;
using Dalvovia.Utilities.ConditionFilter;
using Dalvovia.Utilities.Logging;
using Dalvovia.Utilities.Logging.Tokens;

namespace Dalvovia.RalreRa.Business {
    /// <summary>
    /// The Document object incorporates functionality for objects like:
    /// Map, Publication output, Publication staging, Graphic.
    /// </summary>
    public partial class DocumentObject : BusinessClass, IDocumentObject {
        /// <summary>
        /// For each passed L1 id the resulting documentobject is returned together with all revisions and metadata
        /// </summary>
        /// <param name="lngRefs"></param>
        /// <param name="xmlProductDefinition"></param>
        /// <param name="ishFieldsRequestedMetadata"></param>
        /// <returns></returns>
        public IshObjects RetrieveObjects(UniqueLongList lngRefs, string xmlProductDefinition, IshRequestedFields ishFieldsRequestedMetadata) {
            try {
                BusinessClass.LogService.MethodEnter();
                DocumentObjectSelectorService selectorDocumentObject = new DocumentObjectSelectorService(ISHLevel.Revision);
                // This overload selects by language card references with DocumentRelations.None. The string
                // overload selects by revision ids with the same relations.
                selectorDocumentObject.Filter(out RevisionObjectFilterResultSet revisionObjectFilterResultSet, lngRefs, ISHLevel.Language, DocumentRelations.None);
                ComponentInformationSet componentInformationSet = InformationSetFactory.GenerateComponentInformationSet(revisionObjectFilterResultSet);
                componentInformationSet.FillEDTInformation();
                FieldSet fieldSet = FieldSetFactory.Generate(ishFieldsRequestedMetadata, componentInformationSet.GetCardTypes(), false);
                PopulatorService populatorService = new PopulatorService();
                populatorService.Fill(componentInformationSet, fieldSet);
                // Initialize ConditionEvaluator for TUCs
                if (!string.IsNullOrEmpty(xmlProductDefinition)) {
                    ProductDefinition productDefinition = new ProductDefinition(xmlProductDefinition);
                    foreach (ComponentRevisionObject componentRevisionObject in componentInformationSet.ComponentRevisionObjects) {
                        componentRevisionObject.Revision.ProductDefinition = productDefinition;
                    }
                }
                IshObjects ishObjects = new IshObjects();
                IshObjectFactory.GenerateIshObjects(componentInformationSet, ref ishObjects);
                return ishObjects;
            } catch (Exception ex) {
                // The exception is logged and rethrown with "throw;", which keeps the original
                // stack trace for callers.
                BusinessClass.LogService.ErrorException(null, ex);
                throw;
            } finally {
                BusinessClass.LogService.MethodExit();
            }
        }
        public IshObjects RetrieveObjects(UniqueStringList revisionIds, string xmlProductDefinition, IshRequestedFields ishFieldsRequestedMetadata) {
            try {
                BusinessClass.LogService.MethodEnter();
                DocumentObjectSelectorService selectorDocumentObject = new DocumentObjectSelectorService(ISHLevel.Revision);
                // This overload selects by revision ids and, like the lngRef overload, uses
                // DocumentRelations.None.
                selectorDocumentObject.Filter(out RevisionObjectFilterResultSet revisionObjectFilterResultSet, revisionIds, DocumentRelations.None);
                ComponentInformationSet componentInformationSet = InformationSetFactory.GenerateComponentInformationSet(revisionObjectFilterResultSet);
                componentInformationSet.FillEDTInformation();
                FieldSet fieldSet = FieldSetFactory.Generate(ishFieldsRequestedMetadata, componentInformationSet.GetCardTypes(), false);
                PopulatorService populatorService = new PopulatorService();
                populatorService.Fill(componentInformationSet, fieldSet);
                // Initialize ConditionEvaluator for TUCs
                if (!string.IsNullOrEmpty(xmlProductDefinition)) {
                    ProductDefinition productDefinition = new ProductDefinition(xmlProductDefinition);
                    foreach (ComponentRevisionObject componentRevisionObject in componentInformationSet.ComponentRevisionObjects) {
                        componentRevisionObject.Revision.ProductDefinition = productDefinition;
                    }
                }
                IshObjects ishObjects = new IshObjects();
                IshObjectFactory.GenerateIshObjects(componentInformationSet, ref ishObjects);
                return ishObjects;
            } catch (Exception ex) {
                BusinessClass.LogService.ErrorException(null, ex);
                throw;
            } finally {
                BusinessClass.LogService.MethodExit();
            }
        }

        #region Links
        /// <summary>
        /// Helper method of GetRelatedLogicalIds, which only returns the list.
        /// </summary>
        /// <param name="lngRef">Deliberate lngRef instead of logicalidentification to avoid ambiguity!</param>
        /// <param name="linkType">Which subkind of link to retrieve</param>
        /// <returns>List of related LogicalIds</returns>
        public List<string> GetChildren(long lngRef, IshLinkType linkType) {
            try {
                BusinessClass.LogService.MethodEnter();

                // Reusable objects are included, so lngRef may also refer to a reusable object.
                CardTypes cardtypes = GetCardTypes(true);
                ComponentObject componentObject=ComponentObject.Get(lngRef,cardtypes, out ComponentInformationSet componentInformationSet);
                FieldSet fieldset = new FieldSet();
                // Collect all links stored over FISHLINKS, FISHIMAGELINKS and FISHREUSABLEOBJECTS
                if (linkType == IshLinkType.ContentLink || linkType == IshLinkType.All) {
                    fieldset.Add(componentObject.Language.CardTypeElement, "FISHLINKS", false);
                    fieldset.Add(componentObject.Language.CardTypeElement, "FISHIMAGELINKS", false);
                    fieldset.Add(componentObject.Language.CardTypeElement, "FISHREUSABLEOBJECTS", false);
                }

                // Collect all Hyperlinks stored over FISHHYPERLINKS
                if (linkType == IshLinkType.HyperLink || linkType == IshLinkType.All) {
                    fieldset.Add(componentObject.Language.CardTypeElement, "FISHHYPERLINKS", false);
                }
                UniqueStringList uniqueStringList = new UniqueStringList();
                // The fieldset only has an entry for the language card type when linkType is
                // ContentLink, HyperLink or All. Any other link type adds no fields, so the method
                // returns an empty list without running the populator.
                if (!fieldset.TryGetValue(componentObject.Language.CardTypeElement, out CardTypeDefinition cardtypedefinitionLanguage)) {
                    return uniqueStringList.ToList();
                } else {
                    PopulatorService popSvc = new PopulatorService();
                    popSvc.Fill(componentInformationSet, fieldset);
                    // Only the fields added above are visited, and their values were just filled
                    // by the populator. Reading FieldValues before the Fill call would not give
                    // the requested link fields.
                    foreach (IFieldDefinition fielddef in cardtypedefinitionLanguage.Definitions) {
                        FieldValue fieldvalue = componentObject.Language.FieldValues[fielddef.Element];
                        // hyperlinks stored in field FISHHYPERLINKS
                        if (fielddef.Element == "FISHHYPERLINKS") {
                            // FISHHYPERLINKS is cast to MultiStringFieldValue. If the configured
                            // field holds another value type, the cast throws
                            // InvalidCastException, which is logged and rethrown below.
                            foreach (string item in ((MultiStringFieldValue)fieldvalue).Value) {
                                // Only hyperlink entries without a "#" are collected; any entry
                                // containing "#" is skipped, not trimmed. For example "GUID-A" is
                                // kept and "GUID-A#x" is dropped.
                                if (!item.Contains("#")) {
                                    uniqueStringList.Add(item);
                                }
                            }
                        } else {
                            List<string> fieldvaluecollection = new List<string>();
                            // LOV fields are resolved as FISHLOV values and card and card-reference
                            // fields as publication logical ids. Any other field type adds nothing to
                            // the result.
                            switch (fielddef.Type) {
                                case FieldType.LOV:
                                    fieldvaluecollection = fieldvalue.ToStringList(IshValueType.FISHLOV, true, false);
                                    break;
                                case FieldType.Card:
                                case FieldType.CardReference:
                                    fieldvaluecollection = fieldvalue.ToStringList(IshValueType.FISHPUBLICATION_LOGICALID, true, false);
                                    break;
                                default:
                                    //do nothing
                                    break;
                            }
                            foreach (string value in fieldvaluecollection) {
                                uniqueStringList.Add(value);
                            }
                        }
                    }
                    return uniqueStringList.ToList();
                }
            } catch (Exception ex) {
                BusinessClass.LogService.ErrorException(null, ex);
                throw;
            } finally {
                BusinessClass.LogService.MethodExit();
            }
        }
        #endregion Links

        #region Filters

        /// <summary>
        /// Central method to select default ish* based on an logical identification. RalreRa solves this by searching over Logical, fishreuseableobj and fishhyperlinks.
        /// </summary>
        /// <param name="logicalId">Raw logical which might resolve over fishreuseableobj and fishhyperlinks</param>
        /// <param name="linkType">Normal looking for logical links, hyperlink looking for L1 hyperlinks</param>
        /// <param name="ishTypeFilter"></param>
        /// <param name="ishFieldsMetadataFilter"></param>
        /// <param name="ishFieldsRequestedMetadata"></param>
        /// <param name="statusFilter"></param>
        /// <returns></returns>
        public IshObjects ContainingLogicalId(string logicalId, IshLinkType linkType, UniqueList<IshType> ishTypeFilter, StatusFilter statusFilter, IshFilterFields ishFieldsMetadataFilter, IshRequestedFields ishFieldsRequestedMetadata) {
            try {
                BusinessClass.LogService.MethodEnter();
                CardTypes cardtypes;
                ComponentLogical componentLogical;
                // An empty type filter means every document card type, including reusable objects.
                // A non-empty filter limits the search to exactly the listed types.
                if (ishTypeFilter.Count == 0) {
                    cardtypes = GetCardTypes(true);
                } else {
                    cardtypes = new CardTypes();
                    foreach (IshType ishType in ishTypeFilter) {
                        cardtypes.Add(ishType.CardType);
                    }
                }
                // The lookup runs against the resolved card types. When a logical is found, its Id
                // and the logical itself are passed on. When none is found, the raw logicalId goes
                // through with a null logical.
                if (ComponentLogical.TryGetComponentLogical(logicalId, cardtypes, out _, out componentLogical)) {
                    return ContainingLogicalId(componentLogical.Id, componentLogical, linkType, cardtypes, statusFilter, ishFieldsMetadataFilter, ishFieldsRequestedMetadata);
                } else { //No L3 found then search for logicalId with linktype hyperlink.
                    return ContainingLogicalId(logicalId, null, linkType, cardtypes, statusFilter, ishFieldsMetadataFilter, ishFieldsRequestedMetadata);
                }
            } catch (Exception ex) {
                BusinessClass.LogService.ErrorException(null, ex);
                throw;
            } finally {
                BusinessClass.LogService.MethodExit();
            }
        }

        /// <summary>
        /// Returns a collection of ish objects which use a certain condition.
        /// </summary>
        /// <param name="conditionName">Conditionname</param>
        /// <param name="conditionValue">Conditionvalue</param>
        /// <param name="ishTypeFilter"></param>
        /// <param name="ishFieldsMetadataFilter"></param>
        /// <param name="ishFieldsRequestedMetadata"></param>
        /// <param name="statusFilter"></param>
        /// <returns></returns>
        public IshObjects ContainingCondition(string conditionName, string conditionValue, UniqueList<IshType> ishTypeFilter, StatusFilter statusFilter, IshFilterFields ishFieldsMetadataFilter, IshRequestedFields ishFieldsRequestedMetadata) {
            try {
                BusinessClass.LogService.MethodEnter();

                // All lookups in this method run at the Language level, both the selector and the
                // FISHCONDITIONS filter.
                ISHLevel requestedISHLevel = ISHLevel.Language;
                CardTypes cardtypes;
                // An empty type filter means all document card types, including reusable objects.
                if (ishTypeFilter.Count == 0) {
                    cardtypes = GetCardTypes(true);
                } else {
                    cardtypes = new CardTypes();
                    foreach (IshType ishType in ishTypeFilter) {
                        cardtypes.Add(ishType.CardType);
                    }
                }
                if (statusFilter != StatusFilter.NoStatusFilter) {
                    // This adds the status filter to the caller's ishFieldsMetadataFilter
                    // instance, so the caller sees the extra entry afterwards. It has to happen
                    // before GenerateFilterFieldValues below, or the status would not be part of
                    // the filter values.
                    ishFieldsMetadataFilter.Add(IshFilterFieldFactory.ToIshFilterField(statusFilter));
                }
                FilterFieldValues filterFieldValues = CoreFilterFieldValueFactory.GenerateFilterFieldValues(ishFieldsMetadataFilter);
                GetStartingFilterValues(filterFieldValues, out StringFilterFieldValue filterFieldValueStatusId, out StringFilterFieldValue filterFieldValueQuery, out LOVFilterFieldValue filterValueLovValueTruncationReasonId, out LOVFilterFieldValue filterValueLovValueChangeStateReasonId, out NumberFilterFieldValue filterValueNewVersion, out FilterFieldValue filterFieldValuesFolderAware);
                string conditionExpression = conditionName + ":";
                StringFilterFieldValue filterFieldValueConditions;
                // Only an exact empty string means "any value": it builds "name:%" with the
                // Singular operator. For example ("Platform", "") gives "Platform:%". A null
                // conditionValue takes the other branch and gives "Platform:" with the Equal
                // operator.
                if (conditionValue == string.Empty) {
                    conditionExpression += "%";
                    // FISHCONDITIONS is filtered at Language level, the same level the selector below is
                    // created with.
                    filterFieldValueConditions = (StringFilterFieldValue)FilterFieldValueFactory.Generate("FISHCONDITIONS", ISHLevel.Language, conditionExpression, FilterFieldValueOperator.Equal);
                } else {
                    conditionExpression += conditionValue;
                    // A non-empty value must match the whole stored "name:value" pair. For example
                    // ("Platform", "Windows") gives "Platform:Windows" with Equal.
                    filterFieldValueConditions = (StringFilterFieldValue)FilterFieldValueFactory.Generate("FISHCONDITIONS", ISHLevel.Language, conditionExpression, FilterFieldValueOperator.Equal);
                }
                DocumentObjectSelectorService selectorDocumentObject = new DocumentObjectSelectorService(requestedISHLevel);
                // The initial selection uses only the starting values pulled out above plus the
                // condition filter. Refine then applies the full filterFieldValues to that result.
                selectorDocumentObject.Filter(out ObjectFilterResultSet objectFilterResultSet, cardtypes, filterFieldValueStatusId, filterFieldValueQuery, filterValueLovValueTruncationReasonId, filterValueLovValueChangeStateReasonId, filterValueNewVersion, filterFieldValueConditions);
                // Refine narrows the initial result with the full set of metadata filters, after
                // the condition filter has been applied.
                selectorDocumentObject.Refine(ref objectFilterResultSet, filterFieldValues);
                ComponentInformationSet componentInformationSet = InformationSetFactory.GenerateComponentInformationSet(objectFilterResultSet);
                return GetMetadata(componentInformationSet, ishFieldsRequestedMetadata);
            } catch (Exception ex) {
                BusinessClass.LogService.ErrorException(null, ex);
                throw;
            } finally {
                BusinessClass.LogService.MethodExit();
            }
        }

        /// <summary>
        /// Returns a collection of ish objects which use a certain conditionset variable.
        /// </summary>
        /// <param name="variable">Variable</param>
        /// <param name="ishTypeFilter"></param>
        /// <param name="ishFieldsMetadataFilter"></param>
        /// <param name="ishFieldsRequestedMetadata"></param>
        /// <param name="statusFilter"></param>
        /// <returns></returns>
        public IshObjects ContainingVariable(string variable, UniqueList<IshType> ishTypeFilter, StatusFilter statusFilter, IshFilterFields ishFieldsMetadataFilter, IshRequestedFields ishFieldsRequestedMetadata) {
            try {
                BusinessClass.LogService.MethodEnter();
                ISHLevel requestedISHLevel = ISHLevel.Language;
                CardTypes cardtypes;
                // An empty type filter means all document card types, including reusable objects.
                if (ishTypeFilter.Count == 0) {
                    cardtypes = GetCardTypes(true);
                } else {
                    cardtypes = new CardTypes();
                    foreach (IshType ishType in ishTypeFilter) {
                        cardtypes.Add(ishType.CardType);
                    }
                }
                if (statusFilter != StatusFilter.NoStatusFilter) {
                    // This adds the status filter to the caller's ishFieldsMetadataFilter
                    // instance. It has to happen before GenerateFilterFieldValues, or the status
                    // filter would be left out.
                    ishFieldsMetadataFilter.Add(IshFilterFieldFactory.ToIshFilterField(statusFilter));
                }
                FilterFieldValues filterFieldValues = CoreFilterFieldValueFactory.GenerateFilterFieldValues(ishFieldsMetadataFilter);
                GetStartingFilterValues(filterFieldValues, out StringFilterFieldValue filterFieldValueStatusId, out StringFilterFieldValue filterFieldValueQuery, out LOVFilterFieldValue filterValueLovValueTruncationReasonId, out LOVFilterFieldValue filterValueLovValueChangeStateReasonId, out NumberFilterFieldValue filterValueNewVersion, out FilterFieldValue filterFieldValuesFolderAware);
                // The variable must match FISHVARINUSE exactly, because the Equal operator is used
                // and no wildcard is added.
                StringFilterFieldValue filterFieldValueConditionsInUse = (StringFilterFieldValue)FilterFieldValueFactory.Generate("FISHVARINUSE", ISHLevel.Language, variable, FilterFieldValueOperator.Equal);
                DocumentObjectSelectorService selectorDocumentObject = new DocumentObjectSelectorService(requestedISHLevel);
                selectorDocumentObject.Filter(out ObjectFilterResultSet objectFilterResultSet, cardtypes, filterFieldValueStatusId, filterFieldValueQuery, filterValueLovValueTruncationReasonId, filterValueLovValueChangeStateReasonId, filterValueNewVersion, filterFieldValueConditionsInUse);
                // Refine narrows the initial selection with the full set of metadata filters.
                selectorDocumentObject.Refine(ref objectFilterResultSet, filterFieldValues);
                ComponentInformationSet objectInformationSet = InformationSetFactory.GenerateComponentInformationSet(objectFilterResultSet);
                return GetMetadata(objectInformationSet, ishFieldsRequestedMetadata);
            } catch (Exception ex) {
                BusinessClass.LogService.ErrorException(null, ex);
                throw;
            } finally {
                BusinessClass.LogService.MethodExit();
            }
        }
        #endregion Filters

        #region Folder based

        /// <summary>
        /// Returns a collection of ish* objects that link to the object with the passed identification.
        /// </summary>
        /// <param name="logicalId">Logical identification of a folder-located ish object</param>
        /// <param name="linkType">Type of link to search by.  Normal meaning links, Hyperlinks for cross-product FISHHYPERLINKS</param>
        /// <returns>Collection of ish parents</returns>
        public IshObjects GetParents(string logicalId, IshLinkType linkType) {
            try {
                BusinessClass.LogService.MethodEnter();
                CardTypes cardtypes = GetCardTypes(true);
                // Load the object associated with logicalId
                ComponentLogical componentLogical = ComponentLogical.Get(logicalId, cardtypes, out _);
                // Parents are searched over all statuses with no metadata filter and no requested
                // metadata fields.
                return ContainingLogicalId(componentLogical.Id, componentLogical, linkType, cardtypes, StatusFilter.NoStatusFilter, new IshFilterFields(), new IshRequestedFields());
            } catch (Exception ex) {
                BusinessClass.LogService.ErrorException(null, ex);
                throw;
            } finally {
                BusinessClass.LogService.MethodExit();
            }
        }
        /// <summary>
        /// Returns a collection of ish* objects that link to the object with the passed identification.
        /// </summary>
        /// <param name="lngRef">Deliberate lngRef instead of logicalidentification to avoid ambiguity!</param>
        /// <param name="linkType">Type of link to search by.  Normal meaning links, Hyperlinks for cross-product FISHHYPERLINKS</param>
        /// <returns>Collection of ish parents</returns>
        public IshObjects GetParents(long lngRef, IshLinkType linkType) {
            try {
                BusinessClass.LogService.MethodEnter();
                CardTypes cardtypes = GetCardTypes(true);
                // Load the object associated with lngRef
                ComponentLogical componentLogical = ComponentObject.Get(lngRef, cardtypes, out _).Logical;
                // The search uses all statuses, no metadata filter and no requested fields, the
                // same as the logicalId overload.
                return ContainingLogicalId(componentLogical.Id, componentLogical, linkType, cardtypes, StatusFilter.NoStatusFilter, new IshFilterFields(), new IshRequestedFields());
            } catch (Exception ex) {
                BusinessClass.LogService.ErrorException(null, ex);
                throw;
            } finally {
                BusinessClass.LogService.MethodExit();
            }
        }
        #endregion Folder Based

        #region Folder related
        /// <summary>
        /// Return the business folder object in wwhich the logicalId is stored, together with the whole path from root to node, including the business folder object and the refs from root to node.
        /// </summary>
        /// <param name="logicalId">The logical id of the target</param>
        /// <param name="baseFolder"></param>
        /// <param name="folderPath"></param>
        /// <param name="folderRefs"></param>
        /// <param name="includeBaseFolderInPaths">Whether basefolder is also included in folderPath and Folderrefs</param>
        public void FolderLocation(string logicalId, out BaseFolder baseFolder, out List<string> folderPath, out List<long> folderRefs,bool includeBaseFolderInPaths=false) {
            try {
                BusinessClass.LogService.MethodEnter();
                // Reusable objects are excluded, so a reusable-object logicalId does not resolve
                // here.
                CardTypes cardtypes = GetCardTypes(false);
                ComponentLogical componentLogical = ComponentLogical.Get(logicalId, cardtypes, out _);
                // The parent folder id comes from the logical. The full path from the root is then
                // built by Folder.FolderLocation.
                long parentFolderId = new Folder().GetParentFolderId(componentLogical);
                Folder folder = new Folder();
                folder.FolderLocation(parentFolderId, out baseFolder, out folderPath, out folderRefs,includeBaseFolderInPaths);
            } catch (Exception ex) {
                BusinessClass.LogService.ErrorException(null, ex);
                throw;
            } finally {
                BusinessClass.LogService.MethodExit();
            }

        }
        /// <summary>
        /// Returns a BusinessFolderObjects Collection of all business folder in which the passed logicalIds are folder-located.
        /// </summary>
        /// <param name="logicalIds"></param>
        /// <returns></returns>
        public IshObjectsFolderLocation FolderLocations(UniqueStringList logicalIds) {
            try {
                BusinessClass.LogService.MethodEnter();
                // Reusable objects are excluded here, so logical ids of that type do not resolve
                // and are left out of the result.
                CardTypes cardtypes = GetCardTypes(false);
                DocumentObjectSelectorService documentObjectSelectorService = new DocumentObjectSelectorService(ISHLevel.Logical);
                documentObjectSelectorService.Filter(out ObjectFilterResultSet objectFilterResultSet, logicalIds, cardtypes);
                ComponentInformationSet informationSet = InformationSetFactory.GenerateComponentInformationSet(objectFilterResultSet);
                // With no matching logicals the method returns an empty location object, and no
                // folder query is run.
                if (informationSet.IsEmpty()) {
                    return new IshObjectsFolderLocation();
                }
                // The documents' level cards are matched against the folders' FDOCUMENTS field at
                // None level, which finds the folders that hold them.
                CardFilterFieldValue filterFieldValueLevelcards = (CardFilterFieldValue)CoreFilterFieldValueFactory.GenerateCardFilter("FDOCUMENTS", ISHLevel.None, informationSet.LevelCards);
                // cardTypes holds the folder card types and cardtypes the document card types; the
                // names differ only by case. Swapping them would request FISHFOLDERPATH for the
                // wrong card types.
                CardTypes cardTypes = Components.FolderObjects.Folder.GetCardTypes();
                FolderSelectorService folderSelectorService = new FolderSelectorService();
                folderSelectorService.GetParentFolder(out CardRelationFilterResultSet cardRelationFilterResultSet, filterFieldValueLevelcards);
                FolderLogicalObjects folderLogicalObjects = InformationSetFactory.GenerateFolderLogicalObjects(cardRelationFilterResultSet, informationSet);
                folderLogicalObjects.LogicalInformationSet.Validate();
                PopulatorService populatorService = new PopulatorService();
                FieldSet fieldsetRequest = new FieldSet();
                fieldsetRequest.Add(cardTypes, "FISHFOLDERPATH", true);
                // FISHFOLDERPATH must be filled before ExpandUp, since ExpandUp works on the same
                // FolderInformationSet. Validate runs only after every folder has been expanded.
                populatorService.Fill(folderLogicalObjects.FolderInformationSet, fieldsetRequest);
                foreach (FolderLogicalObject folderLogicalObject in folderLogicalObjects.FolderLogicalObjectList) {
                    folderLogicalObject.Folder.ExpandUp(folderLogicalObjects.FolderInformationSet);
                }
                folderLogicalObjects.FolderInformationSet.Validate();
                return new IshObjectsFolderLocation(folderLogicalObjects);
            } catch (Exception ex) {
                BusinessClass.LogService.ErrorException(null, ex);
                throw;
            } finally {
                BusinessClass.LogService.MethodExit();
            }
        }
        #endregion Folder related

        #region LifeCycle
        /// <summary>
        /// GetPossibleTargetStatusses: Gets the collection of valid target statusses based on current user admpermissions, current status and activity list.  
        /// </summary>
        /// <param name="logicalId">LogicalId in cleartext</param>
        /// <param name="ishVersion">Specific version or VersionStatus. After selection version might have been changed.</param>
        /// <param name="language">Language in cleartext</param>
        /// <param name="resolution">resolution in cleartext</param>
        /// <param name="activityFilter">Configured activitylist (default 0) or custom activityList</param>
        /// <returns>Collection of status ids</returns>
        public IshLovs GetPossibleTargetStatuses(string logicalId, ref IshVersion ishVersion, IshLovValue language, IshLovValue resolution, ActivityFilter activityFilter = ActivityFilter.None) {
            try {
                // ishVersion is passed by ref and may hold a different version after selection, so
                // the caller sees the version that was actually used. This overload includes
                // reusable objects in the card types.
                ComponentObject targetObject = GetComponentObject(logicalId, GetCardTypes(true), ref ishVersion, language, resolution, false, out ComponentInformationSet componentInformationSet);
                return GetPossibleTargetStatuses(componentInformationSet, targetObject, activityFilter);
            } catch (Exception ex) {
                BusinessClass.LogService.ErrorException(null, ex);
                throw;
            } finally {
                BusinessClass.LogService.MethodExit();
            }
        }
        /// <summary>
        /// GetPossibleTargetStatusses: Gets the collection of valid target statusses based on current user admpermissions, current status and activity list.  
        /// </summary>
        /// <param name="lngRef">L1 reference.  Deliberate reference instead of logicalid.base</param>
        /// <param name="activityFilter">Configured activitylist (default 0) or custom activityList</param>
        /// <returns>Collection of status ids</returns>
        public IshLovs GetPossibleTargetStatuses(long lngRef, ActivityFilter activityFilter = ActivityFilter.None) {
            try {
                // Unlike the logicalId overload, this one excludes reusable objects, so an L1
                // reference of that type does not resolve here.
                ComponentObject targetObject = ComponentObject.Get(lngRef, GetCardTypes(false), out ComponentInformationSet componentInformationSet);
                return GetPossibleTargetStatuses(componentInformationSet, targetObject, activityFilter);
            } catch (Exception ex) {
                BusinessClass.LogService.ErrorException(null, ex);
                throw;
            } finally {
                BusinessClass.LogService.MethodExit();
            }
        }
        #endregion LifeCycle

        /// <summary>
        /// Returns CardTypes usually supporting a baseid, dita, publication or graphic, optionally including reusableObjects
        /// </summary>
        /// <param name="includeReusableObjects">Whether to return reusableObjects as well, used in RetrieveObjects</param>
        /// <returns></returns>
        public static CardTypes GetCardTypes(bool includeReusableObjects = false) {
            CardTypes cardtypes = new CardTypes();
            cardtypes.Add(ProjectConfiguration.Current.GetCardType(CardTypeElement.CTMAP));
            cardtypes.Add(ProjectConfiguration.Current.GetCardType(CardTypeElement.CTMASTER));
            cardtypes.Add(ProjectConfiguration.Current.GetCardType(CardTypeElement.CTLIB));
            cardtypes.Add(ProjectConfiguration.Current.GetCardType(CardTypeElement.CTTEMPLATE));
            cardtypes.Add(ProjectConfiguration.Current.GetCardType(CardTypeElement.CTIMG));
            if (includeReusableObjects) {
                cardtypes.Add(ProjectConfiguration.Current.GetCardType(CardTypeElement.CTREUSEOBJ));
            }
            return cardtypes;
        }
    }
}
