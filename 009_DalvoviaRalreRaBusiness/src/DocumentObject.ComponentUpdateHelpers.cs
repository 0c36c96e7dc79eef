/*
 * Updates one content object at its logical, version and language levels as a single transaction,
 * optionally storing a new content stream, and returns the element of the revision the update
 * leaves behind. A call first prepares a plugin context from any submitted stream. Inside a
 * transaction scope it then locks the information set, loads the needed metadata and checks rules
 * and workflow. It then applies the caller's fields, runs the plugins, settles status type and
 * revision log, and flushes to storage. Check-out is the same update with two fixed fields. The
 * remaining helpers choose which extra fields to load for updates and deletes, create revisions in
 * memory, and list the version objects of a logical id.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Transactions;
using System.Xml;
using Dalvovia.RalreRa.Business.Base;
using Dalvovia.RalreRa.Business.Helpers;
using Dalvovia.RalreRa.Business.Helpers.DocumentObject;
using Dalvovia.RalreRa.Business.Helpers.Workflow;
using Dalvovia.RalreRa.Business.Interfaces;
using Dalvovia.RalreRa.Business.Plugins;
using Dalvovia.RalreRa.Business.Resources;
using Dalvovia.RalreRa.Business.Validation;
using Dalvovia.RalreRa.Business.Validation.Rules;
using Dalvovia.RalreRa.BorderControl;
using Dalvovia.RalreRa.BorderControl.Factories;
using Dalvovia.RalreRa.BorderControl.Fields;
using Dalvovia.Utilities.Logging.Tokens;
using Dalvovia.RalreRa.Components;
using Dalvovia.RalreRa.Components.ComponentObjects;
using Dalvovia.RalreRa.Components.ComponentObjects.Base;
using Dalvovia.RalreRa.Components.Factories;
using Dalvovia.RalreRa.Components.LovObjects;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Factories;
using Dalvovia.RalreRa.Configuration.Interfaces;
using Dalvovia.RalreRa.Configuration.Setup;
using Dalvovia.RalreRa.Core;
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
using CardTypeSetup = Dalvovia.RalreRa.Configuration.Setup.CardTypeSetup;

namespace Dalvovia.RalreRa.Business
{
    public partial class DocumentObject : BusinessClass, IDocumentObject
    {
        /// <summary>
        /// Returns the revision element: for a stream submission this is the revision made by
        /// CreateRevision, otherwise the object's current revision. Any exception is logged and
        /// rethrown. Work done inside the transaction scope is only committed when Complete is
        /// reached at the end.
        /// </summary>
        private string UpdateComponentObject(ComponentInformationSet informationSet, ComponentObject componentObject, IshFields ishFields, IshRequiredCurrentFields ishRequiredCurrentFields, string edtId, Stream stream, CurrentAction currentAction, TransactionScopeOption transactionScopeOption = TransactionScopeOption.Required)
        {
            // Added to FISHREVCOUNTER on each stream submission, for example a counter of 4
            // becomes 5.
            const int revisionIncrement = 1;
            // The timer token is closed by MethodExit in the finally block, and the laps below are
            // measured against it.
            TimerToken clock = LogService.MethodEnter(new string[] { "logicalId", "version", "language", "resolution", "ishlngref" }, new object[] { componentObject.LogicalId, componentObject.VersionNumber, componentObject.Language.DocumentLanguage, componentObject.Language.Resolution, componentObject.Language.CardId }, true);
            // Stays null until CreateWritePluginEngine runs, so the finally block only disposes an
            // engine that was actually created.
            WritePluginEngine pluginEngine = null;
            try
            {
                CardTypeSetup.CardTypes cardTypes = informationSet.GetCardTypes();
                bool isBlobSubmitted = false;
                ComponentRevisionObject componentRevisionObject;
                Components.EDT newEdt = null;
                DocumentObjectContext context = new DocumentObjectContext(componentObject, currentAction);
                BlobContext blobContext = (BlobContext)context.BlobContext;
                // A null or zero-length stream means a metadata-only update, and every later blob
                // step is skipped.
                if (stream != null && stream.Length > 0)
                {
                    isBlobSubmitted = true;
                    newEdt = Components.EDT.Get(edtId);
                    // The chosen EDT must support the object's type, otherwise the call fails
                    // before any plugin or transaction work starts.
                    if (!newEdt.IsSupported(componentObject.IshType))
                    {
                        throw new InvalidParameterException("edtId", edtId, "For objects of type ISHModule, ISHMasterDoc and ISHLibrary the EDT should be EDTXML");
                    }
                    blobContext.EdtDefinition = PluginTypesConverter.ConvertEdtDefinition(newEdt);
                    // EdtDts content is handed to plugins as a loaded XML document, while any
                    // other EDT is handed over as the raw stream.
                    if (newEdt.Type == EDTType.EdtDts)
                    {
                        XmlProcessing xmlProcessing = new XmlProcessing();
                        // The stream returned by the processing-instruction check is rewound and
                        // loaded, and it is disposed once the document is built.
                        using (Stream xmlStream = xmlProcessing.ValidateProcessingInstruction(stream, componentObject))
                        {
                            xmlStream.Position = 0;
                            blobContext.ObjectDocument = xmlProcessing.LoadXmlDocument(xmlStream);
                        }
                        // The resolver used by the XML processing is kept on the blob context
                        // together with the document.
                        blobContext.XmlResolver = xmlProcessing.XmlResolver;
                    }
                    else
                    {
                        // Rewound so that readers of ObjectStream start at the first byte.
                        stream.Position = 0;
                        blobContext.ObjectStream = stream;
                    }
                }
                LogService.DebugVariables(new string[] { "blobSubmitted", "edt" }, new object[] { isBlobSubmitted, edtId });
                pluginEngine = CreateWritePluginEngine();
                string allowedFieldNames;
                // Receive list of plugin required and allowed fields.
                pluginEngine.InitializePlugins(context, blobContext, out allowedFieldNames);
                // The field names the plugins report are turned into a requested field set, so the
                // populator also loads the fields the plugins need.
                IshRequestedFields prepluginExecutionFieldSet = new IshRequestedFields(allowedFieldNames);
                // Execute the update logic as one transaction. In case of an error all will be rollbacked.

                using (TransactionScope transactionScope = Dalvovia.RalreRa.Configuration.Factories.TransactionScopeFactory.Create(transactionScopeOption))
                {
                    // The lock is taken inside the transaction scope, before any metadata is read.
                    informationSet.Lock(); // Stage 1

                    // The field set merges the caller's fields, the fields whose current values
                    // must match, and the plugin fields, so one Fill call loads them all.
                    FieldSet fieldSet = new FieldSet();
                    FieldSetFactory.AppendToFieldSet(fieldSet, ishFields, cardTypes);
                    FieldSetFactory.AppendToFieldSet(fieldSet, ishRequiredCurrentFields, cardTypes);
                    FieldSetFactory.AppendToFieldSet(fieldSet, prepluginExecutionFieldSet, cardTypes);
                    // The ComponentObject overload cascades through the version and logical
                    // overloads, adding the workflow and calculated fields of each level.
                    AddAdditionalFieldsForUpdate(fieldSet, componentObject);
                    if (isBlobSubmitted)
                    {
                        // These fields are read or recalculated only when a new stream is stored.
                        AddAdditionalFieldsForBlobUpdate(fieldSet, componentObject);
                    }
                    PopulatorService populator = new PopulatorService();
                    populator.Fill(informationSet, fieldSet); // Stage 2
                    // Loads the current revision in addition to the field values filled above.
                    populator.FillCurrentRevision(informationSet);
                    LogService.TimerLap(clock, "Retrieved all metadata");

                    // These checks run against the stored values before any of the caller's fields
                    // are applied.
                    ValidateCheckOutFields(componentObject, currentAction);
                    ValidateCurrentMetadataIsAsRequired(componentObject.Logical, ishRequiredCurrentFields);
                    ValidateCurrentMetadataIsAsRequired(componentObject.Version, ishRequiredCurrentFields);
                    ValidateCurrentMetadataIsAsRequired(componentObject.Language, ishRequiredCurrentFields);
                    WorkflowEngine workflowEngine = WorkflowEngine.Create(TargetStatus.ContentObject);
                    // The status field value, its status type and the workflow status type are
                    // captured before the caller's fields are applied. The field value is read
                    // again later to see whether the status was changed.
                    LOVFieldValue oldLastLovFieldValue = componentObject.Language.Status;
                    StatusType oldLastStatusType = componentObject.Language.StatusType;
                    // The type of the stored status; it is compared later with the type of the
                    // status present after plugins have run.
                    StatusType newLastStatusType = workflowEngine.GetStatusType(oldLastLovFieldValue.Value.Element);
                    IValidationContext validationContext;
                    // Rules are validated under OverrideSecurity. The status transition rule
                    // always applies, while the released-publication rules are added only for
                    // check-out or a stream submission, each with its own message and privilege
                    // list.
                    using (new OverrideSecurity())
                    {
                        List<IValidationRule> rules = new List<IValidationRule>
                        {
                            new RequireStatusTransitionValidationRule(workflowEngine, new string[] { "VPRIVILEGESYSTEMADMINISTRATOR", "VPRIVILEGESYSTEMADMINISTRATOR" })
                        };
                        if (currentAction.Equals(CurrentAction.CheckOut))
                        {
                            rules.Add(new DenyReleasedPublicationValidationRule(LocalizedStrings.CheckOutObject_Error_PartOfReleasedPublication, new string[] {}));
                        }
                        if (isBlobSubmitted)
                        {
                            rules.Add(new DenyReleasedPublicationValidationRule(LocalizedStrings.UpdateBlob_Error_PartOfReleasedPublication, new string[] { "VPRIVILEGESYSTEMADMINISTRATOR", "VPRIVILEGESYSTEMADMINISTRATOR" }));
                        }
                        RuleValidator ruleValidator = new RuleValidator(rules);
                        validationContext = CreateValidationContext(componentObject, true);
                        ruleValidator.Validate(validationContext);
                    }

                    LogService.TimerLap(clock, "Prerequisites checked");
                    // Parsed from the stored FISHREVISIONLOG; it is written back only if a
                    // revision or status transition gets added.
                    RevisionInformation revisionLog = RevisionInformation.Create((LongStringFieldValue)componentObject.Language.FieldValues["FISHREVISIONLOG"]);
                    if (isBlobSubmitted)
                    {
                        // add revision of new stream
                        componentRevisionObject = this.CreateRevision(informationSet, componentObject, newEdt);
                        decimal? revisionCounter = ((NumberFieldValue)componentObject.Language.FieldValues["FISHREVCOUNTER"]).Value + revisionIncrement;                        
                        componentObject.Language.SetFieldValue(FieldValueFactory.CreateFieldValue("FISHREVCOUNTER", revisionCounter, componentObject.Language));
                        componentObject.Language.SetFieldValue(FieldValueFactory.CreateFieldValue("FISHLASTMODIFIEDBY", Authorization.Current.UserId, true, componentObject.Language));
                        componentObject.Language.SetFieldValue(FieldValueFactory.CreateFieldValue("FISHLASTMODIFIEDON", BlockTimeStampHelper.Get(), componentObject.Language));
                        revisionLog.AddRevision(componentRevisionObject.Revision.Element, IshConverter.ToLong("revisionCounter", revisionCounter));
                    }
                    else
                    {
                        // Without a stream no new revision is made; the object for the current
                        // revision is returned as the result.
                        componentRevisionObject = ComponentObjectFactory.GenerateComponentRevisionObject(componentObject, new Revision(componentObject.Language));
                    }
                    // Each field is applied at the level it names; any level other than logical,
                    // version or language stops the update with an exception.
                    foreach (IshField ishField in ishFields)
                    { // Update the ComponentObject with data from the ishFields passed as method argument
                        switch (ishField.IshLevel)
                        {
                            case ISHLevel.Logical:
                                componentObject.Logical.SetFieldValue(GetFieldValue(ishField, componentObject.Logical));
                                break;
                            case ISHLevel.Version:
                                componentObject.Version.SetFieldValue(GetFieldValue(ishField, componentObject.Version));
                                break;
                            case ISHLevel.Language:
                                componentObject.Language.SetFieldValue(GetFieldValue(ishField, componentObject.Language));
                                break;
                            default: throw new RalreRaInvalidOperationException(string.Format("Level {0} is not expected in the current application state.", ishField.IshLevel));
                        }
                    }

                    // Target status validation
                    if (oldLastLovFieldValue.Status == FieldValueStatus.Updated)
                    {
                        // Checked before plugins run so that an invalid status change fails early;
                        // it is checked again after plugins because they may change fields.
                        Lov possibleStatuses = workflowEngine.GetPossibleTargetStatuses(componentObject, BusinessClass.GetUserRoleLabels(), ActivityFilter.None);
                        ValidateStatusTransition(componentObject, possibleStatuses);
                    }

                    LogService.TimerLap(clock, "Metadata set");
                    // Plugins run after the caller's metadata is applied and may supply the stream
                    // that is stored below, taken from the blob context.
                    pluginEngine.RunPlugins();
                    stream = context.BlobContext.ObjectStream;
                    // A stream submission fails if no ObjectStream is left on the context after
                    // the plugins.
                    if (isBlobSubmitted && stream == null)
                    {
                        throw new RalreRaInvalidOperationException("Object stream is empty after plugin execution.");
                    }
                    if (stream != null)
                    {
                        // Rewound so that SetStream stores the content from its start.
                        stream.Position = 0;
                    }
                    LogService.TimerLap(clock, "Body plugins executed");

                    // Language Applicability is considered part of the Metadata
                    if (componentObject.Language.DocumentLanguageFieldValue.Status == FieldValueStatus.Updated)
                    {
                        // Runs only when the document language field was changed, validating and
                        // then synchronizing the language applicability with the new EDT.
                        LanguageApplicability languageApplicability = LanguageApplicability.Create(componentObject, newEdt);
                        languageApplicability.Validate();
                        languageApplicability.Synchronize();
                    }

                    // Target status comes after metadata plugins, otherwise it would always be an issue to combine updates with a target status transition (because of required fields should compare with target status), it can come before the stream
                    if (oldLastLovFieldValue.Status == FieldValueStatus.Updated)
                    {
                        // Repeated here because plugins may have changed metadata since the
                        // earlier check.
                        Lov possibleStatuses = workflowEngine.GetPossibleTargetStatuses(componentObject, BusinessClass.GetUserRoleLabels(), ActivityFilter.None);
                        ValidateStatusTransition(componentObject, possibleStatuses);
                        StatusType newStatusType = workflowEngine.GetStatusType(oldLastLovFieldValue.Value.Element);
                        // The status type of the status after plugins is compared with the type of
                        // the stored status; only a change of type triggers the status type
                        // update.
                        if (newLastStatusType != newStatusType)
                        {
                            StatusTypeObject statusTypeObject = new StatusTypeObject(componentObject, newLastStatusType, newStatusType, oldLastStatusType);
                            // Moving from released to draft is refused while the object is part of
                            // released publication output. That lookup runs under
                            // OverrideSecurity.
                            if (statusTypeObject.FromReleasedToDraft)
                            {
                                using (new OverrideSecurity())
                                {
                                    if (componentObject.InReleasedPublicationOutput())
                                    {
                                        throw new NotPossibleOnFrozenBaselineException();
                                    }
                                }
                            }
                            // FISHSTATUSTYPE is set before Synchronize, and translations are
                            // deleted only after both, and only for a released to draft move.
                            componentObject.Language.SetFieldValue(FieldValueFactory.CreateFieldValue("FISHSTATUSTYPE", (int)statusTypeObject.GetNewActualStatusType(), componentObject.Language));
                            statusTypeObject.Synchronize();
                            if (statusTypeObject.FromReleasedToDraft)
                            {
                                DeleteTranslations(informationSet, componentObject);
                            }
                        }
                        // Any status change is logged in the revision log, even when its status
                        // type stays the same.
                        revisionLog.AddStatusTransition(oldLastLovFieldValue.Value.Value);
                    }

                    if (revisionLog.IsUpdated)
                    {
                        // Written only when a revision or status transition was added, so an
                        // unchanged log is not rewritten.
                        componentObject.Language.SetFieldValue(FieldValueFactory.CreateFieldValue("FISHREVISIONLOG", revisionLog.ToString(), componentObject.Language));
                    }
                    LogService.TimerLap(clock, "Checks executed");
                    DepositorService depositor = new DepositorService(); // Flush object information.
                    // Metadata is flushed first. For a stream submission the relation fields are
                    // updated and flushed again before the stream is written to the revision.
                    depositor.Flush(informationSet);
                    LogService.TimerLap(clock, "Updated metadata");
                    if (isBlobSubmitted)
                    {
                        componentObject.Language.UpdateRelationFields();
                        depositor.Flush(informationSet);
                        componentRevisionObject.Revision.SetStream(stream);
                        LogService.TimerLap(clock, "Updated blob");
                    }
                    // Queued tasks are submitted before Complete. If anything earlier throws, the
                    // scope is disposed without completing and none of the work is committed.
                    context.GetEventQueue().SubmitAddedTasks();
                    transactionScope.Complete();
                } // end of transactionscope
                return componentRevisionObject.Revision.Element;
            }
            catch (Exception exception)
            {
                // The null first argument passes no message; the throw statement that follows
                // keeps the original stack trace.
                LogService.ErrorException(null, exception);
                throw;
            }
            finally
            {
                // The plugin engine is disposed whether the update succeeded or failed.
                if (pluginEngine != null)
                {
                    pluginEngine.Dispose();
                }
                LogService.MethodExit(clock);
            }
        }

        /// <summary>
        /// Check-out is an update that sets CHECKED-OUT to TRUE and FISHCHECKEDOUTBY to the current
        /// user. It passes no EDT and no stream, so only the metadata path runs, along with the
        /// check-out rule against released publications.
        /// </summary>
        private string CheckOutComponentObject(ComponentInformationSet informationSet, ComponentObject componentObject, IshRequiredCurrentFields ishRequiredCurrentFields)
        {
            IshFields fields = new IshFields();
            fields.Add(new IshField(FieldValueFactory.CreateFieldValue("CHECKED-OUT", "TRUE", true, componentObject.Language), ISHLevel.Language, null));
            fields.Add(new IshField(FieldValueFactory.CreateFieldValue("FISHCHECKEDOUTBY", Authorization.Current.UserId, true, componentObject.Language), ISHLevel.Language, null));
            return UpdateComponentObject(informationSet, componentObject, fields, ishRequiredCurrentFields, null, null, CurrentAction.CheckOut, TransactionScopeOption.Required);
        }

        /// <summary>
        /// A status change is refused while FISHCHECKEDOUTBY holds a value. Otherwise the language
        /// level checks the new status against the allowed statuses.
        /// </summary>
        private void ValidateStatusTransition(ComponentObject componentObject, Lov allowedStatuses)
        {
            if (!componentObject.Language.FieldValues["FISHCHECKEDOUTBY"].IsEmpty(false))
            {
                throw new InvalidStatusTransitionDueToCheckoutException(componentObject.ObjectName);
            }
            componentObject.Language.CheckValidStatusTransition(allowedStatuses);
        }

        /// <summary>
        /// The update overloads chain from language to version to logical, so loading a
        /// ComponentObject adds the marked fields of all three levels.
        /// </summary>
        private void AddAdditionalFieldsForUpdate(FieldSet fieldSet, ComponentLogical componentLogicalObject)
        {
            fieldSet.Add(componentLogicalObject.CardTypeElement, "MODIFIED-ON", true); // used individually in workflow
            fieldSet.Add(componentLogicalObject.CardTypeElement, "FNOTRANSLATIONMGMT", true); // used individually in application updates
        }

        private void AddAdditionalFieldsForUpdate(FieldSet fieldSet, ComponentVersionObject componentVersionObject)
        {
            AddAdditionalFieldsForUpdate(fieldSet, componentVersionObject.Logical);
            fieldSet.Add(componentVersionObject.Version.CardTypeElement, "MODIFIED-ON", true); // used individually in workflow
            fieldSet.Add(componentVersionObject.Version.CardTypeElement, "FISHRELEASELABEL", true); // used individually in application updates
        }

        private void AddAdditionalFieldsForUpdate(FieldSet fieldSet, ComponentObject componentObject)
        {
            AddAdditionalFieldsForUpdate(fieldSet, componentObject.VersionObject);
            fieldSet.Add(componentObject.Language.CardTypeElement, "MODIFIED-ON", true); // used individually in workflow
            fieldSet.Add(componentObject.Language.CardTypeElement, "FSTATUS", true); // used individually in application updates
            fieldSet.Add(componentObject.Language.CardTypeElement, "FISHSTATUSTYPE", true); // calculated
            fieldSet.Add(componentObject.Language.CardTypeElement, "CHECKED-OUT", true); // used individually in workflow
            fieldSet.Add(componentObject.Language.CardTypeElement, "FISHCHECKEDOUTBY", true); // used individually in workflow
            fieldSet.Add(componentObject.Language.CardTypeElement, "FISHREVISIONLOG", true); // calculated
        }

        /// <summary>
        /// Added only for stream submissions: the logical revision setting, the source language,
        /// and the three fields recalculated when a stream is stored.
        /// </summary>
        private void AddAdditionalFieldsForBlobUpdate(FieldSet fieldSet, ComponentObject componentObject)
        {
            fieldSet.Add(componentObject.Logical.CardTypeElement, "FISHNOREVISIONS", true); // used individually for document update with document updateable setting
            fieldSet.Add(componentObject.Language.CardTypeElement, "FSOURCELANGUAGE", true); // used individually for document update with source language is synchronized
            fieldSet.Add(componentObject.Language.CardTypeElement, "FISHREVCOUNTER", true); // calculated
            fieldSet.Add(componentObject.Language.CardTypeElement, "FISHLASTMODIFIEDBY", true); // calculated
            fieldSet.Add(componentObject.Language.CardTypeElement, "FISHLASTMODIFIEDON", true); // calculated
        }

        /// <summary>
        /// The delete overloads chain the same way as the update ones, but the logical level adds
        /// nothing, so only release label and status-related fields are loaded.
        /// </summary>
        private void AddAdditionalFieldsForDelete(FieldSet fieldSet, ComponentLogical componentLogicalObject)
        { // no need for metadata at this level
        }

        private void AddAdditionalFieldsForDelete(FieldSet fieldSet, ComponentVersionObject componentVersionObject)
        {
            AddAdditionalFieldsForDelete(fieldSet, componentVersionObject.Logical);
            fieldSet.Add(componentVersionObject.Version.CardTypeElement, "FISHRELEASELABEL", true);
        }

        private void AddAdditionalFieldsForDelete(FieldSet fieldSet, ComponentObject componentObject)
        {
            AddAdditionalFieldsForDelete(fieldSet, componentObject.VersionObject);
            fieldSet.Add(componentObject.Language.CardTypeElement, "FSTATUS", true);
            fieldSet.Add(componentObject.Language.CardTypeElement, "FISHSTATUSTYPE", true);
            fieldSet.Add(componentObject.Language.CardTypeElement, "CHECKED-OUT", true);
            fieldSet.Add(componentObject.Language.CardTypeElement, "FISHCHECKEDOUTBY", true);
        }

        /// <summary>
        /// Creates a new revision in memory.
        /// </summary>
        /// <param name="informationSet">The current information set, after a populator service has created the revision objects in memory</param>
        /// <param name="componentObject">Content object that holds the current revision and such</param>
        /// <param name="edt">For XML and Flat content</param>
        /// <returns>Revision that was just created</returns>
        private ComponentRevisionObject CreateRevision(ComponentInformationSet informationSet, ComponentObject componentObject, Components.EDT edt)
        {
            // Without a current revision, the code below the if block always creates and adds a
            // new revision object.
            CardValue currentRevision = componentObject.Language.CurrentRevision;
            if (currentRevision != null)
            { // Document revisionable?
                // With revisions enabled, the current revision is appended to FISHREVISIONS, and
                // the code then falls through to create a new revision object.
                if (componentObject.Logical.RevisionsEnabled())
                { // Keep the current revision in the revision list
                    DepositorService depositor = new DepositorService();
                    depositor.AppendValue(informationSet, new UniqueLongList(componentObject.Language.CardId), GetFieldDefinition("FISHREVISIONS"), currentRevision);
                }
                else
                { // Create a new revision object and update the current revision
                    // With revisions disabled, no new revision is created. The current revision's
                    // object is added, filled, renamed and given the new EDT, then returned, so
                    // the new content replaces it.
                    ComponentRevisionObject revisionObject = ComponentObjectFactory.GenerateComponentRevisionObject(componentObject, new Revision(componentObject.Language));
                    informationSet.Add(revisionObject);
                    // The information set is validated after the add and before the populator
                    // fills the new object.
                    informationSet.Validate();
                    FieldSet fieldSet = new FieldSet(); // Fill new revision in-memory model with data as expected to be after update.
                    // Only the electronic document fields that Rename and SetEdtDefinition work on
                    // are loaded.
                    fieldSet.Add(CardTypeElement.ELECTRONIC_DOCUMENT, "MODIFIED-ON", true);
                    fieldSet.Add(CardTypeElement.ELECTRONIC_DOCUMENT, "NAME", true);
                    fieldSet.Add(CardTypeElement.ELECTRONIC_DOCUMENT, "EDT", true);
                    PopulatorService populator = new PopulatorService();
                    populator.Fill(informationSet, fieldSet);
                    // Rename the current revision and set its EDT
                    Revision currentRevisionCard = informationSet.Revisions[currentRevision.Element];
                    currentRevisionCard.Rename();
                    currentRevisionCard.SetEdtDefinition(edt);
                    return revisionObject;
                }
            }
            // New revision object created in memory
            ComponentRevisionObject newRevisionObject = ComponentRevisionObject.Create(componentObject, edt);
            // The new revision is only added in memory; it is stored when the caller flushes the
            // information set.
            informationSet.Add(newRevisionObject);
            return newRevisionObject;
        }

        /// <summary>
        /// By filtering the version level with the logical id, one can find all the version objects for the specific document object.
        /// </summary>
        private static ObjectFilterResultSet FindAllVersionObjects(string logicalId, CardTypeSetup.CardTypes cardTypes)
        {
            ObjectFilterResultSet idContent;
            // Filtering at version level by the logical id returns the versions of that one
            // document object.
            DocumentObjectSelectorService selectorService = new DocumentObjectSelectorService(ISHLevel.Version);
            selectorService.Filter(out idContent, new UniqueStringList(logicalId), cardTypes);
            return idContent;
        }
    }
}
