/*
 * Reads and changes publication outputs, which sit on three levels: a logical object, its
 * versions, and per-version outputs at the language level, each identified by output format and
 * language combination. Public entry points find the target either by an output reference (lngRef)
 * or by logical id plus version, output format and language combination, using
 * RequestedLevelFactory to pick the level. Writes then go to private level-specific SetMetadata or
 * Delete overloads, which share one sequence: open a transaction scope, lock the information set,
 * populate the needed fields, check the required current values, apply changes, run plugins, flush
 * through DepositorService, submit queued event tasks and complete the scope. Reads build a
 * selector filter, refine it, turn the result into a PublicationInformationSet and convert it
 * through the private GetMetadata. Revisions, publish reports and publish logs are served whole or
 * in chunks addressed by offset and size.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Transactions;
using Dalvovia.RalreRa.BorderControl;
using Dalvovia.RalreRa.BorderControl.Factories;
using Dalvovia.RalreRa.BorderControl.Fields;
using Dalvovia.RalreRa.BorderControl.IshObject;
using Dalvovia.RalreRa.BorderControl.Settings;
using Dalvovia.RalreRa.Business.Base;
using Dalvovia.RalreRa.Business.BackgroundTasks.Helpers;
using Dalvovia.RalreRa.Business.Factories;
using Dalvovia.RalreRa.Business.Helpers;
using Dalvovia.RalreRa.Business.Helpers.PublicationOutput;
using Dalvovia.RalreRa.Business.Helpers.Workflow;
using Dalvovia.RalreRa.Business.Interfaces;
using Dalvovia.RalreRa.Business.MetadataBindingObjects.Helpers;
using Dalvovia.RalreRa.Business.Plugins;
using Dalvovia.RalreRa.Business.Plugins.Base;
using Dalvovia.RalreRa.Business.Resources;
using Dalvovia.RalreRa.Business.Validation;
using Dalvovia.RalreRa.Business.Validation.Actions;
using Dalvovia.RalreRa.Business.Validation.Rules;
using Dalvovia.RalreRa.Components.LovObjects;
using Dalvovia.RalreRa.Components.PublicationObjects;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Database;
using Dalvovia.RalreRa.Configuration.Factories;
using Dalvovia.RalreRa.Configuration.Setup.CardTypeSetup;
using Dalvovia.RalreRa.Core;
using Dalvovia.RalreRa.Core.Baseline.Selector;
using Dalvovia.RalreRa.Core.FieldValueObjects;
using Dalvovia.RalreRa.Core.FieldValueObjects.Base;
using Dalvovia.RalreRa.Core.FilterFieldValueObjects;
using Dalvovia.RalreRa.Core.Helpers;
using Dalvovia.RalreRa.Core.Identity;
using Dalvovia.RalreRa.Core.Management;
using Dalvovia.RalreRa.Core.Services.Depositor;
using Dalvovia.RalreRa.Core.Services.Populator;
using Dalvovia.RalreRa.Core.Services.Selector;
using Dalvovia.RalreRa.Core.Services.Selector.FilterResultSet;
using Dalvovia.RalreRa.Core.Services.Selector.FilterResultSet.Base;
using Dalvovia.RalreRa.Plugins;
using Dalvovia.RalreRa.Plugins.Host;
using Dalvovia.Utilities.Common;
using Dalvovia.Utilities.Common.Exceptions;
using Dalvovia.Utilities.ConditionFilter;
using Dalvovia.Utilities.Names.Lovs;

using Dalvovia.Utilities.Names;
using Enumerations = Dalvovia.RalreRa.Configuration.Enumerations;
using Dalvovia.RalreRa.Configuration.Interfaces;
namespace Dalvovia.RalreRa.Business {
    /// <summary>
    /// Most public members share one wrapper: log entry, a call to a helper or private overload,
    /// error logging with rethrow, and log exit in finally. Write methods also call
    /// BlockTimeStampHelper.Set at entry and pass its return value to Reset in finally, so the
    /// earlier block timestamp comes back even when the call fails.
    /// </summary>
    public class PublicationOutput : BusinessClass, IPublicationOutput {
        /// <summary>
        /// Hands the logical id and the starting version to PublicationOutputVersionHelper and
        /// returns whatever branch number it computes. No data is read or written here, apart from
        /// the logging around the call.
        /// </summary>
        public IshVersion CalculateNextBranchNumber(string logicalId, IshVersion fromVersion) {
            try {
                LogService.MethodEnter(false);
                PublicationOutputVersionHelper versionHelper = new PublicationOutputVersionHelper(
                    logicalId,
                    fromVersion);
                return versionHelper.GetNextBranchNumber();
            } catch (Exception ex) {
                LogService.ErrorException(null, ex);
                throw;
            } finally {
                LogService.MethodExit();
            }
        }

        /// <summary>
        /// Same path as CalculateNextBranchNumber, but asks the helper for the next version number.
        /// fromVersion may be left null and is passed to the helper unchanged.
        /// </summary>
        public IshVersion CalculateNextVersionNumber(string logicalId, IshVersion fromVersion = null) {
            try {
                LogService.MethodEnter(false);
                PublicationOutputVersionHelper versionHelper = new PublicationOutputVersionHelper(
                    logicalId,
                    fromVersion);
                return versionHelper.GetNextVersionNumber();
            } catch (Exception ex) {
                LogService.ErrorException(null, ex);
                throw;
            } finally {
                LogService.MethodExit();
            }
        }

        /// <summary>
        /// Sets metadata on one output found by its lngRef. The read-only rule is checked before
        /// any transaction opens, then the language-level private overload runs with its default
        /// Required transaction option.
        /// </summary>
        public void SetMetadata(long lngRef, IshFields ishFields, IshRequiredCurrentFields ishRequiredCurrentFields) {
            var timer = LogService.MethodEnter(true);
            // The returned value is the timestamp that was active before this call; the finally
            // block passes it back to Reset so the earlier state is restored.
            string previousValue = Core.Helpers.BlockTimeStampHelper.Set();
            try {
                var publicationOutputObject = PublicationOutputObject.Get(lngRef, true, out var informationSet);
                ValidateDenyReadOnlyValidationRule(publicationOutputObject);
                SetMetadata(informationSet, publicationOutputObject, ishFields, ishRequiredCurrentFields);
            } catch (Exception ex) {
                LogService.ErrorException(null, ex);
                throw;
            } finally {
                BlockTimeStampHelper.Reset(previousValue);
                LogService.MethodExit(timer);
            }
        }

        /// <summary>
        /// Sets metadata on the level that the fields and identifiers point to. ishVersion is
        /// passed by ref because GetVersionObject and GetPublicationOutputObject replace a
        /// non-exact version with the concrete version they found, so the caller gets that version
        /// back.
        /// </summary>
        public void SetMetadata(string logicalId, ref IshVersion ishVersion, IshLovValue outputFormat, IshLanguageCombination languageCombination, IshFields ishFields, IshRequiredCurrentFields ishRequiredCurrentFields) {
            var timer = LogService.MethodEnter(true);
            string previousValue = Core.Helpers.BlockTimeStampHelper.Set();
            try {
                // The level comes from the fields being written, the required current fields and
                // which identifiers are filled in. Only Logical, Version and Language are handled
                // below; any other result reaches the default case and throws.
                ISHLevel requestedLevel = RequestedLevelFactory.Calculate(ishFields, ishRequiredCurrentFields, logicalId, ishVersion, outputFormat, languageCombination);
                switch (requestedLevel) {
                    case ISHLevel.Logical: {
                            // PublicationLogical.Get does not run the read-only rule here, so it
                            // is checked explicitly. The version and language cases below get that
                            // check from their lookup helpers, because they pass writable as true.
                            var logical = PublicationLogical.Get(logicalId, out var informationSet);
                            ValidateDenyReadOnlyValidationRule(logical);
                            SetMetadata(informationSet, logical, ishFields, ishRequiredCurrentFields);
                        }
                        break;
                    case ISHLevel.Version: {
                            // writable and throwIfNotFound are both true: a missing version throws
                            // ObjectNotFoundException, and a read-only version fails inside
                            // GetVersionObject before any change is made.
                            var version = GetVersionObject(logicalId, ref ishVersion, true, true, out var informationSet);
                            SetMetadata(informationSet, version, ishFields, ishRequiredCurrentFields);
                        }
                        break;
                    case ISHLevel.Language: {
                            var output = GetPublicationOutputObject(logicalId, ref ishVersion, outputFormat, languageCombination, true, true, out var informationSet);
                            // The language level is the only overload that takes a transaction
                            // option; Required is passed here.
                            SetMetadata(informationSet, output, ishFields, ishRequiredCurrentFields, TransactionScopeOption.Required);
                        }
                        break;
                    default: {
                            throw new SystemFailureException("Unexpected requested level: " + requestedLevel);
                        }
                }
            } catch (Exception ex) {
                LogService.ErrorException(null, ex);
                throw;
            } finally {
                BlockTimeStampHelper.Reset(previousValue);
                LogService.MethodExit(timer);
            }
        }

        /// <summary>
        /// Changes metadata
        /// </summary>
        /// <param name="lngRefs">List of insert-set references to change (IshLngRef from Find)</param>
        /// <param name="ishFields">List of fields with values indicating which metadata changes should be applied</param>
        /// <param name="ishRequiredCurrentFields">
        ///     List of fields indicating which existing values should be verified before changes should be applied
        ///     (usefull to prevent overwriting changes by others)
        /// </param>
        /// <returns>LogObject with LogEntry's with ERRORs in case write are not possible or other issues with input (validation failures, missing parent object, ...)</returns>
        public LogObject SetMetadata(
            UniqueLongList lngRefs,
            IshFields ishFields,
            IshRequiredCurrentFields ishRequiredCurrentFields
        ) {
            // The log object is created before the try block because it is the method's only
            // result. Failures of single references become entries in it instead of stopping the
            // whole batch.
            LogObject logObject = new LogObject(null);
            var timer = LogService.MethodEnter(true);
            string previousValue = Core.Helpers.BlockTimeStampHelper.Set();
            try {
                // Guards against a second bulk call inside a context that already has an
                // aggregation id set. The check runs before this method sets its own id.
                if (AggregationIdHelper.IsSet()) {
                    throw new SystemFailureException("The 'AggregationId' is already set.");
                }

                // The aggregation id and state stay set for the whole loop, so every per-reference
                // update runs under one aggregation. The finally block resets both on every exit
                // path.
                AggregationIdHelper.Set();
                AggregationStateHelper.Set();
                // Each reference gets its own try block. Only DalvoviaException is collected into
                // the log; any other exception leaves the loop and goes to the outer catch, and no
                // log object is returned.
                foreach (long lngRef in lngRefs) {
                    // Declared outside the try block so the catch block can see it. It stays null
                    // when PublicationOutputObject.Get itself fails, and then no related info is
                    // attached.
                    PublicationOutputObject publicationOutputObject = null;
                    try {
                        publicationOutputObject = PublicationOutputObject.Get(lngRef, true, out var informationSet);
                        ValidateDenyReadOnlyValidationRule(publicationOutputObject);
                        // RequiresNew gives each reference its own transaction, separate from any
                        // ambient one. A reference that fails after earlier ones succeeded
                        // therefore does not roll those back.
                        SetMetadata(informationSet, publicationOutputObject, ishFields, ishRequiredCurrentFields, TransactionScopeOption.RequiresNew);
                    } catch (DalvoviaException tex) {
                        if (publicationOutputObject != null) {
                            // Attaching the object's related info lets the log entry show which
                            // output failed. This only happens when the object was loaded before
                            // the failure.
                            tex.RelatedInfo.Add(publicationOutputObject.GetRelatedInfo());
                        }

                        logObject.Add(new LogEntry(LogType.error, tex));
                    }
                }

                // The log holds one error entry per reference that failed with a
                // DalvoviaException. An empty lngRefs list, or a batch where every reference
                // succeeds, returns an empty log object.
                return logObject;
            } catch (Exception ex) {
                LogService.ErrorException(null, ex);
                throw;
            } finally {
                BlockTimeStampHelper.Reset(previousValue);
                AggregationIdHelper.Reset();
                AggregationStateHelper.Reset();
                LogService.MethodExit(timer);
            }
        }

        /// <summary>
        /// Creates an logical, version, output or combinations of them depending on the parameters provide only
        /// the highest is mandatory
        /// </summary>
        /// <param name="folderRef">Folder reference from CM FOLDER.INT_REF</param>
        /// <param name="logicalId"></param>
        /// <param name="ishVersion"></param>
        /// <param name="outputFormat"></param>
        /// <param name="languageCombination"></param>
        /// <param name="ishFields">Can contain values on the logical, version and publication output</param>
        public void Create(long folderRef, ref string logicalId, ref IshVersion ishVersion, IshLovValue outputFormat, IshLanguageCombination languageCombination, IshFields ishFields) {
            // Creation is done entirely by PublicationOutputCreationHelper. This method builds the
            // helper with the caller's identifiers, fields and the current user's role labels,
            // runs it, and copies back the identifiers it settled on.
            var timer = LogService.MethodEnter(true);
            string previousValue = Core.Helpers.BlockTimeStampHelper.Set();
            try {
                var publicationOutputCreationHelper = new PublicationOutputCreationHelper(
                    folderRef,
                    logicalId,
                    ishVersion,
                    outputFormat,
                    languageCombination,
                    ishFields,
                    GetUserRoleLabels());
                // Validate runs before Execute, so invalid input is rejected before anything is
                // created.
                publicationOutputCreationHelper.Validate();
                publicationOutputCreationHelper.Execute();
                // logicalId and ishVersion are ref parameters; after Execute they are overwritten
                // with the helper's values, so the caller sees the identity of what was created.
                logicalId = publicationOutputCreationHelper.LogicalId;
                ishVersion = publicationOutputCreationHelper.IshVersion;
            } catch (Exception ex) {
                LogService.ErrorException(null, ex);
                throw;
            } finally {
                BlockTimeStampHelper.Reset(previousValue);
                LogService.MethodExit(timer);
            }
        }

        /// <summary>
        /// Deletes at the level chosen by RequestedLevelFactory. An empty IshFields is passed, so
        /// only the required current fields and the filled-in identifiers decide the level.
        /// </summary>
        public void Delete(string logicalId, IshVersion ishVersion, IshLovValue outputFormat, IshLanguageCombination languageCombination, IshRequiredCurrentFields ishRequiredCurrentFields) {
            try {
                LogService.MethodEnter(false);
                ISHLevel requestedLevel = RequestedLevelFactory.Calculate(new IshFields(), ishRequiredCurrentFields, logicalId, ishVersion, outputFormat, languageCombination);
                switch (requestedLevel) {
                    case ISHLevel.Logical: {
                            var logical = PublicationLogical.Get(logicalId, out var informationSet);
                            ValidateDenyReadOnlyValidationRule(logical);
                            // Passing ISHLevel.Logical as the original level makes the logical
                            // overload own the block timestamp and cascade into all versions and
                            // their outputs.
                            Delete(informationSet, logical, ishRequiredCurrentFields, ISHLevel.Logical);
                        }
                        break;
                    case ISHLevel.Version: {
                            var version = GetVersionObject(logicalId, ref ishVersion, true, true, out var informationSet);
                            // At the top level checkExistingBranches is true, so a version that
                            // still has branches below it cannot be deleted.
                            Delete(informationSet, version, ishRequiredCurrentFields, true, ISHLevel.Version);
                        }
                        break;
                    case ISHLevel.Language: {
                            var output = GetPublicationOutputObject(logicalId, ref ishVersion, outputFormat, languageCombination, true, true, out var informationSet);
                            // ISHLevel.Language as the original level makes the output overload
                            // set and reset the block timestamp itself.
                            Delete(informationSet, output, ishRequiredCurrentFields, ISHLevel.Language);
                        }
                        break;
                    default: {
                            throw new SystemFailureException("Unexpected requested level: " + requestedLevel);
                        }
                }
            } catch (Exception ex) {
                LogService.ErrorException(null, ex);
                throw;
            } finally {
                LogService.MethodExit();
            }
        }

        /// <summary>
        /// Public entry that casts the object with the as operator and forwards it to the typed
        /// private overload.
        /// </summary>
        public bool AllowUpdate(BaseIshObject ishObject, bool throwException = true) {
            return AllowUpdate(ishObject as IshObjectPublicationOutput, throwException);
        }

        /// <summary>
        /// Always applies the deny-read-only rule. When the object carries an output-level
        /// component, the status-transition rule is added and the validation context is built on
        /// that output; otherwise the context is built on the logical object. The result is
        /// whatever RuleValidator.Validate returns. throwException is passed into the context and
        /// controls how a failed rule is reported.
        /// </summary>
        private bool AllowUpdate(IshObjectPublicationOutput ishObject, bool throwException = true) {
            RuleValidator ruleValidator = new RuleValidator(new DenyReadOnlyValidationRule());
            IValidationContext validationContext;

            if (ishObject.PublicationOutputObject != null) {
                var publicationOutputObject = ishObject.PublicationOutputObject;
                var publicationOutput = ishObject.PublicationOutputObject.PublicationOutput;
                // The status-transition rule reads FISHPUBSTATUS. When the output has not loaded
                // that field yet, it is filled through a fresh information set that holds only
                // this object, so the caller's sets are not involved.
                if (!publicationOutput.FieldValues.TryGetValue("FISHPUBSTATUS", out var publicationStatus)) {
                    var fieldSet = new FieldSet();
                    var populator = new PopulatorService();
                    fieldSet.Add(publicationOutput.CardTypeElement, "FISHPUBSTATUS");
                    var collection = new PublicationInformationSet();
                    collection.Add(publicationOutputObject);
                    populator.Fill(collection, fieldSet);
                }

                validationContext = CreateValidationContext(publicationOutputObject, throwException);
                // The rule is added after the context is created and after the deny-read-only
                // rule, so the two rules are held in that order.
                ruleValidator.Rules.Add(new RequireStatusTransitionValidationRule());
            } else {
                validationContext = CreateValidationContext(ishObject.Logical, throwException);
            }

            return ruleValidator.Validate(validationContext);
        }

        /// <summary>
        ///     Deletes a publication output
        /// </summary>
        /// <param name="lngRef">ISHLngRef ID</param>
        /// <param name="ishRequiredCurrentFields"></param>
        public void Delete(long lngRef, IshRequiredCurrentFields ishRequiredCurrentFields) {
            try {
                LogService.MethodEnter(false);
                var publicationOutputObject = PublicationOutputObject.Get(lngRef, true, out var informationSet);
                ValidateDenyReadOnlyValidationRule(publicationOutputObject);
                Delete(informationSet, publicationOutputObject, ishRequiredCurrentFields, ISHLevel.Language);
            } catch (Exception ex) {
                LogService.ErrorException(null, ex);
                throw;
            } finally {
                LogService.MethodExit();
            }
        }

        /// <summary>
        /// Set publish report metadata
        /// </summary>
        /// <param name="lngRef">target publication output</param>
        /// <param name="ishRequiredCurrentFields"></param>
        /// <param name="inStream">Publish report contents</param>
        public void SetPublishReportByIshLngRef(long lngRef, Stream inStream, IshRequiredCurrentFields ishRequiredCurrentFields) {
            // Stores a publish report stream on an output that is in the Publishing status. The
            // rename or creation of the report and the writing of its stream all happen in one
            // Required transaction, which completes only after the final flush.
            var timer = LogService.MethodEnter(true);
            string previousValue = Core.Helpers.BlockTimeStampHelper.Set();
            try {
                var publicationOutputObject = PublicationOutputObject.Get(lngRef, true, out var informationSet);
                var cardTypes = informationSet.GetCardTypes();
                // The information set is locked inside the scope before any field is populated, so
                // the values that are checked come from the locked state.
                using (TransactionScope ts = GetTransactionScope(TransactionScopeOption.Required)) {
                    informationSet.Lock();
                    FieldSet fieldSet = new FieldSet();
                    FieldSetFactory.AppendToFieldSet(fieldSet, ishRequiredCurrentFields, cardTypes);
                    // These fields are needed by the steps that follow: status for the Publishing
                    // check, the report field for TryGetReport, plus MODIFIED-ON and the publisher
                    // field, which are loaded in the same Fill.
                    fieldSet.Add(publicationOutputObject.PublicationOutput.CardTypeElement, "FISHPUBSTATUS");
                    fieldSet.Add(publicationOutputObject.PublicationOutput.CardTypeElement, "FISHPUBREPORT");
                    fieldSet.Add(publicationOutputObject.PublicationOutput.CardTypeElement, "MODIFIED-ON");
                    fieldSet.Add(publicationOutputObject.PublicationOutput.CardTypeElement, "FISHPUBLISHER");
                    PopulatorService populator = new PopulatorService();
                    populator.Fill(informationSet, fieldSet);
                    // The required current values are compared on all three levels, and only after
                    // Fill, because the comparison needs the populated values.
                    ValidateCurrentMetadataIsAsRequired(publicationOutputObject.Logical, ishRequiredCurrentFields);
                    ValidateCurrentMetadataIsAsRequired(publicationOutputObject.Version, ishRequiredCurrentFields);
                    ValidateCurrentMetadataIsAsRequired(publicationOutputObject.PublicationOutput, ishRequiredCurrentFields);

                    // Any status other than Publishing, including a finished or cancelled publish,
                    // ends the call with InvalidStatusForActionException before the report is
                    // touched.
                    if (publicationOutputObject.PublicationOutput.Status.Value.Element != PublicationOutputStatusNames.Publishing)
                        throw new InvalidStatusForActionException();
                    // The user-name rule is given the output, the localized not-publisher message
                    // and the listed privilege names. It runs before any change to the report.
                    ValidateRequireUserNameValidationRule(publicationOutputObject,
                        LocalizedStrings.PublicationOutput_SetPublishReportByIshLngRef_Error_UserIsNotPublisher,
                        new [] { "VPRIVILEGESYSTEMADMINISTRATOR", "VPRIVILEGESYSTEMADMINISTRATOR" });
                    DepositorService depositor = new DepositorService();
                    // For an existing report, NAME and MODIFIED-ON are loaded first and then
                    // Rename is called on it. Without a report, a new one is created and flushed
                    // once, so it is stored before UpdateRelationFields updates the output's
                    // relation fields.
                    if (publicationOutputObject.PublicationOutput.TryGetReport(informationSet, out var report)) {
                        informationSet.Add(report);
                        FieldSet fieldSetReport = new FieldSet();
                        fieldSetReport.Add(report.CardTypeElement, "NAME");
                        fieldSetReport.Add(report.CardTypeElement, "MODIFIED-ON");
                        populator.Fill(informationSet, fieldSetReport);
                        report.Rename();
                    } else {
                        report = publicationOutputObject.PublicationOutput.CreateReport();
                        informationSet.Add(report);
                        depositor.Flush(informationSet);
                        publicationOutputObject.PublicationOutput.UpdateRelationFields();
                    }

                    // Both branches end here: the stream is written to the report, a second flush
                    // stores the rest, and Complete commits everything.
                    report.SetStream(inStream);
                    depositor.Flush(informationSet);
                    ts.Complete();
                }
            } catch (Exception ex) {
                LogService.ErrorException(null, ex);
                throw;
            } finally {
                BlockTimeStampHelper.Reset(previousValue);
                LogService.MethodExit(timer);
            }
        }

        /// <summary>
        /// Sets ISHFIELDS "Publish", returns "EventId" type string you can use to query for the generate progress of this publication output
        /// </summary>
        /// <param name="lngRef">ISHLngRef ID</param>
        /// <param name="ishRequiredCurrentFields">List of fields indicating which existing values should be verified before changes should be applied (usefull to prevent overwriting changes by others)</param>
        /// <returns>System.String: EventId</returns>
        public string Publish(long lngRef, IshRequiredCurrentFields ishRequiredCurrentFields) {
            // Requests a publish by moving FISHPUBSTATUS to VPUBSTATUSPUBLISHPENDING through the
            // private SetMetadata, which also returns the loaded object. The returned id is
            // whatever PublishEventId holds on that object after the update; this method does not
            // set it. In the status handling, the PublishPending case sets the start date, clears
            // the end date and records the current user as publisher.
            IshFields ishMetadataPublish = new IshFields();
            ishMetadataPublish.Add(new IshField("FISHPUBSTATUS", ISHLevel.Language, "VPUBSTATUSPUBLISHPENDING", IshValueType.element));
            SetMetadata(lngRef, ishMetadataPublish, ishRequiredCurrentFields, out var publicationOutputObject);
            return publicationOutputObject.PublicationOutput.FieldValues[FieldNames.PublishEventId].ToString();
        }


        /// <summary>
        /// Sets ISHFIELDS "Unpublish", returns "EventId" type string you can use to query for the generate progress of this publication output
        /// </summary>
        /// <param name="lngRef">ISHLngRef ID</param>
        /// <param name="ishRequiredCurrentFields">List of fields indicating which existing values should be verified before changes should be applied (usefull to prevent overwriting changes by others)</param>
        /// <returns>System.String: EventId</returns>
        public string Unpublish(long lngRef, IshRequiredCurrentFields ishRequiredCurrentFields) {
            // Same path as Publish with VPUBSTATUSUNPUBLISHPENDING as the new status. In the
            // status handling, the UnpublishPending case requires the output to be deployed. The
            // result is read from FISHUNPUBLISHEVENTID after the update.
            IshFields ishMetadataPublish = new IshFields();
            ishMetadataPublish.Add(new IshField("FISHPUBSTATUS", ISHLevel.Language, "VPUBSTATUSUNPUBLISHPENDING", IshValueType.element));
            SetMetadata(lngRef, ishMetadataPublish, ishRequiredCurrentFields, out var publicationOutputObject);
            publicationOutputObject.PublicationOutput.FieldValues.TryGetValue("FISHUNPUBLISHEVENTID", out var unpublishEventId);
            return unpublishEventId.ToString();
        }

        /// <summary>
        /// Set publication output field FISHISRELEASED to true
        /// </summary>
        /// <param name="lngRef">ISHLngRef ID</param>
        /// <param name="ishRequiredCurrentFields">List of fields indicating which existing values should be verified before changes should be applied (usefull to prevent overwriting changes by others)</param>
        public void Release(long lngRef, IshRequiredCurrentFields ishRequiredCurrentFields) {
            // Only sets FISHPUBSTATUS to VPUBSTATUSRELEASED. The release effects come from the
            // Released case of the language-level SetMetadata: a frozen baseline is required, the
            // version's released flag is set, the end date is stamped and the status type becomes
            // Released.
            IshFields ishMetadataPublish = new IshFields();
            ishMetadataPublish.Add(new IshField("FISHPUBSTATUS", ISHLevel.Language, "VPUBSTATUSRELEASED", IshValueType.element));
            SetMetadata(lngRef, ishMetadataPublish, ishRequiredCurrentFields);
        }

        /// <summary>
        /// Set publication output field FISHISRELEASED to false
        /// </summary>
        /// <param name="lngRef">ISHLngRef ID</param>
        /// <param name="ishRequiredCurrentFields">List of fields indicating which existing values should be verified before changes should be applied (usefull to prevent overwriting changes by others)</param>
        public void Unrelease(long lngRef, IshRequiredCurrentFields ishRequiredCurrentFields) {
            // Sets FISHPUBSTATUS to VPUBSTATUSPUBLISHEDDRAFT. When the output was Released, the
            // PublishedDraft case checks the unrelease privilege, sets the status type back to
            // Draft and, if this was the version's only released output, clears the version flag
            // and tries to unfreeze the baseline.
            IshFields ishMetadataPublish = new IshFields();
            ishMetadataPublish.Add(new IshField("FISHPUBSTATUS", ISHLevel.Language, "VPUBSTATUSPUBLISHEDDRAFT", IshValueType.element));
            SetMetadata(lngRef, ishMetadataPublish, ishRequiredCurrentFields);
        }

        /// <summary>
        /// Passing null as the required revision id returns the revision that
        /// PublicationOutputRevisionObject.Get resolves without a specific id. The result holds one
        /// entry keyed by the given lngRef.
        /// </summary>
        public IshDataObjects GetDataObjectInfoByIshLngRef(long lngRef) {
            try {
                LogService.MethodEnter(false);
                var publicationOutputRevisionObject = GetPublicationOutputRevisionObject(lngRef, null);
                IshDataObjects ishDataObjects = new IshDataObjects();
                ishDataObjects.Add(lngRef, new IshDataObject(publicationOutputRevisionObject.Revision));
                return ishDataObjects;
            } catch (Exception ex) {
                LogService.ErrorException(null, ex);
                throw;
            } finally {
                LogService.MethodExit();
            }
        }

        /// <summary>
        /// edGUID is passed as the required revision id, so only that revision is read, and its
        /// content is appended to the caller's stream.
        /// </summary>
        public void GetDataObjectByIshLngRef(long lngRef, string edGUID, Stream stream) {
            try {
                LogService.MethodEnter(false);
                GetPublicationOutputRevisionObject(lngRef, edGUID).Revision.AppendContentToStream(stream);
            } catch (Exception ex) {
                LogService.ErrorException(null, ex);
                throw;
            } finally {
                LogService.MethodExit();
            }
        }

        /// <summary>
        /// A new database stream is opened and disposed on every call. offSet and size are passed
        /// by ref to GetNextChunk, so the caller receives the values it leaves for the next
        /// request, together with the bytes read.
        /// </summary>
        public void GetNextDataObjectChunkByIshLngRef(long lngRef, string edGUID, ref long offSet, ref int size, out byte[] outBytes) {
            try {
                LogService.MethodEnter(false);
                using (DatabaseStream dataStream = GetPublicationOutputRevisionObject(lngRef, edGUID).Revision.GetStream()) {
                    GetNextChunk(dataStream, ref offSet, ref size, out outBytes);
                }
            } catch (Exception ex) {
                LogService.ErrorException(null, ex);
                throw;
            } finally {
                LogService.MethodExit();
            }
        }

        /// <summary>
        /// Replaces the content of an output's revision. The read-only check runs outside the
        /// transaction. Inside a Required scope with a 60-minute timeout, the method populates and
        /// checks fields, stamps MODIFIED-ON, renames the revision, sets the revision counter if it
        /// is empty, writes the stream and flushes.
        /// </summary>
        public void SetDataObjectByIshLngRef(long lngRef, Stream inStream, IshRequiredCurrentFields ishRequiredCurrentFields) {
            var timer = LogService.MethodEnter(true);
            string previousValue = Core.Helpers.BlockTimeStampHelper.Set();
            try {
                RuleValidator ruleValidator = new RuleValidator(new DenyReadOnlyValidationRule());
                var publicationOutputRevisionObject = PublicationOutputRevisionObject.Get(lngRef, null, out var informationSet);
                IValidationContext validationContext = CreateValidationContext(publicationOutputRevisionObject);
                ruleValidator.Validate(validationContext);
                // The same timeout is given to the transaction scope and to SetStream, so a long
                // upload is not cut off by either of them.
                TimeSpan deadLockTimeout = TimeSpan.FromMinutes(60);
                using (TransactionScope ts = GetTransactionScope(TransactionScopeOption.Required, deadLockTimeout)) {
                    informationSet.Lock();
                    var modifiedOnFieldDef = ProjectConfiguration.Current.GetFieldDefinition("MODIFIED-ON");
                    var revCounterFieldDef = ProjectConfiguration.Current.GetFieldDefinition(FieldNames.RevisionCounter);
                    FieldSet fieldSet = new FieldSet();
                    // MODIFIED-ON and the revision counter are loaded on the output card, and
                    // MODIFIED-ON and the name on the electronic document card, so the updates
                    // below work on populated values.
                    fieldSet.Add(CardTypeElement.CTPUBLICATIONOUTPUT, modifiedOnFieldDef);
                    fieldSet.Add(CardTypeElement.CTPUBLICATIONOUTPUT, revCounterFieldDef);
                    fieldSet.Add(CardTypeElement.ELECTRONIC_DOCUMENT, modifiedOnFieldDef);
                    fieldSet.Add(CardTypeElement.ELECTRONIC_DOCUMENT,FieldNames.Name);
                    FieldSetFactory.AppendToFieldSet(fieldSet, ishRequiredCurrentFields, informationSet.GetCardTypes());
                    PopulatorService populator = new PopulatorService();
                    populator.Fill(informationSet, fieldSet);
                    ValidateCurrentMetadataIsAsRequired(publicationOutputRevisionObject.PublicationOutputObject.Logical, ishRequiredCurrentFields);
                    ValidateCurrentMetadataIsAsRequired(publicationOutputRevisionObject.PublicationOutputObject.Version, ishRequiredCurrentFields);
                    ValidateCurrentMetadataIsAsRequired(publicationOutputRevisionObject.PublicationOutput, ishRequiredCurrentFields);
                    // MODIFIED-ON is set to the UTC form of the block timestamp that was set at
                    // method entry.
                    publicationOutputRevisionObject.PublicationOutput.SetFieldValue(FieldValueFactory.CreateFieldValue(modifiedOnFieldDef, BlockTimeStampHelper.GetUTC()));
                    publicationOutputRevisionObject.Revision.Rename();
                    // The counter is set to 1 only when it has no value yet; an existing counter
                    // is left as it is here.
                    if (publicationOutputRevisionObject.PublicationOutput.FieldValues[FieldNames.RevisionCounter].IsEmpty()) {
                        publicationOutputRevisionObject.PublicationOutput.SetFieldValue(FieldValueFactory.CreateFieldValue(revCounterFieldDef, 1));
                    }
                    publicationOutputRevisionObject.Revision.SetStream(inStream, deadLockTimeout);
                    DepositorService depositor = new DepositorService();
                    depositor.Flush(informationSet);
                    ts.Complete();
                }
            } catch (Exception ex) {
                LogService.ErrorException(null, ex);
                throw;
            } finally {
                BlockTimeStampHelper.Reset(previousValue);
                LogService.MethodExit(timer);
            }
        }

        /// <summary>
        /// Gets a stream containing the requested ish object
        /// </summary>
        /// <param name="lngRef">ISHLngRef ID</param>
        /// <returns></returns>
        public IshDataStreamObject GetDataObjectByLngRef(long lngRef) {
            // Wraps the revision resolved without a required id in an IshDataStreamObject, which
            // the caller reads.
            try {
                LogService.MethodEnter(false);
                var publicationOutputRevisionObject = GetPublicationOutputRevisionObject(lngRef, null).Revision;
                return new IshDataStreamObject(publicationOutputRevisionObject);
            } catch (Exception ex) {
                LogService.ErrorException(null, ex);
                throw;
            } finally {
                LogService.MethodExit();
            }
        }

        #region FindingMetadata

        #region TFSRetrieveMetadata and conditionfilter overloads

        /// <summary>
        /// Finds objects by logical id. A status filter other than NoStatusFilter is added to the
        /// caller's ishFieldsMetadataFilter collection itself, so the caller's object keeps that
        /// added filter. GetStartingFilterValues picks values to narrow the first query; Refine
        /// then applies all filter values to the result. Example: filters version equal to 2 and
        /// MODIFIED-ON greater than a date give version as the starting value and MODIFIED-ON as
        /// firstFilterFieldValue, and Refine still checks both.
        /// </summary>
        public IshObjects RetrieveMetadata(UniqueStringList logicalIdList, StatusFilter statusFilter, IshFilterFields ishFieldsMetadataFilter, IshRequestedFields ishFieldsRequestedMetadata, bool includeActions) {
            try {
                LogService.MethodEnter(false);
                if (statusFilter != StatusFilter.NoStatusFilter) {
                    ishFieldsMetadataFilter.Add(IshFilterFieldFactory.ToIshFilterField(statusFilter));
                }

                ISHLevel requestedLevel = RequestedLevelFactory.Calculate(ishFieldsRequestedMetadata, ishFieldsMetadataFilter);
                var metadataFilterFieldValues = CoreFilterFieldValueFactory.GenerateFilterFieldValues(ishFieldsMetadataFilter);
                ObjectFilterResultSet resultSet;
                PublicationOutputSelectorService selectorService = new PublicationOutputSelectorService(requestedLevel);
                if (GetStartingFilterValues(metadataFilterFieldValues, out var version, out var branchNumber, out var outputFormat, out var languageCombination, out var statusType, out var firstFilterFieldValue)) {
                    selectorService.Filter(out resultSet, logicalIdList, version, branchNumber, outputFormat, languageCombination, statusType, firstFilterFieldValue);
                } else {
                    selectorService.Filter(out resultSet, logicalIdList);
                }

                selectorService.Refine(ref resultSet, metadataFilterFieldValues);
                PublicationInformationSet informationSet = Dalvovia.RalreRa.Components.Factories.InformationSetFactory.GeneratePublicationInformationSet(resultSet);
                return GetMetadata(informationSet, ishFieldsRequestedMetadata, includeActions, null);
            } catch (Exception ex) {
                LogService.ErrorException(null, ex);
                throw;
            } finally {
                LogService.MethodExit();
            }
        }

        /// <summary>
        /// Interface overload: ishTypeFilter and ishParentFolder are not used, so results come only
        /// from the logical ids and filters.
        /// </summary>
        public IshObjects RetrieveMetadata(UniqueList<IshType> ishTypeFilter, UniqueStringList logicalIdList, StatusFilter statusFilter, IshFilterFields ishFieldsMetadataFilter, IshRequestedFields ishFieldsRequestedMetadata, bool includeActions, IIshFolder ishParentFolder) {
            return RetrieveMetadata(logicalIdList, statusFilter, ishFieldsMetadataFilter, ishFieldsRequestedMetadata, includeActions);
        }

        /// <summary>
        /// Interface overload: drops ishTypeFilter and passes everything else, including the parent
        /// folder used for actions, to the version-reference variant.
        /// </summary>
        public IshObjects RetrieveMetadataByIshVersionRefs(UniqueList<IshType> ishTypeFilter, UniqueLongList versionRefs, StatusFilter statusFilter, IshFilterFields ishFieldsMetadataFilter, IshRequestedFields ishFieldsRequestedMetadata, bool includeActions, IIshFolder ishParentFolder) {
            return RetrieveMetadataByIshVersionRefs(versionRefs, statusFilter, ishFieldsMetadataFilter, ishFieldsRequestedMetadata, includeActions, ishParentFolder);
        }

        /// <summary>
        /// Interface overload: ishTypeFilter and ishParentFolder are not used by the lngRef
        /// variant.
        /// </summary>
        public IshObjects RetrieveMetadataByIshLngRefs(UniqueList<IshType> ishTypeFilter, UniqueLongList lngRefs, StatusFilter statusFilter, IshFilterFields ishFieldsMetadataFilter, IshRequestedFields ishFieldsRequestedMetadata, bool includeActions, IIshFolder ishParentFolder) {
            return RetrieveMetadataByIshLngRefs(lngRefs, statusFilter, ishFieldsMetadataFilter, ishFieldsRequestedMetadata, includeActions);
        }

        #endregion

        /// <summary>
        /// Requests metadata with no status filter. IshFilterFields.Empty is passed, and because
        /// the status filter is NoStatusFilter nothing is ever added to that shared instance.
        /// </summary>
        public IshObjects RetrieveMetadataByIshLngRefs(UniqueLongList lngRefs, IshRequestedFields ishFieldsRequestedMetadata, bool includeActions = false, IIshFolder ishParentFolder = null) {
            return RetrieveMetadataByIshLngRefs(lngRefs, StatusFilter.NoStatusFilter, IshFilterFields.Empty, ishFieldsRequestedMetadata, includeActions);
        }

        /// <summary>
        /// The level is fixed to Language because lngRefs point to outputs. A status filter other
        /// than NoStatusFilter is added to the caller's filter collection before the values are
        /// generated.
        /// </summary>
        public IshObjects RetrieveMetadataByIshLngRefs(UniqueLongList lngRefs, StatusFilter statusFilter, IshFilterFields ishFieldsMetadataFilter, IshRequestedFields ishFieldsRequestedMetadata, bool includeActions = false) {
            try {
                LogService.MethodEnter(false);
                ISHLevel requestedLevel = ISHLevel.Language;
                if (statusFilter != StatusFilter.NoStatusFilter) {
                    ishFieldsMetadataFilter.Add(IshFilterFieldFactory.ToIshFilterField(statusFilter));
                }

                ObjectFilterResultSet resultSet;
                PublicationOutputSelectorService selectorService = new PublicationOutputSelectorService(requestedLevel);
                var metadataFilterFieldValues = CoreFilterFieldValueFactory.GenerateFilterFieldValues(ishFieldsMetadataFilter);
                // Only firstFilterFieldValue is used to narrow the first query; version, branch,
                // format, language and status captures are discarded, and Refine applies every
                // filter value afterwards.
                if (GetStartingFilterValues(metadataFilterFieldValues, out _, out _, out _, out _, out _, out var firstFilterFieldValue)) {
                    selectorService.Filter(out resultSet, lngRefs, requestedLevel, firstFilterFieldValue);
                } else {
                    selectorService.Filter(out resultSet, lngRefs, requestedLevel);
                }

                selectorService.Refine(ref resultSet, metadataFilterFieldValues);
                PublicationInformationSet informationSet = Dalvovia.RalreRa.Components.Factories.InformationSetFactory.GeneratePublicationInformationSet(resultSet);
                return GetMetadata(informationSet, ishFieldsRequestedMetadata, includeActions, null);
            } catch (Exception ex) {
                LogService.ErrorException(null, ex);
                throw;
            } finally {
                LogService.MethodExit();
            }
        }

        /// <summary>
        /// The references are read as version references, since ISHLevel.Version is passed to
        /// Filter in both branches. The result is on the Language level when either the requested
        /// fields or the filters contain a language-level field, otherwise on the Version level.
        /// </summary>
        public IshObjects RetrieveMetadataByIshVersionRefs(UniqueLongList versionRefs, StatusFilter statusFilter, IshFilterFields ishFieldsMetadataFilter, IshRequestedFields ishFieldsRequestedMetadata, bool includeActions, IIshFolder ishParentFolder = null) {
            try {
                if (statusFilter != StatusFilter.NoStatusFilter) {
                    ishFieldsMetadataFilter.Add(IshFilterFieldFactory.ToIshFilterField(statusFilter));
                }

                ISHLevel requestedLevel;
                if (ishFieldsRequestedMetadata.HasLevel(ISHLevel.Language) || ishFieldsMetadataFilter.HasLevel(ISHLevel.Language)) {
                    requestedLevel = ISHLevel.Language;
                } else {
                    requestedLevel = ISHLevel.Version;
                }

                var metadataFilterFieldValues = CoreFilterFieldValueFactory.GenerateFilterFieldValues(ishFieldsMetadataFilter);
                ObjectFilterResultSet resultSet;
                PublicationOutputSelectorService selectorService = new PublicationOutputSelectorService(requestedLevel);
                // Same starting-value choice as RetrieveMetadata, but the query starts from the
                // version references instead of logical ids.
                if (GetStartingFilterValues(metadataFilterFieldValues, out var version, out var branchNumber, out var outputFormat, out var languageCombination, out var statusType, out var firstFilterFieldValue)) {
                    selectorService.Filter(out resultSet, versionRefs, ISHLevel.Version, version, branchNumber, outputFormat, languageCombination, statusType, firstFilterFieldValue);
                } else {
                    selectorService.Filter(out resultSet, versionRefs, ISHLevel.Version);
                }

                selectorService.Refine(ref resultSet, metadataFilterFieldValues);
                PublicationInformationSet informationSet = Dalvovia.RalreRa.Components.Factories.InformationSetFactory.GeneratePublicationInformationSet(resultSet);
                return GetMetadata(informationSet, ishFieldsRequestedMetadata, includeActions, ishParentFolder);
            } catch (Exception ex) {
                LogService.ErrorException(null, ex);
                throw;
            } finally {
                LogService.MethodExit();
            }
        }

        /// <summary>
        /// With an exact version number, only a version filter is applied, without the
        /// branch-number filter that GetVersionObject adds. Otherwise FilterLatestVersion picks the
        /// latest version matching the given version number for each logical id. No actions are
        /// included.
        /// </summary>
        public IshObjects RetrieveVersionMetadata(UniqueStringList logicalIds, IshVersion ishVersion, IshRequestedFields ishFieldsRequestedMetadata) {
            try {
                LogService.MethodEnter(false);
                PublicationOutputSelectorService service = new PublicationOutputSelectorService(ISHLevel.Version);
                ObjectFilterResultSet resultSet;
                if (ishVersion.VersionNumber.IsExactVersionNumber) {
                    StringFilterFieldValue version = CoreFilterFieldValueFactory.GenerateVersionFilterFieldValue(ishVersion);
                    service.Filter(out resultSet, logicalIds, version);
                } else {
                    service.FilterLatestVersion(out resultSet, logicalIds, ishVersion.VersionNumber);
                }

                PublicationInformationSet informationSet = Dalvovia.RalreRa.Components.Factories.InformationSetFactory.GeneratePublicationInformationSet(resultSet);
                return GetMetadata(informationSet, ishFieldsRequestedMetadata, false, null);
            } catch (Exception ex) {
                LogService.ErrorException(null, ex);
                throw;
            } finally {
                LogService.MethodExit();
            }
        }

        /// <summary>
        /// Searches all publication objects. With no filter values the whole selector result is
        /// used and Refine is skipped. Otherwise the first query depends on the level, and Refine
        /// applies all values afterwards.
        /// </summary>
        public IshObjects Find(StatusFilter statusFilter, IshFilterFields ishFieldsMetadataFilter, IshRequestedFields ishFieldsRequestedMetadata, bool includeActions = false) {
            try {
                LogService.MethodEnter(false);
                if (statusFilter != StatusFilter.NoStatusFilter) {
                    ishFieldsMetadataFilter.Add(IshFilterFieldFactory.ToIshFilterField(statusFilter));
                }

                var requestedLevel = RequestedLevelFactory.Calculate(ishFieldsRequestedMetadata, ishFieldsMetadataFilter);
                var metadataFilterFieldValues = CoreFilterFieldValueFactory.GenerateFilterFieldValues(ishFieldsMetadataFilter);
                var selectorService = new PublicationOutputSelectorService(requestedLevel);
                ObjectFilterResultSet resultSet;
                if (metadataFilterFieldValues.Count == 0) {
                    selectorService.Filter(out resultSet);
                } else {
                    switch (requestedLevel) {
                        case ISHLevel.Logical:
                            selectorService.Filter(out resultSet, metadataFilterFieldValues);
                            break;
                        case ISHLevel.Version:
                            // At the Version level, the core factory takes only family and branch
                            // starting filters from the values.
                            CoreFilterFieldValueFactory.GetStartingFilterValues(metadataFilterFieldValues, out var familyFilter, out var branchFilter);
                            selectorService.Filter(out resultSet, familyFilter, branchFilter, metadataFilterFieldValues);
                            break;
                        default:
                            // familyFilter and branchFilter are the variables declared in the
                            // Version case; here they receive the version and branch captures from
                            // the local GetStartingFilterValues, and firstFilterFieldValue is not
                            // used.
                            GetStartingFilterValues(metadataFilterFieldValues, out familyFilter, out branchFilter, out var outputFormat, out var languageCombination, out var statusType,
                                out var firstFilterFieldValue);
                            selectorService.Filter(out resultSet, familyFilter, branchFilter, outputFormat, languageCombination, statusType, metadataFilterFieldValues);
                            break;
                    }

                    selectorService.Refine(ref resultSet, metadataFilterFieldValues);
                }

                PublicationInformationSet informationSet = Dalvovia.RalreRa.Components.Factories.InformationSetFactory.GeneratePublicationInformationSet(resultSet);
                return GetMetadata(informationSet, ishFieldsRequestedMetadata, includeActions, null);
            } catch (Exception ex) {
                LogService.ErrorException(null, ex);
                throw;
            } finally {
                LogService.MethodExit();
            }
        }

        /// <summary>
        /// Sets FISHPUBSTATUS to VPUBSTATUSPUBLISHINGCANCELLED. In the status handling, a cancel
        /// from UnpublishPending only clears FISHUNPUBLISHEVENTID; a cancel from any other status
        /// first runs the publisher check and then clears the start and end dates and the publish
        /// event id.
        /// </summary>
        public void CancelPublish(long lngRef, IshRequiredCurrentFields ishRequiredCurrentFields) {
            try {
                LogService.MethodEnter(false);
                IshFields ishMetadataPublish = new IshFields();
                ishMetadataPublish.Add(new IshField("FISHPUBSTATUS", ISHLevel.Language, "VPUBSTATUSPUBLISHINGCANCELLED", IshValueType.element));
                SetMetadata(lngRef, ishMetadataPublish, ishRequiredCurrentFields);
            } catch (Exception ex) {
                LogService.ErrorException(null, ex);
                throw;
            } finally {
                LogService.MethodExit();
            }
        }

        /// <summary>
        /// Returns false with ishObjects left null when no object exists at the computed level. The
        /// lookups use writable false and throwIfNotFound false, so neither a read-only check nor a
        /// not-found exception happens. Only a found object's information set is converted to
        /// metadata.
        /// </summary>
        public bool TryGetMetadata(string logicalId, ref IshVersion ishVersion, IshLovValue outputFormat, IshLanguageCombination languageCombination, IshRequestedFields ishFieldsRequestedMetadata, out IshObjects ishObjects) {
            try {
                LogService.MethodEnter(false);
                ishObjects = null;
                ISHLevel requestedLevel = RequestedLevelFactory.Calculate(ishFieldsRequestedMetadata, logicalId, ishVersion, outputFormat, languageCombination);
                PublicationInformationSet informationSet;
                switch (requestedLevel) {
                    case ISHLevel.Logical: {
                            // Only the information set is needed later; the logical object
                            // returned through the out variable is not used.
                            if (!PublicationLogical.TryGetPublicationLogical(logicalId, out informationSet, out var logical)) {
                                return false;
                            }

                            break;
                        }
                    case ISHLevel.Version: {
                            // A non-exact version is resolved to the latest match, and ishVersion
                            // is updated, only when a version is found.
                            var version = GetVersionObject(logicalId, ref ishVersion, false, false, out informationSet);
                            if (version == null) {
                                return false;
                            }

                            break;
                        }
                    case ISHLevel.Language: {
                            var output = GetPublicationOutputObject(logicalId, ref ishVersion, outputFormat, languageCombination, false, false, out informationSet);
                            if (output == null) {
                                return false;
                            }

                            break;
                        }
                    default: {
                            throw new SystemFailureException("Unexpected requested level: " + requestedLevel);
                        }
                }

                ishObjects = GetMetadata(informationSet, ishFieldsRequestedMetadata, false, null);
                return true;
            } catch (Exception ex) {
                LogService.ErrorException(null, ex);
                throw;
            } finally {
                LogService.MethodExit();
            }
        }

        /// <summary>
        /// Like TryGetMetadata, but throwIfNotFound is true, so a missing object raises
        /// ObjectNotFoundException. The found object is dropped and only its information set goes
        /// to GetMetadata.
        /// </summary>
        public IshObjects GetMetadata(string logicalId, ref IshVersion ishVersion, IshLovValue outputFormat, IshLanguageCombination languageCombination, IshRequestedFields ishFieldsRequestedMetadata, bool includeActions = false) {
            try {
                LogService.MethodEnter(false);
                ISHLevel requestedLevel = RequestedLevelFactory.Calculate(ishFieldsRequestedMetadata, logicalId, ishVersion, outputFormat, languageCombination);
                PublicationInformationSet informationSet;
                switch (requestedLevel) {
                    case ISHLevel.Logical: {
                            PublicationLogical.Get(logicalId, out informationSet);
                        }
                        break;
                    case ISHLevel.Version: {
                            GetVersionObject(logicalId, ref ishVersion, false, true, out informationSet);
                        }
                        break;
                    case ISHLevel.Language: {
                            GetPublicationOutputObject(logicalId, ref ishVersion, outputFormat, languageCombination, false, true, out informationSet);
                        }
                        break;
                    default: {
                            throw new SystemFailureException("Unexpected requested level: " + requestedLevel);
                        }
                }

                return GetMetadata(informationSet, ishFieldsRequestedMetadata, includeActions, null);
            } catch (Exception ex) {
                LogService.ErrorException(null, ex);
                throw;
            } finally {
                LogService.MethodExit();
            }
        }

        /// <summary>
        /// Loads the output by lngRef and converts its information set. ishParentFolder is only
        /// used when actions are computed.
        /// </summary>
        public IshObjects GetMetadata(
            long lngRef,
            IshRequestedFields ishFieldsRequestedMetadata,
            bool includeActions = false,
            IIshFolder ishParentFolder = null
        ) {
            try {
                LogService.MethodEnter(false);
                PublicationOutputObject.Get(lngRef, true, out var informationSet);
                return GetMetadata(informationSet, ishFieldsRequestedMetadata, includeActions, ishParentFolder);
            } catch (Exception ex) {
                LogService.ErrorException(null, ex);
                throw;
            } finally {
                LogService.MethodExit();
            }
        }

        /// <summary>
        /// The information set is built from what BaselineSelector.RetrievePublications returns for
        /// the logical id and the version number's string form.
        /// </summary>
        public IshObjects Containing(string logicalId, IshVersion ishVersion, IshRequestedFields ishFieldsRequestedMetadata) {
            try {
                LogService.MethodEnter(false);
                PublicationInformationSet informationSet = Dalvovia.RalreRa.Components.Factories.InformationSetFactory.GeneratePublicationInformationSet(new BaselineSelector().RetrievePublications(logicalId, ishVersion.VersionNumber.ToString()));
                return GetMetadata(informationSet, ishFieldsRequestedMetadata, false, null);
            } catch (Exception ex) {
                LogService.ErrorException(null, ex);
                throw;
            } finally {
                LogService.MethodExit();
            }
        }

        /// <summary>
        /// Wraps the one baseline's card value in a CardValues collection for the private overload.
        /// </summary>
        internal IshObjects UsingBaseline(Dalvovia.RalreRa.Components.BaselineObjects.Baseline baseline, IshRequestedFields ishFieldsRequestedMetadata) {
            return UsingBaseline(new CardValues(baseline.CardValue), ishFieldsRequestedMetadata);
        }

        /// <summary>
        /// Loads the baseline by id and goes through the internal overload.
        /// </summary>
        public IshObjects UsingBaseline(string baselineId, IshRequestedFields ishFieldsRequestedMetadata) {
            try {
                LogService.MethodEnter(false);
                Dalvovia.RalreRa.Components.BaselineObjects.Baseline baseline = Dalvovia.RalreRa.Components.BaselineObjects.Baseline.Get(baselineId);
                return UsingBaseline(baseline, ishFieldsRequestedMetadata);
            } catch (Exception ex) {
                LogService.ErrorException(null, ex);
                throw;
            } finally {
                LogService.MethodExit();
            }
        }

        #endregion

        #region FindingLocation

        /// <summary>
        /// Searches the physical location of a publication output object in OUTPUT.FOLDER tree structure and returns place in the result object.
        /// </summary>
        /// <param name="logicalId">Id of the publication output</param>
        /// <param name="baseFolder">If not null, the Project has a base conref folder that should be visualized within the paths to the logical object.</param>
        /// <param name="folderPath">List of strings filled with the folder names until where the publication resides. Both summarize the physical location like F:\OUTPUT1\CHAPTER4\LOGICALID.</param>
        /// <param name="folderRefs">OUTPUT.FOLDER.INT_REF numbers corresponding to the folderPath hierarchy</param>
        /// <param name="includeBaseFolderInPaths">Controls also add the base folder to the folderPaths list, in case of true</param>
        public void FolderLocation(string logicalId, out BaseFolder baseFolder, out List<string> folderPath, out List<long> folderRefs, bool includeBaseFolderInPaths = false) {
            // Finds the logical object's parent folder id, then lets Folder.FolderLocation fill
            // the base folder, path names and folder references from that folder upward.
            try {
                LogService.MethodEnter(false);
                PublicationLogical publicationLogical = PublicationLogical.Get(logicalId, out _);
                Folder publicationFolder = new Folder();
                long startingFolderId = publicationFolder.GetParentFolderId(publicationLogical);
                publicationFolder.FolderLocation(startingFolderId, out baseFolder, out folderPath, out folderRefs, includeBaseFolderInPaths);
            } catch (Exception ex) {
                LogService.ErrorException(null, ex);
                throw;
            } finally {
                LogService.MethodExit();
            }
        }

        /// <summary>
        /// Finds the folder location of several logical objects in one pass. With no matching
        /// logical objects an empty result is returned. Otherwise the parent folders are found
        /// through the FDOCUMENTS relation of the logical cards, their FolderPath is populated,
        /// each folder is expanded upward, and both information sets are validated before wrapping.
        /// </summary>
        public IshObjectsFolderLocation FolderLocations(UniqueStringList logicalIds) {
            try {
                LogService.MethodEnter(false);
                PublicationLogical.GetCardTypes();
                ObjectFilterResultSet resultSet;
                new PublicationOutputSelectorService(ISHLevel.Logical).Filter(out resultSet, logicalIds);
                PublicationInformationSet informationSet = Dalvovia.RalreRa.Components.Factories.InformationSetFactory.GeneratePublicationInformationSet(resultSet);
                if (informationSet.IsEmpty()) {
                    return new IshObjectsFolderLocation();
                }

                // The card filter selects folders whose FDOCUMENTS relation holds any of the found
                // logical cards.
                CardFilterFieldValue folderRelation = (CardFilterFieldValue)CoreFilterFieldValueFactory.GenerateCardFilter("FDOCUMENTS", ISHLevel.None, informationSet.LevelCards);
                CardRelationFilterResultSet folderResultSet;
                new FolderSelectorService().GetParentFolder(out folderResultSet, folderRelation);
                var folderLogicalObjects = Dalvovia.RalreRa.Components.Factories.InformationSetFactory.GenerateFolderLogicalObjects(folderResultSet, informationSet);
                folderLogicalObjects.LogicalInformationSet.Validate();
                PopulatorService populator = new PopulatorService();
                FieldSet fieldSet = new FieldSet();
                fieldSet.Add(Dalvovia.RalreRa.Components.FolderObjects.Folder.GetCardTypes(), FieldNames.FolderPath);
                populator.Fill(folderLogicalObjects.FolderInformationSet, fieldSet);
                // Each folder is expanded upward within the shared folder information set, so all
                // ancestors needed for the paths are loaded there before the final Validate.
                foreach (Dalvovia.RalreRa.Components.FolderObjects.FolderLogicalObject folderLogicalObject in folderLogicalObjects.FolderLogicalObjectList) {
                    folderLogicalObject.Folder.ExpandUp(folderLogicalObjects.FolderInformationSet);
                }

                folderLogicalObjects.FolderInformationSet.Validate();
                return new IshObjectsFolderLocation(folderLogicalObjects);
            } catch (Exception ex) {
                LogService.ErrorException(null, ex);
                throw;
            } finally {
                LogService.MethodExit();
            }
        }

        #endregion

        /// <summary>
        /// The lookup is read-only (writable false) but throws when the output is not found. A
        /// non-exact ishVersion is replaced with the resolved version.
        /// </summary>
        public IshLovs GetPossibleTargetStatuses(string logicalId, ref IshVersion ishVersion, IshLovValue outputFormat, IshLanguageCombination languageCombination, ActivityFilter activityFilter = ActivityFilter.None) {
            try {
                var publicationOutputObject = GetPublicationOutputObject(logicalId, ref ishVersion, outputFormat, languageCombination, false, true, out var informationSet);
                return GetPossibleTargetStatuses(informationSet, publicationOutputObject, activityFilter);
            } catch (Exception ex) {
                LogService.ErrorException(null, ex);
                throw;
            } finally {
                LogService.MethodExit();
            }
        }

        /// <summary>
        /// Same as the identity overload, but the output is found by lngRef.
        /// </summary>
        public IshLovs GetPossibleTargetStatuses(long lngRef, ActivityFilter activityFilter = ActivityFilter.None) {
            try {
                PublicationOutputObject publicationOutputObject = PublicationOutputObject.Get(lngRef, true, out var informationSet);
                return GetPossibleTargetStatuses(informationSet, publicationOutputObject, activityFilter);
            } catch (Exception ex) {
                LogService.ErrorException(null, ex);
                throw;
            } finally {
                LogService.MethodExit();
            }
        }

        /// <summary>
        /// Returns an empty collection when the output has no publish log event. Otherwise it
        /// returns one entry keyed by lngRef, carrying the event's DetailId as the log reference
        /// and EventDataSize converted to an integer as the size.
        /// </summary>
        public IshPublishLogObjects GetPublishLogObjectInfoByIshLngRef(long lngRef) {
            try {
                LogService.MethodEnter(false);
                var publicationOutputObject = PublicationOutputObject.Get(lngRef, true, out var informationSet);
                IshEvent publishLogEvent = GetPublishLogEvent(publicationOutputObject, informationSet);
                if (publishLogEvent == null) {
                    return new IshPublishLogObjects();
                }

                publishLogEvent.IshFields.TryGetValue(FieldNames.EventDataSize, ISHEventMonitorLevel.Detail, out var eventDataSize);
                int size = IshConverter.ToInteger("size", eventDataSize.Value);
                IshPublishLogObjects ishPublishLogObjects = new IshPublishLogObjects();
                ishPublishLogObjects.Add(lngRef, new IshPublishLogObject(lngRef, publishLogEvent.DetailId, size));
                return ishPublishLogObjects;
            } catch (Exception ex) {
                LogService.ErrorException(null, ex);
                throw;
            } finally {
                LogService.MethodExit();
            }
        }

        /// <summary>
        /// The caller's ishPublishLogRef must equal the DetailId of the output's current log event.
        /// Example: when the current event has DetailId 42 and the caller passes 17,
        /// ObjectHasBeenReplacedException is thrown instead of bytes being returned. Reading then
        /// goes through EventMonitor with offSet and size passed by ref.
        /// </summary>
        public void GetNextPublishLogObjectChunkByIshLngRef(long lngRef, long ishPublishLogRef, ref long offSet, ref int size, out byte[] outBytes) {
            try {
                LogService.MethodEnter(false);
                var publicationOutputObject = PublicationOutputObject.Get(lngRef, true, out var informationSet);
                IshEvent publishLogEvent = GetPublishLogEvent(publicationOutputObject, informationSet);
                if (publishLogEvent == null || publishLogEvent.DetailId != ishPublishLogRef) {
                    string publishLogRef = ishPublishLogRef.ToString(CultureInfo.InvariantCulture);
                    throw new ObjectHasBeenReplacedException(publishLogRef, "('" + publishLogRef + "' is not the publish log of this publication output)");
                }

                EventMonitor eventMonitor = new EventMonitor();
                eventMonitor.GetNextEventDetailDataChunk(ishPublishLogRef, ref offSet, ref size, out outBytes);
            } catch (Exception ex) {
                LogService.ErrorException(null, ex);
                throw;
            } finally {
                LogService.MethodExit();
            }
        }

        /// <summary>
        /// Finds the publish log of an output. It populates PublishEventId and returns null when
        /// that id is empty. Otherwise it takes the event's progress id, keeps only detail events
        /// whose data type is CommandOutput, requests their data size, and returns the one with the
        /// highest DetailId, or null when none match.
        /// </summary>
        private IshEvent GetPublishLogEvent(PublicationOutputObject publicationOutputObject, Dalvovia.RalreRa.Components.PublicationObjects.PublicationInformationSet informationSet) {
            FieldSet fieldSet = new FieldSet();
            fieldSet.Add(CardTypeElement.CTPUBLICATIONOUTPUT, FieldNames.PublishEventId);
            PopulatorService populator = new PopulatorService();
            populator.Fill(informationSet, fieldSet);
            string publishEventId = publicationOutputObject.PublicationOutput.FieldValues[FieldNames.PublishEventId].ToString();
            if (string.IsNullOrEmpty(publishEventId)) {
                return null;
            }

            EventMonitor eventMonitor = new EventMonitor();
            long progressId = eventMonitor.GetProgressId(publishEventId);
            IshEventFilterFields ishFieldsEventFilter = new IshEventFilterFields();
            // The enum is compared through its integer value, written as an invariant-culture
            // string in a one-item list.
            ishFieldsEventFilter.Add(new IshEventFilterField(FieldNames.EventDataType, ISHEventMonitorLevel.Detail, FilterFieldValueOperator.Equal, new UniqueStringList(((int)EventDataType.CommandOutput).ToString(CultureInfo.InvariantCulture))));
            IshEventRequestedFields requestedEventFields = new IshEventRequestedFields();
            requestedEventFields.Add(new IshEventRequestedField(FieldNames.EventDataSize, ISHEventMonitorLevel.Detail, IshValueType.value));
            UniqueLongList progressIds = new UniqueLongList();
            progressIds.Add(progressId);
            var resultSet = eventMonitor.RetrieveEventsByProgressIds(progressIds, EventLevel.Progress, -1, ishFieldsEventFilter, requestedEventFields);
            if (resultSet.Count == 0) {
                return null;
            }

            // When several command-output details exist, only the one with the highest DetailId is
            // returned.
            return resultSet.GetEventWithHighestDetailId();
        }

        /// <summary>
        /// Returns an entry keyed by lngRef when the output has a publish report, and an empty
        /// collection otherwise.
        /// </summary>
        public IshPublishReportDataObjects GetPublishReportInfoByIshLngRef(long lngRef) {
            try {
                LogService.MethodEnter(false);
                PublicationOutputObject publicationOutputObject = PublicationOutputObject.Get(lngRef, true, out var informationSet);
                if (publicationOutputObject.PublicationOutput.TryGetReport(informationSet, out var report)) {
                    IshPublishReportDataObjects ishPublishReportDataObjects = new IshPublishReportDataObjects();
                    ishPublishReportDataObjects.Add(lngRef, new IshPublishReportDataObject(report));
                    return ishPublishReportDataObjects;
                }

                return new IshPublishReportDataObjects();
            } catch (Exception ex) {
                LogService.ErrorException(null, ex);
                throw;
            } finally {
                LogService.MethodExit();
            }
        }

        /// <summary>
        /// The caller's report reference must equal the current report's Element, otherwise
        /// ObjectHasBeenReplacedException names both. An output without a report throws
        /// PublicationContainsNoStatusReportException. The stream is opened and disposed on each
        /// call.
        /// </summary>
        public void GetNextPublishReportChunkByIshLngRef(long lngRef, string ishPublishReportRef, ref long offSet, ref int size, out byte[] outBytes) {
            try {
                LogService.MethodEnter(false);
                PublicationOutputObject publicationOutputObject = PublicationOutputObject.Get(lngRef, true, out var informationSet);
                if (publicationOutputObject.PublicationOutput.TryGetReport(informationSet, out var report)) {
                    if (report.Element != ishPublishReportRef) {
                        throw new ObjectHasBeenReplacedException(ishPublishReportRef, "('" + ishPublishReportRef + "' is replaced by '" + report.Element + "')");
                    }

                    using (DatabaseStream dataStream = report.GetStream()) {
                        GetNextChunk(dataStream, ref offSet, ref size, out outBytes);
                    }
                } else {
                    throw new PublicationContainsNoStatusReportException();
                }
            } catch (Exception ex) {
                LogService.ErrorException(null, ex);
                throw;
            } finally {
                LogService.MethodExit();
            }
        }

        /// <summary>
        /// Builds the field definitions for the three levels (Logical, Version, Language) of the
        /// given type. For each level's card type, every field definition not in the private list
        /// becomes an IshFieldDefinition. Each of the retrievable, creatable and updatable flags is
        /// true only when the field is absent from that mode's system-field list; filterable is
        /// true only when the field is among the minimal field definitions.
        /// </summary>
        internal override IshTypeDefinition GetIshTypeDefinition(ISHType ishType, Dalvovia.RalreRa.Components.Settings.Extension.MetadataBindings metadataBindings, bool enableSmartTagging) {
            var timer = LogService.MethodEnter("ishType", ishType.ToStringFast());
            IshTypeDefinition result = new IshTypeDefinition(ishType);
            try {
                // Fields in this list are skipped completely and get no definition on any level.
                List<string> privateSystemFields = GetPrivateSystemFields();
                privateSystemFields.Add("FANCESTOR"); // Technically not private, but useless for PublicationOutput
                // Each list comes from InitializeSystemFields, so an override of that method
                // changes the flags computed here.
                List<string> readFields = InitializeSystemFields(crudMode.Read);
                List<string> createFields = InitializeSystemFields(crudMode.Create);
                List<string> updateFields = InitializeSystemFields(crudMode.Update);
                foreach (ISHLevel ishLevel in new List<ISHLevel>() { ISHLevel.Logical, ISHLevel.Version, ISHLevel.Language }) {
                    CardTypeElement cardTypeElement = Enumerations.ToCardTypeElement(ishType, ishLevel);
                    FieldDefinitions minimalCrudFields = GetMinimalFieldDefinitions(cardTypeElement);
                    foreach (IFieldDefinition fieldDefinition in GetFieldDefinitions(cardTypeElement)) {
                        if (privateSystemFields.Contains(fieldDefinition.Element)) continue;
                        bool ishFieldsRetrievable = !readFields.Contains(fieldDefinition.Element);
                        bool ishFieldsCreatable = !createFields.Contains(fieldDefinition.Element);
                        bool ishFieldsUpdatable = !updateFields.Contains(fieldDefinition.Element);
                        bool ishFieldsFilterable = minimalCrudFields.Exists(fieldDefinition.Element);
                        MetadataBindingProperties ishFieldMetadataBindingProperties = MetadataBindingHelper.GetMetadataBindingProperties(metadataBindings, fieldDefinition, enableSmartTagging, ishType);
                        // The read-access, user-group and object-language fields go through a
                        // constructor that takes one more boolean; false is passed where the other
                        // call passes ishFieldsFilterable.
                        if (fieldDefinition.Element == FieldNames.ReadAccess || fieldDefinition.Element == FieldNames.UserGroups || fieldDefinition.Element == FieldNames.ObjectLanguage) {
                            result.Add(new IshFieldDefinition(fieldDefinition, ishLevel, ishFieldsRetrievable, ishFieldsCreatable, ishFieldsUpdatable, false, false, false, false, ishFieldMetadataBindingProperties.SourceRef));
                        } else {
                            result.Add(new IshFieldDefinition(fieldDefinition, ishLevel, ishFieldsRetrievable, ishFieldsCreatable, ishFieldsUpdatable, false, ishFieldsFilterable, false, ishFieldMetadataBindingProperties.SourceRef));
                        }
                    }
                }

                return result;
            } catch (Exception ex) {
                LogService.ErrorException(null, ex);
                throw;
            } finally {
                LogService.MethodExit(timer);
            }
        }

        /// <summary>
        /// Returns a new list on each call, so a caller can add entries, as the type definition
        /// does with FANCESTOR, without affecting later callers.
        /// </summary>
        private List<string> GetPrivateSystemFields() {
            return new List<string> {
                "FISHPUBREPORT", 
                "FISHCONTEXTS", 
                "DOC-VERSION-MULTI-LNG",
                "LNG-VERSION"
            };
        }

        /// <summary>
        /// Read and Update share the same base list, Update also adds the language-combination
        /// field, and all modes end with the private fields. Example: Create yields only the 4
        /// private entries, Read yields 23 plus 4 = 27, and Update 28.
        /// </summary>
        protected override List<string> InitializeSystemFields(crudMode crudMode) {
            var list = new List<string>();
            if (crudMode == crudMode.Read || crudMode == crudMode.Update) {
                list.Add("FISHMODIFIEDON");
                list.Add(FieldNames.PublicationReleased);
                list.Add("FISHUNPUBLISHEVENTID");
                list.Add(FieldNames.PublishEventId); 
                list.Add(FieldNames.Publisher);
                list.Add("FISHPUBSTARTDATE");
                list.Add("FISHPUBENDDATE");
                list.Add("FISHOUTPUTFORMATREF");
                list.Add(FieldNames.Name);
                list.Add(FieldNames.Ancestor);
                list.Add(FieldNames.Version);
                list.Add(FieldNames.BranchNumber);
                list.Add(FieldNames.LogicalId);
                list.Add(FieldNames.StatusType);
                list.Add(FieldNames.ObjectLanguage);
                list.Add(FieldNames.RevisionCounter);
                list.Add(FieldNames.RevisionLog);
                list.Add(FieldNames.ElectronicDocument);
                list.Add(FieldNames.Revisions);
                list.Add(FieldNames.CreatedOn);
                list.Add(FieldNames.ModifiedOn);
                list.Add(FieldNames.ReadAccess);
                list.Add(FieldNames.UserGroups);
            }
            if (crudMode == crudMode.Update) {
                list.Add(FieldNames.PublicationOutputLanguageCombination);
            }

            foreach (var privateSystemField in GetPrivateSystemFields())
                list.Add(privateSystemField);
            return list;
        }

        /// <summary>
        /// Logical-level update. The plugin engine is created before the transaction and reports
        /// which extra fields it needs through returnMetadata. Inside a Required scope the set is
        /// locked, and the requested, required and plugin fields are populated. Required values are
        /// checked, values are set, plugins run, and everything is flushed before event tasks are
        /// submitted and the scope completes. The engine is disposed in finally on every path.
        /// </summary>
        private void SetMetadata(PublicationInformationSet informationSet, PublicationLogical publicationLogical, IshFields ishFields, IshRequiredCurrentFields ishRequiredCurrentFields) {
            var timer = LogService.MethodEnter("logicalId", publicationLogical.Element);
            WritePluginEngine pluginEngine = null;
            try {
                Dalvovia.RalreRa.Configuration.Setup.CardTypeSetup.CardTypes cardTypes = informationSet.GetCardTypes();
                PublicationOutputContext publicationPluginEngineContext = new PublicationOutputContext(publicationLogical, CurrentAction.SetMetadata);
                pluginEngine = CreateWritePluginEngine(publicationPluginEngineContext, out string returnMetadata);
                IshRequestedFields ishPluginRequestedFields = new IshRequestedFields(returnMetadata);
                using (TransactionScope ts = TransactionScopeFactory.Create(TransactionScopeOption.Required)) {
                    informationSet.Lock();
                    FieldSet fieldSet = new FieldSet();
                    FieldSetFactory.AppendToFieldSet(fieldSet, ishFields, cardTypes);
                    FieldSetFactory.AppendToFieldSet(fieldSet, ishRequiredCurrentFields, cardTypes);
                    FieldSetFactory.AppendToFieldSet(fieldSet, ishPluginRequestedFields, cardTypes);
                    // Adds any further fields the update needs on the logical object, so they are
                    // loaded in the same Fill.
                    MetadataValidation.AddAdditionalFieldsForUpdate(fieldSet, publicationLogical);
                    PopulatorService populator = new PopulatorService();
                    populator.Fill(informationSet, fieldSet);
                    // The comparison runs after Fill, because it needs the stored values of the
                    // required fields.
                    ValidateCurrentMetadataIsAsRequired(publicationLogical, ishRequiredCurrentFields);

                    foreach (IshField ishMetadataField in ishFields) {
                        publicationLogical.SetFieldValue(GetFieldValue(ishMetadataField, publicationLogical, null));
                    }
                    // Plugins run after the caller's values are applied and before the flush, so
                    // their changes are stored in the same flush.
                    pluginEngine.RunPlugins();
                    DepositorService depositor = new DepositorService();
                    depositor.Flush(informationSet);
                    // Queued event tasks are submitted inside the scope, after the flush and
                    // before Complete.
                    publicationPluginEngineContext.GetEventQueue().SubmitAddedTasks();
                    ts.Complete();
                }

            } catch (Exception ex) {
                LogService.ErrorException(null, ex);
                throw;
            } finally {
                pluginEngine?.Dispose();
                LogService.MethodExit(timer);
            }
        }

        /// <summary>
        /// Version-level update, following the logical overload's order. Fields may target only the
        /// Logical or Version level; a field on any other level throws
        /// RalreRaInvalidOperationException, and because this happens before the flush and before
        /// Complete, nothing is stored.
        /// </summary>
        private void SetMetadata(PublicationInformationSet informationSet, PublicationObject publicationObject, IshFields ishFields, IshRequiredCurrentFields ishRequiredCurrentFields) {
            var timer = LogService.MethodEnter(new[] { "logicalId", "version" }, new object[] { publicationObject.LogicalId, publicationObject.VersionNumber });
            WritePluginEngine pluginEngine = null;
            try {
                Dalvovia.RalreRa.Configuration.Setup.CardTypeSetup.CardTypes cardTypes = informationSet.GetCardTypes();
                PublicationOutputContext publicationPluginEngineContext = new PublicationOutputContext(publicationObject, CurrentAction.SetMetadata);
                pluginEngine = CreateWritePluginEngine(publicationPluginEngineContext, out string returnMetadata);
                IshRequestedFields ishPluginRequestedFields = new IshRequestedFields(returnMetadata);
                using (TransactionScope ts = TransactionScopeFactory.Create(TransactionScopeOption.Required)) {
                    informationSet.Lock();
                    FieldSet fieldSet = new FieldSet();
                    FieldSetFactory.AppendToFieldSet(fieldSet, ishFields, cardTypes);
                    FieldSetFactory.AppendToFieldSet(fieldSet, ishRequiredCurrentFields, cardTypes);
                    FieldSetFactory.AppendToFieldSet(fieldSet, ishPluginRequestedFields, cardTypes);
                    MetadataValidation.AddAdditionalFieldsForUpdate(fieldSet, publicationObject.Logical);
                    MetadataValidation.AddAdditionalFieldsForUpdate(fieldSet, publicationObject.Version);
                    PopulatorService populator = new PopulatorService();
                    populator.Fill(informationSet, fieldSet);
                    ValidateCurrentMetadataIsAsRequired(publicationObject.Logical, ishRequiredCurrentFields);
                    ValidateCurrentMetadataIsAsRequired(publicationObject.Version, ishRequiredCurrentFields);

                    foreach (IshField ishMetadataField in ishFields) {
                        switch (ishMetadataField.IshLevel) {
                            case ISHLevel.Logical:
                                publicationObject.Logical.SetFieldValue(GetFieldValue(ishMetadataField, publicationObject.Logical, null));
                                break;
                            case ISHLevel.Version:
                                publicationObject.Version.SetFieldValue(GetFieldValue(ishMetadataField, publicationObject.Version, null));
                                break;
                            default:
                                throw new RalreRaInvalidOperationException($"Level {ishMetadataField.IshLevel} is not expected in the current application state.");
                        }
                    }
                    pluginEngine.RunPlugins();
                    // The field check runs after the plugins, so values set by plugins are
                    // validated as well.
                    MetadataValidation.ValidateUpdatingPublicationObjectFields(informationSet, publicationObject);
                    DepositorService depositor = new DepositorService();
                    depositor.Flush(informationSet);
                    publicationPluginEngineContext.GetEventQueue().SubmitAddedTasks();
                    ts.Complete();
                }
            } catch (Exception ex) {
                LogService.ErrorException(null, ex);
                throw;
            } finally {
                pluginEngine?.Dispose();
                LogService.MethodExit(timer);
            }
        }

        /// <summary>
        /// Language-level update, the main write path for outputs. The engine is initialized with
        /// the context and its blob context before the transaction. Inside the scope, the populate,
        /// check and apply steps are followed by workflow transition checks, plugins, a second
        /// transition check, and the status-dependent side effects. A single final flush stores all
        /// of it.
        /// </summary>
        private void SetMetadata(PublicationInformationSet informationSet, PublicationOutputObject publicationOutputObject, IshFields ishFields, IshRequiredCurrentFields ishRequiredCurrentFields, TransactionScopeOption transactionScopeOption = TransactionScopeOption.Required) {
            var timer = LogService.MethodEnter(
                    new[] { "logicalId", "version", "outputFormat", "languageCombination", "ishlngref" },
                    new object[]
                    {
                        publicationOutputObject.LogicalId,
                        publicationOutputObject.VersionNumber,
                        publicationOutputObject.OutputFormat.ToString(IshValueType.value, false),
                        publicationOutputObject.LanguageCombination,
                        publicationOutputObject.PublicationOutput.CardId
                    });
            WritePluginEngine pluginEngine = null;
            try {
                Dalvovia.RalreRa.Configuration.Setup.CardTypeSetup.CardTypes cardTypes = informationSet.GetCardTypes();
                pluginEngine = CreateWritePluginEngine();
                PublicationOutputContext pluginEngineContext = new PublicationOutputContext(publicationOutputObject, CurrentAction.SetMetadata);
                pluginEngine.InitializePlugins(pluginEngineContext, pluginEngineContext.BlobContext, out string returnMetadata);
                IshRequestedFields ishPluginRequestedFields = new IshRequestedFields(returnMetadata);
                LogService.TimerLap(timer, "PluginEngine & PluginEngineContext initialized");
                // The caller picks the option: bulk SetMetadata uses RequiresNew so each output
                // commits on its own; other callers use Required.
                using (TransactionScope ts = TransactionScopeFactory.Create(transactionScopeOption)) {
                    informationSet.Lock();
                    FieldSet fieldSet = new FieldSet();
                    FieldSetFactory.AppendToFieldSet(fieldSet, ishFields, cardTypes);
                    FieldSetFactory.AppendToFieldSet(fieldSet, ishRequiredCurrentFields, cardTypes);
                    FieldSetFactory.AppendToFieldSet(fieldSet, ishPluginRequestedFields, cardTypes);
                    MetadataValidation.AddAdditionalFieldsForUpdate(fieldSet, publicationOutputObject.Logical);
                    MetadataValidation.AddAdditionalFieldsForUpdate(fieldSet, publicationOutputObject.Version);
                    MetadataValidation.AddAdditionalFieldsForUpdate(fieldSet, publicationOutputObject.PublicationOutput);
                    PopulatorService populator = new PopulatorService(); // No conditionfilters here
                    populator.Fill(informationSet, fieldSet);
                    ValidateCurrentMetadataIsAsRequired(publicationOutputObject.Logical, ishRequiredCurrentFields);
                    ValidateCurrentMetadataIsAsRequired(publicationOutputObject.Version, ishRequiredCurrentFields);
                    ValidateCurrentMetadataIsAsRequired(publicationOutputObject.PublicationOutput, ishRequiredCurrentFields);
                    LogService.TimerLap(timer, "All metadata retrieved");
                    // Each field is routed to the level it names. Only Logical, Version and
                    // Language are accepted; any other level throws before anything is flushed.
                    foreach (IshField ishMetadataField in ishFields) {
                        switch (ishMetadataField.IshLevel) {
                            case ISHLevel.Logical:
                                publicationOutputObject.Logical.SetFieldValue(GetFieldValue(ishMetadataField, publicationOutputObject.Logical, null));
                                break;
                            case ISHLevel.Version:
                                publicationOutputObject.Version.SetFieldValue(GetFieldValue(ishMetadataField, publicationOutputObject.Version, null));
                                break;
                            case ISHLevel.Language:
                                publicationOutputObject.PublicationOutput.SetFieldValue(GetFieldValue(ishMetadataField, publicationOutputObject.PublicationOutput, null));
                                break;
                            default:
                                throw new RalreRaInvalidOperationException($"Level {ishMetadataField.IshLevel} is not expected in the current application state.");
                        }
                    }
                    MetadataValidation.ValidateUpdatingPublicationOutputIsAllowed(publicationOutputObject);
                    // Possible target statuses are computed after the caller's values are set, and
                    // the transition is checked before the plugins run, so a status change not
                    // allowed for the user's roles fails early.
                    WorkflowEngine directStatusUpdateEngine = WorkflowEngine.Create(TargetStatus.Publication);
                    Lov possibleTargetStatuses = directStatusUpdateEngine.GetPossibleTargetStatuses(publicationOutputObject, GetUserRoleLabels());
                    publicationOutputObject.PublicationOutput.CheckValidStatusTransition(possibleTargetStatuses);
                    LogService.TimerLap(timer, "Metadata set");
                    pluginEngine.RunPlugins();
                    LogService.TimerLap(timer, "Body plugins executed");
                    bool statusUpdatedByUser = false;
                    // oldPublicationOutputStatus is the live status field: its OriginalValue is
                    // the status before this call and its Value the new one.
                    LOVFieldValue oldPublicationOutputStatus = publicationOutputObject.PublicationOutput.Status;
                    // After the plugins the transition is checked again if the status changed,
                    // because plugins may have changed it. statusUpdatedByUser is set only in that
                    // case and drives all the side effects below.
                    if (oldPublicationOutputStatus.IsUpdated()) {
                        possibleTargetStatuses = directStatusUpdateEngine.GetPossibleTargetStatuses(publicationOutputObject, GetUserRoleLabels());
                        publicationOutputObject.PublicationOutput.CheckValidStatusTransition(possibleTargetStatuses);
                        statusUpdatedByUser = true;
                    }
                    MetadataValidation.MarkPublicationOutputOutOfDate(publicationOutputObject);
                    MetadataValidation.ValidateUpdatingPublicationObjectFields(informationSet, publicationOutputObject.PublicationObject);
                    LogService.TimerLap(timer, "Checks executed");
                    // Leaving the Publishing status stamps the publish end date with the block
                    // timestamp.
                    if (statusUpdatedByUser && oldPublicationOutputStatus.OriginalValue.Element == PublicationOutputStatusNames.Publishing) {
                        publicationOutputObject.PublicationOutput.SetFieldValue(FieldValueFactory.CreateFieldValue("FISHPUBENDDATE", BlockTimeStampHelper.Get()));
                    }
                    // The switch is on the new status value. Most cases act only when the status
                    // changed in this call; the UnpublishPending and Released cases also run their
                    // checks when the status was already set.
                    switch (oldPublicationOutputStatus.Value.Element) {
                        // Entering PublishPending starts a new publish: start date now, end date
                        // cleared, publisher set to the current user's card id.
                        case PublicationOutputStatusNames.PublishPending: {
                                if (statusUpdatedByUser) {
                                    publicationOutputObject.PublicationOutput.SetFieldValue(FieldValueFactory.CreateFieldValue("FISHPUBSTARTDATE", BlockTimeStampHelper.Get()));
                                    publicationOutputObject.PublicationOutput.SetFieldValue(FieldValueFactory.CreateFieldValue("FISHPUBENDDATE", (string)null));
                                    publicationOutputObject.PublicationOutput.SetFieldValue(FieldValueFactory.CreateFieldValue(FieldNames.Publisher, Authorization.Current.UserCardId));
                                }
                                break;
                            }
                        // Entering Publishing resets the same three fields as PublishPending.
                        case PublicationOutputStatusNames.Publishing: {
                                if (statusUpdatedByUser) {
                                    publicationOutputObject.PublicationOutput.SetFieldValue(FieldValueFactory.CreateFieldValue("FISHPUBSTARTDATE", BlockTimeStampHelper.Get()));
                                    publicationOutputObject.PublicationOutput.SetFieldValue(FieldValueFactory.CreateFieldValue("FISHPUBENDDATE", (string)null));
                                    publicationOutputObject.PublicationOutput.SetFieldValue(FieldValueFactory.CreateFieldValue(FieldNames.Publisher, Authorization.Current.UserCardId));
                                }
                                break;
                            }
                        // A cancel from UnpublishPending only clears the unpublish event id. A
                        // cancel from any other status requires the publisher check and then
                        // clears start date, end date and publish event id.
                        case PublicationOutputStatusNames.PublishingCancelled: {
                                if (statusUpdatedByUser) {
                                    if (oldPublicationOutputStatus.OriginalValue.Element == PublicationOutputStatusNames.UnpublishPending) {
                                        publicationOutputObject.PublicationOutput.SetFieldValue(FieldValueFactory.CreateFieldValue("FISHUNPUBLISHEVENTID", ""));
                                    } else { // Cancelled from another state
                                        ValidateRequireUserNameValidationRule(publicationOutputObject,
                                            LocalizedStrings.PublicationOutput_SetMetadata_Error_UserIsNotPublisher,
                                            new [] { "VPRIVILEGESYSTEMADMINISTRATOR", "VPRIVILEGESYSTEMADMINISTRATOR" });
                                        publicationOutputObject.PublicationOutput.SetFieldValue(FieldValueFactory.CreateFieldValue("FISHPUBSTARTDATE", (string)null));
                                        publicationOutputObject.PublicationOutput.SetFieldValue(FieldValueFactory.CreateFieldValue("FISHPUBENDDATE", (string)null));
                                        publicationOutputObject.PublicationOutput.SetFieldValue(FieldValueFactory.CreateFieldValue(FieldNames.PublishEventId, ""));
                                    }
                                }
                                break;
                            }
                        // Entering a deploying status sets FISHPUBISDEPLOYED to TRUE. The
                        // UnpublishPending case later requires this flag.
                        case PublicationOutputStatusNames.DeployingDraft: {
                                if (statusUpdatedByUser) {
                                    publicationOutputObject.PublicationOutput.SetFieldValue(FieldValueFactory.CreateFieldValue("FISHPUBISDEPLOYED", BooleanNames.True, true));
                                }
                                break;
                            }
                        case PublicationOutputStatusNames.DeployingReleaseCandidate: {
                                if (statusUpdatedByUser) {
                                    publicationOutputObject.PublicationOutput.SetFieldValue(FieldValueFactory.CreateFieldValue("FISHPUBISDEPLOYED", BooleanNames.True, true));
                                }
                                break;
                            }
                        // Runs whenever the new status is UnpublishPending, whether or not it
                        // changed in this call; the output must be deployed, otherwise the rule
                        // fails.
                        case PublicationOutputStatusNames.UnpublishPending: {
                                RuleValidator ruleValidator = new RuleValidator(new List<IValidationRule> { new RequireIsDeployedValidationRule() });
                                IValidationContext validationContext = CreateValidationContext(publicationOutputObject);
                                ruleValidator.Validate(validationContext);
                                break;
                            }
                        // A Released status needs the version's baseline to be frozen, or
                        // BaselineNotReleasedException is thrown. On the change itself, the
                        // version's released flag is set to the BOOLEAN TRUE value, the end date
                        // is stamped and the status type becomes Released.
                        case PublicationOutputStatusNames.Released: {
                                if (!Dalvovia.RalreRa.Components.BaselineObjects.Baseline.Get(publicationOutputObject.Version.BaselineFieldValue.Value.Element).IsFrozen) {
                                    throw new BaselineNotReleasedException();
                                }
                                if (statusUpdatedByUser) {
                                    LOVValue trueLOV = new LOVValueManagement().GetLOVValue(GetLovDefinition("BOOLEAN").Id, "TRUE");
                                    publicationOutputObject.Version.SetFieldValue(FieldValueFactory.CreateFieldValue(FieldNames.PublicationReleased, trueLOV));
                                    publicationOutputObject.PublicationOutput.SetFieldValue(FieldValueFactory.CreateFieldValue("FISHPUBENDDATE", BlockTimeStampHelper.Get()));
                                    publicationOutputObject.PublicationOutput.SetFieldValue(FieldValueFactory.CreateFieldValue(FieldNames.StatusType, (int)StatusType.Released));
                                }
                                break;
                            }
                        // Going back from Released to PublishedDraft needs one of the listed
                        // privileges and sets the status type to Draft. It then counts this
                        // version's outputs whose stored status type is still Released; that query
                        // runs before this output's Draft value is flushed.
                        case PublicationOutputStatusNames.PublishedDraft: {
                                if (statusUpdatedByUser && oldPublicationOutputStatus.OriginalValue.Element == PublicationOutputStatusNames.Released) {
                                    ValidateRequirePrivilegeValidationRule(new[] {
                                        "VPRIVILEGEUNRELEASEPUBLICATIONOUTPUT",
                                        "VPRIVILEGESYSTEMADMINISTRATOR"
                                    });
                                    publicationOutputObject.PublicationOutput.SetFieldValue(FieldValueFactory.CreateFieldValue(FieldNames.StatusType, (int)StatusType.Draft));
                                    var selectorService = new PublicationOutputSelectorService(ISHLevel.Language);
                                    var statusTypeFilter = Dalvovia.RalreRa.Core.Factories.FilterFieldValueFactory.Generate(FieldNames.StatusType, ISHLevel.Language, ((int)StatusType.Released).ToString(CultureInfo.InvariantCulture));
                                    UniqueLongList versionRefs = new UniqueLongList(publicationOutputObject.PublicationObject.Version.CardId);
                                    selectorService.Filter(out var resultSet, versionRefs, ISHLevel.Version, statusTypeFilter);
                                    LogService.Info($"Number of released output of {publicationOutputObject.LogicalId}-{publicationOutputObject.VersionNumber} is {resultSet.Count}");
                                    // Example: a single match that is this output means no other
                                    // output of the version stays released, so the version flag is
                                    // cleared, the set is flushed and the baseline is unfrozen if
                                    // possible. With two matches the version stays released.
                                    if (resultSet.Count == 1 && resultSet[0].LanguageCardId == publicationOutputObject.PublicationOutput.CardId) {
                                        // No others release language is OK to unreleased, currently released is is released
                                        publicationOutputObject.Version.SetFieldValue(FieldValueFactory.CreateFieldValue(FieldNames.PublicationReleased, BooleanNames.False, true));
                                        var depositor = new DepositorService();
                                        depositor.Flush(informationSet);
                                        var baseline = new Baseline();
                                        baseline.TryUnfreeze(publicationOutputObject.Baseline, false);
                                    }
                                }
                                break;
                            }
                    }
                    LogService.TimerLap(timer, "Extra system publish fields are set");
                    // A second depositor flushes all extra status fields in one pass. This happens
                    // also when the PublishedDraft branch has already flushed.
                    DepositorService depositor1 = new DepositorService();
                    depositor1.Flush(informationSet);
                    LogService.TimerLap(timer, "Updated metadata");
                    pluginEngineContext.GetEventQueue().SubmitAddedTasks();
                    ts.Complete();
                }
            } catch (Exception ex) {
                LogService.ErrorException(null, ex);
                throw;
            } finally {
                pluginEngine?.Dispose();
                LogService.MethodExit(timer);
            }
        }

        /// <summary>
        /// Same as the public lngRef SetMetadata, but the loaded output is returned, so Publish and
        /// Unpublish can read event ids from it after the update.
        /// </summary>
        private void SetMetadata(long lngRef, IshFields ishFields, IshRequiredCurrentFields ishRequiredCurrentFields, out PublicationOutputObject publicationOutputObject) {
            var timer = LogService.MethodEnter(true);
            string previousValue = Core.Helpers.BlockTimeStampHelper.Set();
            try {
                publicationOutputObject = PublicationOutputObject.Get(lngRef, true, out var informationSet);
                ValidateDenyReadOnlyValidationRule(publicationOutputObject);
                SetMetadata(informationSet, publicationOutputObject, ishFields, ishRequiredCurrentFields);
            } catch (Exception ex) {
                LogService.ErrorException(null, ex);
                throw;
            } finally {
                BlockTimeStampHelper.Reset(previousValue);
                LogService.MethodExit(timer);
            }
        }

        /// <summary>
        /// Deletes a logical object. The block timestamp is set and reset only when the logical
        /// level was the one requested, so calls made inside a version delete keep the timestamp of
        /// the outer call. Plugins run before any cascade. When the logical level was requested and
        /// versions exist, each version is deleted first, unless configuration forbids deleting a
        /// logical object that still has versions.
        /// </summary>
        private void Delete(Dalvovia.RalreRa.Components.PublicationObjects.PublicationInformationSet informationSet, PublicationLogical publicationLogical, IshRequiredCurrentFields ishRequiredCurrentFields, ISHLevel originalLevel) {
            var timer = LogService.MethodEnter(true);
            string previousValue = string.Empty;
            if (originalLevel == ISHLevel.Logical) {
                previousValue = Core.Helpers.BlockTimeStampHelper.Set();
            }

            try {
                Dalvovia.RalreRa.Configuration.Setup.CardTypeSetup.CardTypes cardTypes = informationSet.GetCardTypes();
                using (TransactionScope ts = GetTransactionScope(TransactionScopeOption.Required)) {
                    informationSet.Lock();
                    FieldSet fieldSet = new FieldSet();
                    FieldSetFactory.AppendToFieldSet(fieldSet, ishRequiredCurrentFields, cardTypes);
                    DeletePublicationOutputContext pluginEngineContext = new DeletePublicationOutputContext(publicationLogical, CurrentAction.Delete, PluginTypesConverter.ConvertIshLevel(originalLevel));
                    DeletePluginEngine deletePluginEngine = CreateDeletePluginEngine(pluginEngineContext, out string returnMetadata);
                    AppendPluginWorkingSetToFieldSet(fieldSet, returnMetadata, cardTypes);
                    PopulatorService populator = new PopulatorService();
                    populator.Fill(informationSet, fieldSet);
                    ValidateCurrentMetadataIsAsRequired(publicationLogical, ishRequiredCurrentFields);
                    deletePluginEngine.RunPlugins();
                    if (originalLevel == ISHLevel.Logical) {
                        PublicationOutputSelectorService selectorService = new PublicationOutputSelectorService(ISHLevel.Version);
                        selectorService.Filter(out var versionObjectResultSet, new UniqueStringList(publicationLogical.Element));
                        if (versionObjectResultSet.Count > 0) {
                            // With this setting on, deleting a logical object that still has
                            // versions fails instead of cascading.
                            if (ProjectConfiguration.Current.PublicationOutputDeleteDenyExpandedLogicalObjectDelete) {
                                throw new RalreRaInvalidOperationException("Deleting the object including versions and languages is not allowed (DALVOVIA_RALRERA_PublicationOutputDelete_DenyExpandedLogicalObjectDelete)");
                            }
                            Dalvovia.RalreRa.Components.PublicationObjects.PublicationInformationSet publicationVersions = Dalvovia.RalreRa.Components.Factories.InformationSetFactory.GeneratePublicationInformationSet(versionObjectResultSet);
                            foreach (var publicationVersion in publicationVersions.PublicationObjects) {
                                // Versions are deleted with checkExistingBranches false and
                                // originalLevel Logical. That level also stops each version delete
                                // from trying to delete this logical object again.
                                Delete(publicationVersions, publicationVersion, ishRequiredCurrentFields, false, originalLevel);
                            }
                        }
                    }
                    // The logical object is flagged only after its versions are handled, and the
                    // flush stores the flag together with the other changes in this set.
                    publicationLogical.FlagForDeletion();
                    DepositorService depositor = new DepositorService();
                    depositor.Flush(informationSet);
                    pluginEngineContext.GetEventQueue().SubmitAddedTasks();
                    ts.Complete();
                }
            } catch (Exception ex) {
                LogService.ErrorException(null, ex);
                throw;
            } finally {
                if (originalLevel == ISHLevel.Logical) {
                    BlockTimeStampHelper.Reset(previousValue);
                }
                LogService.MethodExit(timer);
            }
        }

        /// <summary>
        /// Deletes a version and all of its outputs. A version that is in use by a project, has
        /// branches (when checked), has its released flag set, or has a frozen baseline cannot be
        /// deleted. Outputs are deleted before the plugins run. When the version was deleted
        /// directly and it is the last version, the logical object is deleted too.
        /// </summary>
        private void Delete(Dalvovia.RalreRa.Components.PublicationObjects.PublicationInformationSet informationSet, PublicationObject publicationObject, IshRequiredCurrentFields ishRequiredCurrentFields, bool checkExistingBranches, ISHLevel originalLevel) {
            var timer = LogService.MethodEnter(true);
            string previousValue = string.Empty;
            if (originalLevel == ISHLevel.Version) {
                previousValue = Core.Helpers.BlockTimeStampHelper.Set();
            }

            try {
                Dalvovia.RalreRa.Configuration.Setup.CardTypeSetup.CardTypes cardTypes = informationSet.GetCardTypes();
                using (TransactionScope ts = GetTransactionScope(TransactionScopeOption.Required)) {
                    informationSet.Lock();
                    FieldSet fieldSet = new FieldSet();
                    FieldSetFactory.AppendToFieldSet(fieldSet, ishRequiredCurrentFields, cardTypes);
                    // Adds the version fields the delete checks need to the same Fill.
                    MetadataValidation.AddAdditionalFieldsForDelete(fieldSet, publicationObject.Version);
                    DeletePublicationOutputContext pluginEngineContext = new DeletePublicationOutputContext(publicationObject, CurrentAction.Delete, PluginTypesConverter.ConvertIshLevel(originalLevel));
                    DeletePluginEngine deletePluginEngine = CreateDeletePluginEngine(pluginEngineContext, out string returnMetadata);
                    AppendPluginWorkingSetToFieldSet(fieldSet, returnMetadata, cardTypes);
                    PopulatorService populator = new PopulatorService();
                    populator.Fill(informationSet, fieldSet);
                    ValidateCurrentMetadataIsAsRequired(publicationObject.Logical, ishRequiredCurrentFields);
                    ValidateCurrentMetadataIsAsRequired(publicationObject.Version, ishRequiredCurrentFields);
                    // The project, branch, released and baseline checks all run inside the
                    // OverrideSecurity scope; the output lookup and deletes after it run outside
                    // that scope.
                    using (new OverrideSecurity()) {
                        Project.CheckPublicationVersionInUseByProject(publicationObject);
                        if (checkExistingBranches) {
                            // Branches are found with a Like filter on the branch number. Example:
                            // version 3 gives the pattern 3.%, which matches branch numbers
                            // starting with 3. such as 3.1.
                            FilterFieldValue branchNrChildren = Dalvovia.RalreRa.Core.Factories.FilterFieldValueFactory.Generate(FieldNames.BranchNumber, ISHLevel.Version, publicationObject.VersionNumber + ".%", FilterFieldValueOperator.Like);
                            PublicationOutputSelectorService selectorService = new PublicationOutputSelectorService(ISHLevel.Version);
                            selectorService.Filter(out var branchObjectResultSet, new UniqueStringList(publicationObject.LogicalId), null, null, null, null, null, branchNrChildren);
                            if (branchObjectResultSet.Count > 0) {
                                throw new VersionContainsBranchException();
                            }
                        }

                        // The version's released flag blocks the delete, whatever the state of the
                        // outputs.
                        if (((LOVFieldValue)publicationObject.Version.FieldValues[FieldNames.PublicationReleased]).Value.Element == BooleanNames.True) {
                            throw new ObjectIsReleasedException(publicationObject.ObjectName);
                        }

                        if (Dalvovia.RalreRa.Components.BaselineObjects.Baseline.Get(publicationObject.Version.BaselineFieldValue.Value.Element).IsFrozen) {
                            throw new BaselineAlreadyReleasedException();
                        }
                    }

                    PublicationOutputSelectorService outputSelectorService = new PublicationOutputSelectorService(ISHLevel.Language);
                    // All outputs of this version are found by logical id and version number, and
                    // each is deleted with the same original level, so none of them resets the
                    // block timestamp.
                    var versionFilter = CoreFilterFieldValueFactory.GenerateVersionFilterFieldValue(publicationObject.VersionNumber.ToString());
                    outputSelectorService.Filter(out var languageObjectResultSet, new UniqueStringList(publicationObject.LogicalId), versionFilter);
                    Dalvovia.RalreRa.Components.PublicationObjects.PublicationInformationSet publicationOutputs = Dalvovia.RalreRa.Components.Factories.InformationSetFactory.GeneratePublicationInformationSet(languageObjectResultSet);
                    foreach (var publicationOutput in publicationOutputs.PublicationOutputObjects) {
                        Delete(publicationOutputs, publicationOutput, ishRequiredCurrentFields, originalLevel);
                    }

                    deletePluginEngine.RunPlugins();
                    // The version is not flushed yet, so it is still counted. Example: a logical
                    // object with one version gives a count of 1, and the logical object is
                    // deleted with empty required fields. A version delete reached from the
                    // logical level skips this step.
                    if (originalLevel != ISHLevel.Logical && FindAllVersionObjects(publicationObject.LogicalId, cardTypes).Count <= 1) {
                        Delete(informationSet, publicationObject.Logical, IshRequiredCurrentFields.Empty, originalLevel);
                    }
                    publicationObject.Version.FlagForDeletion();
                    DepositorService depositor = new DepositorService();
                    depositor.Flush(informationSet);
                    pluginEngineContext.GetEventQueue().SubmitAddedTasks();
                    ts.Complete();
                }
            } catch (Exception ex) {
                LogService.ErrorException(null, ex);
                throw;
            } finally {
                if (originalLevel == ISHLevel.Version) {
                    BlockTimeStampHelper.Reset(previousValue);
                }
                LogService.MethodExit(timer);
            }
        }

        /// <summary>
        /// Deletes one output. Outputs whose status type is Released, or whose status is Publishing
        /// or PublishPending, cannot be deleted. Plugins run before the output is flagged and
        /// flushed.
        /// </summary>
        private void Delete(Dalvovia.RalreRa.Components.PublicationObjects.PublicationInformationSet informationSet, Dalvovia.RalreRa.Components.PublicationObjects.PublicationOutputObject publicationOutputObject, IshRequiredCurrentFields ishRequiredCurrentFields, ISHLevel originalLevel) {
            var timer = LogService.MethodEnter(true);
            string previousValue = string.Empty;
            if (originalLevel == ISHLevel.Language) {
                previousValue = Core.Helpers.BlockTimeStampHelper.Set();
            }

            try {
                Dalvovia.RalreRa.Configuration.Setup.CardTypeSetup.CardTypes cardTypes = informationSet.GetCardTypes();
                using (TransactionScope ts = GetTransactionScope(TransactionScopeOption.Required)) {
                    informationSet.Lock();
                    FieldSet fieldSet = new FieldSet();
                    FieldSetFactory.AppendToFieldSet(fieldSet, ishRequiredCurrentFields, cardTypes);
                    MetadataValidation.AddAdditionalFieldsForDelete(fieldSet, publicationOutputObject.PublicationOutput);
                    DeletePublicationOutputContext pluginEngineContext = new DeletePublicationOutputContext(publicationOutputObject, CurrentAction.Delete, PluginTypesConverter.ConvertIshLevel(originalLevel));
                    DeletePluginEngine deletePluginEngine = CreateDeletePluginEngine(pluginEngineContext, out string returnMetadata);
                    AppendPluginWorkingSetToFieldSet(fieldSet, returnMetadata, cardTypes);
                    PopulatorService populator = new PopulatorService();
                    populator.Fill(informationSet, fieldSet);
                    ValidateCurrentMetadataIsAsRequired(publicationOutputObject.Logical, ishRequiredCurrentFields);
                    ValidateCurrentMetadataIsAsRequired(publicationOutputObject.Version, ishRequiredCurrentFields);
                    ValidateCurrentMetadataIsAsRequired(publicationOutputObject.PublicationOutput, ishRequiredCurrentFields);
                    // This check reads the numeric status type field, not FISHPUBSTATUS; an output
                    // that was released and then set back to Draft passes it.
                    if (((NumberFieldValue)publicationOutputObject.PublicationOutput.FieldValues[FieldNames.StatusType]).Value == (int)StatusType.Released) {
                        throw new ObjectIsReleasedException(publicationOutputObject.ObjectName);
                    }

                    LOVFieldValue pubStatus = publicationOutputObject.PublicationOutput.Status;
                    if (pubStatus.Value.Element == PublicationOutputStatusNames.Publishing || pubStatus.Value.Element == PublicationOutputStatusNames.PublishPending) {
                        throw new InvalidStatusForActionException();
                    }

                    deletePluginEngine.RunPlugins();
                    publicationOutputObject.PublicationOutput.FlagForDeletion();
                    DepositorService depositor = new DepositorService();
                    depositor.Flush(informationSet);
                    pluginEngineContext.GetEventQueue().SubmitAddedTasks();
                    ts.Complete();
                }
            } catch (Exception ex) {
                LogService.ErrorException(null, ex);
                throw;
            } finally {
                if (originalLevel == ISHLevel.Language) {
                    BlockTimeStampHelper.Reset(previousValue);
                }
                LogService.MethodExit(timer);
            }
        }

        /// <summary>
        /// Only the language-level required fields are compared on the output card; logical and
        /// version levels have their own calls.
        /// </summary>
        protected virtual void ValidateCurrentMetadataIsAsRequired(Dalvovia.RalreRa.Components.PublicationObjects.PublicationOutput publicationOutput, IshRequiredCurrentFields ishRequiredCurrentFields) {
            ValidateCurrentMetadataIsAsRequired(publicationOutput, ISHLevel.Language, ishRequiredCurrentFields[ISHLevel.Language]);
        }

        /// <summary>
        /// Gets a list of all publication outputs contained in one or more baselines
        /// </summary>
        /// <param name="baselines"></param>
        /// <param name="ishFieldsRequestedMetadata">Requested metadata parameters of interest</param>
        /// <returns>IshObjects from publication references</returns>
        private IshObjects UsingBaseline(CardValues baselines, IshRequestedFields ishFieldsRequestedMetadata) {
            PublicationObjectList.Get(baselines, out var informationSet);
            var fieldSet = FieldSetFactory.Generate(ishFieldsRequestedMetadata, informationSet.GetCardTypes(), true);
            PopulatorService populator = new PopulatorService();
            populator.Fill(informationSet, fieldSet);
            IshObjects ishObjects = new IshObjects();
            IshObjectFactory.GenerateIshObjects(informationSet, ref ishObjects);
            return ishObjects;
        }

        /// <summary>
        /// Populates the status field first, because the workflow engine computes the allowed
        /// targets from the current status, the user's role labels and the activity filter.
        /// </summary>
        private IshLovs GetPossibleTargetStatuses(Dalvovia.RalreRa.Components.PublicationObjects.PublicationInformationSet informationSet, PublicationOutputObject publicationOutputObject, ActivityFilter activityFilter) {
            FieldSet fieldSet = new FieldSet();
            fieldSet.Add(publicationOutputObject.PublicationOutput.CardTypeElement, FieldNames.PublicationOutputStatus);
            PopulatorService populator = new PopulatorService();
            populator.Fill(informationSet, fieldSet);
            var workflowAccess = WorkflowEngine.Create(TargetStatus.Publication);
            return new IshLovs(workflowAccess.GetPossibleTargetStatuses(publicationOutputObject, GetUserRoleLabels(), activityFilter));
        }

        /// <summary>
        /// Retrieves the publication version for the given logical id and version; a non-exact version resolves to the latest matching version.
        /// </summary>
        /// <param name="logicalId">mandatory for a publication version retrieval</param>
        /// <param name="ishVersion">ishVersion is not allowed to be null</param>
        /// <param name="writable"></param>
        /// <param name="throwIfNotFound">Will raise the exception </param>
        /// <param name="informationSet"></param>
        /// <returns></returns>
        /// <exception cref="ObjectNotFoundException">When exists parameter not defined and object cannot be found</exception>
        private Dalvovia.RalreRa.Components.PublicationObjects.PublicationObject GetVersionObject(string logicalId, ref IshVersion ishVersion, bool writable, bool throwIfNotFound, out Dalvovia.RalreRa.Components.PublicationObjects.PublicationInformationSet informationSet) {
            // An empty version always throws, whatever throwIfNotFound says.
            if (ishVersion.IsEmpty()) {
                VersionIsMandatoryException newEx = new VersionIsMandatoryException();
                newEx.Parameters.Add("reason", "Version is mandatory when Metadata XML contains fields of the level 'version'.");
                throw newEx;
            }

            string objectName = Dalvovia.RalreRa.Components.PublicationObjects.PublicationVersion.GetObjectName(logicalId, ishVersion.ToString());
            PublicationOutputSelectorService selectorService = new PublicationOutputSelectorService(ISHLevel.Version);
            ObjectFilterResultSet resultSet;
            Dalvovia.RalreRa.Components.PublicationObjects.PublicationObject publicationObject;
            // An exact number is matched on version and branch number and looked up by logical id
            // plus version string. Otherwise the latest version matching the given number is
            // selected and looked up by logical id alone.
            if (ishVersion.VersionNumber.IsExactVersionNumber) {
                StringFilterFieldValue versionFieldValue = CoreFilterFieldValueFactory.GenerateVersionFilterFieldValue(ishVersion);
                StringFilterFieldValue branchNumberFieldValue = CoreFilterFieldValueFactory.GenerateBranchNumberFilterFieldValue(ishVersion);
                selectorService.Filter(out resultSet, new UniqueStringList(logicalId), versionFieldValue, branchNumberFieldValue);
                informationSet = Dalvovia.RalreRa.Components.Factories.InformationSetFactory.GeneratePublicationInformationSet(resultSet);
                if (!informationSet.PublicationObjects.TryGetValue(logicalId, ishVersion.ToString(), out publicationObject)) {
                    if (throwIfNotFound) {
                        throw new ObjectNotFoundException("publication version", objectName, "pv", objectName);
                    }
                    return null;
                }
            } else {
                selectorService.FilterLatestVersion(out resultSet, logicalId, ishVersion.VersionNumber);
                informationSet = Dalvovia.RalreRa.Components.Factories.InformationSetFactory.GeneratePublicationInformationSet(resultSet);
                if (!informationSet.PublicationObjects.TryGetValue(logicalId, out publicationObject)) {
                    if (throwIfNotFound) {
                        throw new ObjectNotFoundException("publication version", objectName, "pv", objectName);
                    }
                    return null;
                }
                // The caller's ishVersion is replaced with the found version number, so a caller
                // that passed a non-exact version learns which one was used.
                ishVersion = new IshVersion(ishVersion.ObjectName, publicationObject.VersionNumber.ToString(), false);
            }
            // The read-only rule runs only for writable lookups and after the object was found; a
            // missing object has already returned or thrown.
            if (writable) {
                ValidateDenyReadOnlyValidationRule(publicationObject);
            }
            return publicationObject;
        }

        /// <summary>
        /// Retrieves the publication output for the given logical id, version, output format and language combination; a non-exact version resolves to the latest matching version.
        /// </summary>
        /// <param name="logicalId">mandatory for a publication output retrieval</param>
        /// <param name="ishVersion">ishVersion is not allowed to be null</param>
        /// <param name="outputFormat"></param>
        /// <param name="languageCombination"></param>
        /// <param name="writable"></param>
        /// <param name="throwIfNotFound">Will raise the exception </param>
        /// <param name="informationSet"></param>
        /// <returns></returns>
        /// <exception cref="ObjectNotFoundException">When exists parameter not defined and object cannot be found</exception>
        private Dalvovia.RalreRa.Components.PublicationObjects.PublicationOutputObject GetPublicationOutputObject(string logicalId, ref IshVersion ishVersion, IshLovValue outputFormat, IshLanguageCombination languageCombination, bool writable, bool throwIfNotFound, out Dalvovia.RalreRa.Components.PublicationObjects.PublicationInformationSet informationSet) {
            if (ishVersion.IsEmpty()) {
                VersionIsMandatoryException newEx = new VersionIsMandatoryException();
                newEx.Parameters.Add("reason", "Version is mandatory when Metadata XML contains fields of the level 'lng'.");
                throw newEx;
            }

            if (outputFormat.IsEmpty()) {
                throw new RequiredParameterNotFoundException("outputFormat", "");
            }

            if (languageCombination.IsEmpty()) {
                throw new RequiredParameterNotFoundException("languageCombination", "");
            }

            string objectName = Dalvovia.RalreRa.BorderControl.IshObject.IshObjectPublicationOutput.GetObjectName(logicalId, ishVersion, outputFormat, languageCombination);
            CardFilterFieldValue outputFormatFieldValue = GenerateOutputFormatFilterFieldValue(outputFormat.LovValue);
            StringFilterFieldValue languageCombinationFieldValue = GenerateLanguageCombinationFilterFieldValue(languageCombination);
            PublicationOutputSelectorService selectorService = new PublicationOutputSelectorService(ISHLevel.Language);
            ObjectFilterResultSet resultSet;
            Dalvovia.RalreRa.Components.PublicationObjects.PublicationOutputObject publicationOutputObject;
            if (ishVersion.VersionNumber.IsExactVersionNumber) {
                StringFilterFieldValue versionFieldValue = CoreFilterFieldValueFactory.GenerateVersionFilterFieldValue(ishVersion);
                StringFilterFieldValue branchNumberFieldValue = CoreFilterFieldValueFactory.GenerateBranchNumberFilterFieldValue(ishVersion);
                selectorService.Filter(out resultSet, new UniqueStringList(logicalId), versionFieldValue, branchNumberFieldValue, outputFormatFieldValue, languageCombinationFieldValue);
                informationSet = Dalvovia.RalreRa.Components.Factories.InformationSetFactory.GeneratePublicationInformationSet(resultSet);
                if (!informationSet.PublicationOutputObjects.TryGetValue(logicalId, ishVersion.ToString(), outputFormat.Element, languageCombination.ToString(), out publicationOutputObject)) {
                    if (throwIfNotFound) {
                        throw new ObjectNotFoundException("publication output", objectName, "po", objectName);
                    }
                    return null;
                }
            } else {
                selectorService.FilterLatestVersion(out resultSet, logicalId, ishVersion.VersionNumber, outputFormatFieldValue, languageCombinationFieldValue);
                informationSet = Dalvovia.RalreRa.Components.Factories.InformationSetFactory.GeneratePublicationInformationSet(resultSet);
                if (!informationSet.PublicationOutputObjects.TryGetValue(logicalId, string.Empty, outputFormat.Element, languageCombination.ToString(), out publicationOutputObject)) {
                    if (throwIfNotFound) {
                        throw new ObjectNotFoundException("publication output", objectName, "po", objectName);
                    }
                    return null;
                }
                // As in GetVersionObject, a non-exact version passed by the caller is replaced
                // with the version of the output that was found.
                ishVersion = new IshVersion(ishVersion.ObjectName, publicationOutputObject.VersionNumber.ToString(), false);
            }
            if (writable) {
                ValidateDenyReadOnlyValidationRule(publicationOutputObject);
            }
            return publicationOutputObject;
        }

        /// <summary>
        /// Retrieves the publication output revision
        /// </summary>
        /// <param name="lngRef">ISHLngRef ID</param>
        /// <param name="requiredRevisionId"></param>
        /// <returns>The publication output revision object</returns>
        private Dalvovia.RalreRa.Components.PublicationObjects.PublicationOutputRevisionObject GetPublicationOutputRevisionObject(long lngRef, string requiredRevisionId) {
            // The information set from Get is not needed, so only the revision object is returned.
            return Dalvovia.RalreRa.Components.PublicationObjects.PublicationOutputRevisionObject.Get(lngRef, requiredRevisionId, out var informationSet);
        }

        /// <summary>
        /// Gets the metadata based on a populated infomration of IshObjects
        /// </summary>
        /// <param name="informationSet"></param>
        /// <param name="ishFieldsRequestedMetadata">Requested metadata parameters of interest</param>
        /// <param name="includeActions"></param>
        /// <param name="ishParentFolder"></param>
        /// <returns></returns>
        private IshObjects GetMetadata(Dalvovia.RalreRa.Components.PublicationObjects.PublicationInformationSet informationSet, IshRequestedFields ishFieldsRequestedMetadata, bool includeActions, IIshFolder ishParentFolder) {
            var fieldSet = FieldSetFactory.Generate(ishFieldsRequestedMetadata, informationSet.GetCardTypes(), false);
            if (includeActions) {
                AddValidationFields(fieldSet, informationSet);
            }

            PopulatorService populator = new PopulatorService();
            populator.Fill(informationSet, fieldSet);
            IshObjects ishObjects = new IshObjects();
            IshObjectFactory.GenerateIshObjects(informationSet, ref ishObjects);
            if (includeActions) {
                foreach (BaseIshObject ishObject in ishObjects) {
                    var poIshObject = ishObject as IshObjectPublicationOutput;
                    if (poIshObject != null) {
                        ishObject.AvailableActions = ActionProvider.Value.GetActions(GetDeepestLevelComponent(poIshObject), ishParentFolder);
                    }
                }
            }

            return ishObjects;
        }

        /// <summary>
        /// Add validation fields to specified informationset and fieldset.
        /// </summary>
        /// <param name="fieldSet">fieldSet used for fill populator</param>
        /// <param name="informationSet">information set to query</param>
        private void AddValidationFields(FieldSet fieldSet, InformationSet informationSet) {
            // The status, status-type and deployed fields are added on language card types and the
            // released flag on version card types. They are loaded with the requested fields
            // whenever actions are included.
            foreach (var cardType in informationSet.GetCardTypes(ISHLevel.Language)) {
                fieldSet.Add(cardType.CardTypeElement, FieldNames.PublicationOutputStatus); // FISHPUBSTATUS
                fieldSet.Add(cardType.CardTypeElement, FieldNames.StatusType); // FISHSTATUSTYPE
                fieldSet.Add(cardType.CardTypeElement, "FISHPUBISDEPLOYED"); // FISHPUBISDEPLOYED
            }

            foreach (var cardType in informationSet.GetCardTypes(ISHLevel.Version)) {
                fieldSet.Add(cardType.CardTypeElement, FieldNames.PublicationReleased);
            }
        }

        /// <summary>
        /// Picks the most specific component in this order: output object, publication object,
        /// output, then the logical object. Example: a version-level result has a publication
        /// object but no output object, so the publication object is returned.
        /// </summary>
        private object GetDeepestLevelComponent(IshObjectPublicationOutput ishObjectComponent) {
            if (ishObjectComponent.PublicationOutputObject != null) {
                return ishObjectComponent.PublicationOutputObject;
            }

            if (ishObjectComponent.PublicationObject != null) {
                return ishObjectComponent.PublicationObject;
            }

            if (ishObjectComponent.PublicationOutput != null) {
                return ishObjectComponent.PublicationOutput;
            }

            return ishObjectComponent.Logical;
        }

        /// <summary>
        /// Returns the first filter on the status type field, cast to a number filter, or null when
        /// there is none.
        /// </summary>
        private NumberFilterFieldValue GetStatusTypeFilterValue(FilterFieldValues metadataFilterFieldValues) {
            foreach (FilterFieldValue filterFieldValue in metadataFilterFieldValues) {
                if (filterFieldValue.FieldDefinition.Element == FieldNames.StatusType) {
                    return (NumberFilterFieldValue)filterFieldValue;
                }
            }

            return null;
        }
        /// <summary>
        /// Picks the values used to narrow a selector's first query. Version, branch, output format
        /// and language combination are taken only with the Equal or In operator. Status type is
        /// taken with any operator. The first filter on any other field is kept as
        /// firstFilterFieldValue. The result is true when at least one value was taken. A later
        /// match of the same kind replaces an earlier one.
        /// </summary>
        private bool GetStartingFilterValues(FilterFieldValues metadataFilterFieldValues, out StringFilterFieldValue version, out StringFilterFieldValue branchNumber, out CardFilterFieldValue outputFormat, out StringFilterFieldValue languageCombination, out NumberFilterFieldValue statusType, out FilterFieldValue firstFilterFieldValue) {
            bool found = false;
            version = null;
            branchNumber = null;
            outputFormat = null;
            languageCombination = null;
            statusType = null;
            firstFilterFieldValue = null;
            foreach (FilterFieldValue publicationFilterFieldValue in metadataFilterFieldValues) {
                switch (publicationFilterFieldValue.FieldDefinition.Element) {
                    case FieldNames.Version:
                        // A version filter with another operator, such as Like, is neither taken
                        // here nor used as the first other filter; only Refine applies it.
                        if (publicationFilterFieldValue.IshOperator == FilterFieldValueOperator.Equal ||
                            publicationFilterFieldValue.IshOperator == FilterFieldValueOperator.In) {
                            version = (StringFilterFieldValue)publicationFilterFieldValue;
                            found = true;
                        }

                        break;
                    case FieldNames.BranchNumber:
                        if (publicationFilterFieldValue.IshOperator == FilterFieldValueOperator.Equal ||
                            publicationFilterFieldValue.IshOperator == FilterFieldValueOperator.In) {
                            branchNumber = (StringFilterFieldValue)publicationFilterFieldValue;
                            found = true;
                        }
                        break;
                    case FieldNames.OutputFormat:
                        if (publicationFilterFieldValue.IshOperator == FilterFieldValueOperator.Equal ||
                            publicationFilterFieldValue.IshOperator == FilterFieldValueOperator.In) {
                            outputFormat = (CardFilterFieldValue)publicationFilterFieldValue;
                            found = true;
                        }

                        break;
                    case FieldNames.PublicationOutputLanguageCombination:
                        if (publicationFilterFieldValue.IshOperator == FilterFieldValueOperator.Equal ||
                            publicationFilterFieldValue.IshOperator == FilterFieldValueOperator.In) {
                            languageCombination = (StringFilterFieldValue)publicationFilterFieldValue;
                            found = true;
                        }

                        break;
                    case FieldNames.StatusType:
                        statusType = (NumberFilterFieldValue)publicationFilterFieldValue;
                        found = true;
                        break;
                    default:
                        if (firstFilterFieldValue == null) {
                            firstFilterFieldValue = publicationFilterFieldValue;
                            found = true;
                        }
                        break;
                }
            }

            return found;
        }

        /// <summary>
        /// A null format yields no filter, so callers skip that part of the filter.
        /// </summary>
        private CardFilterFieldValue GenerateOutputFormatFilterFieldValue(LOVValue outputFormat) {
            if (outputFormat == null) {
                return null;
            }

            return (CardFilterFieldValue)CoreFilterFieldValueFactory.GenerateCardFilter(FieldNames.OutputFormat, ISHLevel.Language, Dalvovia.RalreRa.Components.OutputFormat.GetCardValue(outputFormat));
        }

        /// <summary>
        /// A null combination or one without languages yields no filter.
        /// </summary>
        private StringFilterFieldValue GenerateLanguageCombinationFilterFieldValue(IshLanguageCombination languageCombination) {
            if (languageCombination == null) {
                return null;
            }

            if (languageCombination.Languages.Count == 0) {
                return null;
            }

            return (StringFilterFieldValue)Dalvovia.RalreRa.Core.Factories.FilterFieldValueFactory.Generate(FieldNames.PublicationOutputLanguageCombination, ISHLevel.Language, languageCombination.ToString());
        }

        /// <summary>
        /// Counts every version of the logical object without filtering on version number. The
        /// version delete uses the count to decide whether the logical object goes too.
        /// </summary>
        private static ObjectFilterResultSet FindAllVersionObjects(string logicalId, CardTypes cardTypes) {
            ObjectFilterResultSet resultSet;
            PublicationOutputSelectorService selectorService = new PublicationOutputSelectorService(ISHLevel.Version);
            selectorService.Filter(out resultSet, logicalId, cardTypes);
            return resultSet;
        }

        /// <summary>
        /// Created on first access for each PublicationOutput instance and reused afterwards.
        /// Lazy's default mode runs the factory once even under concurrent access. The
        /// configuration card is loaded once, for the feature toggle helper.
        /// </summary>
        private Lazy<IActionProvider> ActionProvider { get; } = new Lazy<IActionProvider>(() => {
            var configurationCard = Dalvovia.RalreRa.Components.Settings.ConfigurationCard.Get(out var informationSet);
            return new ActionProvider(new ActionFilter(new ValidationContextFactory(), new FeatureToggleHelper(configurationCard)));
        });
    }
}
