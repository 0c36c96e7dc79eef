using System;
using System.Collections.Generic;
using System.IO;
using System.Transactions;
using Dalvovia.RalreRa.Business.Base;
using Dalvovia.RalreRa.Business.Helpers;
using Dalvovia.RalreRa.Business.Helpers.DocumentObject;
using Dalvovia.RalreRa.Business.Interfaces;
using Dalvovia.RalreRa.Business.Plugins;
using Dalvovia.RalreRa.Business.Resources;
using Dalvovia.RalreRa.Business.Validation;
using Dalvovia.RalreRa.Business.Validation.Rules;
using Dalvovia.RalreRa.BorderControl.Factories;
using Dalvovia.RalreRa.BorderControl.Fields;
using Dalvovia.RalreRa.Components.ComponentObjects;
using Dalvovia.RalreRa.Components.ComponentObjects.Base;
using Dalvovia.RalreRa.Components.Factories;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Factories;
using Dalvovia.RalreRa.Configuration.Setup.CardTypeSetup;
using Dalvovia.RalreRa.Core;
using Dalvovia.RalreRa.Core.Factories;
using Dalvovia.RalreRa.Core.FilterFieldValueObjects;
using Dalvovia.RalreRa.Core.Helpers;
using Dalvovia.RalreRa.Core.Services.Depositor;
using Dalvovia.RalreRa.Core.Services.Populator;
using Dalvovia.RalreRa.Core.Services.Selector;
using Dalvovia.RalreRa.Core.Services.Selector.FilterResultSet;
using Dalvovia.RalreRa.Plugins.Host;
using Dalvovia.Utilities.Common;
using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Business
{
    /// <summary>
    /// DocumentObject class represents the RalreRa object for logical (LISHDOCREF)/version (CLISHDOCREF).
    /// </summary>
    public partial class DocumentObject : BusinessClass, IDocumentObject
    {
        private void Delete(ComponentInformationSet informationSet, ComponentVersionObject componentVersionObject, IshRequiredCurrentFields ishRequiredCurrentFields, 
                            bool checkExistingBranches, ISHLevel originalLevel)
        {
            var timerToken = LogService.MethodEnter();

            // Only the Version-level overload sets this, and the Language-level overload sets it
            // only for Language. A cascade therefore takes a single Set/Reset pair, made by the
            // outermost call.
            string timeStampName = string.Empty;
            if (originalLevel == ISHLevel.Version)
            { // Need to reset the blocking when leaving method so the condition is copied in the finally.
                timeStampName = BlockTimeStampHelper.Set(); // Issue with ambiguous timestamps forcing to block timestamps in some business methods
            }

            try
            {
                CardTypes cardTypes = informationSet.GetCardTypes();
                // With Required, the nested Delete calls below share this transaction. If any step
                // throws, Complete is never reached and the whole cascade rolls back.
                using (TransactionScope scope = GetTransactionScope(TransactionScopeOption.Required))
                {
                    informationSet.Lock(); // force a lock at the beginning of this transaction, preventing possible creation of NIOSH#PayloadId duplicates
                    FieldSet fieldSet = new FieldSet();
                    FieldSetFactory.AppendToFieldSet(fieldSet, ishRequiredCurrentFields, cardTypes);
                    AddAdditionalFieldsForDelete(fieldSet, componentVersionObject); // We'll add extra fields that deeper layers in the DeleteDocumentObject need
                    // The context carries the level the caller asked for, not this object's level.
                    // So when a language is removed as part of a version delete, its plugins see
                    // Version.
                    DeleteDocumentObjectContext metadataContext = new DeleteDocumentObjectContext(componentVersionObject, CurrentAction.Delete, PluginTypesConverter.ConvertIshLevel(originalLevel)); 
                    String pluginRequiredFields;
                    // Created before Fill so that the fields the plugins need are added to the
                    // field set and loaded together with the rest.
                    DeletePluginEngine pluginEngine = CreateDeletePluginEngine(metadataContext, out pluginRequiredFields);
                    AppendPluginWorkingSetToFieldSet(fieldSet, pluginRequiredFields, cardTypes);

                    PopulatorService populatorService = new PopulatorService();
                    populatorService.Fill(informationSet, fieldSet);
                    // Runs after Fill, so the required current values are compared with the stored
                    // values. A mismatch stops the call before anything is flagged.
                    ValidateCurrentMetadataIsAsRequired(componentVersionObject.Logical, ishRequiredCurrentFields);
                    ValidateCurrentMetadataIsAsRequired(componentVersionObject.Version, ishRequiredCurrentFields);

                    // check branches, to prevent the deletion of a version that is branch parent
                    using (var secHelper = new OverrideSecurity())
                    { // Whatever the permission of the user, this we have to check
                        // Runs under OverrideSecurity, so a branch blocks the delete whatever the
                        // rights of the user.
                        if (checkExistingBranches)
                        {
                            // Matches every branch number that starts with this version number and
                            // a dot. For example, version 3 matches "3.1" and "3.2.4". Any match
                            // makes this version a branch parent, and the delete throws before
                            // anything is flagged.
                            FilterFieldValue filterFieldValue = FilterFieldValueFactory.Generate("FISHBRANCHNR",
                                                                                                     ISHLevel.Version, componentVersionObject.VersionNumber + ".%",
                                                                                                     FilterFieldValueOperator.Like);
                            DocumentObjectSelectorService selectorService = new DocumentObjectSelectorService(ISHLevel.Version);
                            selectorService.Filter(out ObjectFilterResultSet objectVersions, new UniqueStringList(componentVersionObject.LogicalId), CardTypes.Get(componentVersionObject.Logical.CardType),
                                                   null, null, null, null, null, filterFieldValue);
                            if (objectVersions.Count > 0)
                            {
                                throw new VersionContainsBranchException();
                            }
                        }
                    }

                    if (originalLevel != ISHLevel.Language)
                    { // Delete all member in all languages
                        ObjectFilterResultSet languageResultSet = FindAllLanguageObjects(componentVersionObject);
                        // effeciently fill the possible language siblings with relevant information set that contains all previous input informationSet
                        ComponentInformationSet languageInformationSet = new ComponentInformationSet();
                        // Add previous root entry
                        languageInformationSet.Add(componentVersionObject);
                        // fill languageInformationSet with other languages
                        InformationSetFactory.GenerateComponentInformationSet(languageResultSet, ref languageInformationSet);
                        // keep going untill the entire chain is there
                        foreach (ComponentObject languageComponentObject in languageInformationSet.ComponentObjects)
                        {
                            // Objects without a source language are deleted in this first pass and
                            // objects with one in the second pass, so none with a source language
                            // is handled before all without one are. Passing originalLevel rather
                            // than Language means the nested call neither blocks timestamps again
                            // nor goes back up to delete this version when it meets the last
                            // language.
                            if (string.IsNullOrEmpty(languageComponentObject.SourceLanguage))
                                this.Delete(languageInformationSet, languageComponentObject, ishRequiredCurrentFields, originalLevel);
                        }
                        foreach (ComponentObject languageComponentObject in languageInformationSet.ComponentObjects)
                        {
                            if (!string.IsNullOrEmpty(languageComponentObject.SourceLanguage))
                                this.Delete(languageInformationSet, languageComponentObject, ishRequiredCurrentFields, originalLevel);
                        }
                    }

                    // Plugins run after the language cascade and before this version or its
                    // logical object is flagged.
                    pluginEngine.RunPlugins();
                    // We process dependent objects first, before checking if we're removing the last instance of a logical object
                    if (originalLevel != ISHLevel.Logical)
                    {
                        ObjectFilterResultSet versionResultSet = FindAllVersionObjects(componentVersionObject.LogicalId, cardTypes);
                        // The count still includes this version, which is flagged only further
                        // down, so one or less means no other version of the logical object
                        // remains. The logical object is deleted before this version is flagged
                        // and flushed.
                        if (versionResultSet.Count <= 1)
                        { // We were (naturally) deleting the last version; we shouldn't base the next computations on the info we fed in in the first place
                            // We need to delete logical plus all other objects that are sitting on it as well
                            // We're now resetting our settings to delete the logical as well!
                            Delete(informationSet, componentVersionObject.Logical, IshRequiredCurrentFields.Empty, originalLevel);
                        }
                    }
                    componentVersionObject.Version.FlagForDeletion();

                    DepositorService depositorService = new DepositorService();
                    // The flush writes all flagged objects. Event tasks are submitted only after
                    // it, and Complete comes last, so a failure in either step leaves nothing
                    // committed.
                    depositorService.Flush(informationSet);
                    // After flushing the info set, we submit added tasks in the event queue.
                    // This is quicker than adding the event by default, because of roundtrips.
                    metadataContext.GetEventQueue().SubmitAddedTasks();
                    scope.Complete();
                }
            }
            catch (Exception exception)
            {
                LogService.ErrorException(null, exception);
                // Rethrows with the original stack. Each nesting level of the cascade catches and
                // logs, so one failure is logged once per level it passes through.
                throw;
            }
            finally
            {
                // Same condition as the Set, so Reset runs only when a name was actually taken,
                // and it also runs when the body throws.
                if (originalLevel == ISHLevel.Version)
                {
                    BlockTimeStampHelper.Reset(timeStampName);
                }
                LogService.MethodExit(timerToken);
            }
        }

        private void Delete(ComponentInformationSet informationSet, ComponentObject componentObject, IshRequiredCurrentFields ishRequiredCurrentFields, ISHLevel originalLevel, bool deleteTranslations=false)
        {
            var timerToken = LogService.MethodEnter();

            // Set only for a Language request. A language deleted inside a version or logical
            // delete gets that other level and leaves the blocking to its caller.
            string timeStampName = string.Empty;
            if (originalLevel == ISHLevel.Language)
            { // Need to reset the blocking when leaving method so the condition is copied in the finally.
                timeStampName = BlockTimeStampHelper.Set(); // Issue with ambiguous timestamps forcing to block timestamps in some business methods
            }

            try
            {
                CardTypes cardTypes = informationSet.GetCardTypes();
                using (TransactionScope scope = GetTransactionScope(TransactionScopeOption.Required))
                {
                    informationSet.Lock(); // force a lock at the beginning of this transaction, preventing possible creation of NIOSH#PayloadId duplicates
                    FieldSet fieldSet = new FieldSet();
                    FieldSetFactory.AppendToFieldSet(fieldSet, ishRequiredCurrentFields, cardTypes);
                    AddAdditionalFieldsForDelete(fieldSet, componentObject); // We'll add extra fields that deeper layers in the DeleteDocumentObject need
                    DeleteDocumentObjectContext metadataContext = new DeleteDocumentObjectContext(componentObject, CurrentAction.Delete, PluginTypesConverter.ConvertIshLevel(originalLevel)); 
                    String pluginRequiredFields;
                    DeletePluginEngine pluginEngine = CreateDeletePluginEngine(metadataContext, out pluginRequiredFields);
                    AppendPluginWorkingSetToFieldSet(fieldSet, pluginRequiredFields, cardTypes);

                    PopulatorService populatorService = new PopulatorService();
                    populatorService.Fill(informationSet, fieldSet);
                    ValidateCurrentMetadataIsAsRequired(componentObject.Logical, ishRequiredCurrentFields);
                    ValidateCurrentMetadataIsAsRequired(componentObject.Version, ishRequiredCurrentFields);
                    ValidateCurrentMetadataIsAsRequired(componentObject.Language, ishRequiredCurrentFields);
                    pluginEngine.RunPlugins();
                    // We process dependent objects first, before checking if we're removing the last instance of a logical object
                    if (originalLevel == ISHLevel.Language)
                    {
                        // The count still includes this language, which is not flagged yet, so one
                        // or less means it is the only language left. The version is then deleted
                        // with branch checking on and with originalLevel still Language. That call
                        // skips its own language loop and its timestamp blocking, but still
                        // removes the logical object when this was the last version.
                        if (FindAllLanguageObjects(componentObject.VersionObject).Count <= 1)
                        { // We were (naturally) deleting the last version; we shouldn't base the next computations on the info we fed in in the first place
                            // We need to delete logical plus all other objects that are sitting on it as well
                            // We're now resetting our settings to delete the logical as well!
                            Delete(informationSet, componentObject.VersionObject, IshRequiredCurrentFields.Empty, true, originalLevel);
                        }
                    }
                    // Flagging comes after the plugins and after the possible version delete.
                    this.FlagForDeletion(informationSet, componentObject, deleteTranslations);

                    DepositorService depositorService = new DepositorService();
                    depositorService.Flush(informationSet);
                    // After flushing the info set, we submit added tasks in the event queue.
                    // This is quicker than adding the event by default, because of roundtrips.
                    metadataContext.GetEventQueue().SubmitAddedTasks();

                    scope.Complete();
                }
            }
            catch (Exception exception)
            {
                LogService.ErrorException(null, exception);
                throw;
            }
            finally
            {
                if (originalLevel == ISHLevel.Language)
                {
                    BlockTimeStampHelper.Reset(timeStampName);
                }
                LogService.MethodExit(timerToken);
            }
        }


        /// <summary>
        /// Refuses released, checked-out or released-publication content before the language is
        /// flagged. Validation runs under OverrideSecurity, so the rules apply whatever the rights
        /// of the user. If Validate throws, the language is never flagged.
        /// </summary>
        private void FlagForDeletion(ComponentInformationSet informationSet, ComponentObject componentObject, bool deleteTranslations)
        {
            List<IValidationRule> ruleList = new List<IValidationRule>();
            ruleList.Add(new DenyReleasedValidationRule(new string[] { "VPRIVILEGESYSTEMADMINISTRATOR", "VPRIVILEGESYSTEMADMINISTRATOR" })); // Don't check version
            ruleList.Add(new DenyCheckedOutValidationRule(false, new string[] { "VPRIVILEGESYSTEMADMINISTRATOR", "VPRIVILEGESYSTEMADMINISTRATOR" })); // Zero Tolerance rule
            ruleList.Add(new DenyReleasedPublicationValidationRule(LocalizedStrings.DeleteObject_Error_PartOfReleasedPublication));
            RuleValidator ruleValidator = new RuleValidator(ruleList);

            IValidationContext validationContext = this.CreateValidationContext(componentObject, true);

            using (new OverrideSecurity())
            {
                ruleValidator.Validate(validationContext);
            }

            componentObject.Language.FlagForDeletion();

            StatusTypeObject statusTypeObject = new StatusTypeObject(componentObject);
            // For AssemblyDraft status the status is synchronised, and translations are deleted
            // only when deleteTranslations is true.
            if (statusTypeObject.CurrentStatusType == Dalvovia.RalreRa.Configuration.StatusType.AssemblyDraft)
            { // Document with workarea translation
                statusTypeObject.Synchronize();
                if (deleteTranslations)
                {
                    this.DeleteTranslations(informationSet, componentObject);
                }
            }
        }

        /// <summary>
        /// The plugin engine is created outside the transaction. Its required fields are requested
        /// so that Fill loads them. Fill and validation happen before the new values are set, so
        /// the required current fields are checked against stored values. The plugins run after the
        /// values are set, so they see the new values.
        /// </summary>
        internal void Update(ComponentInformationSet informationSet, ComponentLogical componentLogical, IshFields ishFields, IshRequiredCurrentFields ishRequiredCurrentFields, CurrentAction currentAction)
        {
            var timerToken = LogService.MethodEnter("logicalId", componentLogical.Element);

            WritePluginEngine writePluginEngine = null;

            try
            {
                CardTypes cardTypes = informationSet.GetCardTypes();

                DocumentObjectContext metadataContext = new DocumentObjectContext(componentLogical, currentAction);

                // Plugins        
                string pluginRequiredFields;
                writePluginEngine = CreateWritePluginEngine(metadataContext, out pluginRequiredFields);
                // Parsed from the plugins' required-field string so these fields can be appended
                // like any requested field.
                IshRequestedFields requestedPluginFields = new IshRequestedFields(pluginRequiredFields);

                using (TransactionScope scope = TransactionScopeFactory.Create(TransactionScopeOption.Required))
                {
                    informationSet.Lock(); // force a lock at the beginning of this transaction, preventing possible creation of NIOSH#PayloadId duplicates
                    FieldSet fieldSet = new FieldSet();
                    FieldSetFactory.AppendToFieldSet(fieldSet, ishFields, cardTypes);
                    FieldSetFactory.AppendToFieldSet(fieldSet, ishRequiredCurrentFields, cardTypes);
                    FieldSetFactory.AppendToFieldSet(fieldSet, requestedPluginFields, cardTypes); // make sure that the plugin fields are available
                    AddAdditionalFieldsForUpdate(fieldSet, componentLogical);

                    PopulatorService populatorService = new PopulatorService();
                    populatorService.Fill(informationSet, fieldSet);
                    ValidateCurrentMetadataIsAsRequired(componentLogical, ishRequiredCurrentFields);

                    foreach (IshField ishField in ishFields)
                    {
                        componentLogical.SetFieldValue(GetFieldValue(ishField, componentLogical, null));
                    }

                    writePluginEngine.RunPlugins();

                    DepositorService depositorService = new DepositorService();
                    depositorService.Flush(informationSet);
                    // After flushing the info set, we submit added tasks in the event queue.
                    // This is quicker than adding the event by default, because of roundtrips.
                    metadataContext.GetEventQueue().SubmitAddedTasks();

                    scope.Complete(); // no throw, let's commit
                }
            }
            catch (Exception exception)
            {
                LogService.ErrorException(null, exception);
                throw;
            }
            finally
            {
                // It is still null when CreateWritePluginEngine threw, and it is disposed on every
                // other exit, including failures.
                writePluginEngine?.Dispose();
                LogService.MethodExit(timerToken);
            }
        }

        /// <summary>
        /// Same steps as the logical overload, but each field is routed to the logical or the
        /// version object by its own level.
        /// </summary>
        private void Update(ComponentInformationSet informationSet, ComponentVersionObject componentVersionObject, IshFields ishFields, IshRequiredCurrentFields ishRequiredCurrentFields, CurrentAction currentAction)
        {
            var timerToken = LogService.MethodEnter(new string[] { "logicalId", "version" },
                                                    new object[] { componentVersionObject.LogicalId, componentVersionObject.VersionNumber });

            WritePluginEngine writePluginEngine = null;

            try
            {
                CardTypes cardTypes = informationSet.GetCardTypes();

                DocumentObjectContext metadataContext = new DocumentObjectContext(componentVersionObject, currentAction);

                // Plugins        
                string pluginRequiredFields;
                writePluginEngine = CreateWritePluginEngine(metadataContext, out pluginRequiredFields);
                IshRequestedFields requestedPluginFields = new IshRequestedFields(pluginRequiredFields);

                using (TransactionScope scope = TransactionScopeFactory.Create(TransactionScopeOption.Required))
                {
                    informationSet.Lock(); // force a lock at the beginning of this transaction, preventing possible creation of NIOSH#PayloadId duplicates
                    FieldSet fieldSet = new FieldSet();
                    FieldSetFactory.AppendToFieldSet(fieldSet, ishFields, cardTypes);
                    FieldSetFactory.AppendToFieldSet(fieldSet, ishRequiredCurrentFields, cardTypes);
                    FieldSetFactory.AppendToFieldSet(fieldSet, requestedPluginFields, cardTypes); // make sure that the plugin fields are available
                    AddAdditionalFieldsForUpdate(fieldSet, componentVersionObject);

                    PopulatorService populatorService = new PopulatorService();
                    populatorService.Fill(informationSet, fieldSet);
                    ValidateCurrentMetadataIsAsRequired(componentVersionObject.Logical, ishRequiredCurrentFields);
                    ValidateCurrentMetadataIsAsRequired(componentVersionObject.Version, ishRequiredCurrentFields);

                    foreach (IshField ishField in ishFields)
                    {
                        // Only Logical and Version fields are accepted here. Any other level
                        // throws, for example "Level Language is not expected in the current
                        // application state.". Values already set on earlier fields are never
                        // flushed, because Complete is not reached.
                        switch (ishField.IshLevel)
                        {
                            case ISHLevel.Logical:
                                componentVersionObject.Logical.SetFieldValue(GetFieldValue(ishField, componentVersionObject.Logical, null));
                                break;
                            case ISHLevel.Version:
                                componentVersionObject.Version.SetFieldValue(GetFieldValue(ishField, componentVersionObject.Version, null));
                                break;
                            default:
                                throw new RalreRaInvalidOperationException(String.Format("Level {0} is not expected in the current application state.", ishField.IshLevel));
                        }
                    }

                    writePluginEngine.RunPlugins();

                    DepositorService depositorService = new DepositorService();
                    depositorService.Flush(informationSet);
                    // After flushing the info set, we submit added tasks in the event queue.
                    // This is quicker than adding the event by default, because of roundtrips.
                    metadataContext.GetEventQueue().SubmitAddedTasks();

                    scope.Complete(); // no throw, let's commit
                }
            }
            catch (Exception exception)
            {
                LogService.ErrorException(null, exception);
                throw;
            }
            finally
            {
                writePluginEngine?.Dispose();
                LogService.MethodExit(timerToken);
            }
        }

        /// <summary>
        ///  Method updates a document. with EDT ID
        /// </summary>
        /// <param name="informationSet">InformationSet with ComponentObject to update</param>
        /// <param name="componentObject">ComponentObject to update</param>
        /// <param name="ishFields">IshFields that need to be updated</param>
        /// <param name="ishRequiredCurrentFields">IshRequiredCurrentFields that flow in/out the method, including the required fields of plugins</param>
        /// <param name="edtId">EDT ID that belongs to the content stream</param>
        /// <param name="data">Byte array with content</param>
        /// <param name="currentAction">CurrentAction in context of which we run the method</param>
        /// <param name="transactionScopeOption">TransactionScopeOption defines how to manage transactions when performing UPDATE</param>
        private void Update(ComponentInformationSet informationSet, ComponentObject componentObject, IshFields ishFields, IshRequiredCurrentFields ishRequiredCurrentFields, 
                            string edtId, byte[] data, CurrentAction currentAction, TransactionScopeOption transactionScopeOption = TransactionScopeOption.Required)
        {
            // Null or empty data means a metadata-only update. The edtId is then dropped as well
            // and no stream is passed. The memory stream is disposed once UpdateComponentObject
            // returns.
            if (data != null && data.Length > 0)
            {
                using (MemoryStream dataStream = new MemoryStream(data))
                {
                    this.UpdateComponentObject(informationSet, componentObject, ishFields, ishRequiredCurrentFields, edtId, dataStream, currentAction, transactionScopeOption);
                }
            }
            else
            {
                this.UpdateComponentObject(informationSet, componentObject, ishFields, ishRequiredCurrentFields, null, null, currentAction, transactionScopeOption);
            }
        }
        /// <summary> Method updates a document with EDT ID </summary>
        /// <param name="informationSet">InformationSet with ComponentObject to update</param>
        /// <param name="componentObject">ComponentObject to update</param>
        /// <param name="ishFields">IshFields that need to be updated</param>
        /// <param name="ishRequiredCurrentFields">IshRequiredCurrentFields that flow in/out the method, including the required fields of plugins</param>
        /// <param name="edtId">EDT ID that belongs to the content stream</param>
        /// <param name="filePath">File path with content</param>
        /// <param name="currentAction">CurrentAction in context of which we run the method</param>
        /// <param name="transactionScopeOption">TransactionScopeOption defines how to manage transactions when performing UPDATE</param>
        private void Update(ComponentInformationSet informationSet, ComponentObject componentObject, IshFields ishFields, IshRequiredCurrentFields ishRequiredCurrentFields, 
            string edtId, string filePath, CurrentAction currentAction, TransactionScopeOption transactionScopeOption = TransactionScopeOption.Required)
        {
            // A null or empty path also means a metadata-only update with no edtId. The file stays
            // open for reading for the whole update. OpenRead throws before any update work starts
            // if the file cannot be opened.
            if (!string.IsNullOrEmpty(filePath))
            {
                using (FileStream dataStream = System.IO.File.OpenRead(filePath))
                {
                    this.UpdateComponentObject(informationSet, componentObject, ishFields, ishRequiredCurrentFields, edtId, dataStream, currentAction, transactionScopeOption);
                }
            }
            else
            {
                this.UpdateComponentObject(informationSet, componentObject, ishFields, ishRequiredCurrentFields, null, null, currentAction, transactionScopeOption);
            }
        }
    }
}
