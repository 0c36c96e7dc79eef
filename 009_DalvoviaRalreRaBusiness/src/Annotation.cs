/*
 * Carries out create, read, update and delete for annotations and for the replies in their
 * threads, and describes which annotation fields count as system fields. Every write method sets a
 * block timestamp, opens a transaction scope, loads and locks an AnnotationInformationSet,
 * validates levels, rights and status transitions, applies the incoming fields, runs write
 * plugins, flushes, submits plugin tasks and only then completes the scope. The timestamp is reset
 * in a finally block, so it is released on failure too. Reads work out an ISHLevel from the
 * fields, select through AnnotationSelector, fill the set and turn it into IshObjects. Any change
 * to a thread gives the parent annotation a new FISHANNOTSNAPSHOTID.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Transactions;
using Dalvovia.RalreRa.BorderControl;
using Dalvovia.RalreRa.BorderControl.Factories;
using Dalvovia.RalreRa.BorderControl.Fields;
using Dalvovia.RalreRa.BorderControl.Helpers;
using Dalvovia.RalreRa.BorderControl.IshObject;
using Dalvovia.RalreRa.BorderControl.Settings;
using Dalvovia.RalreRa.Business.Base;
using Dalvovia.RalreRa.Business.Factories;
using Dalvovia.RalreRa.Business.Helpers.Workflow;
using Dalvovia.RalreRa.Business.Interfaces;
using Dalvovia.RalreRa.Business.MetadataBindingObjects.Helpers;
using Dalvovia.RalreRa.Business.Plugins;
using Dalvovia.RalreRa.Business.Resources;
using Dalvovia.RalreRa.Components.AnnotationObjects;
using Dalvovia.RalreRa.Components.ComponentObjects;
using Dalvovia.RalreRa.Components.ComponentObjects.Base;
using Dalvovia.RalreRa.Components.Factories;
using Dalvovia.RalreRa.Components.LovObjects;
using Dalvovia.RalreRa.Components.PublicationObjects;
using Dalvovia.RalreRa.Components.Settings.Extension;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Interfaces;
using Dalvovia.RalreRa.Configuration.Setup.CardTypeSetup;
using Dalvovia.RalreRa.Core;
using Dalvovia.RalreRa.Core.Annotation.Selector;
using Dalvovia.RalreRa.Core.FieldValueObjects;
using Dalvovia.RalreRa.Core.FieldValueObjects.Base;
using Dalvovia.RalreRa.Core.FilterFieldValueObjects;
using Dalvovia.RalreRa.Core.Helpers;
using Dalvovia.RalreRa.Core.Identity;
using Dalvovia.RalreRa.Core.Services.Depositor;
using Dalvovia.RalreRa.Core.Services.Populator;
using Dalvovia.RalreRa.Core.Services.Selector;
using Dalvovia.RalreRa.Core.Services.Selector.FilterResultSet;
using Dalvovia.RalreRa.Plugins.Host;
using Dalvovia.Utilities.Common;
using Dalvovia.Utilities.Common.Exceptions;
using MetadataBindingHelper = Dalvovia.RalreRa.Business.MetadataBindingObjects.Helpers.MetadataBindingHelper;

namespace Dalvovia.RalreRa.Business
{
    /// <summary>
    /// The class has no instance fields. Each public operation builds its own selector, information
    /// set and transaction, so separate calls share only the static messages below.
    /// </summary>
    public class Annotation : BusinessClass, IAnnotation
    {
        #region  Fields

        /// <summary>
        /// These three messages are thrown as SystemFailureException by
        /// ValidateAndSetContentObjectFields and ValidateContentObjectFieldValues when a
        /// content-object field disagrees with the revision named by FISHREVISIONID.
        /// </summary>
        private static readonly string ContentObjectLogicalIdDoesNotMatchExceptionMessage = "'FISHCONTENTOBJLOGICALID' field value does not match with the logical id of the current revision.";
        private static readonly string ContentObjectLanguageDoesNotMatchExceptionMessage = "'FISHCONTENTOBJLANGUAGE' field value does not match with the language object of the current revision.";
        private static readonly string ContentObjectVersionDoesNotMatchExceptionMessage = "'FISHCONTENTOBJVERSION' field value does not match with the version number of the current revision.";
        /// <summary>
        /// Used by ValidateRevisionIdField when any of the three content-object fields is non-empty
        /// while FISHREVISIONID is missing or empty.
        /// </summary>
        private static readonly string RevisionIdFieldMustBeProvidedExceptionMessage = "'FISHREVISIONID' field value must be provided when 'FISHCONTENTOBJLOGICALID', 'FISHCONTENTOBJVERSION' or 'FISHCONTENTOBJLANGUAGE' fields are provided.";

        #endregion Fields

        #region Interface Implementation

        /// <summary>
        /// Creates an annotation based on the given <paramref name="ishFields" />.
        /// </summary>
        /// <param name="ishFields">The metadata fields.</param>
        /// <returns>The id of the created annotation.</returns>
        public string Create(IshFields ishFields)
        {
            // MethodEnter returns a token that the finally block hands to MethodExit, so the exit
            // is logged on both success and failure.
            var timerToken = LogService.MethodEnter(true);
            // The timestamp is taken before the try block so that the finally block can always
            // reset it, even when the first validation throws.
            string timeStamp = BlockTimeStampHelper.Set();

            try
            {
                // The publication and revision-id checks run before the transaction scope opens.
                // Bad input is rejected before any annotation object is built.
                // ValidatePublicationFields may still query the publication store.
                ValidatePublicationFields(ishFields);

                // A field counts as specified only when it is present at Language level and its
                // value is not empty. An empty FISHREVISIONID is therefore treated as absent, and
                // ValidateRevisionIdField then rejects any non-empty content-object field.
                bool isRevisionIdExist = IsFieldExistAndSpecified(ishFields, "FISHREVISIONID", ISHLevel.Language);
                ValidateRevisionIdField(ishFields, isRevisionIdExist);

                using (var transaction = GetTransactionScope())
                {
                    // The new annotation has no fields yet. The allowed target statuses are
                    // computed from it before any incoming value is applied, and that same list is
                    // used for both status checks below.
                    var annotation = new Components.AnnotationObjects.Annotation();

                    Lov allowedStatuses = GetPossibleTargetStatuses(annotation, ActivityFilter.None);

                    // The sent status is checked against the allowed list only when it is
                    // non-empty. The overload also returns early when it equals the annotation's
                    // current status.
                    if (IsFieldExistAndSpecified(ishFields, "FISHANNOTATIONSTATUS", ISHLevel.Language))
                    {
                        ValidateStatusTransition(annotation, ishFields, allowedStatuses);
                    }

                    if (isRevisionIdExist)
                    {
                        // Besides the revision, Get returns the information set that holds it.
                        // SetSecurityFieldValues fills READ-ACCESS in that set so the annotation
                        // can take over the component's read access and user groups.
                        ComponentRevisionObject revisionObject = ComponentRevisionObject.Get(GetRevisionId(ishFields), out var securityHolderObject);
                        // Content-object fields that the caller sent must match this revision, and
                        // any that were left out are filled in from it. This runs before
                        // SetIshFields applies the caller's fields.
                        ValidateAndSetContentObjectFields(ishFields, annotation, revisionObject);
                        SetSecurityFieldValues(annotation, revisionObject.Logical, securityHolderObject);
                    }

                    // The creator is always the current user and is set on the annotation before
                    // the caller's fields are applied.
                    SetCreatorFieldValue(annotation);
                    SetAnnotationSnapshotFieldValues(annotation);
                    SetIshFields(annotation, ishFields);

                    // Plugins run after every field is set, so they see the full annotation. The
                    // status is then checked again from the annotation itself, not from the sent
                    // field, so a status set by a plugin must also be in the allowed list.
                    WritePluginEngine pluginEngine = CreatePluginEngine(annotation, CurrentAction.Create, out var workingSet);
                    pluginEngine.RunPlugins();

                    ValidateStatusTransition(annotation, allowedStatuses);

                    // A fresh information set is made only to carry this one annotation into
                    // Flush, which writes it inside the open transaction.
                    var informationSet = new AnnotationInformationSet();
                    informationSet.Add(annotation);

                    Flush(informationSet);

                    // Plugin tasks are submitted only after Flush returns. If the write throws, no
                    // tasks are submitted and the scope is disposed without Complete.
                    pluginEngine.SubmitAddedTasks();

                    transaction.Complete();

                    // The id given back to the caller is the annotation's Element.
                    return annotation.Element;
                }
            }
            catch (Exception ex)
            {
                // The exception is logged and rethrown with a bare throw, which keeps its stack
                // trace. Leaving the using block without Complete rolls the transaction scope
                // back.
                LogService.ErrorException(null, ex);
                throw;
            }
            finally
            {
                //Release the TimeStamp when we are done.
                BlockTimeStampHelper.Reset(timeStamp);

                LogService.MethodExit(timerToken);
            }
        }

        /// <summary>
        /// Get the metadata of a specific annotation
        /// </summary>
        /// <param name="annotationId">The annotation id.</param>
        /// <param name="ishFieldsRequestedMetadata">The requested metadata fields.</param>
        /// <returns>The metadata of the annotation.</returns>
        public IshObjects GetMetadata(string annotationId, IshRequestedFields ishFieldsRequestedMetadata)
        {
            var timerToken = LogService.MethodEnter(true);

            try
            {
                // The selection level comes from the requested fields. One Revision-level request
                // makes the selection run at Revision level; otherwise it runs at Language level.
                // An unknown id throws InvalidObjectException here.
                AnnotationInformationSet informationSet = GetInformationSet(annotationId, ishFieldsRequestedMetadata);
                FillInformationSet(informationSet, ishFieldsRequestedMetadata, ISHType.ISHAnnotation);

                return IshObjectFactory.GenerateIshObjects(informationSet);
            }
            catch (Exception ex)
            {
                LogService.ErrorException(null, ex);
                throw;
            }
            finally
            {
                LogService.MethodExit(timerToken);
            }
        }

        /// <summary>
        /// Retrieve annotations metadata by the given annotation ids and fields.
        /// </summary>
        /// <param name="annotationIds">The ids of the wanted annotations.</param>
        /// <param name="ishFieldsMetadataFilter">The metadata fields used to filter the query.</param>
        /// <param name="ishFieldsRequestedMetadata">The requested metadata.</param>
        /// <returns>The metadata of the annotations.</returns>
        public IshObjects RetrieveMetadata(
            UniqueStringList annotationIds,
            IshFilterFields ishFieldsMetadataFilter,
            IshRequestedFields ishFieldsRequestedMetadata)
        {
            // Passing the id list makes the selector filter only those annotations. Find passes no
            // list, so its filter runs over all annotations.
            return FindOrRetrieve(ishFieldsMetadataFilter, ishFieldsRequestedMetadata, annotationIds);
        }

        /// <summary>
        /// Queries annotations metadata by the given fields.
        /// </summary>
        /// <param name="ishFieldsMetadataFilter">The metadata fields used to filter the query.</param>
        /// <param name="ishFieldsRequestedMetadata">The requested metadata.</param>
        /// <returns>The metadata of the annotations.</returns>
        public IshObjects Find(IshFilterFields ishFieldsMetadataFilter, IshRequestedFields ishFieldsRequestedMetadata)
        {
            return FindOrRetrieve(ishFieldsMetadataFilter, ishFieldsRequestedMetadata);
        }

        /// <summary>
        /// Shared by Find and RetrieveMetadata. The filter level and the requested level are worked
        /// out separately. For example, a Language-only filter with one Revision-level requested
        /// field builds the selector with (Revision, Language).
        /// </summary>
        private IshObjects FindOrRetrieve(
            IshFilterFields ishFieldsMetadataFilter,
            IshRequestedFields ishFieldsRequestedMetadata,
            UniqueStringList annotationIds = null)
        {
            var timerToken = LogService.MethodEnter(true);

            try
            {
                ISHLevel filterLevel = CalculateLevel(ishFieldsMetadataFilter);
                ISHLevel requestedFieldLevel = CalculateLevel(ishFieldsRequestedMetadata);

                FilterFieldValues filterFieldValues = CoreFilterFieldValueFactory.GenerateFilterFieldValues(ishFieldsMetadataFilter);

                var selector = new AnnotationSelector(requestedFieldLevel, filterLevel);

                // Only null selects the unrestricted filter. An empty id list still goes to the
                // id-restricted overload.
                Core.Interfaces.Annotation.IAnnotationFilterResultSet resultSet = annotationIds == null
                    ? selector.Filter(filterFieldValues)
                    : selector.Filter(filterFieldValues, annotationIds);

                var informationSet = new AnnotationInformationSet();
                informationSet.Add(resultSet);

                // The result set gives the matching objects, and FillInformationSet then loads the
                // requested field values before conversion to IshObjects.
                FillInformationSet(informationSet, ishFieldsRequestedMetadata, ISHType.ISHAnnotation);

                return IshObjectFactory.GenerateIshObjects(informationSet);
            }
            catch (Exception ex)
            {
                LogService.ErrorException(null, ex);
                throw;
            }
            finally
            {
                LogService.MethodExit(timerToken);
            }
        }

        /// <summary>
        /// Deletes the given annotation.
        /// </summary>
        /// <param name="annotationId">The annotation id.</param>
        public void Delete(string annotationId)
        {
            var timerToken = LogService.MethodEnter(true);

            string timeStamp = BlockTimeStampHelper.Set();

            try
            {
                // Only the three fields that the checks below read are loaded. The replies field
                // feeds ValidateReplies, and the status field feeds the admin-only status rule.
                var ishFieldsRequested = new IshRequestedFields
                {
                    new IshRequestedField("FISHANNOTATIONCREATOR", ISHLevel.Language, IshValueType.value),
                    new IshRequestedField("FISHANNOTATIONREPLIES", ISHLevel.Language, IshValueType.value),
                    new IshRequestedField("FISHANNOTATIONSTATUS", ISHLevel.Language, IshValueType.value)
                };

                using (TransactionScope transaction = GetTransactionScope())
                {
                    AnnotationInformationSet informationSet = GetInformationSet(annotationId, ishFieldsRequested);
                    // Like the other write methods, the set is locked right after selection and
                    // before its fields are filled and validated.
                    informationSet.Lock();

                    FillInformationSet(informationSet, ishFieldsRequested, ISHType.ISHAnnotation);

                    // GetInformationSet has already thrown when no annotation was found, so First
                    // always has an element here.
                    Components.AnnotationObjects.Annotation annotation = informationSet.Annotations.Values.First();

                    // The checks run in a fixed order: user rights, then replies, then the status
                    // rule. The first failure throws before FlagForDeletion, and nothing is
                    // written.
                    ValidateRequireUserName(annotation, LocalizedStrings.Annotation_Delete_Error_NotEnoughRights);

                    // An annotation that still has any reply cannot be deleted. Each reply has to
                    // be removed through DeleteReply first.
                    ValidateReplies(annotation, annotationId);

                    //only the system admin can delete the annotation if the status is submitted,accepted or postponed
                    ValidateRequireStatusTransitionValidationRule(
                        annotation,
                        new string[]
                        {
                            "VPRIVILEGESYSTEMADMINISTRATOR",
                            "VPRIVILEGESYSTEMADMINISTRATOR"
                        });

                    // Flagging only marks the annotation. The delete is written by the Flush that
                    // follows, inside the transaction.
                    annotation.FlagForDeletion();

                    Flush(informationSet);

                    transaction.Complete();
                }
            }
            catch (Exception ex)
            {
                LogService.ErrorException(null, ex);
                throw;
            }
            finally
            {
                //Release the TimeStamp when we are done.
                BlockTimeStampHelper.Reset(timeStamp);

                LogService.MethodExit(timerToken);
            }
        }

        /// <summary>
        /// Update the metadata of the given annotation.
        /// </summary>
        /// <param name="annotationId">The annotation id.</param>
        /// <param name="ishFields">The new metadata.</param>
        /// <param name="ishRequiredCurrentFields">The mandatory current metadata.</param>
        public void Update(
            string annotationId,
            IshFields ishFields,
            IshRequiredCurrentFields ishRequiredCurrentFields)
        {

            var timerToken = LogService.MethodEnter(true);

            string timeStamp = BlockTimeStampHelper.Set();

            try
            {
                using (TransactionScope transaction = GetTransactionScope())
                {
                    // Both field sets must be at Language level. CalculateLevel returns Revision
                    // as soon as one Revision-level field exists, so a mixed set is rejected with
                    // XMLParseErrorException as well.
                    ValidateLevel("ishFields", ishFields);
                    ValidateLevel("ishRequiredCurrentFields", ishRequiredCurrentFields);

                    // The annotation is selected at Language level with no field values yet. The
                    // populator below loads only what fieldSet lists.
                    AnnotationInformationSet informationSet = GetInformationSet(annotationId, ISHLevel.Language);
                    informationSet.Lock();

                    Components.AnnotationObjects.Annotation annotation = informationSet.Annotations.Values.First();

                    // Read-only annotations are rejected before any fields are loaded or changed.
                    annotation.CheckReadOnly();

                    CardTypes cardTypes = CardTypes.Get(annotation.CardType);

                    // The field set lists which current values to load: the fields being sent, the
                    // required current fields, and the system fields added below.
                    FieldSet fieldSet = FieldSetFactory.Generate(ishFields, cardTypes);

                    FieldSetFactory.AppendToFieldSet(fieldSet, ishRequiredCurrentFields, cardTypes);

                    // True only when exactly one field is sent and it is the Language-level
                    // FISHANNOTATIONADDRESS. For example, {FISHANNOTATIONADDRESS} gives true,
                    // while {FISHANNOTATIONADDRESS, FISHANNOTATIONTEXT} gives false.
                    bool onlyAddressField = (ishFields.Count == 1) &&
                                            ishFields.Exists("FISHANNOTATIONADDRESS", ISHLevel.Language);

                    // needed as they are revision sensitive - the link will be recalculated after the components and topics have been filled
                    // some situations do not allow always to have those links as not always the proper revision can be provided.
                    fieldSet.Add(cardTypes, "FISHANNOTSNAPSHOTID", true);
                    fieldSet.Add(cardTypes, "MODIFIED-ON", true);
                    // needed so single annotation retrieval returns READ-ACCESS.
                    fieldSet.Add(cardTypes, "READ-ACCESS", true);

                    // The status is always loaded, because originalStatus, the allowed-status list
                    // and both transition checks read it.
                    fieldSet.Add(cardTypes, "FISHANNOTATIONSTATUS", true);

                    bool isTextField = ishFields.Exists("FISHANNOTATIONTEXT", ISHLevel.Language);

                    if (isTextField)
                    {
                        // The creator and last-modified fields are loaded only when text is sent.
                        // Only then do the rights check and SetModifiedFieldValues run.
                        fieldSet.Add(cardTypes, "FISHANNOTATIONCREATOR", true);
                        AddModifiedFields(fieldSet, cardTypes);
                    }

                    bool isRevisionIdField = ishFields.Exists("FISHREVISIONID", ISHLevel.Language);

                    if (isRevisionIdField)
                    {
                        // The current content-object fields are loaded so that
                        // ValidateContentObjectFieldValues can compare them with the revision
                        // named by the new FISHREVISIONID.
                        fieldSet.Add(cardTypes, "FISHCONTENTOBJLOGICALID", true);
                        fieldSet.Add(cardTypes, "FISHCONTENTOBJLANGUAGE", true);
                        fieldSet.Add(cardTypes, "FISHCONTENTOBJVERSION", true);
                    }

                    // The plugin engine is created before population so that the fields in its
                    // working set can be added to fieldSet and loaded by the same Fill call.
                    WritePluginEngine pluginEngine = CreatePluginEngine(
                        annotation,
                        CurrentAction.Update,
                        out var workingSet);
                    AppendPluginWorkingSetToFieldSet(fieldSet, workingSet, cardTypes);

                    var populatorService = new PopulatorService();
                    populatorService.Fill(informationSet, fieldSet);

                    // The caller's required current values are compared with the values just
                    // loaded, before anything on the annotation is changed.
                    ValidateCurrentMetadataIsAsRequired(
                        annotation,
                        ISHLevel.Language,
                        ishRequiredCurrentFields[ISHLevel.Language]);

                    // Captured before SetIshFields and the plugins run, so the comparison further
                    // down notices a status change from either source.
                    LOVFieldValue originalStatus = annotation.Status;

                    // The allowed targets are computed from the stored status, before the incoming
                    // fields are applied.
                    Lov allowedStatuses = GetPossibleTargetStatuses(annotation, ActivityFilter.None);

                    // When a changed status is sent, the transition check replaces the admin-only
                    // rule. Otherwise the rule applies unless only the address changed.
                    if (ishFields.TryGetValue("FISHANNOTATIONSTATUS", ISHLevel.Language, out IshField sentStatusField)
                        && !annotation.Status.Equals(sentStatusField.FieldValue))
                    {
                        // For example, if the stored and sent statuses are the same and text is
                        // also sent, the request falls to the else branch and the admin-only rule
                        // applies.
                        ValidateStatusTransition(annotation, ishFields, allowedStatuses);
                    }
                    else if (!onlyAddressField)
                    {
                        // only the system admin can update the annotation if the status is submitted,accepted or postponed
                        ValidateRequireStatusTransitionValidationRule(annotation,
                            new string[]
                            {
                                "VPRIVILEGESYSTEMADMINISTRATOR",
                                "VPRIVILEGESYSTEMADMINISTRATOR"
                            });
                    }

                    // The snapshot is renewed on every update, so a later reader sees a new value
                    // whatever field changed.
                    SetAnnotationSnapshotFieldValues(annotation);
                    SetIshFields(annotation, ishFields);

                    // The rights check and the modified stamp run only when text was sent and
                    // IsUpdated reports a change to it.
                    if (isTextField && annotation.Text.IsUpdated())
                    {
                        ValidateRequireUserName(
                            annotation,
                            LocalizedStrings.Annotation_Update_Error_NotEnoughRights);
                        SetModifiedFieldValues(annotation);
                    }

                    // The content-object check runs only when the revision id was sent and differs
                    // from the stored one. The current content-object values must then match the
                    // revision that the new id points to.
                    if (isRevisionIdField && annotation.RevisionId.IsUpdated())
                    {
                        ValidateContentObjectFieldValues(annotation, ishFields);
                    }

                    // Plugins run after the caller's values are applied and before the final
                    // checks, so those checks also cover changes made by plugins.
                    pluginEngine.RunPlugins();

                    // The rights check is repeated after the plugins run, again only when text was
                    // part of the request.
                    if (isTextField && annotation.Text.IsUpdated())
                    {
                        ValidateRequireUserName(
                            annotation,
                            LocalizedStrings.Annotation_Update_Error_NotEnoughRights);
                    }

                    // The status is checked again only if it now differs from the value captured
                    // before any change, whether the caller or a plugin set it.
                    if (originalStatus != annotation.Status)
                    {
                        ValidateStatusTransition(annotation, allowedStatuses);
                    }

                    Flush(informationSet);

                    // Tasks added by plugins are submitted only after a successful flush and
                    // before the scope completes.
                    pluginEngine.SubmitAddedTasks();

                    transaction.Complete();
                }
            }
            finally
            {
                //Release the TimeStamp when we are done.
                BlockTimeStampHelper.Reset(timeStamp);

                LogService.MethodExit(timerToken);
            }
        }

        /// <summary>
        /// Creates an reply based on the given <paramref name="ishFields" />.
        /// </summary>
        /// <param name="annotationId">The annotation id.</param>
        /// <param name="ishFields">The metadata fields.</param>
        /// <returns>The card id of the created reply.</returns>
        public long CreateReply(string annotationId, IshFields ishFields)
        {
            var timerToken = LogService.MethodEnter(true);

            string timeStamp = BlockTimeStampHelper.Set();

            try
            {
                // Reply fields must include a Revision-level field. For example, a set with only
                // Language-level fields, or an empty set, gives Language and throws. A set that
                // mixes the two levels passes this check.
                ValidateLevel("ishFields", ishFields, ISHLevel.Revision);

                using (TransactionScope transaction = GetTransactionScope())
                {
                    // The parent annotation is loaded at Language level and locked, because the
                    // reply belongs to its thread and the annotation's snapshot and relation
                    // fields change too.
                    AnnotationInformationSet informationSet = GetInformationSet(annotationId, ISHLevel.Language);
                    informationSet.Lock();

                    Components.AnnotationObjects.Annotation annotation = informationSet.Annotations.Values.First();

                    annotation.CheckReadOnly();

                    // These are the fields read below: the security fields that are copied to the
                    // reply, and the replies and status fields used by the status rule.
                    // FISHANNOTSNAPSHOTID is loaded as well.
                    var ishFieldsRequested = new IshRequestedFields
                    {
                        new IshRequestedField("FUSERGROUP", ISHLevel.Language, IshValueType.value),
                        new IshRequestedField("READ-ACCESS", ISHLevel.Language, IshValueType.value),
                        new IshRequestedField("FISHANNOTATIONREPLIES", ISHLevel.Language, IshValueType.value),

                        new IshRequestedField("MODIFIED-ON", ISHLevel.Language, IshValueType.value),

                        new IshRequestedField("FISHANNOTATIONSTATUS", ISHLevel.Language, IshValueType.value),

                        //Used to set the FISHANNOTSNAPSHOTID propery to the parent
                        new IshRequestedField("FISHANNOTSNAPSHOTID", ISHLevel.Language, IshValueType.value)
                    };

                    FillInformationSet(informationSet, ishFieldsRequested, ISHType.ISHAnnotation);

                    // only the system admin can create the reply to the annotation if the status is submitted,accepted or postponed
                    ValidateRequireStatusTransitionValidationRule(annotation,
                        new string[]
                        {
                            "VPRIVILEGESYSTEMADMINISTRATOR",
                            "VPRIVILEGESYSTEMADMINISTRATOR"
                        });

                    // The reply is built from the annotation and added to the same information
                    // set, so every flush below writes the reply and the annotation together.
                    Reply reply = annotation.CreateReply();
                    informationSet.Add(reply);

                    SetIshFields(reply, ishFields);
                    // The creator is set after the caller's fields and is always the current user.
                    SetCreatorFieldValue(reply);
                    //copy the FUSERGROUP value and READ-ACCESS from annotation for the new reply
                    CopySecurityFieldValues(annotation, reply);

                    // Run plugins after the reply has been created.
                    WritePluginEngine pluginEngine = CreatePluginEngine(reply, CurrentAction.Create, out var workingSet);
                    pluginEngine.RunPlugins();

                    // Flush the changes to se the correct values for GFISHANNOTSNAPSHOTID
                    var depositorService = new DepositorService();
                    // The first flush writes the reply. The snapshot and relation fields are then
                    // set on the annotation, and a second flush writes those.
                    depositorService.Flush(informationSet);

                    // Snapshot value is used for update detection, so it needs to be changed if the thread is modified.
                    SetAnnotationSnapshotFieldValues(annotation);
                    // The relation fields are recomputed after the first flush, when the reply has
                    // already been written.
                    annotation.UpdateRelationFields();

                    // Flush final changes to the database
                    depositorService.Flush(informationSet);

                    pluginEngine.SubmitAddedTasks();

                    transaction.Complete();

                    // Unlike Create, this returns the reply's numeric CardId rather than a string
                    // id.
                    return reply.CardId;
                }
            }
            catch (Exception ex)
            {
                LogService.ErrorException(null, ex);
                throw;
            }
            finally
            {
                //Release the TimeStamp when we are done.
                BlockTimeStampHelper.Reset(timeStamp);

                LogService.MethodExit(timerToken);
            }
        }

        /// <summary>
        /// Delete an annotation reply by the annotation's id given.
        /// </summary>
        /// <param name="replyRef">The identifier of the annotation reply which should be deleted</param>
        public void DeleteReply(long replyRef)
        {
            var timerToken = LogService.MethodEnter(true);

            string timeStamp = BlockTimeStampHelper.Set();

            try
            {
                // The FISHANNOTATIONSTATUS property is needed in order to
                // validate if the annotation status is either 'submitted', 'accepted' or 'postponed'.
                var ishFieldsRequested = new IshRequestedFields
                {
                    new IshRequestedField("FISHANNOTATIONCREATOR", ISHLevel.Revision, IshValueType.value),
                    new IshRequestedField("FISHANNOTATIONSTATUS", ISHLevel.Language, IshValueType.value),
                    new IshRequestedField("FISHANNOTSNAPSHOTID", ISHLevel.Language, IshValueType.value),
                    new IshRequestedField("MODIFIED-ON", ISHLevel.Language, IshValueType.value)
                };

                using (TransactionScope transaction = GetTransactionScope())
                {
                    // Requesting FISHANNOTATIONCREATOR at Revision level makes CalculateLevel pick
                    // Revision, so the selector works at that level. GetInformationSet throws when
                    // the card id finds no reply, so the First calls below have elements.
                    AnnotationInformationSet informationSet = GetInformationSet(replyRef, ishFieldsRequested);
                    informationSet.Lock();

                    FillInformationSet(informationSet, ishFieldsRequested, ISHType.ISHAnnotation);

                    Reply reply = informationSet.Replies.Values.First();

                    reply.CheckReadOnly();

                    ValidateRequireUserName(reply, LocalizedStrings.Reply_Delete_Error_NotEnoughRights);

                    // The status rule looks at the parent annotation's status, not at the reply's.
                    Components.AnnotationObjects.Annotation annotation = informationSet.Annotations.Values.First();

                    // only the system admin can delete the reply to annotation if the status is submitted,accepted or postponed
                    ValidateRequireStatusTransitionValidationRule(
                        annotation,
                        new string[]
                        {
                            "VPRIVILEGESYSTEMADMINISTRATOR",
                            "VPRIVILEGESYSTEMADMINISTRATOR"
                        });

                    // The parent's snapshot changes along with the reply's deletion, and both go
                    // out in the same Flush.
                    SetAnnotationSnapshotFieldValues(annotation);

                    reply.FlagForDeletion();

                    Flush(informationSet);

                    transaction.Complete();
                }
            }
            catch (Exception ex)
            {
                LogService.ErrorException(null, ex);
                throw;
            }
            finally
            {
                //Release the TimeStamp when we are done.
                BlockTimeStampHelper.Reset(timeStamp);

                LogService.MethodExit(timerToken);
            }
        }

        /// <summary>
        /// Update the metadata of the given annotation reply.
        /// </summary>
        /// <param name="replyRef">The cardId of the reply.</param>
        /// <param name="ishFields">The new metadata.</param>
        /// <param name="ishRequiredCurrentFields">The mandatory current metadata.</param>
        public void UpdateReply(
            long replyRef,
            IshFields ishFields,
            IshRequiredCurrentFields ishRequiredCurrentFields)
        {
            var timerToken = LogService.MethodEnter(true);

            string timeStamp = BlockTimeStampHelper.Set();

            try
            {
                using (TransactionScope transaction = GetTransactionScope())
                {
                    // Together these two checks accept only Revision-level fields.
                    // {FISHANNOTATIONTEXT at Revision} passes, adding any Language-level field
                    // fails the second check, and a set with only Language-level fields fails the
                    // first.
                    ValidateLevel("ishFields", ishFields, ISHLevel.Revision);
                    ValidateForbiddenLevels("ishFields", ishFields, new[] { ISHLevel.Language });

                    // The reply and its parent annotation are selected at Revision level by the
                    // reply's card id and locked before validation.
                    AnnotationInformationSet informationSet = GetInformationSet(replyRef, ISHLevel.Revision);
                    informationSet.Lock();

                    Components.AnnotationObjects.Annotation annotation = informationSet.Annotations.Values.First();
                    Reply reply = informationSet.Replies.Values.First();

                    reply.CheckReadOnly();

                    // Three card-type sets are used as named: replyCardTypes comes from the whole
                    // set, annotationCardTypes from reply.CardType, and statusCardTypes from
                    // annotation.CardType. The incoming fields are resolved against
                    // annotationCardTypes, and the required current fields against replyCardTypes.
                    CardTypes replyCardTypes = informationSet.GetCardTypes();
                    CardTypes annotationCardTypes = CardTypes.Get(reply.CardType);
                    CardTypes statusCardTypes = CardTypes.Get(annotation.CardType);

                    FieldSet fieldSet = FieldSetFactory.Generate(ishFields, annotationCardTypes);

                    FieldSetFactory.AppendToFieldSet(fieldSet, ishRequiredCurrentFields, replyCardTypes);

                    // needed as they are revision sensitive - the link will be recalculated after the components and topics have been filled
                    // some situations do not allow always to have those links as not always the proper revision can be provided.
                    fieldSet.Add(statusCardTypes, "FISHANNOTATIONSTATUS", true);
                    // The annotation's status, snapshot and MODIFIED-ON are loaded so the status
                    // rule can run and the snapshot can be replaced.
                    fieldSet.Add(statusCardTypes, "FISHANNOTSNAPSHOTID", true);
                    fieldSet.Add(statusCardTypes, "MODIFIED-ON", true);

                    // MODIFIED-ON and READ-ACCESS are loaded for the card type taken from the
                    // reply.
                    fieldSet.Add(annotationCardTypes, "MODIFIED-ON", true);
                    fieldSet.Add(annotationCardTypes, "READ-ACCESS", true);

                    // Only add the 'non reestablishable system fields', when the minimal requested "FISHANNOTATIONTEXT" is present.
                    bool isTextField = ishFields.Exists("FISHANNOTATIONTEXT", ISHLevel.Revision);
                    if (isTextField)
                    {
                        fieldSet.Add(annotationCardTypes, "FISHANNOTATIONCREATOR", true);
                        AddModifiedFields(fieldSet, annotationCardTypes);
                    }

                    // The working set of this engine is resolved against the same card types as
                    // the incoming fields.
                    WritePluginEngine pluginEngine = CreatePluginEngine(reply, CurrentAction.Update, out var workingSet);
                    AppendPluginWorkingSetToFieldSet(fieldSet, workingSet, annotationCardTypes);

                    var populatorService = new PopulatorService();
                    populatorService.Fill(informationSet, fieldSet);

                    // Required current values are checked per level: Language-level ones against
                    // the annotation, and Revision-level ones against the reply.
                    ValidateCurrentMetadataIsAsRequired(
                        annotation,
                        ISHLevel.Language,
                        ishRequiredCurrentFields[ISHLevel.Language]);
                    ValidateCurrentMetadataIsAsRequired(
                        reply,
                        ISHLevel.Revision,
                        ishRequiredCurrentFields[ISHLevel.Revision]);

                    // only the system admin can update the reply to the annotation if the status is submitted,accepted or postponed
                    ValidateRequireStatusTransitionValidationRule(annotation,
                        new string[]
                        {
                                "VPRIVILEGESYSTEMADMINISTRATOR",
                                "VPRIVILEGESYSTEMADMINISTRATOR"
                        });

                    // The parent's snapshot is renewed before the reply fields are applied, so the
                    // thread shows a change even when only the reply is edited.
                    SetAnnotationSnapshotFieldValues(annotation);
                    SetIshFields(reply, ishFields);

                    // Before plugins run, the rights check and the modified stamp apply only when
                    // text was sent and IsUpdated reports a change to it.
                    if (isTextField && reply.Text.IsUpdated())
                    {
                        ValidateRequireUserName(reply, LocalizedStrings.Reply_Update_Error_NotEnoughRights);
                        SetModifiedFieldValues(reply);
                    }

                    pluginEngine.RunPlugins();

                    // This second block does not test isTextField. It runs whenever the reply text
                    // reports an update after the plugins, and it both repeats the rights check
                    // and sets the modified fields again.
                    if (reply.Text.IsUpdated())
                    {
                        ValidateRequireUserName(reply, LocalizedStrings.Reply_Update_Error_NotEnoughRights);
                        SetModifiedFieldValues(reply);
                    }


                    Flush(informationSet);

                    pluginEngine.SubmitAddedTasks();

                    transaction.Complete();
                }
            }
            finally
            {
                //Release the TimeStamp when we are done.
                BlockTimeStampHelper.Reset(timeStamp);

                LogService.MethodExit(timerToken);
            }
        }

        #endregion Interface Implementation

        #region Internal Only

        /// <summary>
        /// Builds the field definitions for both the Language and the Revision card of the
        /// annotation type. Each definition carries three flags taken from the per-mode
        /// system-field lists, whether the field is in the minimal set, and its metadata-binding
        /// source.
        /// </summary>
        internal override IshTypeDefinition GetIshTypeDefinition(
            ISHType ishType,
            MetadataBindings metadataBindings,
            bool enableSmartTagging)
        {
            var timerToken = LogService.MethodEnter("ishType", ishType.ToStringFast());
            var ishTypeDefinition = new IshTypeDefinition(ishType);

            try
            {
                // GetPrivateSystemFields always returns an empty list, so no field is skipped by
                // the Contains check below.
                List<string> privateFields = GetPrivateSystemFields();
                List<string> readSyscals = InitializeSystemFields(crudMode.Read);
                List<string> createSyscals = InitializeSystemFields(crudMode.Create);
                List<string> updateSyscals = InitializeSystemFields(crudMode.Update);

                foreach (var level in new[] { ISHLevel.Language, ISHLevel.Revision })
                {
                    CardTypeElement cardTypeElement = ishType.ToCardTypeElement(level);
                    FieldDefinitions requestedFields = GetMinimalFieldDefinitions(cardTypeElement);

                    foreach (IFieldDefinition fieldDefinition in GetFieldDefinitions(cardTypeElement))
                    {
                        if (!privateFields.Contains(fieldDefinition.Element))
                        {
                            // Each flag is true when the field is not in the matching system-field
                            // list. For example, NAME is in the read and update lists, so for NAME
                            // inReadSysCal is false, inUpdateSysCal is false, and inCreateSysCal
                            // is true. The create list is empty, so inCreateSysCal is true for
                            // every field.
                            bool inReadSysCal = !readSyscals.Contains(fieldDefinition.Element);
                            bool inCreateSysCal = !createSyscals.Contains(fieldDefinition.Element);
                            bool inUpdateSysCal = !updateSyscals.Contains(fieldDefinition.Element);
                            // Marks the fields that appear in the minimal field definitions of
                            // this card type.
                            bool requested = requestedFields.Exists(fieldDefinition.Element);

                            // Resolve metadata bindings for the field.
                            var bindingProperties = MetadataBindingHelper.GetMetadataBindingProperties(
                                metadataBindings,
                                fieldDefinition,
                                enableSmartTagging,
                                ishType);
                            // The fourth and sixth flags are passed as false for every field.
                            ishTypeDefinition.Add(
                                new IshFieldDefinition(
                                    fieldDefinition,
                                    level,
                                    inReadSysCal,
                                    inCreateSysCal,
                                    inUpdateSysCal,
                                    false,
                                    requested,
                                    false,
                                    bindingProperties.SourceRef));
                        }
                    }
                }

                return ishTypeDefinition;
            }
            catch (Exception ex)
            {
                LogService.ErrorException(null, ex);
                throw;
            }
            finally
            {
                LogService.MethodExit(timerToken);
            }
        }

        /// <summary>
        /// Read gets 12 fields and Update gets the same 12 plus 7 more, 19 in all. Any other mode,
        /// Create included, gets only the private fields, and those are none, so the create list is
        /// empty.
        /// </summary>
        protected override List<string> InitializeSystemFields(crudMode crudMode)
        {
            var fields = new List<string>();

            if (crudMode == crudMode.Read || crudMode == crudMode.Update)
            {
                fields.Add("NAME");

                fields.Add("CREATED-ON");
                fields.Add("MODIFIED-ON");
                fields.Add("FISHLASTMODIFIEDON");
                fields.Add("FISHLASTMODIFIEDBY");

                fields.Add("FISHANNOTATIONCREATOR");
                fields.Add("FISHANNOTATIONREPLIES");

                //security fields.
                fields.Add("READ-ACCESS");
                fields.Add("FUSERGROUP");

                fields.Add("FISHANNOTRESOLVEDBY");
                fields.Add("FISHANNOTRESOLVEDON");
                fields.Add("FISHANNOTSNAPSHOTID");
            }

            // These seven fields are system fields only in Update mode: content object,
            // publication, selected original text and category.
            if (crudMode == crudMode.Update)
            {
                fields.Add("FISHCONTENTOBJLANGUAGE");
                fields.Add("FISHCONTENTOBJLOGICALID");
                fields.Add("FISHCONTENTOBJVERSION");

                fields.Add("FISHPUBLOGICALID");
                fields.Add("FISHPUBVERSION");

                fields.Add("FISHSELECTEDORIGINALTEXT");
                fields.Add("FISHANNOTATIONCATEGORY");
            }

            fields.AddRange(GetPrivateSystemFields());

            return fields;
        }

        /// <summary>
        /// The two overloads wrap either an annotation or a reply in an AnnotationContext with the
        /// given action. The working set is handed back through the out parameter so that Update
        /// and UpdateReply can add its fields to their field set.
        /// </summary>
        private WritePluginEngine CreatePluginEngine(
            Components.AnnotationObjects.Annotation annotation,
            CurrentAction currentAction,
            out string workingSet)
        {
            return CreateWritePluginEngine(new AnnotationContext(annotation, currentAction), out workingSet);
        }

        private WritePluginEngine CreatePluginEngine(
            Reply reply,
            CurrentAction currentAction,
            out string workingSet)
        {
            return CreateWritePluginEngine(new AnnotationContext(reply, currentAction), out workingSet);
        }

        /// <summary>
        /// Compares the annotation's content-object fields with the revision named in the sent
        /// FISHREVISIONID. It stops at the first mismatch, in the order logical id, language,
        /// version. The version is compared as text, with ToString applied on both sides.
        /// </summary>
        private static void ValidateContentObjectFieldValues(Components.AnnotationObjects.Annotation annotation, IshFields ishFields)
        {
            ComponentRevisionObject revisionObject = ComponentRevisionObject.Get(GetRevisionId(ishFields));

            string revisionObjectLogicalId = revisionObject.LogicalId;
            if (annotation.ContentObjectLogicalId.ToString() != revisionObjectLogicalId)
            {
                throw new SystemFailureException(ContentObjectLogicalIdDoesNotMatchExceptionMessage);
            }

            string revisionObjectLanguage = revisionObject.DocumentLanguage;
            if (annotation.ContentObjectLanguage.Value.Value != revisionObjectLanguage)
            {
                throw new SystemFailureException(ContentObjectLanguageDoesNotMatchExceptionMessage);
            }

            string revisionObjectVersion = revisionObject.VersionNumber.ToString();
            if (annotation.ContentObjectVersion.ToString() != revisionObjectVersion)
            {
                throw new SystemFailureException(ContentObjectVersionDoesNotMatchExceptionMessage);
            }
        }

        /// <summary>
        /// Wraps the user-name rule with the privilege list used throughout this class. It is
        /// called before deleting an annotation or a reply and when annotation or reply text
        /// changes.
        /// </summary>
        private void ValidateRequireUserName(object resource, string errorReason)
        {
            ValidateRequireUserNameValidationRule(
                resource,
                errorReason,
                new[]
                {
                    "VPRIVILEGESYSTEMADMINISTRATOR",
                    "VPRIVILEGESYSTEMADMINISTRATOR"
                });
        }

        /// <summary>
        /// Any reply at all blocks deletion. The reply count is turned into a string for the
        /// exception; for example, two replies give "2".
        /// </summary>
        private static void ValidateReplies(Components.AnnotationObjects.Annotation annotation, string annotationId)
        {
            if (annotation.Replies.Count() > 0)
            {
                throw new CannotDeleteAnnotationWithRepliesException(
                    annotationId,
                    IshConverter.ToString(annotation.Replies.Count()));
            }
        }

        /// <summary>
        /// There are two separate not-found checks: an empty result set, and a set that has no
        /// annotations left after Validate. Both throw the same InvalidObjectException, so callers
        /// can take the first annotation without a further check.
        /// </summary>
        private static AnnotationInformationSet GetInformationSet(string annotationId, ISHLevel ishLevel)
        {
            var selector = new AnnotationSelector(ishLevel);

            Core.Interfaces.Annotation.IAnnotationFilterResultSet resultSet = selector.Get(annotationId);

            if (resultSet.Count == 0)
            {
                throw new InvalidObjectException(nameof(Components.AnnotationObjects.Annotation), annotationId, "ce", annotationId);
            }

            var informationSet = new AnnotationInformationSet();
            informationSet.Add(resultSet);

            informationSet.Validate();

            if (informationSet.Annotations.Count == 0)
            {
                throw new InvalidObjectException(nameof(Components.AnnotationObjects.Annotation), annotationId, "ce", annotationId);
            }

            return informationSet;
        }

        private AnnotationInformationSet GetInformationSet(
            string annotationId,
            IshRequestedFields ishFieldsRequestedMetadata)
        {
            // Derives the selection level from the requested fields, then loads the set exactly as
            // the level-based overload does.
            ISHLevel requestedFieldLevel = CalculateLevel(ishFieldsRequestedMetadata);

            return GetInformationSet(annotationId, requestedFieldLevel);
        }

        /// <summary>
        /// Returns Revision when any field is at Revision level, and Language otherwise. An empty
        /// set therefore gives Language.
        /// </summary>
        private static ISHLevel CalculateLevel<T>(IIshFields<T> ishFieldsMetadata)
        {
            return ishFieldsMetadata.HasLevel(ISHLevel.Revision) ? ISHLevel.Revision : ISHLevel.Language;
        }

        private static List<string> GetPrivateSystemFields() =>
            new List<string>();

        /// <summary>
        /// Handles each of the three content-object fields the same way. A sent value must equal
        /// the revision's value or a SystemFailureException is thrown; a field that was not sent is
        /// set from the revision. The language is compared through FieldValue.ToString, while the
        /// logical id and the version are compared through Value.
        /// </summary>
        private static void ValidateAndSetContentObjectFields(IshFields ishFields, Components.AnnotationObjects.Annotation annotation, ComponentRevisionObject revisionObject)
        {
            string revisionObjectLogicalId = revisionObject.LogicalId;
            if (ishFields.TryGetValue(
                "FISHCONTENTOBJLOGICALID",
                ISHLevel.Language,
                out IshField logicalIdField))
            {
                if (logicalIdField.Value != revisionObjectLogicalId)
                {
                    throw new SystemFailureException(ContentObjectLogicalIdDoesNotMatchExceptionMessage);
                }
            }
            else
            {
                FieldValue logicalIdFieldValue = FieldValueFactory.CreateFieldValue("FISHCONTENTOBJLOGICALID", revisionObjectLogicalId, annotation);
                annotation.SetFieldValue(logicalIdFieldValue);
            }

            string revisionObjectLanguage = revisionObject.DocumentLanguage;
            if (ishFields.TryGetValue(
                "FISHCONTENTOBJLANGUAGE",
                ISHLevel.Language,
                out IshField languageField))
            {
                if (languageField.FieldValue.ToString() != revisionObjectLanguage)
                {
                    throw new SystemFailureException(ContentObjectLanguageDoesNotMatchExceptionMessage);
                }
            }
            else
            {
                FieldValue languageFieldValue = FieldValueFactory.CreateFieldValue(
                    "FISHCONTENTOBJLANGUAGE",
                    revisionObjectLanguage,
                    annotation);
                annotation.SetFieldValue(languageFieldValue);
            }

            string revisionObjectVersion = revisionObject.VersionNumber.ToString();
            if (ishFields.TryGetValue(
                "FISHCONTENTOBJVERSION",
                ISHLevel.Language,
                out IshField versionField))
            {
                if (versionField.Value != revisionObjectVersion)
                {
                    throw new SystemFailureException(ContentObjectVersionDoesNotMatchExceptionMessage);
                }
            }
            else
            {
                FieldValue versionFieldValue = FieldValueFactory.CreateFieldValue(
                    "FISHCONTENTOBJVERSION",
                    revisionObjectVersion,
                    annotation);
                annotation.SetFieldValue(versionFieldValue);
            }
        }

        /// <summary>
        /// TryGetValue has to succeed before FieldValue is read, so a missing field gives false
        /// without touching its value.
        /// </summary>
        private static bool IsFieldExistAndSpecified(IshFields ishFields, string fieldElement, ISHLevel ishLevel) =>
            ishFields.TryGetValue(fieldElement, ishLevel, out IshField field) &&
            !field.FieldValue.IsEmpty();

        /// <summary>
        /// Takes the result already computed by the caller instead of looking up FISHREVISIONID
        /// again. This check can only throw when that result is false.
        /// </summary>
        private static void ValidateRevisionIdField(IshFields ishFields, bool isRevisionIdExist)
        {
            if (!isRevisionIdExist)
            {
                if (IsFieldExistAndSpecified(ishFields, "FISHCONTENTOBJLOGICALID", ISHLevel.Language) ||
                    IsFieldExistAndSpecified(ishFields, "FISHCONTENTOBJLANGUAGE", ISHLevel.Language) ||
                    IsFieldExistAndSpecified(ishFields, "FISHCONTENTOBJVERSION", ISHLevel.Language))
                {
                    throw new RequiredParameterNotFoundException("FISHREVISIONID", RevisionIdFieldMustBeProvidedExceptionMessage);
                }
            }
        }

        /// <summary>
        /// An empty version fails at once with VersionIsMandatoryException, before any query. The
        /// object is then looked up by logical id and version string, and a miss throws
        /// ObjectNotFoundException with the id shown as "logicalId=version".
        /// </summary>
        private static void ValidatePublicationExisting(string logicalId, IshVersion version)
        {
            if (version.IsEmpty())
            {
                throw new VersionIsMandatoryException();
            }

            var selector = new PublicationOutputSelectorService(ISHLevel.Version);
            StringFilterFieldValue filterFieldValues =
                    CoreFilterFieldValueFactory.GenerateVersionFilterFieldValue(version);
            selector.Filter(out ObjectFilterResultSet resultSet, new UniqueStringList(logicalId), filterFieldValues);

            var informationSet =
                    InformationSetFactory.GeneratePublicationInformationSet(resultSet);

            if (!informationSet.PublicationObjects.TryGetValue(
                    logicalId,
                    version.ToString(),
                    out PublicationObject publicationObject))
            {
                throw new ObjectNotFoundException("publication", logicalId + "=" + version, "ce", logicalId);
            }
        }

        /// <summary>
        /// If neither publication field is given, nothing happens. If only one is given, a
        /// RequiredParameterNotFoundException names the one that is missing; for example, a logical
        /// id without a version reports FISHPUBVERSION. If both are given, they are normalised and
        /// the publication must exist.
        /// </summary>
        private static void ValidatePublicationFields(IshFields ishFields)
        {
            bool isPublicationLongIdExist = IsFieldExistAndSpecified(
                ishFields,
                "FISHPUBLOGICALID",
                ISHLevel.Language);

            bool isPublicationVersionExist = IsFieldExistAndSpecified(
                ishFields,
                "FISHPUBVERSION",
                ISHLevel.Language);

            if (!isPublicationLongIdExist && !isPublicationVersionExist)
            {
                return;
            }

            if (!isPublicationLongIdExist)
            {
                throw new RequiredParameterNotFoundException(
                    "FISHPUBLOGICALID",
                    "'FISHPUBLOGICALID' field value must be provided when 'FISHPUBVERSION' is provided.");
            }

            if (!isPublicationVersionExist)
            {
                throw new RequiredParameterNotFoundException(
                    "FISHPUBVERSION",
                    "'FISHPUBVERSION' field value must be provided when 'FISHPUBLOGICALID' is provided.");
            }

            // Both values are conformed and parsed before the lookup, so malformed input fails
            // here rather than in the selector.
            string publicationLogicalId = StringStandard.ConformPublicationOutputId("publicationLogicalId", ishFields["FISHPUBLOGICALID", ISHLevel.Language].Value, false, false);

            IshVersion publicationVersion = VersionParser.ParseVersion("publicationVersion",
                ishFields["FISHPUBVERSION", ISHLevel.Language].Value, false, false, false, false);

            ValidatePublicationExisting(publicationLogicalId, publicationVersion);
        }

        /// <summary>
        /// Called only from Create, with the revision's logical object and the information set
        /// returned by ComponentRevisionObject.Get.
        /// </summary>
        private static void SetSecurityFieldValues(
            Components.AnnotationObjects.Annotation annotation,
            ComponentLogical logical,
            ComponentInformationSet revisionObjectInformationSet)
        {

            //Need to get READACCESS field value from the component revision object
            var fieldSet = new FieldSet();
            // READ-ACCESS is loaded into the revision's information set before logical.ReadAccess
            // is read below.
            fieldSet.Add(revisionObjectInformationSet.GetCardTypes(), "READ-ACCESS", true);
            var populator = new PopulatorService();
            populator.Fill(revisionObjectInformationSet, fieldSet);

            //Set the READACCESS value to the annotation
            FieldValue readAccessFieldValue = FieldValueFactory.CreateFieldValue(
                "READ-ACCESS",
                logical.ReadAccess.Value,
                annotation);
            annotation.SetFieldValue(readAccessFieldValue);

            // FUSERGROUP gets the Element of each READ-ACCESS value, so both fields name the same
            // groups. For example, read access with two entries gives a two-element list.
            var lovValues = new List<string>();
            foreach (var lovValue in logical.ReadAccess.Value)
            {
                lovValues.Add(lovValue.Element);
            }

            FieldValue userGroupFieldValue = FieldValueFactory.CreateFieldValue(
                "FUSERGROUP",
                lovValues,
                true,
                annotation
                );
            annotation.SetFieldValue(userGroupFieldValue);
        }

        /// <summary>
        /// Copies FUSERGROUP and READ-ACCESS from one card to another. CreateReply requests both
        /// fields on the annotation before calling this, so the source values are loaded.
        /// </summary>
        private static void CopySecurityFieldValues(LevelCard sourceLevelCard, LevelCard targetLevelCard)
        {
            FieldValue userGroupFieldValue = FieldValueFactory.CreateFieldValue(
                "FUSERGROUP",
                sourceLevelCard.UserGroup.Value,
                targetLevelCard
                );
            targetLevelCard.SetFieldValue(userGroupFieldValue);

            FieldValue readAccessFieldValue = FieldValueFactory.CreateFieldValue(
                "READ-ACCESS",
                sourceLevelCard.ReadAccess.Value,
                targetLevelCard);
            targetLevelCard.SetFieldValue(readAccessFieldValue);
        }

        /// <summary>
        /// The creator is taken from Authorization.Current.UserId. SetModifiedFieldValues uses
        /// CurrentUserId instead.
        /// </summary>
        private static void SetCreatorFieldValue(LevelCard levelCard)
        {
            FieldValue createdByFieldValue = FieldValueFactory.CreateFieldValue(
                "FISHANNOTATIONCREATOR",
                Authorization.Current.UserId,
                true,
                levelCard);

            levelCard.SetFieldValue(createdByFieldValue);
        }

        private void SetModifiedFieldValues(LevelCard levelCard)
        {
            // The modified time comes from BlockTimeStampHelper.GetUTC rather than
            // DateTime.UtcNow, which the snapshot uses.
            levelCard.SetFieldValue(FieldValueFactory.CreateFieldValue("FISHLASTMODIFIEDON", BlockTimeStampHelper.GetUTC(), levelCard));
            levelCard.SetFieldValue(FieldValueFactory.CreateFieldValue("FISHLASTMODIFIEDBY", CurrentUserId, true, levelCard));
        }

        /// <summary>
        /// Applies every incoming field, in the order the collection gives them, converting each
        /// one against the target card with GetFieldValue.
        /// </summary>
        private static void SetIshFields(
            LevelCard levelCard,
            IshFields ishFields)
        {
            foreach (IshField ishField in ishFields)
            {
                levelCard.SetFieldValue(GetFieldValue(ishField, levelCard));
            }
        }

        private static void SetAnnotationSnapshotFieldValues(LevelCard levelCard)
        {
            // The UTC time is formatted as 17 digits (year, month, day, hour, minute, second,
            // millisecond) and parsed as a decimal. The digits run from the largest unit to the
            // smallest, so a later moment gives a larger number.
            decimal time = decimal.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmssfff"));

            levelCard.SetFieldValue(
                FieldValueFactory.CreateFieldValue(
                    "FISHANNOTSNAPSHOTID",
                    time,
                    levelCard));
        }

        /// <summary>
        /// Expects Language unless told otherwise. Because CalculateLevel returns Revision as soon
        /// as one Revision-level field exists, expecting Language rejects any Revision field, and
        /// expecting Revision rejects sets that have none.
        /// </summary>
        private void ValidateLevel<T>(string parameterName, IIshFields<T> ishFieldsMetadata, ISHLevel expectedLevel = ISHLevel.Language)
        {
            ISHLevel level = CalculateLevel(ishFieldsMetadata);

            if (level != expectedLevel)
            {
                throw new XMLParseErrorException(
                    parameterName,
                    $"Level '{level}' is not supported. Only field level '{expectedLevel}' is allowed.");
            }
        }

        /// <summary>
        /// Callers use this only after confirming that FISHREVISIONID is present at Language level,
        /// because the indexer is used directly here. The value is conformed as an element name
        /// before use.
        /// </summary>
        private static string GetRevisionId(IshFields ishFields) =>
            StringStandard.ConformElementName("revisionId", ishFields["FISHREVISIONID", ISHLevel.Language].Value, false);

        private static AnnotationInformationSet GetInformationSet(
            long replyRef,
            IshRequestedFields ishFieldsRequestedMetadata)
        {
            // Derives the level from the requested fields, then loads the set by the reply's card
            // id.
            ISHLevel requestedFieldLevel = CalculateLevel(ishFieldsRequestedMetadata);

            return GetInformationSet(replyRef, requestedFieldLevel);
        }

        /// <summary>
        /// Works like the string-id overload, but the not-found checks look for replies instead of
        /// annotations. The card id is converted to a string only for the exception messages.
        /// </summary>
        private static AnnotationInformationSet GetInformationSet(long replyRef, ISHLevel ishLevel)
        {
            var selector = new AnnotationSelector(ishLevel);

            Core.Interfaces.Annotation.IAnnotationFilterResultSet resultSet = selector.Get(replyRef);
            string replyId = IshConverter.ToString(replyRef);

            if (resultSet.Count == 0)
            {
                throw new InvalidObjectException(nameof(Reply), replyId, "ce", replyId);
            }

            var informationSet = new AnnotationInformationSet();
            informationSet.Add(resultSet);

            informationSet.Validate();

            if (informationSet.Replies.Count == 0)
            {
                throw new InvalidObjectException(nameof(Reply), replyId, "ce", replyId);
            }

            return informationSet;
        }

        /// <summary>
        /// Adds the two last-modified fields to the load list so that SetModifiedFieldValues has
        /// current values to replace.
        /// </summary>
        private static void AddModifiedFields(
            FieldSet fieldSet,
            CardTypes cardTypes)
        {
            fieldSet.Add(cardTypes, "FISHLASTMODIFIEDON", true);
            fieldSet.Add(cardTypes, "FISHLASTMODIFIEDBY", true);
        }


        /// <summary>
        /// Asks the annotation workflow which target statuses the current user's role labels allow
        /// from the annotation's present state.
        /// </summary>
        private static Lov GetPossibleTargetStatuses(
            Components.AnnotationObjects.Annotation annotation,
            ActivityFilter activityFilter = ActivityFilter.None)
        {
            return WorkflowEngine.Create(TargetStatus.Annotation).GetPossibleTargetStatuses(
                annotation,
                GetUserRoleLabels(),
                activityFilter);
        }



        /// <summary>
        /// An empty status always passes. Otherwise the status Id must be a key of the allowed
        /// list. Create and Update call this after plugins have run, so it checks the final status.
        /// </summary>
        private static void ValidateStatusTransition(Components.AnnotationObjects.Annotation annotation, Lov allowedStatuses)
        {
            LOVFieldValue annoStatus = annotation.Status;

            if (annoStatus.IsEmpty())
            {
                return;
            }

            if (!allowedStatuses.Values.ContainsKey(annoStatus.Value.Id))
            {
                throw new InvalidStatusTransitionException(annotation.ObjectName);
            }
        }

        /// <summary>
        /// Checks the sent status before it is applied. The check passes when the status field is
        /// absent, empty, or equal to the annotation's current status; otherwise its Id must be in
        /// the allowed list.
        /// </summary>
        private static void ValidateStatusTransition(
            Components.AnnotationObjects.Annotation annotation,
            IshFields ishFields,
            Lov allowedStatuses)
        {
            if (!ishFields.TryGetValue("FISHANNOTATIONSTATUS", ISHLevel.Language, out IshField statusField))
            {
                return;
            }

            var newStatus = (LOVFieldValue)statusField.FieldValue;

            if (newStatus.IsEmpty() || annotation.Status == newStatus)
            {
                return;
            }


            if (!allowedStatuses.Values.ContainsKey(newStatus.Value.Id))
            {
                throw new InvalidStatusTransitionException(annotation.ObjectName);
            }
        }

        private static void ValidateForbiddenLevels<T>(
            string parameterName,
            IIshFields<T> ishFieldsMetadata,
            IEnumerable<ISHLevel> forbiddenLevels)
        {
            // Collects each forbidden level that the fields actually use. For example, forbidding
            // Language on a set with one Language-level field gives the message "Levels 'Language'
            // are not supported."
            ISHLevel[] activeForbiddenLevels = forbiddenLevels.Where(ishFieldsMetadata.HasLevel).ToArray();

            if (activeForbiddenLevels.Any())
            {
                throw new XMLParseErrorException(
                    parameterName,
                    "Levels '" + string.Join(",", activeForbiddenLevels) + "' are not supported.");
            }
        }

        #endregion Internal Only
    }
}
