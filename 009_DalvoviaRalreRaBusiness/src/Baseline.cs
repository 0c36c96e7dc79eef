/*
 * Maintains baselines, which are sets of logical id and version entries, and builds deliverable
 * reports from them. Most write methods follow one path: set a block timestamp, open a
 * TransactionScope, lock the information set, populate fields together with the write plugins'
 * working set, set values, run the plugins, flush through DepositorService, apply entry changes
 * through the private Update, then submit the queued plugin events. Report methods pair a
 * BaselineReportConfiguration with a BaselineContribution and run ExpandAndComplete, which walks
 * references level by level and handles illustrations in a later pass. Freeze and CleanUp expand
 * the baseline for each publication that uses it to decide which entries are used.
 */
using Dalvovia.RalreRa.Business.MetadataBindingObjects.Helpers;
using Dalvovia.RalreRa.Business.Plugins;
using Dalvovia.RalreRa.Business.Validation;
using Dalvovia.RalreRa.Business.Validation.Rules;
using Dalvovia.RalreRa.BorderControl;
using Dalvovia.RalreRa.BorderControl.Base;
using Dalvovia.RalreRa.BorderControl.Factories;
using Dalvovia.RalreRa.BorderControl.Fields;
using Dalvovia.RalreRa.BorderControl.Helpers;
using Dalvovia.RalreRa.BorderControl.IshBaseline;
using Dalvovia.RalreRa.BorderControl.IshObject;
using Dalvovia.RalreRa.BorderControl.Settings;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Interfaces;
using Dalvovia.RalreRa.Configuration.Setup.CardTypeSetup;
using Dalvovia.RalreRa.Core;
using Dalvovia.RalreRa.Core.Baseline;
using Dalvovia.RalreRa.Core.Baseline.Depositor;
using Dalvovia.RalreRa.Core.Baseline.Selector;
using Dalvovia.RalreRa.Core.FieldValueObjects;
using Dalvovia.RalreRa.Core.FieldValueObjects.Base;
using Dalvovia.RalreRa.Core.FilterFieldValueObjects;
using Dalvovia.RalreRa.Core.Helpers;
using Dalvovia.RalreRa.Core.Identity;
using Dalvovia.RalreRa.Core.Interfaces;
using Dalvovia.RalreRa.Core.Management;
using Dalvovia.RalreRa.Core.Services.Depositor;
using Dalvovia.RalreRa.Core.Services.Populator;
using Dalvovia.RalreRa.Core.Services.Selector;
using Dalvovia.RalreRa.Core.Services.Selector.FilterResultSet;
using Dalvovia.RalreRa.Plugins.Host;
using Dalvovia.Utilities.Common;
using Dalvovia.Utilities.Common.Exceptions;
using Dalvovia.Utilities.Common.Exceptions.RelatedInfo;
using Dalvovia.Utilities.Logging.Tokens;
using System;
using System.Collections.Generic;
using System.Transactions;
using Dalvovia.RalreRa.Business.Base;
using Dalvovia.RalreRa.Business.Factories;
using Dalvovia.RalreRa.Business.Interfaces;
using Dalvovia.RalreRa.Business.Utilities;
using Dalvovia.RalreRa.Components;
using Dalvovia.RalreRa.Components.Base;
using Dalvovia.RalreRa.Components.BaselineObjects;
using Dalvovia.RalreRa.Components.ComponentObjects;
using Dalvovia.RalreRa.Components.ComponentObjects.Base;
using Dalvovia.RalreRa.Components.ComponentObjects.Illustration;
using Dalvovia.RalreRa.Components.Factories;
using Dalvovia.RalreRa.Components.PublicationObjects;
using Dalvovia.RalreRa.Components.Settings.Extension;
using Dalvovia.RalreRa.Plugins.SDK;

using Dalvovia.Utilities.Names;
using Dalvovia.RalreRa.Configuration.Common;
using MetadataBindingHelper = Dalvovia.RalreRa.Business.MetadataBindingObjects.Helpers.MetadataBindingHelper;
using IshValueType = Dalvovia.RalreRa.Configuration.IshValueType;
namespace Dalvovia.RalreRa.Business {
    /// <summary>
    /// Defines a set of methods to maintain baselines
    /// </summary>
    public class Baseline : BusinessSystemClass, IBaseline, IBusinessClass {
        /// <summary>
        /// Level used for baseline fields. The field definitions, activity filters and the
        /// ModifiedOn existence check in this class all address baseline fields at ISHLevel.None,
        /// the level this constant holds.
        /// </summary>
        private const ISHLevel BaselineLevel = ISHLevel.None;

        #region Private members
        /// <summary>
        /// Per-instance cache from a mapped entry source to its value in the DBASELINEENTRYSOURCE
        /// list, filled lazily by GetBaselineEntrySourceLovValue. Entries are only ever added, so
        /// one Baseline instance looks up each mapped source at most once. A new instance starts
        /// empty and repeats the lookups.
        /// </summary>
        private readonly Dictionary<BaselineEntrySource, LOVValue> _baselineEntrySourceList;

        /// <summary>
        /// Maps a concrete auto-complete mode to its value in the DBASELINECOMPLETEMODE list. The
        /// value is wrapped first as a component LovValue and then as an IshLovValue. Only
        /// ISHFirstVersion, ISHLatestReleased and ISHLatestAvailable have a value. None, and any
        /// integer cast to the enum outside its members, reach the default branch and throw
        /// NotImplementedException.
        /// </summary>
        internal static IshLovValue ConvertBaselineCompleteMode(AutoCompleteMode autoCompleteMode) {
            // A new management object is created on each call, so nothing is cached between
            // conversions, unlike the entry-source values of this class.
            LOVValueManagement lovValueManagement = new LOVValueManagement();
            // The list id is read from the current project configuration before the switch. Each
            // case then only supplies its value element, and each passes true as the lookup's
            // third argument.
            long lovId = ProjectConfiguration.Current.GetLOVDefinition("DBASELINECOMPLETEMODE").Id;
            switch (autoCompleteMode) {
                case AutoCompleteMode.ISHFirstVersion:
                    return new IshLovValue(new Dalvovia.RalreRa.Components.LovObjects.LovValue(lovValueManagement.GetLOVValue(lovId, "VBASELINECOMPLETEMODEFIRSTVERSION", true)));
                case AutoCompleteMode.ISHLatestReleased:
                    return new IshLovValue(new Dalvovia.RalreRa.Components.LovObjects.LovValue(lovValueManagement.GetLOVValue(lovId, "VBASELINECOMPLETEMODELATESTRELEASED", true)));
                case AutoCompleteMode.ISHLatestAvailable:
                    return new IshLovValue(new Dalvovia.RalreRa.Components.LovObjects.LovValue(lovValueManagement.GetLOVValue(lovId, "VBASELINECOMPLETEMODELATESTAVAILABLE", true)));
                default:
                    // Reached by AutoCompleteMode.None, which the report methods use to mean no
                    // completion at all. That mode therefore has no stored list value here.
                    throw new Dalvovia.Utilities.Common.Exceptions.NotImplementedException("Unknown Baseline.AutoCompleteMode");
            }
        }
        #endregion

        #region Constructor method
        /// <summary>
        /// Runs the base constructor, then creates the empty entry-source cache. The body does
        /// nothing else; all list lookups wait until an entry source is first needed.
        /// </summary>
        public Baseline() : base() {
            this._baselineEntrySourceList = new Dictionary<BaselineEntrySource, LOVValue>();
        }
        #endregion

        #region Public static members
        /// <summary>
        /// Default recursive expansion of baselines has no depth limit
        /// </summary>
        public const int RecursiveDefaultLevel = -1;

        /// <summary>
        /// The very first level of a recursive expansion
        /// </summary>
        const int RecursiveFirstLevelNumber = 0;
        #endregion

        #region IBaseline Members

        /// <summary>
        /// Create an empty baseline with specified name
        /// </summary>
        /// <param name="baselineName">name of the baseline</param>
        /// <param name="userGroup">LOVValue of a UserGroup that owns this baseline or Empty. If none specified the item doesn't belong to a usergroup (pass Empty not a nodegroup with empty value)</param>
        /// <returns>element string of the baseline</returns>
        public string Create(string baselineName, IshLovValue userGroup) {
            // The name is validated before logging starts and before the block timestamp is set,
            // so a rejected name throws out of this method with no timestamp token to reset.
            // ValidateHelper's return value replaces the argument, so whatever it produces under
            // StringConformMode.Name is the name that gets stored.
            baselineName = ValidateName("baselineName", baselineName, false);
            TimerToken enterToken = LogService.MethodEnter(true);
            // Set returns a token that the finally block passes back to Reset. Between the two
            // calls, BlockTimeStampHelper.Get and GetUTC supply the dates written by the steps
            // below.
            string createPropagation = BlockTimeStampHelper.Set();
            try {
                string element;
                // TransactionScopeOption.Required joins an ambient transaction if one exists and
                // otherwise starts one. The internal Create refuses to run without
                // Transaction.Current, so this scope is what makes that call possible. Complete is
                // reached only when Create returns normally. If Create throws, the scope is
                // disposed without Complete and the work is rolled back.
                using (TransactionScope scope = GetTransactionScope(TransactionScopeOption.Required)) {
                    // An empty BaselineContentEntries sends the internal Create down its
                    // metadata-only plugin path and skips the entry insert, so the result is a
                    // baseline with no entries.
                    element = Create(baselineName, userGroup, new BaselineContentEntries(), CurrentAction.Create);
                    scope.Complete();
                }
                // The element string of the new baseline is returned only after the scope has been
                // disposed.
                return element;
            } finally {
                BlockTimeStampHelper.Reset(createPropagation);
                LogService.MethodExit(enterToken);
            }
        }

        /// <summary>
        /// Creates the baseline card and, when entries are given, its entries, inside a transaction
        /// the caller must already hold. The order is: user-group check, build the baseline object,
        /// initialize plugins (with or without item context), run plugins, flush the card, insert
        /// entries keyed by the card id, submit queued plugin events. Public Create passes no
        /// entries and CurrentAction.Create. Copy passes the copied entries and CurrentAction.Copy.
        /// The baseline's Element is returned.
        /// </summary>
        internal string Create(string baselineName, IshLovValue userGroup, BaselineContentEntries baselineContentEntries, CurrentAction currentAction) {
            // Precondition check. Without an ambient transaction this throws before any logging,
            // validation or write, so the card flush and the entry insert below never run outside
            // a transaction.
            if (System.Transactions.Transaction.Current == null) {
                throw new Dalvovia.Utilities.Common.Exceptions.NotImplementedException("Creating the baseline is only implemented when a transaction was already started!");
            }
            try {
                // The returned token is not kept; the finally block closes the log scope with
                // MethodExit(null).
                LogService.MethodEnter(false);
                #region Validation
                Components.UserGroup ug = null;
                // An empty userGroup means the baseline belongs to no group. In that case ug stays
                // null, no write-access check runs, and SetStandardFields receives null.
                if (!userGroup.IsEmpty()) {
                    // The group card is resolved from the LOV value so that its card id can be
                    // checked. The current user needs write access on that group's card to create
                    // a baseline owned by it.
                    ug = Components.UserGroup.Get(userGroup.LovValue);
                    //  Usergroup node level write authorization check if set
                    if (!Authorization.Current.HasWriteAccessOn(ug.CardId)) {
                        // The arguments are the current user name, the user's groups as text, the
                        // requested group value, two empty strings and the CTBASELINE card type.
                        // Nothing has been written when this is thrown, and the generic catch
                        // below logs it.
                        throw new UserCannotCreateObjectException(Authorization.Current.UserName, Authorization.Current.UserGroups.ToString(), userGroup.Value, "", "", "CTBASELINE");
                    }
                }
                #endregion

                // Pass usergroup to structure to create proper batch
                Dalvovia.RalreRa.Components.BaselineObjects.Baseline baseline = new Dalvovia.RalreRa.Components.BaselineObjects.Baseline(baselineName);
                // The resolved group, or null, is passed in before any plugin runs, so the plugins
                // and the flush both see the fields it sets.
                baseline.SetStandardFields(ug);
                // The engine is created without a context here. It is initialized below through
                // one of two InitializePlugins overloads, chosen by whether entries were supplied.
                WritePluginEngine writePluginEngine = CreateWritePluginEngine();
                string workingSet;
                BaselineContext pluginContext;
                // When no BaselineContentEntries were passed around, the plugins get no baseline items context
                if (baselineContentEntries.Count == 0) {
                    // The cast selects the overload that takes only a metadata context, so plugins
                    // get the baseline and the action but no item lists.
                    pluginContext = new BaselineContext(baseline, currentAction);
                    writePluginEngine.InitializePlugins((IPluginEngineWriteMetadataContext)pluginContext, out workingSet);
                } else {
                    // With entries, every supplied entry is presented to plugins as an insert. The
                    // update and delete lists are new, empty collections rather than null.
                    pluginContext = new BaselineContext(baseline, baselineContentEntries, new BaselineContentEntries(), new BaselineContentEntries(), currentAction);
                    // The same context object is passed twice, once as the metadata context and
                    // once as the baseline-items context. The working set returned here is not
                    // appended to a field set, unlike in Update, Freeze and CleanUp.
                    writePluginEngine.InitializePlugins(pluginContext, pluginContext, out workingSet);
                }
                // Plugins run before the card is added to the information set and flushed, so any
                // field they set on the baseline is written by the first flush.
                writePluginEngine.RunPlugins();
                InformationSet informationSet = new InformationSet();
                // A fresh information set holds only the new card, so the flush below writes
                // nothing else.
                informationSet.Add(baseline);

                DepositorService depositorService = new DepositorService();
                // The card is flushed before the entries are inserted. The private Update reads
                // baseline.CardId for every insert action it builds.
                depositorService.Flush(informationSet);
                // Entries are inserted only when some were supplied. When Copy is given a source
                // with no entries, this step is skipped, and the result equals a plain Create
                // except for CurrentAction.Copy in the plugin context.
                if (baselineContentEntries.Count > 0) {
                    Update(baseline, baselineContentEntries, new BaselineContentEntries(), new BaselineContentEntries());
                }
                // Queued plugin tasks are submitted only after both the card and its entries were
                // written. An exception in any earlier step skips submission entirely.
                pluginContext.GetEventQueue().SubmitAddedTasks();

                // Card id and element are logged after the flush, once the card has been written.
                LogService.Debug("Baseline '" + baselineName + "' created [c:" + baseline.CardId + " ce:" + baseline.Element + "]");
                return baseline.Element;
            } catch (DalvoviaException tex) {
                // A predicted duplicate-name error is turned into ObjectAlreadyExistException that
                // carries the requested name. Every other Dalvovia error is rethrown unchanged.
                if ((int)tex.ResourceId == (int)ExceptionConstants.ResourceIds.ObjectAlreadyExist) {
                    // The new exception is built from the original one and the requested name. It
                    // is thrown with throw ex, so its stack trace starts here.
                    ObjectAlreadyExistException ex = new ObjectAlreadyExistException(tex, baselineName);
                    LogService.ErrorException(null, ex);
                    throw ex;
                } else {
                    LogService.ErrorException(null, tex);
                    // A bare throw keeps the original exception and its stack trace.
                    throw;
                }
            } catch (Exception ex) {
                // Exceptions of any other type are logged and rethrown unchanged. The
                // duplicate-name translation applies only to the typed catch above.
                LogService.ErrorException(null, ex);
                throw;
            } finally {
                LogService.MethodExit(null);
            }
        }

        /// <summary>
        /// Create a baseline with the content of an existing baseline
        /// </summary>
        /// <param name="baselineName"></param>
        /// <param name="userGroup"></param>
        /// <param name="sourceBaselineId"></param>
        /// <returns></returns>
        public string Copy(string baselineName, IshLovValue userGroup, string sourceBaselineId) {
            // Same validation as Create: the name is checked and replaced before logging and
            // before the timestamp is set.
            baselineName = ValidateName("baselineName", baselineName, false);
            TimerToken enterToken = LogService.MethodEnter(true);
            string createPropagation = BlockTimeStampHelper.Set();
            try {
                InformationSet sourceInformationSet;
                // The source baseline is loaded before the transaction opens, so this read is not
                // part of the scope. An unknown source id fails here and is logged by the catch
                // below. Only the source card is passed on; its information set is not used.
                Dalvovia.RalreRa.Components.BaselineObjects.Baseline sourceBaseline = Dalvovia.RalreRa.Components.BaselineObjects.Baseline.Get(sourceBaselineId, out sourceInformationSet);
                string element;
                // The Required scope supplies the ambient transaction that both the internal Copy
                // and the internal Create it calls demand.
                using (TransactionScope scope = GetTransactionScope(TransactionScopeOption.Required)) {
                    element = Copy(baselineName, userGroup, sourceBaseline);
                    scope.Complete();
                }
                // The new baseline's element is returned once the completed scope has been
                // disposed.
                return element;
            } catch (Exception ex) {
                LogService.ErrorException(null, ex);
                throw;
            } finally {
                BlockTimeStampHelper.Reset(createPropagation);
                LogService.MethodExit(enterToken);
            }
        }

        /// <summary>
        /// Rebuilds the entries of sourceBaseline as new entries and hands them to the internal
        /// Create with CurrentAction.Copy. Only the logical id and version number of each entry are
        /// carried over; author, dates and source are replaced. Like Create, it throws unless a
        /// transaction is already active.
        /// </summary>
        internal string Copy(string baselineName, IshLovValue userGroup, ILevelCard sourceBaseline) {
            if (System.Transactions.Transaction.Current == null) {
                // This check runs before the source entries are read, so no selector query runs
                // outside a transaction.
                throw new Dalvovia.Utilities.Common.Exceptions.NotImplementedException("Copying the baseline is only implemented when a transaction was already started!");
            }
            BaselineResultSet resultSet;
            BaselineSelector baselineSelector = new BaselineSelector();
            // Reads the entries of the source baseline, by its card id, into resultSet. Each row
            // supplies the LogicalId and VersionNumber kept in the copy.
            baselineSelector.RetrieveBaselineEntries(out resultSet, sourceBaseline.CardId);
            // Read once before the loop, so every copied entry carries the same value as both its
            // creation and modification date.
            DateTime now = BlockTimeStampHelper.Get();
            // The current user's card value becomes the author of each copied entry, whoever
            // authored it in the source.
            CardValue user = Components.User.GetCardValue(Authorization.Current.UserCardId);
            BaselineContentEntries baselineContentEntries = new BaselineContentEntries();
            foreach (var resultEntry in resultSet) {
                // Every copied entry gets the current user as author and the same block timestamp
                // as both creation and modification date. Its source is SaveCopy, whatever
                // source it had in the original baseline.
                baselineContentEntries.Add(new BaselineContentEntry(resultEntry.LogicalId, resultEntry.VersionNumber, user, now, now, BaselineEntrySource.SaveCopy));
            }
            // An empty source gives an empty list here, so Create takes its no-entry path and the
            // copy starts with no entries.
            return Create(baselineName, userGroup, baselineContentEntries, CurrentAction.Copy);
        }

        /// <summary>
        /// Update a baseline by adding, removing or updating baseline entries and element versions.
        /// </summary>
        /// <param name="baselineId">reference of the baseline</param>
        /// <param name="ishBaselineModifications">list of objects with logicalId,version tupel and element version sets.</param>
        /// <returns></returns>
        public void Update(string baselineId, IshBaselineModifications ishBaselineModifications) {
            // This method opens no transaction itself. The internal overload opens its own
            // Required scope, after validation and after the early return for empty modifications.
            TimerToken enterToken = LogService.MethodEnter(true);
            string createPropagation = BlockTimeStampHelper.Set();
            try {
                // allowOnFrozen is false, so callers of the public method cannot change a frozen
                // baseline.
                Update(baselineId, ishBaselineModifications, false);
            } finally {
                BlockTimeStampHelper.Reset(createPropagation);
                LogService.MethodExit(enterToken);
            }
        }

        /// <summary>
        /// Loads the baseline and rejects it when frozen (unless allowOnFrozen is set) or
        /// read-only. It then applies inserts, updates and deletes to the entries while setting
        /// ModifiedOn. Plugins and the depositor see the lists of BaselineModifications, not the
        /// raw input. With nothing to change it returns before opening a transaction.
        /// </summary>
        internal void Update(string baselineId, IshBaselineModifications ishBaselineModifications, bool allowOnFrozen) {
            try {
                LogService.MethodEnter(false);
                #region Validation
                Dalvovia.RalreRa.Components.BaselineObjects.Baseline baseline;
                InformationSet informationSet;
                // Get also yields the information set that is later locked, populated and flushed;
                // the baseline object belongs to that set.
                baseline = Dalvovia.RalreRa.Components.BaselineObjects.Baseline.Get(baselineId, out informationSet);
                // The frozen state is checked before the read-only rule, so a baseline that is
                // both frozen and read-only reports BaselineAlreadyReleasedException.
                if (!allowOnFrozen && baseline.IsFrozen) {
                    throw new BaselineAlreadyReleasedException();
                }
                // The read-only rule throws when the current context may not change this baseline.
                ValidateReadOnlyObject(baseline);
                #endregion

                // Input without items returns here, so no transaction is opened, no lock is taken
                // and ModifiedOn is left untouched.
                if (!ishBaselineModifications.HasBaselineItems()) {
                    LogService.Debug("There are no baseline items to insert, update or remove into '{0}'", baselineId);
                    return;
                }

                using (TransactionScope scope = GetTransactionScope(TransactionScopeOption.Required)) {
                    // The lock is taken inside the scope and before any field is populated or
                    // written.
                    informationSet.Lock();
                    FieldSet modifiedFieldSet = new FieldSet();
                    // ModifiedOn is always in the populated field set because the branch below
                    // assigns it a new value.
                    modifiedFieldSet.Add(CardTypeElement.CTBASELINE, "MODIFIED-ON", true);
                    // BaselineModifications is built from the baseline and the three raw lists.
                    // HasBaselineItems is asked again on its result, so raw input can pass the
                    // first check and still produce nothing here.
                    BaselineModifications modifications = new BaselineModifications(baseline, ishBaselineModifications.ToBeInserted, ishBaselineModifications.ToBeUpdated, ishBaselineModifications.ToBeDeleted);
                    if (modifications.HasBaselineItems()) {
                        // The card types of this baseline's card type are needed to turn the
                        // plugin working set into field definitions.
                        CardTypes cardTypes = CardTypes.Get(baseline.CardType);
                        // The context receives the three lists of BaselineModifications, so
                        // plugins see exactly what the depositor will apply.
                        BaselineContext pluginContext = new BaselineContext(baseline, modifications.ToBeInserted, modifications.ToBeUpdated, modifications.ToBeDeleted, CurrentAction.Update);
                        WritePluginEngine writePluginEngine = CreateWritePluginEngine();
                        string workingSet;
                        writePluginEngine.InitializePlugins(pluginContext, pluginContext, out workingSet);
                        // Fields named in the plugins' working set are added to the populated set,
                        // so plugins find those values loaded when they run.
                        AppendPluginWorkingSetToFieldSet(modifiedFieldSet, workingSet, cardTypes);

                        PopulatorService populatorService = new PopulatorService();
                        // One populate call loads ModifiedOn and every working-set field for the
                        // locked set.
                        populatorService.Fill(informationSet, modifiedFieldSet);
                        // ModifiedOn gets the UTC block timestamp before the plugins run, so
                        // plugins see the new modification date.
                        baseline.SetFieldValue(Dalvovia.RalreRa.Business.Base.BusinessClass.FieldValueFactory.CreateFieldValue(FieldNames.ModifiedOn, BlockTimeStampHelper.GetUTC(), baseline));
                        
                        // Plugins run after all values are in place and before the flush, so their
                        // changes are written together with ModifiedOn.
                        writePluginEngine.RunPlugins();

                        DepositorService depositorService = new DepositorService();
                        // The card is flushed before the entry changes. The private Update then
                        // applies deletes, inserts and updates, in that order.
                        depositorService.Flush(informationSet);
                        Update(baseline, modifications.ToBeInserted, modifications.ToBeUpdated, modifications.ToBeDeleted);
                        // Events are submitted only on the branch that wrote something.
                        pluginContext.GetEventQueue().SubmitAddedTasks();
                    } else {
                        // When BaselineModifications left nothing to do, an info line is logged
                        // and the scope is still completed. Only the lock was taken.
                        LogService.Info("There are no baseline items to insert, update or remove into '{0}'", baselineId);
                    }
                    // Reached on both branches. An exception anywhere above skips it, and the
                    // scope rolls back when disposed.
                    scope.Complete();
                }
            } catch (Exception ex) {
                LogService.ErrorException(null, ex);
                throw;
            } finally {
                LogService.MethodExit(null);
            }
        }

        /// <summary>
        /// Setting metadata on a baseline object.
        /// </summary>
        /// <param name="baselineId">reference of the baseline</param>
        /// <param name="ishFields">list of metadata to set</param>
        /// <remarks>Cannot hold the flag ISHRevisionCreationForBaseline and ISHBaselineAction combination</remarks>
        public void SetMetadata(string baselineId, IshFields ishFields) {
            // Writes caller-supplied metadata on one baseline inside a transaction. Only the
            // read-only state is checked, not the frozen state. The steps are: lock; pass the
            // fields through ProcessMatchingLovField; build a field set from them plus ModifiedOn
            // and the plugins' working set; populate; assign each supplied value; run plugins;
            // flush; submit events.
            TimerToken enterToken = LogService.MethodEnter(true);
            string createPropagation = BlockTimeStampHelper.Set();
            try {
                #region Validation
                Dalvovia.RalreRa.Components.BaselineObjects.Baseline baseline;
                InformationSet informationSet;
                baseline = Dalvovia.RalreRa.Components.BaselineObjects.Baseline.Get(baselineId, out informationSet);
                // Only read-only baselines are refused. Unlike Update, a frozen baseline is
                // accepted here.
                ValidateReadOnlyObject(baseline);
                #endregion 
                using (TransactionScope scope = GetTransactionScope(TransactionScopeOption.Required)) {
                    // The lock is taken inside the scope, before any field is populated.
                    informationSet.Lock();
                    // Runs before FieldSetFactory.Generate, so the field set is built from
                    // ishFields as they stand after this call. It receives the baseline's LOV
                    // value, its level and the FISHDOCUMENTRELEASE element.
                    ProcessMatchingLovField(baseline.BaselineLovValue.Value, ishFields, baseline.IshLevel, "FISHDOCUMENTRELEASE");
                    CardTypes cardTypes = CardTypes.Get(baseline.CardType);
                    // The generated set lists the card fields that match the supplied metadata, so
                    // populating it loads their current values before they are overwritten.
                    FieldSet metaDataFieldSet = FieldSetFactory.Generate(ishFields, cardTypes);
                    // Always add modification-on if not provided yet, this is important. Among other things, it ensures the metadata binding with update strategy have a valid new 'ModifiedOn'
                    if (!ishFields.Exists(FieldNames.ModifiedOn, ISHLevel.None)) {
                        // The existence check is at ISHLevel.None, the baseline level. When the
                        // caller does supply ModifiedOn, that value is populated through the
                        // generated set and then overwritten by the caller's value in the loop
                        // below.
                        metaDataFieldSet.Add(cardTypes, FieldNames.ModifiedOn, true);
                    }
                    // A metadata-only context: SetMetadata touches no entries, so plugins get no
                    // item lists.
                    BaselineContext pluginContext = new BaselineContext(baseline, CurrentAction.SetMetadata);
                    WritePluginEngine writePluginEngine;
                    string workingSet;
                    // This overload creates and initializes the engine in one call, using the
                    // metadata-only context.
                    writePluginEngine = CreateWritePluginEngine(pluginContext, out workingSet);
                    AppendPluginWorkingSetToFieldSet(metaDataFieldSet, workingSet, cardTypes);

                    PopulatorService populatorService = new PopulatorService();
                    // Fill loads current values for the supplied fields, ModifiedOn and the plugin
                    // fields before anything is assigned.
                    populatorService.Fill(informationSet, metaDataFieldSet);
                    // Only the fields present in ishFields are assigned. They are applied after
                    // Fill, so populated values do not replace them, and before RunPlugins, so
                    // plugins see them.
                    foreach (IshField field in ishFields) {
                        baseline.SetFieldValue(Dalvovia.RalreRa.Business.Base.BusinessClass.GetFieldValue(field, baseline));
                    }
                    // Plugins run after the caller's values are set and before the flush that
                    // writes everything.
                    writePluginEngine.RunPlugins();
                    DepositorService depositorService = new DepositorService();
                    depositorService.Flush(informationSet);
                    // Events are submitted after the flush and before scope.Complete.
                    pluginContext.GetEventQueue().SubmitAddedTasks();
                    scope.Complete();
                }
            } catch (Exception ex) {
                LogService.ErrorException(null, ex);
                throw;
            } finally {
                BlockTimeStampHelper.Reset(createPropagation);
                LogService.MethodExit(enterToken);
            }
        }

        /// <summary>
        /// Delete the baseline
        /// </summary>
        /// <param name="baselineId">reference of the baseline</param>
        public void Delete(string baselineId) {
            // Deletes one baseline after a read-only check. No transaction scope is opened in this
            // method; the inherited Delete overload receives the baseline and a context tagged
            // CurrentAction.Delete. The ValidateOnDeletion override in this class refuses
            // baselines that publication outputs still use.
            LogService.MethodEnter(false);
            string createPropagation = BlockTimeStampHelper.Set();
            try {
                #region Validation
                Dalvovia.RalreRa.Components.BaselineObjects.Baseline baseline;
                InformationSet informationSet;
                baseline = Dalvovia.RalreRa.Components.BaselineObjects.Baseline.Get(baselineId, out informationSet);
                // Frozen baselines are not rejected at this point; only the read-only rule
                // applies.
                ValidateReadOnlyObject(baseline);
                #endregion

                // The context carries the baseline and the Delete action, with no item lists.
                BaselineContext pluginContext = new BaselineContext(baseline, CurrentAction.Delete);
                Delete(baseline, pluginContext);
            } catch (Exception ex) {
                LogService.ErrorException(null, ex);
                throw;
            } finally {
                BlockTimeStampHelper.Reset(createPropagation);
                LogService.MethodExit(null);
            }
        }

        /// <summary>
        /// Returns a report how a baseline can be frozen.
        /// </summary>
        /// <param name="baselineId">Reference of the baseline.</param>
        /// <param name="baselineFreezeReport">In case of a failure the exception containing the problematic publications.</param>
        /// <returns>True if baseline can be freezed.</returns>
        public bool CanBeFrozen(string baselineId, out IshBaselineFreezeReport baselineFreezeReport) {
            // Read-only variant of the freeze check. It takes no lock and opens no transaction,
            // and it discards the component set that the private CanBeFrozen builds. A frozen or
            // read-only baseline throws rather than returning a report. A baseline that no
            // publication uses throws an invalid-operation exception from the private overload.
            try {
                LogService.MethodEnter(false);
                InformationSet informationSet;
                // GetUnreleasedBaseline checks the read-only rule and the frozen state before any
                // publication is examined.
                Dalvovia.RalreRa.Components.BaselineObjects.Baseline baseline = GetUnreleasedBaseline(baselineId, out informationSet);
                ComponentInformationSet componentInformationSet;
                // The component set is needed only by Freeze, so it is dropped here.
                return CanBeFrozen(baseline, out baselineFreezeReport, out componentInformationSet);
            } catch (Exception ex) {
                LogService.ErrorException(null, ex);
                throw;
            } finally {
                LogService.MethodExit(null);
            }
        }

        /// <summary>
        /// Freezes a baseline, setting its baseline id as release label for all component versions it contains.
        /// </summary>
        /// <param name="baselineId">Reference of the baseline.</param>
        /// <param name="baselineFreezeReport">In case of a failure the exception containing the problematics publications.</param>
        /// <returns>True if freeze succeeded.</returns>
        public bool Freeze(string baselineId, out IshBaselineFreezeReport baselineFreezeReport) {
            // Freezes a baseline in one transaction. It checks the baseline, appends the baseline
            // to the ReferencedFrozenBaselines field of every used version object, sets
            // BaselineReleased to TRUE, and deletes the entries no publication uses. A failed
            // check returns false with the report filled and nothing written. A baseline that is
            // frozen, read-only or used by no publication throws.
            TimerToken enterToken = LogService.MethodEnter(true);
            string createPropagation = BlockTimeStampHelper.Set();
            try {
                InformationSet informationSet;
                // The baseline is validated as unreleased before the transaction opens, so a
                // refusal here costs no lock.
                Dalvovia.RalreRa.Components.BaselineObjects.Baseline baseline = GetUnreleasedBaseline(baselineId, out informationSet);

                using (TransactionScope scope = GetTransactionScope(TransactionScopeOption.Required)) {
                    // Locking before CanBeFrozen means the check and the writes that follow work
                    // on the locked baseline inside one transaction.
                    informationSet.Lock();
                    ComponentInformationSet componentInformationSet;
                    if (!CanBeFrozen(baseline, out baselineFreezeReport, out componentInformationSet)) {
                        // The scope is completed even on failure. Nothing has been written, so
                        // only the lock is released, and baselineFreezeReport carries the errors.
                        scope.Complete();
                        return false;
                    }

                    #region Determine necessary baseline changes
                    // Card ids of every component version gathered from the language items of all
                    // using publications. Repeats collapse because the list is unique.
                    UniqueLongList usedVersionObjects = GetUsedVersionObjects(componentInformationSet);
                    int countTotalBaselineEntries;
                    // Entries whose version object is not in usedVersionObjects, or which have no
                    // version object, are marked for deletion. countTotalBaselineEntries feeds
                    // only the log line below.
                    BaselineContentEntries unusedBaselineEntries = GetUnusedBaselineEntries(baseline, usedVersionObjects, out countTotalBaselineEntries);
                    #endregion

                    #region Cook up changes
                    // Freeze all version objects
                    DepositorService depositorService = new DepositorService();
                    // ReferencedFrozenBaselines is the field that carries the baseline as a
                    // release label on the version objects.
                    IFieldDefinition releaseLabelFieldDefinition = ProjectConfiguration.Current.GetFieldDefinition(FieldNames.ReferencedFrozenBaselines);
                    // The baseline's card value is appended to that field on each used version
                    // object. TryUnfreeze removes exactly this value with RemoveValue. The same
                    // depositor instance flushes the baseline further down.
                    depositorService.AppendValue(componentInformationSet, usedVersionObjects, releaseLabelFieldDefinition, baseline.CardValue);

                    // Inform the baseline it's being frozen
                    LOVValue booleanTrue = (new LOVValueManagement()).GetLOVValue(GetLovDefinition("BOOLEAN").Id, "TRUE", true);
                    FieldSet frozenFieldSet = new FieldSet();
                    // ModifiedOn is always in the populated set, whether or not entries are
                    // removed.
                    frozenFieldSet.Add(CardTypeElement.CTBASELINE, GetFieldDefinition(FieldNames.ModifiedOn), true);
                    CardTypes frozenCardTypes = CardTypes.Get(baseline.CardType);
                    BaselineContext pluginContext;
                    WritePluginEngine writePluginEngine;
                    string workingSet;
                    if (unusedBaselineEntries.Count > 0) { // Tell the plugins which baseline entries are removed by the freeze operation
                        // Only the deletions are passed to plugins; the inserted and updated lists
                        // are null rather than empty.
                        pluginContext = new BaselineContext(baseline, null, null, unusedBaselineEntries, CurrentAction.Freeze);
                        writePluginEngine = CreateWritePluginEngine();
                        writePluginEngine.InitializePlugins(pluginContext, pluginContext, out workingSet);
                    } else { // do not pass baseline status if no baseline plugin items are involved
                        // Without removed entries, plugins get only the metadata context.
                        pluginContext = new BaselineContext(baseline, CurrentAction.Freeze);
                        writePluginEngine = CreateWritePluginEngine(pluginContext, out workingSet); //without baseline items
                    }
                    // The plugin working-set fields join ModifiedOn, so the populate call loads
                    // them before the plugins run.
                    AppendPluginWorkingSetToFieldSet(frozenFieldSet, workingSet, frozenCardTypes);

                    PopulatorService populatorService = new PopulatorService();
                    // Fill works on the baseline's own information set, not on the component set
                    // changed by AppendValue.
                    populatorService.Fill(informationSet, frozenFieldSet);
                    // BaselineReleased is set after Fill and before RunPlugins, so plugins see the
                    // baseline already marked as released.
                    baseline.SetFieldValue(Dalvovia.RalreRa.Business.Base.BusinessClass.FieldValueFactory.CreateFieldValue(FieldNames.BaselineReleased, booleanTrue, baseline));

                    writePluginEngine.RunPlugins();
                    // The baseline card is flushed before the unused entries are removed.
                    depositorService.Flush(informationSet);

                    if (unusedBaselineEntries.Count > 0) {
                        // Remove only when there are unused baseline entries
                        LogService.Info($"Removing {unusedBaselineEntries.Count}/{countTotalBaselineEntries} for baseline '{baseline.Name}' [be:{baseline.Element}]");
                        // Entries are removed with null insert and update lists, which the private
                        // Update skips.
                        Update(baseline, null, null, unusedBaselineEntries);
                    }

                    // Events are submitted on both branches, after every write of the freeze.
                    pluginContext.GetEventQueue().SubmitAddedTasks();
                    #endregion

                    scope.Complete();
                }
                // Reached after the using block has disposed a completed scope.
                return true;
            } catch (Exception ex) {
                LogService.ErrorException(null, ex);
                throw;
            } finally {
                BlockTimeStampHelper.Reset(createPropagation);
                LogService.MethodExit(enterToken);
            }
        }

        /// <summary>
        /// Automatically removes all the baseline entries that are not used any longer by publications.
        /// </summary>
        /// <param name="baselineId">An unreleased baseline reference.</param>
        public void CleanUp(string baselineId) {
            // Removes the entries of an unreleased baseline that no using publication needs. Each
            // publication with a master or resources is expanded against the baseline; version
            // card ids of valid report entries count as used, and every other entry is deleted.
            // Unlike Freeze, publications without master and resources are skipped, and nothing is
            // released. ModifiedOn is updated even when nothing is removed.
            TimerToken enterToken = LogService.MethodEnter(true);
            string createPropagation = BlockTimeStampHelper.Set();
            try {
                InformationSet informationSet;
                // The read-only rule and the frozen state are checked before the transaction
                // opens.
                Dalvovia.RalreRa.Components.BaselineObjects.Baseline baseline = GetUnreleasedBaseline(baselineId, out informationSet);

                using (TransactionScope scope = GetTransactionScope(TransactionScopeOption.Required)) {
                    informationSet.Lock();
                    // Loads title, master, resources, languages, resolution, version and baseline
                    // for each using publication.
                    IshObjects publicationObjects = GetPublications(baseline);
                    // Without this check every entry would count as unused, because
                    // usedVersionObjects would stay empty.
                    if (publicationObjects.List.Count == 0) {
                        throw new RalreRaInvalidOperationException("Cleaning up an unused baseline is not supported.");
                    }

                    #region Determine necessary baseline changes
                    // Collects the version card ids that at least one publication's expansion
                    // resolved as valid.
                    UniqueLongList usedVersionObjects = new UniqueLongList();
                    foreach (IshObjectPublicationOutput publicationObject in publicationObjects) {
                        // Title and version number only feed the log lines.
                        string publicationTitle = publicationObject.PublicationObject.Logical.FieldValues[FieldNames.Title].ToString();
                        string publicationLogVerId = $"{publicationObject.LogicalId}={publicationObject.Version.VersionNumber}";
                        LogService.Info("Baseline \"{0}\" is used by \"{1}\" [{2}]", baselineId, publicationTitle, publicationLogVerId);
                        // A publication with neither master nor resources is logged and skipped,
                        // so it marks nothing as used. Freeze instead throws for such a
                        // publication.
                        if (publicationObject.PublicationObject.Version.MasterFieldValue.IsEmpty() && publicationObject.PublicationObject.Version.ResourcesFieldValue.IsEmpty()) {
                            LogService.Warn("No map is added to publication \"{0}\" [{1}].", publicationTitle, publicationLogVerId);
                            // e.g. used for empty placeholders
                            continue;
                        }

                        LogService.Info("Expanding baseline '" + baselineId + "' for publication '" + publicationTitle + "' [" + publicationLogVerId + "]");
                        // Expands against this baseline only, with the publication's source
                        // language and resolution and no depth limit.
                        IshBaselineReport_Out baselineReport = ExpandBaseline(baseline, publicationObject.PublicationObject);
                        foreach (IshBaselineReportEntry baselineReportEntry in baselineReport.IshBaselineReportEntries) {
                            switch (baselineReportEntry.BaselineEntryType) {
                                // Only Valid entries with a version card id count as used; Invalid
                                // and Unresolved entries add nothing. Example: entries with
                                // version cards 11, 12 and 13, and a report with valid entries for
                                // 11 and 13, leave 12 to be removed, logged as "Removing 1/3".
                                case BaselineProcessedEntryType.Valid:
                                    if (baselineReportEntry.VersionCardId.HasValue) {
                                        usedVersionObjects.Add((long)baselineReportEntry.VersionCardId);
                                    }
                                    break;
                            }
                        }
                    }
                    // Now minus unused baseline entries
                    int countTotalBaselineEntries;
                    // Entries without a version object, or whose version card id no expansion
                    // produced, are marked for deletion.
                    BaselineContentEntries unusedBaselineEntries = GetUnusedBaselineEntries(baseline, usedVersionObjects, out countTotalBaselineEntries);
                    #endregion

                    #region Cook up changes
                    // Tell the baseline it's cleaned up by using baseline items
                    FieldSet updateFieldSet = new FieldSet();
                    // ModifiedOn is always populated because it is set again further down.
                    updateFieldSet.Add(CardTypeElement.CTBASELINE, GetFieldDefinition(FieldNames.ModifiedOn), true);
                    CardTypes cardTypes = CardTypes.Get(baseline.CardType);
                    BaselineContext pluginContext;
                    WritePluginEngine writePluginEngine;
                    string workingSet;
                    if (unusedBaselineEntries.Count > 0) { // Tell the plugins which baseline entries are removed by the cleanup operation
                        // Only the deletions are passed; the inserted and updated lists are null.
                        pluginContext = new BaselineContext(baseline, null, null, unusedBaselineEntries, CurrentAction.Cleanup);
                        writePluginEngine = CreateWritePluginEngine();
                        writePluginEngine.InitializePlugins(pluginContext, pluginContext, out workingSet);
                    } else { // do not pass baseline status if no plugin items are involved
                        // Without removals, plugins get only the metadata context.
                        pluginContext = new BaselineContext(baseline, CurrentAction.Cleanup);
                        writePluginEngine = CreateWritePluginEngine(pluginContext, out workingSet); //without baseline items
                    }
                    // The plugin working-set fields are added so the populate call loads them
                    // before the plugins run.
                    AppendPluginWorkingSetToFieldSet(updateFieldSet, workingSet, cardTypes);

                    PopulatorService populatorService = new PopulatorService();
                    populatorService.Fill(informationSet, updateFieldSet);
                    // ModifiedOn receives the UTC block timestamp whether or not entries are
                    // removed.
                    baseline.SetFieldValue(Dalvovia.RalreRa.Business.Base.BusinessClass.FieldValueFactory.CreateFieldValue(FieldNames.ModifiedOn, BlockTimeStampHelper.GetUTC(), baseline));

                    // Plugins run before the flush, after ModifiedOn is set.
                    writePluginEngine.RunPlugins();
                    DepositorService depositorService = new DepositorService();
                    depositorService.Flush(informationSet);

                    if (unusedBaselineEntries.Count > 0) {
                        // Remove only when there are unused baseline entries
                        LogService.Info($"Removing {unusedBaselineEntries.Count}/{countTotalBaselineEntries} for baseline '{baseline.Name}' [be:{baseline.Element}]");
                        // The removal runs after the card flush, inside the same scope.
                        Update(baseline, null, null, unusedBaselineEntries);
                    } else {
                        LogService.Info($"There are no unused entries in baseline '" + baseline.Name + "' [be:" + baseline.Element + "]");
                    }

                    // Events are submitted on both branches before the scope completes.
                    pluginContext.GetEventQueue().SubmitAddedTasks();
                    #endregion

                    scope.Complete();
                }
            } catch (Exception ex) {
                LogService.ErrorException(null, ex);
                throw;
            } finally {
                BlockTimeStampHelper.Reset(createPropagation);
                LogService.MethodExit(enterToken);
            }
        }

        /// <summary>
        /// Internal use only.
        /// Tries to unfreeze a baseline.
        /// unfreeze by removing all the releaselabels.
        /// </summary>
        /// <param name="baseline"></param>
        /// <param name="throwException"></param>
        /// <returns></returns>
        internal bool TryUnfreeze(Dalvovia.RalreRa.Components.BaselineObjects.Baseline baseline, bool throwException) {
            // Reverses a freeze inside the caller's transaction and opens none itself. If any
            // publication version that uses the baseline is released, it stops before writing
            // anything: with throwException it throws, otherwise it logs and returns false.
            // Otherwise it removes the baseline's card value from ReferencedFrozenBaselines on
            // each version object of the baseline, sets BaselineReleased to FALSE, runs plugins,
            // flushes and returns true.
            InformationSet informationSet = new InformationSet();
            // A fresh information set is built around the passed baseline object, so the caller's
            // instance is the one that gets locked, populated and flushed.
            informationSet.Add(baseline);
            informationSet.Lock();

            PublicationInformationSet publicationInformationSet;
            // Publications are looked up by the baseline's card value and gathered into their own
            // information set.
            PublicationObjectList.Get(new CardValues(baseline.CardValue), out publicationInformationSet);
            // The publication set is locked as well, before its release state is read.
            publicationInformationSet.Lock();
            PopulatorService populatorService = new PopulatorService();
            FieldSet fieldSet = new FieldSet();
            // Only PublicationReleased at version level is populated, the one field loaded before
            // the IsReleased loop.
            fieldSet.Add(CardTypeElement.CTPUBLICATIONV, FieldNames.PublicationReleased, true);
            populatorService.Fill(publicationInformationSet, fieldSet);
            foreach (PublicationVersion publicationVersion in publicationInformationSet.PublicationVersions) {
                // The first released version ends the loop; the remaining versions are not
                // examined.
                if (publicationVersion.IsReleased) {
                    string unfreezeSkipMessage = "The publication " + publicationVersion.ObjectName + " is released";
                    if (throwException) {
                        throw new RalreRaInvalidOperationException(unfreezeSkipMessage);
                    } else {
                        LogService.Info("Unfreeze of baseline '" + baseline.Element + "' skipped. Reason: '" + unfreezeSkipMessage + "'");
                        // No write has happened yet, so returning false leaves the baseline and
                        // its version objects as they were.
                        return false;
                    }
                }
            }

            LogService.Info("Unfreezing the baseline with id " + baseline.Element);
            BaselineResultSet resultSet;
            BaselineSelector baselineSelector = new BaselineSelector();
            // RetrieveVersionObjects lists the baseline's entries with their version card ids, the
            // same call GetUnusedBaselineEntries makes.
            baselineSelector.RetrieveVersionObjects(out resultSet, baseline.CardId);
            ComponentInformationSet componentInformationSet = new ComponentInformationSet();
            UniqueLongList versionIds = new UniqueLongList();
            foreach (BaselineResultSetEntry result in resultSet) {
                // Each row is added to a component set, which is locked before the removal, and
                // its version card id is added to a unique list.
                componentInformationSet.Add(result);
                versionIds.Add(result.VersionCardId);
            }
            componentInformationSet.Lock();
            DepositorService depositorService = new DepositorService();
            // Removes the baseline's card value from ReferencedFrozenBaselines on each listed
            // version object, the reverse of the AppendValue in Freeze.
            depositorService.RemoveValue(componentInformationSet, versionIds, ProjectConfiguration.Current.GetFieldDefinition(FieldNames.ReferencedFrozenBaselines), baseline.CardValue);

            fieldSet = new FieldSet();
            // A new field set replaces the publication one, holding ModifiedOn for the baseline
            // card.
            fieldSet.Add(CardTypeElement.CTBASELINE, FieldNames.ModifiedOn, true);
            CardTypes cardTypes = CardTypes.Get(baseline.CardType);

            BaselineContext baselineContext = new BaselineContext(baseline, CurrentAction.Unfreeze);
            string workingSet;
            // The engine is initialized with a metadata-only Unfreeze context.
            WritePluginEngine writePluginEngine = CreateWritePluginEngine(baselineContext, out workingSet);
            AppendPluginWorkingSetToFieldSet(fieldSet, workingSet, cardTypes);

            // The populate call reuses the populator created for the publication check.
            populatorService.Fill(informationSet, fieldSet);
            // BaselineReleased is set from the string FALSE through the factory's string overload.
            baseline.SetFieldValue(Dalvovia.RalreRa.Business.Base.BusinessClass.FieldValueFactory.CreateFieldValue(FieldNames.BaselineReleased, "FALSE", baseline));

            writePluginEngine.RunPlugins();
            // The depositor that removed the labels also flushes the baseline card.
            depositorService.Flush(informationSet);

            LogService.Info("Baseline '" + baseline.Element + "' is unfrozen");
            // Events are submitted only on the success path.
            baselineContext.GetEventQueue().SubmitAddedTasks();
            return true;
        }

        /// <summary>
        /// Unfreeze a frozen (released) baseline. Unfreeze the baseline only if all the publications were frozen.
        /// </summary>
        /// <param name="baselineId"></param>
        public void Unfreeze(string baselineId) {
            try {
                LogService.MethodEnter(false);
                #region Validation
                // Built with two privilege elements. The validation context is created with no
                // object and true as its second argument.
                RequirePrivilegeValidationRule requirePrivilegeValidationRule = new RequirePrivilegeValidationRule(LOVElements.UnreleasePublicationOutput, LOVElements.SystemAdministratorPrivilege);
                // Baseline unfreeze requires privilege VPRIVILEGEUNRELEASEPUBLICATIONOUTPUT
                requirePrivilegeValidationRule.Validate(CreateValidationContext(null, true));

                Dalvovia.RalreRa.Components.BaselineObjects.Baseline baseline;
                InformationSet informationSet;
                baseline = Dalvovia.RalreRa.Components.BaselineObjects.Baseline.Get(baselineId, out informationSet);
                // Only frozen baselines can be unfrozen; the read-only rule is not checked in this
                // method.
                if (!baseline.IsFrozen) {
                    throw new RalreRaInvalidOperationException("The baseline with id " + baselineId + " is not frozen");
                }
                #endregion

                using (TransactionScope scope = GetTransactionScope(TransactionScopeOption.Required)) {
                    // throwException is true, so a released publication throws out of the using
                    // block and the scope is disposed without Complete.
                    TryUnfreeze(baseline, true);
                    scope.Complete();
                }
            } catch (Exception ex) {
                LogService.ErrorException(null, ex);
                throw;
            } finally {
                LogService.MethodExit(null);
            }
        }

        /// <summary>
        /// Retrieve metadata from the provided list of baselines
        /// </summary>
        /// <param name="baselineIds">List of baseline logical ids used to filter on.</param>
        /// <param name="ishFieldsMetadataFilter">metadata used in the search filter</param>
        /// <param name="ishFieldsRequestedMetadata">metadata used in the search result output. ISHName metadata is automatically retrieved.</param>
        /// <param name="activityFilter">value used in the search filter</param>
        /// <returns>object contains the baseline object with requested fields</returns>
        public IshObjects RetrieveMetadata(UniqueStringList baselineIds, IshFilterFields ishFieldsMetadataFilter, IshRequestedFields ishFieldsRequestedMetadata, ActivityFilter activityFilter) {
            // Finds baselines among baselineIds, keeps those passing the activity filter, refines
            // them with the metadata filters and returns them with the requested fields.
            try {
                LogService.MethodEnter(false);
                BaselineSelectorService baselineSelector = new BaselineSelectorService();
                // Metadata filter values are generated first, because the activity filter
                // generation below receives them.
                FilterFieldValues filterFieldValues = CoreFilterFieldValueFactory.GenerateFilterFieldValues(ishFieldsMetadataFilter);
                // The activity filter value is always generated here, even for
                // ActivityFilter.None, and goes straight to Filter. Find, by contrast, adds it to
                // filterFieldValues only when it is not None.
                FilterFieldValue activityFilterFieldValue = CoreFilterFieldValueFactory.GenerateActivityFilterFieldValue(activityFilter, ISHLevel.None, filterFieldValues, FieldNames.BaselineActive);

                ObjectFilterResultSet objectFilterResultSet;
                baselineSelector.Filter(out objectFilterResultSet, baselineIds, activityFilterFieldValue);
                // Refine narrows the first result by the metadata filters; ref lets it replace the
                // result set.
                baselineSelector.Refine(ref objectFilterResultSet, filterFieldValues);

                // Builds baseline objects from the result rows and populates them with the
                // requested fields.
                return GetMetadataForFilterResultSet(objectFilterResultSet, ishFieldsRequestedMetadata);
            } catch (Exception ex) {
                LogService.ErrorException(null, ex);
                throw;
            } finally {
                LogService.MethodExit(null);
            }
        }

        /// <summary>
        /// Find all baselines that matches the provided filter.
        /// </summary>
        /// <param name="activityFilter"></param>
        /// <param name="ishFieldsMetadataFilter">metadata used in the search filter</param>
        /// <param name="ishFieldsRequestedMetadata">metadata used in the search result output</param>
        /// <returns>IshObjects contains the list of baseline objects and the desired metadata</returns>
        public IshObjects Find(ActivityFilter activityFilter, IshFilterFields ishFieldsMetadataFilter, IshRequestedFields ishFieldsRequestedMetadata) {
            try {
                LogService.MethodEnter(false);
                // Generated before the activity filter so that filter can be added to the same
                // collection.
                FilterFieldValues filterFieldValues = CoreFilterFieldValueFactory.GenerateFilterFieldValues(ishFieldsMetadataFilter);
                BaselineSelectorService baselineSelector = new BaselineSelectorService();
                if (activityFilter != ActivityFilter.None) {//  Add activity filter only when set
                    FilterFieldValue activityFilterFieldValue = CoreFilterFieldValueFactory.GenerateActivityFilterFieldValue(activityFilter, ISHLevel.None, filterFieldValues, FieldNames.BaselineActive);
                    filterFieldValues.Add(1, activityFilterFieldValue);//OrTree index 1
                }
                ObjectFilterResultSet objectFilterResultSet;
                // Filter takes the combined filter values, and Refine applies the same values
                // again to the result.
                baselineSelector.Filter(out objectFilterResultSet, filterFieldValues);
                baselineSelector.Refine(ref objectFilterResultSet, filterFieldValues);

                return GetMetadataForFilterResultSet(objectFilterResultSet, ishFieldsRequestedMetadata);
            } catch (Exception ex) {
                LogService.ErrorException(null, ex);
                throw;
            } finally {
                LogService.MethodExit(null);
            }
        }

        /// <summary>
        /// Get a baseline with specific metadata
        /// </summary>
        /// <param name="baselineId">reference of the baseline</param>
        /// <param name="ishFieldsRequestedMetadata">metadata used in the search result output. ISHName metadata is automatically retrieved.</param>
        /// <returns>IshObjects contains the baseline object with desired metadata</returns>
        public IshObjects GetMetadata(string baselineId, IshRequestedFields ishFieldsRequestedMetadata) {
            try {
                LogService.MethodEnter(false);
                Dalvovia.RalreRa.Components.BaselineObjects.Baseline baseline;
                InformationSet informationSet;
                baseline = Dalvovia.RalreRa.Components.BaselineObjects.Baseline.Get(baselineId, out informationSet);
                // Populates the requested fields into the set that holds the loaded baseline, so
                // the IshObjectBaseline built next reads them from the same object.
                FillInformationSet(ref informationSet, ishFieldsRequestedMetadata);
                IshObjects ishObjects = new IshObjects();
                // The result always holds exactly one baseline.
                ishObjects.Add(new IshObjectBaseline(baseline));
                return ishObjects;
            } catch (Exception ex) {
                LogService.ErrorException(null, ex);
                throw;
            } finally {
                LogService.MethodExit(null);
            }
        }

        /// <summary>
        /// Get the name of a baseline
        /// </summary>
        /// <param name="baselineId">reference of the baseline</param>
        /// <returns>name of the baseline</returns>
        public string GetBaselineName(string baselineId) {
            try {
                LogService.MethodEnter(false);
                InformationSet informationSet;
                // Returns the Label of the loaded baseline.
                return Dalvovia.RalreRa.Components.BaselineObjects.Baseline.Get(baselineId, out informationSet).Label;
            } catch (Exception ex) {
                LogService.ErrorException(null, ex);
                throw;
            } finally {
                LogService.MethodExit(null);
            }
        }

        /// <summary>
        /// Get the id of a baseline
        /// </summary>
        /// <param name="baselineName">name of the baseline</param>
        /// <returns>id of the baseline</returns>
        public string GetBaselineId(string baselineName) {
            try {
                LogService.MethodEnter(false);
                InformationSet informationSet;
                // GetElement turns the name into an element string, Get loads that baseline, and
                // the loaded card's Element is returned rather than the computed string.
                return Dalvovia.RalreRa.Components.BaselineObjects.Baseline.Get(Dalvovia.RalreRa.Components.BaselineObjects.Baseline.GetElement(baselineName), out informationSet).Element;
            } catch (Exception ex) {
                LogService.ErrorException(null, ex);
                throw;
            } finally {
                LogService.MethodExit(null);
            }
        }

        /// <summary>
        /// Get a baseline properties and baseline content
        /// </summary>
        /// <param name="baselineId">reference of the baseline</param>
        /// <param name="ishFieldsRequestedMetadata">metadata used in the search result output. ISHName metadata is automatically retrieved.</param>
        /// <param name="baselineContent">Baseline content</param>
        /// <param name="ishObjects">Baseline properties</param>
        public void GetBaseline(string baselineId, IshRequestedFields ishFieldsRequestedMetadata, out IshBaselineContent baselineContent, out IshObjects ishObjects) {
            // Returns the baseline's requested metadata and its full entry list through two out
            // parameters. Both are assigned only when no exception occurs.
            try {
                LogService.MethodEnter(false);
                Dalvovia.RalreRa.Components.BaselineObjects.Baseline baseline;
                InformationSet informationSet;
                baseline = Dalvovia.RalreRa.Components.BaselineObjects.Baseline.Get(baselineId, out informationSet);
                // Requested fields are populated before the entries are read. The baseline object
                // then serves both outputs.
                FillInformationSet(ref informationSet, ishFieldsRequestedMetadata);
                // Baseline content
                BaselineResultSet baselineResultSet;
                Dalvovia.RalreRa.Core.Baseline.Selector.BaselineSelector baselineSelector = new Dalvovia.RalreRa.Core.Baseline.Selector.BaselineSelector();
                // Reads the baseline's entries by card id.
                baselineSelector.RetrieveBaselineEntries(out baselineResultSet, baseline.CardId);
                BaselineContentEntries baselineContentEntries = new BaselineContentEntries();
                foreach (var baselineEntry in baselineResultSet) {
                    // Each row becomes a content entry through the constructor that takes a result
                    // row.
                    baselineContentEntries.Add(new BaselineContentEntry(baselineEntry));
                }
                baselineContent = new IshBaselineContent(baseline, baselineContentEntries);
                // Baseline properties
                IshObjects ishObjectsCustom = new IshObjects();
                ishObjectsCustom.Add(new IshObjectBaseline(baseline));
                ishObjects = ishObjectsCustom;
            } catch (Exception ex) {
                LogService.ErrorException(null, ex);
                throw;
            } finally {
                LogService.MethodExit(null);
            }
        }

        /// <summary>
        /// Get baselines containing specific logicalId and version.
        /// </summary>
        /// <param name="logicalId">reference of the logical object</param>
        /// <param name="ishVersion">reference version of a logical object</param>
        /// <returns>IshObjects contains the list of objects</returns>
        public IshObjects Containing(string logicalId, IshVersion ishVersion, IshRequestedFields ishFieldsRequestedMetadata) {
            try {
                LogService.MethodEnter(false);
                BaselineSelector baselineSelector = new BaselineSelector();
                // The selector returns the card ids of baselines with an entry for this logical id
                // and version; the version number is passed as a string.
                UniqueLongList cardIds = baselineSelector.Containing(logicalId, ishVersion.VersionNumber.ToString());
                List<Dalvovia.RalreRa.Components.BaselineObjects.Baseline> baselines = new List<Dalvovia.RalreRa.Components.BaselineObjects.Baseline>();
                InformationSet informationSet = new InformationSet();
                foreach (long cardId in cardIds) {
                    // Baselines are constructed from card ids alone and populated together in one
                    // call. The separate list keeps the selector's order for the output.
                    Dalvovia.RalreRa.Components.BaselineObjects.Baseline baseline = new Dalvovia.RalreRa.Components.BaselineObjects.Baseline(cardId);
                    baselines.Add(baseline);
                    informationSet.Add(baseline);
                }
                // One populate call fills every baseline in the set with the requested fields.
                FillInformationSet(ref informationSet, ishFieldsRequestedMetadata);
                IshObjects ishObjects = new IshObjects();
                foreach (var baseline in baselines) {
                    ishObjects.Add(new IshObjectBaseline(baseline));
                }
                return ishObjects;
            } catch (Exception ex) {
                LogService.ErrorException(null, ex);
                throw;
            } finally {
                LogService.MethodExit(null);
            }
        }

        /// <summary>
        /// Get the name string conform mode used for the Baseline name property.
        /// </summary>
        /// <returns></returns>
        public StringConformMode GetNameStringConformMode() {
            // ValidateName uses this mode for every baseline name check in this class.
            return StringConformMode.Name;
        }

        /// <summary>
        /// Generates a deliverable report based on the contents of a baseline using the references of the baseline.
        /// </summary>
        /// <param name="baselineId">reference of the baseline</param>
        /// <param name="languages">list of preferred languages</param>
        /// <param name="startResourceLogicalIds">startobjectfilter.images output of logical ids pointed by @id of maps, bookmaps, ditavals. Typically from a GetMaps call.</param>
        /// <param name="illustrationLanguages">List of preferred languages for the illustrations.</param>
        /// <param name="resourceLanguages">List of preferred languages for the maps and profiling objects.</param>
        /// <param name="resolutions">list of preferred resolutions</param>
        /// <returns>The deliverable report for the baseline</returns>
        public IshBaselineReport_Out GetReport(string baselineId, UniqueStringList startResourceLogicalIds, IshLovValues languages, IshLovValues illustrationLanguages, IshLovValues resourceLanguages, IshLovValues resolutions) {
            // Builds a report from the baseline's own entries without auto-completion. Resource
            // ids, if given, are expanded recursively with no depth limit, followed by the
            // illustrations they reference. BaselineContributionByRetrievedBaseline.Get then sorts
            // the baseline's entries into valid, valid-illustration and invalid groups. Metadata
            // is loaded for the valid groups, and referenced ids still missing from the report are
            // added as unresolved.
            try {
                LogService.MethodEnter(false);
                #region Validation
                Dalvovia.RalreRa.Components.BaselineObjects.Baseline baseline;
                InformationSet informationSet;
                baseline = Dalvovia.RalreRa.Components.BaselineObjects.Baseline.Get(baselineId, out informationSet);
                #endregion 
                
                // With AutoCompleteMode.None, ids the baseline does not cover become unresolved
                // entries instead of being filled in.
                BaselineReportConfiguration baselineReportConfiguration = new BaselineReportConfiguration(baseline.Element, AutoCompleteMode.None);
                BaselineContributionByRetrievedBaseline baselineContribution = new BaselineContributionByRetrievedBaseline(baseline, baselineReportConfiguration.BaselineEntrySource);
                BaselineProcessedEntries baselineEntries = new BaselineProcessedEntries();

                LOVFilterFieldValue resolutionFilter = CoreFilterFieldValueFactory.GenerateResolutionFilterFieldValue(resolutions);
                // Non-illustration entries are checked against languages only; resolutions apply
                // to illustrations.
                LOVFilterFieldValue languageFilter = CoreFilterFieldValueFactory.GenerateLanguageFilterFieldValue(languages);

                // Without resource ids only the baseline's own entries are reported, since this
                // method has no start logical ids.
                if (startResourceLogicalIds.Count > 0) {
                    UniqueStringList illustrationLogicalIds = new UniqueStringList();
                    // Resources are checked against languages plus resourceLanguages.
                    LOVFilterFieldValue resourceLanguageFilter = CoreFilterFieldValueFactory.GenerateLanguageFilterFieldValue(CombineLanguages(languages, resourceLanguages));
                    // RecursiveDefaultLevel (-1) means no depth limit. Illustration ids found
                    // along the way go into illustrationLogicalIds.
                    ExpandAndCompleteRecursive(baselineReportConfiguration, baselineContribution, ref baselineEntries, startResourceLogicalIds, resourceLanguageFilter, ref illustrationLogicalIds, RecursiveDefaultLevel, RecursiveFirstLevelNumber);

                    if (illustrationLogicalIds.Count > 0) {
                        // Example: languages {L1}, resourceLanguages {L2} and
                        // illustrationLanguages {L3} give a filter of L1, L2 and L3 for
                        // illustrations found under resources.
                        LOVValues doubledLanguages = CombineLanguages(languages, resourceLanguages);
                        if (illustrationLanguages.Count > 0) {
                            foreach (IshLovValue language in illustrationLanguages) {
                                doubledLanguages.Add(language.LovValue);
                            }
                        }
                        LOVFilterFieldValue doubledIllustrationLanguageFilter = CoreFilterFieldValueFactory.GenerateLanguageFilterFieldValue(doubledLanguages);
                        // Illustrations are expanded once, without recursion, under the combined
                        // languages and the resolution filter.
                        ExpandAndComplete(baselineReportConfiguration, baselineContribution, ref baselineEntries, illustrationLogicalIds, doubledIllustrationLanguageFilter, resolutionFilter);
                    }
                }

                ValidBaselineEntries validBaselineEntries;
                ValidBaselineEntries validIllustrationBaselineEntries;
                InvalidBaselineEntries invalidBaselineEntries;
                // Get receives the entries already processed by the resource pass and splits the
                // baseline's entries into the three out groups.
                baselineContribution.Get(baselineEntries, out validBaselineEntries, out validIllustrationBaselineEntries, out invalidBaselineEntries);
                baselineEntries.Add(invalidBaselineEntries);
                baselineEntries.Add(validIllustrationBaselineEntries);
                // All three groups join the report before metadata is loaded for the valid ones.
                baselineEntries.Add(validBaselineEntries);

                UniqueStringList linkedLogicalIds = new UniqueStringList();
                // Metadata for the valid non-illustration entries uses languageFilter and no
                // resolution filter.
                ComponentInformationSet componentInformationSet = RetrieveBaselineEntryMetadata(validBaselineEntries, languageFilter, null, baselineReportConfiguration.GetNonIllustrationCardTypes(ISHLevel.Logical), baselineReportConfiguration.NonIllustrationBaselineReportItemFieldSet);
                // The same list is passed both for link targets and for image links, so every id
                // the components reference ends up in linkedLogicalIds.
                GenerateBaselineReportItems(componentInformationSet, ref validBaselineEntries, languageFilter, ref linkedLogicalIds, ref linkedLogicalIds);

                LOVFilterFieldValue illustrationLanguageFilter = CoreFilterFieldValueFactory.GenerateLanguageFilterFieldValue(CombineLanguages(languages, illustrationLanguages));
                // Illustrations are checked against languages plus illustrationLanguages and
                // against resolutionFilter.
                ComponentInformationSet illustrationInformationSet = RetrieveBaselineEntryMetadata(validIllustrationBaselineEntries, illustrationLanguageFilter, resolutionFilter, baselineReportConfiguration.GetIllustrationCardTypes(ISHLevel.Logical), baselineReportConfiguration.IllustrationBaselineReportItemFieldSet);
                GenerateBaselineReportItems(illustrationInformationSet, ref validIllustrationBaselineEntries, illustrationLanguageFilter, resolutionFilter);

                // Linked objects that are not in the report yet are reported as unresolved
                foreach (string linkedLogicalId in linkedLogicalIds) {
                    // Ids already present in the report are skipped; the others are added as
                    // unresolved with the configuration's entry source.
                    if (!baselineEntries.TryGetValue(linkedLogicalId, out BaselineProcessedEntry baselineProcessedEntry)) {
                        baselineEntries.Add(new UnresolvedBaselineEntry(linkedLogicalId, baselineReportConfiguration.BaselineEntrySource));
                    }
                }

                LogService.Debug("BaselineEntries: " + baselineEntries.Count.ToString());
                // The report carries the baseline's element as its reference.
                return new IshBaselineReport_Out(baselineEntries, baseline.Element);
            } catch (Exception ex) {
                LogService.ErrorException(null, ex);
                throw;
            } finally {
                LogService.MethodExit(null);
            }
        }

        /// <summary>
        /// Expands a loaded baseline with no auto-completion, taking entries only from that
        /// baseline. The public ExpandBaseline uses it, and so, through the per-publication
        /// overload, do Freeze, CanBeFrozen and CleanUp.
        /// </summary>
        internal IshBaselineReport_Out ExpandBaseline(Dalvovia.RalreRa.Components.BaselineObjects.Baseline baseline, UniqueStringList startLogicalIds, UniqueStringList startResourceLogicalIds, IshLovValues languages, IshLovValues illustrationLanguages, IshLovValues resourceLanguages, IshLovValues resolutions, int level = RecursiveDefaultLevel) {
            BaselineReportConfiguration baselineReportConfiguration = new BaselineReportConfiguration(baseline.Element, AutoCompleteMode.None);
            // The contribution supplies versions from this baseline's entries, tagged with the
            // configuration's entry source.
            BaselineContributionByBaseline baselineContribution = new BaselineContributionByBaseline(baselineReportConfiguration.BaselineEntrySource, baseline);
            return ExpandAndComplete(baselineReportConfiguration, baselineContribution, startLogicalIds, startResourceLogicalIds, languages, illustrationLanguages, resourceLanguages, resolutions, level);
        }

        /// <summary>
        /// Generates a deliverable report based on the contents of a baseline using the references of the baseline.
        /// </summary>
        /// <param name="baselineId">reference of the baseline</param>
        /// <param name="startLogicalIds">logical ids where the expansion should start</param>
        /// <param name="startResourceLogicalIds">startobjectfilter.images output of logical ids pointed by @id of maps, bookmaps, ditavals. Typically from a GetMaps call.</param>
        /// <param name="languages">list of preferred languages for the objects in startLogicalIds and deeper</param>
        /// <param name="illustrationLanguages">List of preferred languages for the illustrations.</param>
        /// <param name="resourceLanguages">List of preferred languages for the maps and profiling objects.</param>
        /// <param name="resolutions">list of preferred resolutions</param>
        /// <param name="level">depth of the expansion, default -1 means no depth limit</param> 
        /// <returns>The deliverable report for the baseline</returns>
        public IshBaselineReport_Out ExpandBaseline(string baselineId, UniqueStringList startLogicalIds, UniqueStringList startResourceLogicalIds, IshLovValues languages, IshLovValues illustrationLanguages, IshLovValues resourceLanguages, IshLovValues resolutions, int level = RecursiveDefaultLevel) {
            try {
                LogService.MethodEnter(false);
                Dalvovia.RalreRa.Components.BaselineObjects.Baseline baseline;
                InformationSet informationSet;
                baseline = Dalvovia.RalreRa.Components.BaselineObjects.Baseline.Get(baselineId, out informationSet);
                // Loads the baseline and delegates to the internal overload.
                return this.ExpandBaseline(baseline, startLogicalIds, startResourceLogicalIds, languages, illustrationLanguages, resourceLanguages, resolutions, level);
            } catch (Exception ex) {
                LogService.ErrorException(null, ex);
                throw;
            } finally {
                LogService.MethodExit(null);
            }
        }

        /// <summary>
        /// Generates a deliverable report based on the contents of the provided baseline report using the references, prefered languages, resolutions
        /// </summary>
        /// <param name="ishBaselineReport">Baseline report that is used for the ExpandReport.</param>
        /// <param name="startLogicalIds">logical ids where the expansion should start</param>
        /// <param name="startResourceLogicalIds">startobjectfilter.images output of logical ids pointed by @id of maps, bookmaps, ditavals. Typically from a GetMaps call.</param>
        /// <param name="languages">list of preferred languages for the objects in startLogicalIds and deeper</param>
        /// <param name="illustrationLanguages">List of preferred languages for the illustrations.</param>
        /// <param name="resourceLanguages">List of preferred languages for the maps and profiling objects.</param>
        /// <param name="resolutions">list of preferred resolutions</param>
        /// <param name="level">depth of the expansion, default -1 means no depth limit</param>
        /// <returns>The deliverable report for the report</returns>
        public IshBaselineReport_Out ExpandReport(IshBaselineReport_In ishBaselineReport, UniqueStringList startLogicalIds, UniqueStringList startResourceLogicalIds, IshLovValues languages, IshLovValues illustrationLanguages, IshLovValues resourceLanguages, IshLovValues resolutions, int level = RecursiveDefaultLevel) {
            try {
                LogService.MethodEnter(false);
                // The report's own BaselineReference names the configuration. Entries come from
                // the supplied report instead of a stored baseline, and nothing is auto-completed.
                BaselineReportConfiguration baselineReportConfiguration = new BaselineReportConfiguration(ishBaselineReport.BaselineReference, AutoCompleteMode.None);
                BaselineContributionByReport baselineContribution = new BaselineContributionByReport(baselineReportConfiguration.BaselineEntrySource, ishBaselineReport.BaselineEntries);
                return ExpandAndComplete(baselineReportConfiguration, baselineContribution, startLogicalIds, startResourceLogicalIds, languages, illustrationLanguages, resourceLanguages, resolutions, level);
            } catch (Exception ex) {
                LogService.ErrorException(null, ex);
                throw;
            } finally {
                LogService.MethodExit(null);
            }
        }

        /// <summary>
        /// Generates a deliverable report based on the contents of the provided baseline report using the references, prefered languages, resolutions, and autocomplete mode preference.
        /// </summary>
        /// <param name="baselineId">Reference of the baseline.</param>
        /// <param name="autoCompleteMode">Auto-complete mode to use. The mode can be one of the following: ISHFirstVersion, ISHLatestReleased, ISHLatestAvailable.</param>
        /// <param name="startLogicalIds">logical ids where the expansion should start</param>
        /// <param name="startResourceLogicalIds">startobjectfilter.images output of logical ids pointed by @id of maps, bookmaps, ditavals. Typically from a GetMaps call.</param>
        /// <param name="languages">list of preferred languages for the objects in startLogicalIds and deeper</param>
        /// <param name="illustrationLanguages">List of preferred languages for the illustrations.</param>
        /// <param name="resourceLanguages">List of preferred languages for the maps and profiling objects.</param>
        /// <param name="resolutions">list of preferred resolutions</param>
        /// <param name="level">depth of the expansion, default -1 means no depth limit</param>
        /// <returns>The deliverable report for the baseline</returns>
        public IshBaselineReport_Out CompleteBaselineByMode(string baselineId, AutoCompleteMode autoCompleteMode, UniqueStringList startLogicalIds, UniqueStringList startResourceLogicalIds, IshLovValues languages, IshLovValues illustrationLanguages, IshLovValues resourceLanguages, IshLovValues resolutions, int level = RecursiveDefaultLevel) {
            try {
                LogService.MethodEnter(false);
                Dalvovia.RalreRa.Components.BaselineObjects.Baseline baseline;
                InformationSet informationSet;
                baseline = Dalvovia.RalreRa.Components.BaselineObjects.Baseline.Get(baselineId, out informationSet);

                // With a mode other than None, ids the baseline does not cover are filled in by
                // Complete using that mode. None behaves like ExpandBaseline.
                BaselineReportConfiguration baselineReportConfiguration = new BaselineReportConfiguration(baseline.Element, autoCompleteMode);
                BaselineContributionByBaseline baselineContribution = new BaselineContributionByBaseline(baselineReportConfiguration.BaselineEntrySource, baseline);
                return ExpandAndComplete(baselineReportConfiguration, baselineContribution, startLogicalIds, startResourceLogicalIds, languages, illustrationLanguages, resourceLanguages, resolutions, level);
            } catch (Exception ex) {
                LogService.ErrorException(null, ex);
                throw;
            } finally {
                LogService.MethodExit(null);
            }
        }

        /// <summary>
        /// Generates a deliverable report based on the contents of the provided baseline report using the references, prefered languages, resolutions, and autocomplete mode preference.
        /// </summary>
        /// <param name="ishBaselineReport">Baseline report that is used for the ExpandReport.</param>
        /// <param name="autoCompleteMode">Auto-complete mode to use. The mode can be one of the following: ISHFirstVersion, ISHLatestReleased, ISHLatestAvailable.</param>
        /// <param name="startLogicalIds">logical ids where the expansion should start</param>
        /// <param name="startResourceLogicalIds">startobjectfilter.images output of logical ids pointed by @id of maps, bookmaps, ditavals. Typically from a GetMaps call.</param>
        /// <param name="languages">list of preferred languages for the objects in startLogicalIds and deeper</param>
        /// <param name="illustrationLanguages">List of preferred languages for the illustrations.</param>
        /// <param name="resourceLanguages">List of preferred languages for the maps and profiling objects.</param>
        /// <param name="resolutions">list of preferred resolutions</param>
        /// <param name="level">depth of the expansion, default -1 means no depth limit</param>
        /// <returns>The deliverable report for the report</returns>
        public IshBaselineReport_Out CompleteReportByMode(IshBaselineReport_In ishBaselineReport, AutoCompleteMode autoCompleteMode, UniqueStringList startLogicalIds, UniqueStringList startResourceLogicalIds, IshLovValues languages, IshLovValues illustrationLanguages, IshLovValues resourceLanguages, IshLovValues resolutions, int level = RecursiveDefaultLevel) {
            try {
                LogService.MethodEnter(false);
                // Like ExpandReport, but ids the report does not cover are completed with the
                // given mode.
                BaselineReportConfiguration baselineReportConfiguration = new BaselineReportConfiguration(ishBaselineReport.BaselineReference, autoCompleteMode);

                BaselineContributionByReport baselineContribution = new BaselineContributionByReport(baselineReportConfiguration.BaselineEntrySource, ishBaselineReport.BaselineEntries);
                return ExpandAndComplete(baselineReportConfiguration, baselineContribution, startLogicalIds, startResourceLogicalIds, languages, illustrationLanguages, resourceLanguages, resolutions, level);
            } catch (Exception ex) {
                LogService.ErrorException(null, ex);
                throw;
            } finally {
                LogService.MethodExit(null);
            }
        }

        /// <summary>
        /// Complete a baseline using a candidate baseline and an autocomplete mode.
        /// After merging the entries, completing them, the final expand takes place.
        /// </summary>
        /// <param name="baselineId"></param>
        /// <param name="extendBaselineId"></param>
        /// <param name="autoCompleteMode"></param>
        /// <param name="startLogicalIds"></param>
        /// <param name="startResourceLogicalIds"></param>
        /// <param name="languages"></param>
        /// <param name="illustrationLanguages"></param>
        /// <param name="resourceLanguages"></param>
        /// <param name="resolutions"></param>
        /// <param name="level"></param>
        /// <returns></returns>
        public IshBaselineReport_Out CompleteBaselineByCandidateAndMode(string baselineId, string extendBaselineId, AutoCompleteMode autoCompleteMode, UniqueStringList startLogicalIds, UniqueStringList startResourceLogicalIds, IshLovValues languages, IshLovValues illustrationLanguages, IshLovValues resourceLanguages, IshLovValues resolutions, int level = RecursiveDefaultLevel) {
            try {
                LogService.MethodEnter(false);
                Dalvovia.RalreRa.Components.BaselineObjects.Baseline baseline;
                InformationSet informationSet;
                baseline = Dalvovia.RalreRa.Components.BaselineObjects.Baseline.Get(baselineId, out informationSet);

                BaselineReportConfiguration baselineReportConfiguration = new BaselineReportConfiguration(baseline.Element, autoCompleteMode);
                BaselineContribution baselineContribution;
                // Without a candidate id this matches CompleteBaselineByMode.
                if (string.IsNullOrEmpty(extendBaselineId)) {
                    baselineContribution = new BaselineContributionByBaseline(baselineReportConfiguration.BaselineEntrySource, baseline);
                } else {
                    // The candidate's information set overwrites the variable; only the candidate
                    // card is kept.
                    Dalvovia.RalreRa.Components.BaselineObjects.Baseline extendBaseline = Dalvovia.RalreRa.Components.BaselineObjects.Baseline.Get(extendBaselineId, out informationSet);
                    // Entries taken from the candidate are marked with ExpandCandidate as
                    // their source.
                    baselineContribution = new BaselineContributionByCandidateAndBaseline(BaselineEntrySource.ExpandCandidate, extendBaseline, baseline);
                }
                return ExpandAndComplete(baselineReportConfiguration, baselineContribution, startLogicalIds, startResourceLogicalIds, languages, illustrationLanguages, resourceLanguages, resolutions, level);
            } catch (Exception ex) {
                LogService.ErrorException(null, ex);
                throw;
            } finally {
                LogService.MethodExit(null);
            }
        }

        /// <summary>
        /// Complete a report using a candidate baseline and an autocomplete mode.
        /// After merging the entries, completing them, the final expand takes place.
        /// </summary>
        /// <param name="baselineId"></param>
        /// <param name="extendBaselineId"></param>
        /// <param name="autoCompleteMode"></param>
        /// <param name="startLogicalIds"></param>
        /// <param name="startResourceLogicalIds"></param>
        /// <param name="languages"></param>
        /// <param name="illustrationLanguages"></param>
        /// <param name="resourceLanguages"></param>
        /// <param name="resolutions"></param>
        /// <param name="level"></param>
        /// <returns></returns>
        public IshBaselineReport_Out CompleteReportByCandidateAndMode(IshBaselineReport_In ishBaselineReport, string extendBaselineId, AutoCompleteMode autoCompleteMode, UniqueStringList startLogicalIds, UniqueStringList startResourceLogicalIds, IshLovValues languages, IshLovValues illustrationLanguages, IshLovValues resourceLanguages, IshLovValues resolutions, int level = RecursiveDefaultLevel) {
            try {
                LogService.MethodEnter(false);
                // The report's reference and the requested mode form the configuration, whichever
                // contribution is chosen below.
                BaselineReportConfiguration baselineReportConfiguration = new BaselineReportConfiguration(ishBaselineReport.BaselineReference, autoCompleteMode);

                BaselineContribution baselineContribution;
                if (string.IsNullOrEmpty(extendBaselineId)) {
                    // Without a candidate id this matches CompleteReportByMode.
                    baselineContribution = new BaselineContributionByReport(baselineReportConfiguration.BaselineEntrySource, ishBaselineReport.BaselineEntries);
                } else {
                    InformationSet informationSet;
                    Dalvovia.RalreRa.Components.BaselineObjects.Baseline extendBaseline = Dalvovia.RalreRa.Components.BaselineObjects.Baseline.Get(extendBaselineId, out informationSet);
                    // The contribution combines the candidate baseline with the report's entries.
                    baselineContribution = new BaselineContributionByCandidateAndReport(BaselineEntrySource.ExpandCandidate, extendBaseline, ishBaselineReport.BaselineEntries);
                }
                return ExpandAndComplete(baselineReportConfiguration, baselineContribution, startLogicalIds, startResourceLogicalIds, languages, illustrationLanguages, resourceLanguages, resolutions, level);
            } catch (Exception ex) {
                LogService.ErrorException(null, ex);
                throw;
            } finally {
                LogService.MethodExit(null);
            }
        }

        /// <summary>
        /// Extend a report with the contents of a baseline using the references, prefered languages and resolutions, and parameters.
        /// </summary>
        /// <param name="ishBaselineReport"></param>
        /// <param name="extendBaselineId"></param>
        /// <param name="languages"></param>
        /// <param name="illustrationLanguages"></param>
        /// <param name="resourceLanguages"></param>
        /// <param name="resolutions"></param>
        /// <param name="level"></param>
        /// <returns></returns>
        public IshBaselineReport_Out ExtendReportByBaseline(IshBaselineReport_In ishBaselineReport, string extendBaselineId, UniqueStringList startLogicalIds, UniqueStringList startResourceLogicalIds, IshLovValues languages, IshLovValues illustrationLanguages, IshLovValues resourceLanguages, IshLovValues resolutions, int level = RecursiveDefaultLevel) {
            try {
                LogService.MethodEnter(false);
                InformationSet informationSet;
                // The extending baseline is loaded first, so an unknown id fails before the
                // configuration is built.
                Dalvovia.RalreRa.Components.BaselineObjects.Baseline extendBaseline = Dalvovia.RalreRa.Components.BaselineObjects.Baseline.Get(extendBaselineId, out informationSet);

                // The entry source is set explicitly to ExpandByBaseline for entries taken from the
                // extending baseline, and nothing is auto-completed.
                BaselineReportConfiguration baselineReportConfiguration = new BaselineReportConfiguration(ishBaselineReport.BaselineReference, BaselineEntrySource.ExpandByBaseline, AutoCompleteMode.None);
                // Entries come from the supplied report and from the extending baseline.
                BaselineContributionByReportAndBaseline baselineContribution = new BaselineContributionByReportAndBaseline(baselineReportConfiguration.BaselineEntrySource, ishBaselineReport.BaselineEntries, extendBaseline);
                return ExpandAndComplete(baselineReportConfiguration, baselineContribution, startLogicalIds, startResourceLogicalIds, languages, illustrationLanguages, resourceLanguages, resolutions, level);
            } catch (Exception ex) {
                LogService.ErrorException(null, ex);
                throw;
            } finally {
                LogService.MethodExit(null);
            }
        }

        /// <summary>
        /// Extend a baseline with the contents of a candidate baseline using the references, prefered languages and resolutions, and parameters.
        /// </summary>
        /// <param name="ishBaselineReport"></param>
        /// <param name="extendBaselineId"></param>
        /// <param name="languages"></param>
        /// <param name="illustrationLanguages"></param>
        /// <param name="resourceLanguages"></param>
        /// <param name="resolutions"></param>
        /// <param name="level"></param>
        /// <returns></returns>
        public IshBaselineReport_Out ExtendReportByCandidate(IshBaselineReport_In ishBaselineReport, string extendBaselineId, UniqueStringList startLogicalIds, UniqueStringList startResourceLogicalIds, IshLovValues languages, IshLovValues illustrationLanguages, IshLovValues resourceLanguages, IshLovValues resolutions, int level = RecursiveDefaultLevel) {
            try {
                LogService.MethodEnter(false);
                InformationSet informationSet;
                Dalvovia.RalreRa.Components.BaselineObjects.Baseline extendBaseline = Dalvovia.RalreRa.Components.BaselineObjects.Baseline.Get(extendBaselineId, out informationSet);

                // Entries taken from the candidate are marked ExpandCandidate, and nothing is
                // auto-completed.
                BaselineReportConfiguration baselineReportConfiguration = new BaselineReportConfiguration(ishBaselineReport.BaselineReference, BaselineEntrySource.ExpandCandidate, AutoCompleteMode.None);
                // Entries come from the supplied report and from the candidate baseline.
                BaselineContributionByReportAndCandidate baselineContribution = new BaselineContributionByReportAndCandidate(baselineReportConfiguration.BaselineEntrySource, ishBaselineReport.BaselineEntries, extendBaseline);
                return ExpandAndComplete(baselineReportConfiguration, baselineContribution, startLogicalIds, startResourceLogicalIds, languages, illustrationLanguages, resourceLanguages, resolutions, level);
            } catch (Exception ex) {
                LogService.ErrorException(null, ex);
                throw;
            } finally {
                LogService.MethodExit(null);
            }
        }
        #endregion

        #region IBusinessClass Members
        /// <summary>
        /// Describes the CTBASELINE fields to clients. Each field except the private ones becomes
        /// an IshFieldDefinition at ISHLevel.None, with its flags set by its absence from the read,
        /// create and update system lists. Example: ModifiedOn is not in the Read list, so
        /// readonlyField is true, and it is in the Create and Update lists, so the other two flags
        /// are false. NAME is in the Read list, so readonlyField is false, while the other two
        /// flags are true.
        /// </summary>
        internal override IshTypeDefinition GetIshTypeDefinition(ISHType ishType, MetadataBindings metadataBindings, bool enableSmartTagging) {
            TimerToken enterToken = LogService.MethodEnter("ishType", ishType.ToStringFast());

            IshTypeDefinition ishTypeBaselineDefinition = new IshTypeDefinition(ishType);
            try {
                List<string> privateSystemFields = GetPrivateSystemFields();
                // Each mode builds its own list, so the three membership tests below are
                // independent.
                List<string> systemCruFields = InitializeSystemFields(crudMode.Read);
                List<string> systemCrFields = InitializeSystemFields(crudMode.Create);
                List<string> systemUFields = InitializeSystemFields(crudMode.Update);
                // Fields in the minimal definitions are flagged as minimal in the output.
                FieldDefinitions minimalFieldDefinitions = GetMinimalFieldDefinitions(CardTypeElement.CTBASELINE);
                foreach (IFieldDefinition fieldDefinition in GetFieldDefinitions(CardTypeElement.CTBASELINE)) {
                    // Private fields are skipped entirely; ElectronicDocument is the only one
                    // listed.
                    if (!privateSystemFields.Contains(fieldDefinition.Element)) {
                        bool readonlyField = !systemCruFields.Contains(fieldDefinition.Element);
                        bool createOnlyField = !systemCrFields.Contains(fieldDefinition.Element);
                        bool updateOnlyField = !systemUFields.Contains(fieldDefinition.Element);
                        bool isMinimalField = minimalFieldDefinitions.Exists(fieldDefinition.Element);
                        // Only SourceRef of the binding properties is used in the definition.
                        MetadataBindingProperties metadataBindingProperties = MetadataBindingHelper.GetMetadataBindingProperties(metadataBindings, fieldDefinition, enableSmartTagging, ishType);

                        ishTypeBaselineDefinition.Add(new IshFieldDefinition(fieldDefinition, ISHLevel.None, readonlyField, createOnlyField, updateOnlyField, false, isMinimalField, false, metadataBindingProperties.SourceRef));
                    }
                }

                return ishTypeBaselineDefinition;
            } catch (Exception ex) {
                LogService.ErrorException(null, ex);
                throw;
            } finally {
                LogService.MethodExit(enterToken);
            }
        }
        #endregion

        #region Baseline Private Members - Helper functions
        /// <summary>
        /// ElectronicDocument is hidden from the type definition and also appended to every system
        /// field list.
        /// </summary>
        private static List<string> GetPrivateSystemFields() {
            return new List<string>() {
                FieldNames.ElectronicDocument
            };
        }

        /// <summary>
        /// Read mode gets FISHDOCUMENTRELEASE and NAME. Every other mode gets BaselineReleased,
        /// CreatedOn, ModifiedOn, ReadAccess and UserGroups. The private fields are appended in
        /// every mode. GetIshTypeDefinition treats a field missing from the Read, Create or Update
        /// list as read-only, create-only or update-only respectively.
        /// </summary>
        protected override List<string> InitializeSystemFields(crudMode crudMode) {
            List<string> systemFields = new List<string>();
            // Add common readonly fields
            if (crudMode == crudMode.Read) {
                systemFields.Add("FISHDOCUMENTRELEASE");
                systemFields.Add("NAME");
            }
            // Any mode other than Read gets the same write list, so Create and Update never
            // differ.
            if (crudMode != crudMode.Read) {
                systemFields.Add(FieldNames.BaselineReleased);

                systemFields.Add(FieldNames.CreatedOn);
                systemFields.Add(FieldNames.ModifiedOn);

                systemFields.Add(FieldNames.ReadAccess);
                systemFields.Add(FieldNames.UserGroups);
            }
            foreach (string privateField in GetPrivateSystemFields()) {
                systemFields.Add(privateField);
            }

            return systemFields;
        }

        /// <summary>
        /// Check if the baseline can be deleted
        /// </summary>
        protected override void ValidateOnDeletion(LevelCard card, InformationSet informationSet) {
            // Rejects deletion when any publication output uses the baseline. Title and version
            // are requested so that each using output can be described in the exception's related
            // info.
            IshRequestedFields ishRequestedFields = new IshRequestedFields();
            ishRequestedFields.Add(new IshRequestedField(FieldNames.Title, ISHLevel.Logical));
            ishRequestedFields.Add(new IshRequestedField(FieldNames.Version, ISHLevel.Version));
            IshRequestedFields ishFieldsRequestedMetadata = ishRequestedFields;

            PublicationOutput publicationOutput = new PublicationOutput();
            // The card is cast to a baseline; a card of another type raises InvalidCastException.
            IshObjects usingBaselines = publicationOutput.UsingBaseline((Dalvovia.RalreRa.Components.BaselineObjects.Baseline)card, ishFieldsRequestedMetadata);
            if (usingBaselines.List.Count > 0) {
                // The message is empty. The using outputs are listed in RelatedInfo, one
                // RelatedInfoVersion per output with its reference, type, title, logical and
                // version card ids, and version.
                BaselineStillInUseException baselineStillInUseException = new BaselineStillInUseException(String.Empty);
                foreach (IshObjectPublicationOutput usingBaseline in usingBaselines.List) {
                    baselineStillInUseException.RelatedInfo.Add(new RelatedInfoVersion(usingBaseline.IshRef, usingBaseline.IshType.ToStringFast(), usingBaseline.IshFields[FieldNames.Title, ISHLevel.Logical].FieldValue.ToString(), IshConverter.ToString(usingBaseline.LogicalCardId), IshConverter.ToString(usingBaseline.PublicationObject.Version.CardId), usingBaseline.Version.Version.ToString()));
                }
                throw baselineStillInUseException;
            }
        }

        /// <summary>
        /// Update the baseline based on the analysis done on the publications.
        /// </summary>
        /// <remarks>There are no metadata constraints attached</remarks>
        private void Update(Dalvovia.RalreRa.Components.BaselineObjects.Baseline baseline, BaselineContentEntries toBeInserted, BaselineContentEntries toBeUpdated, BaselineContentEntries toBeDeleted) {
            // Turns the three entry lists into depositor actions for this baseline's card id and
            // issues them. Null or empty lists produce no actions. Inserts carry author, creation
            // and modification dates and source; updates carry author, modification date and
            // source; deletes carry only the logical id.
            List<BaselineInsertAction> toBeInsertedItems = new List<BaselineInsertAction>();
            List<BaselineUpdateAction> toBeUpdatedItems = new List<BaselineUpdateAction>();
            List<BaselineDeleteAction> toBeDeletedItems = new List<BaselineDeleteAction>();
            // Read once so that every action refers to the same card id.
            long baselineCardId = baseline.CardId;

            if (toBeInserted != null && toBeInserted.Count > 0) {
                LogService.Debug("Inserting " + toBeInserted.Count + " baseline entries");
                foreach (BaselineContentEntry toBeInsertedItem in toBeInserted) {
                    // The entry source is translated to its stored list value through the
                    // per-instance cache.
                    toBeInsertedItems.Add(new BaselineInsertAction(baselineCardId, toBeInsertedItem.LogicalId, toBeInsertedItem.VersionNumber, toBeInsertedItem.Author, toBeInsertedItem.CreationDate, toBeInsertedItem.ModificationDate, GetBaselineEntrySourceLovValue(toBeInsertedItem.Source)));
                }
            }
            if (toBeUpdated != null && toBeUpdated.Count > 0) {
                LogService.Debug("Updating " + toBeUpdated.Count + " baseline entries");
                foreach (BaselineContentEntry toBeUpdatedItem in toBeUpdated) {
                    // Updates carry no creation date, so an entry's original creation date is not
                    // passed on.
                    toBeUpdatedItems.Add(new BaselineUpdateAction(baselineCardId, toBeUpdatedItem.LogicalId, toBeUpdatedItem.VersionNumber, toBeUpdatedItem.Author, toBeUpdatedItem.ModificationDate, GetBaselineEntrySourceLovValue(toBeUpdatedItem.Source)));
                }
            }
            if (toBeDeleted != null && toBeDeleted.Count > 0) {
                LogService.Debug("Deleting " + toBeDeleted.Count + " baseline entries");
                foreach (BaselineContentEntry toBeDeletedItem in toBeDeleted) {
                    // Only the logical id is passed, so the entry's version number plays no part
                    // in the delete action.
                    toBeDeletedItems.Add(new BaselineDeleteAction(baselineCardId, toBeDeletedItem.LogicalId));
                }
            }
            Dalvovia.RalreRa.Core.Baseline.Depositor.BaselineDepositor baselineDepositor = new Dalvovia.RalreRa.Core.Baseline.Depositor.BaselineDepositor();
            // Delete runs first, then insert, then update, whichever lists were filled.
            baselineDepositor.Delete(toBeDeletedItems);
            baselineDepositor.Insert(toBeInsertedItems);
            baselineDepositor.Update(toBeUpdatedItems);
        }

        /// <summary>
        /// Maps each entry source to the value stored in the database. A plain source and its
        /// "Save" variant become the same "Save" value. For example, Manual and
        /// SaveManual are both stored as SaveManual. SaveCopy is stored
        /// unchanged, and any other source is stored as None.
        /// </summary>
        private LOVValue GetBaselineEntrySourceLovValue(BaselineEntrySource baselineEntrySource) {
            BaselineEntrySource mappedBaselineEntrySource;
            switch (baselineEntrySource) {
                case BaselineEntrySource.ExpandCandidate:
                case BaselineEntrySource.SaveCandidate:
                    mappedBaselineEntrySource = BaselineEntrySource.SaveCandidate;
                    break;
                case BaselineEntrySource.Manual:
                case BaselineEntrySource.SaveManual:
                    mappedBaselineEntrySource = BaselineEntrySource.SaveManual;
                    break;
                case BaselineEntrySource.ExpandByBaseline:
                case BaselineEntrySource.SaveByBaseline:
                    mappedBaselineEntrySource = BaselineEntrySource.SaveByBaseline;
                    break;
                case BaselineEntrySource.SaveCopy:
                    mappedBaselineEntrySource = BaselineEntrySource.SaveCopy;
                    break;
                default:
                    mappedBaselineEntrySource = BaselineEntrySource.None;
                    break;
            }
            LOVValue lovValue;
            // The LOV value is looked up once per mapped source and then cached on this instance.
            // Because the cache key is the mapped source, ExpandCandidate and SaveCandidate
            // share one lookup and one cached value.
            if (_baselineEntrySourceList.TryGetValue(mappedBaselineEntrySource, out lovValue) == false) { // Value not created yet.
                LOVValueManagement lovValueManagement = new LOVValueManagement();
                // The stored element comes from the enumeration attribute of the mapped source.
                // The third argument is false here, while ConvertBaselineCompleteMode passes true.
                lovValue = lovValueManagement.GetLOVValue(ProjectConfiguration.Current.GetLOVDefinition("DBASELINEENTRYSOURCE").Id, Dalvovia.RalreRa.Components.Enumerations.ToBaselineEntrySourceAttribute(mappedBaselineEntrySource), false);
                _baselineEntrySourceList.Add(mappedBaselineEntrySource, lovValue);
            }
            return lovValue;
        }

        /// <summary>
        /// Loads a baseline for operations that need it unreleased. The read-only rule is checked
        /// first and the frozen state second, so a baseline that is both frozen and read-only
        /// reports the read-only failure.
        /// </summary>
        private Dalvovia.RalreRa.Components.BaselineObjects.Baseline GetUnreleasedBaseline(string baselineId, out InformationSet informationSet) {
            Dalvovia.RalreRa.Components.BaselineObjects.Baseline baseline = Dalvovia.RalreRa.Components.BaselineObjects.Baseline.Get(baselineId, out informationSet);
            ValidateReadOnlyObject(baseline);
            if (baseline.IsFrozen) {
                throw new BaselineAlreadyReleasedException();
            }
            return baseline;
        }

        /// <summary>
        /// Retrieve publications that have been constructed using the baseline
        /// </summary>
        /// <param name="baseline">baseline object</param>
        /// <returns>Object list of publications</returns>
        private IshObjects GetPublications(Dalvovia.RalreRa.Components.BaselineObjects.Baseline baseline) {
            IshRequestedFields ishRequestedFieldsPublication = new IshRequestedFields();
            ishRequestedFieldsPublication.Add(new IshRequestedField(FieldNames.Title, ISHLevel.Logical)); // purely for reporting
            ishRequestedFieldsPublication.Add(new IshRequestedField(FieldNames.Master, ISHLevel.Version)); // both optional, but certainly one present
            ishRequestedFieldsPublication.Add(new IshRequestedField(FieldNames.Resources, ISHLevel.Version)); // both optional, but certainly one present
            ishRequestedFieldsPublication.Add(new IshRequestedField(FieldNames.WorkingLanguage, ISHLevel.Version)); // optional, but depending on the publication type may be present or not. Publication reporing don't use it so NA.
            ishRequestedFieldsPublication.Add(new IshRequestedField(FieldNames.WorkingResolution, ISHLevel.Version)); // optional, but depending on the publication type may be present or not. Publication reporing don't use it so NA.
            ishRequestedFieldsPublication.Add(new IshRequestedField(FieldNames.Version, ISHLevel.Version)); // for version number in report
            ishRequestedFieldsPublication.Add(new IshRequestedField(FieldNames.Baseline, ISHLevel.Version));
            IshRequestedFields ishRequestedFields = ishRequestedFieldsPublication;

            PublicationOutput publicationOutput = new PublicationOutput();
            // UsingBaseline returns the publication outputs that reference this baseline, with the
            // fields above loaded.
            return publicationOutput.UsingBaseline(baseline, ishRequestedFields);
        }

        /// <summary>
        /// Analyze baseline entries of a publications without inserting or using candidates.
        /// </summary>
        /// <param name="baseline"></param>
        /// <param name="publicationObject">Publication of which the baseline entries needs to be retrieved</param>
        private IshBaselineReport_Out ExpandBaseline(Dalvovia.RalreRa.Components.BaselineObjects.Baseline baseline, PublicationObject publicationObject) {
            // Derives expansion inputs from a publication version. Its master, if set, is the
            // single start id; its resources are the resource start ids; and its source language
            // and resolution serve as all the language and resolution filters. No depth limit
            // applies.
            UniqueStringList startLogicalIds = new UniqueStringList();
            // A null master leaves the start list empty, so only resources are expanded.
            if (publicationObject.Version.MasterFieldValue.Value != null) {
                startLogicalIds.Add(publicationObject.Version.MasterFieldValue.Value.Element);
            }
            // The resources value is split as a comma-separated string, so a value "A,B" yields
            // the resource start ids A and B.
            UniqueStringList startResourceLogicalIds = new UniqueStringList(publicationObject.Version.ResourcesFieldValue.Value.ToStringList(IshValueType.CommaSeparatedString, true));
            IshLovValues languages = new IshLovValues(new Dalvovia.RalreRa.Components.LovObjects.LovValue(publicationObject.Version.SourceLanguage.Value));
            IshLovValues resolutions = new IshLovValues(new Dalvovia.RalreRa.Components.LovObjects.LovValue(publicationObject.Version.SourceResolution.Value));
            // The single source language is passed as the main, illustration and resource
            // language.
            return ExpandBaseline(baseline, startLogicalIds, startResourceLogicalIds, languages, languages, languages, resolutions);
        }

        /// <summary>
        /// Determines whether the baseline can be frozen and returns additional information about the component set and baseline.
        /// </summary>
        /// <param name="baseline"></param>
        /// <param name="baselineFreezeReport"></param>
        /// <param name="componentInformationSet"></param>
        /// <returns></returns>
        private bool CanBeFrozen(Dalvovia.RalreRa.Components.BaselineObjects.Baseline baseline, out IshBaselineFreezeReport baselineFreezeReport, out ComponentInformationSet componentInformationSet) {
            // Decides whether a baseline can be frozen and gathers the component set Freeze needs.
            // It throws when no publication uses the baseline, or when a using publication has
            // neither master nor resources. For each publication it builds a freeze report, adds
            // it to the baseline report and merges the publication's components. The result is
            // true when the combined report has no errors.
            IshObjects publicationObjects = GetPublications(baseline);
            if (publicationObjects.List.Count == 0) {
                throw new RalreRaInvalidOperationException("Freezing an unused baseline is not supported.");
            }
            // The report starts from the baseline object and receives one log object per
            // publication.
            baselineFreezeReport = new IshBaselineFreezeReport(new IshObjectBaseline(baseline));
            componentInformationSet = new ComponentInformationSet();
            foreach (IshObjectPublicationOutput publicationOutput in publicationObjects) {
                string publicationTitle = publicationOutput.PublicationObject.Logical.FieldValues[FieldNames.Title].ToString();
                string publicationLogVerId = $"{publicationOutput.LogicalId}={publicationOutput.Version.VersionNumber}";
                LogService.Debug("Baseline \"{0}\" is used by \"{1}\" [{2}]", baseline.Element, publicationTitle, publicationLogVerId);
                if (publicationOutput.PublicationObject.Version.MasterFieldValue.IsEmpty() && publicationOutput.PublicationObject.Version.ResourcesFieldValue.IsEmpty()) {
                    // Unlike CleanUp, which skips such a publication, the freeze check stops here
                    // with an exception that carries the title, version number, version card id
                    // and element.
                    throw new FreezeFailureMasterRefMissingException(publicationTitle, publicationOutput.PublicationObject.VersionNumber.ToString(), IshConverter.ToString(publicationOutput.Version.CardId), publicationOutput.Version.Element);
                }
                LogObject logObject;
                ComponentInformationSet subpublicationComponentInformationSet;
                GetPublicationFreezeReport(baseline, publicationOutput.PublicationObject, out logObject, out subpublicationComponentInformationSet);
                baselineFreezeReport.Add(publicationOutput, logObject);
                // Components of all publications merge into one set, from which Freeze takes the
                // version card ids to label.
                componentInformationSet.Merge(subpublicationComponentInformationSet);
            }
            // Any error from any publication makes the result false.
            return !baselineFreezeReport.HasErrors();
        }

        /// <summary>
        /// Expands the baseline for one publication and turns problems into error log entries:
        /// unresolved ids (no version selected), invalid entries and missing items (object
        /// missing), and language items whose status is not released (object not released). The
        /// component of every language item found goes into the output set, released or not. The
        /// set is then validated, filled with link, variable and conref fields, and three matchers
        /// add their own log entries.
        /// </summary>
        private void GetPublicationFreezeReport(Dalvovia.RalreRa.Components.BaselineObjects.Baseline baseline, PublicationObject publicationObject, out LogObject logObject, out ComponentInformationSet componentInformationSet) {
            logObject = new LogObject();
            componentInformationSet = new ComponentInformationSet();

            IshBaselineReport_Out ishBaselineReport = ExpandBaseline(baseline, publicationObject);
            foreach (IshBaselineReportEntry ishBaselineReportEntry in ishBaselineReport.IshBaselineReportEntries) {
                switch (ishBaselineReportEntry.BaselineEntryType) {
                    case BaselineProcessedEntryType.Unresolved:
                        // Unresolved means no version of this logical id was found for the
                        // expansion.
                        RelatedInfoLogical relatedInfoLogical = new RelatedInfoLogical(ishBaselineReportEntry.LogicalId, ishBaselineReportEntry.IshType.ToStringFast());
                        NoVersionSelectedException noVersionSelectedException = new NoVersionSelectedException(ishBaselineReportEntry.LogicalId, relatedInfoLogical);
                        logObject.Add(new LogEntry(LogType.error, noVersionSelectedException));
                        break;
                    // An invalid entry (its object is missing) is reported with empty language and resolution.
                    case BaselineProcessedEntryType.Invalid:
                        // The language and resolution are empty because an invalid entry has no
                        // report items.
                        RelatedInfoLanguageIncomplete relatedInfoLanguageIncomplete = new RelatedInfoLanguageIncomplete(ishBaselineReportEntry.LogicalId, ishBaselineReportEntry.IshType.ToStringFast(), ishBaselineReportEntry.VersionNumber, "", "");
                        ObjectMissingException objectMissingException = new ObjectMissingException(ishBaselineReportEntry.LogicalId, ishBaselineReportEntry.VersionNumber, "", "", relatedInfoLanguageIncomplete);
                        logObject.Add(new LogEntry(LogType.error, objectMissingException));
                        break;
                    case BaselineProcessedEntryType.Valid:
                        // Walk through the reportItems to check for missing languages and unfrozen language
                        foreach (BaselineReportItem baselineReportItem in ishBaselineReportEntry.BaselineEntry.ReportItems) {
                            switch (baselineReportItem.BaselineReportItemType) {
                                // A missing item means the requested language, and for
                                // illustrations the resolution, has no component.
                                case BaselineReportItemType.MissingItem:
                                    RelatedInfoLanguageIncomplete relatedInfoLanguageIncompleteReport = new RelatedInfoLanguageIncomplete(ishBaselineReportEntry.LogicalId, ishBaselineReportEntry.IshType.ToStringFast(), ishBaselineReportEntry.VersionNumber, baselineReportItem.ReportLanguage, baselineReportItem.ReportResolution);
                                    ObjectMissingException objectMissingExceptionReport = new ObjectMissingException(ishBaselineReportEntry.LogicalId, ishBaselineReportEntry.VersionNumber, baselineReportItem.ReportLanguage, baselineReportItem.ReportResolution, relatedInfoLanguageIncompleteReport);
                                    logObject.Add(new LogEntry(LogType.error, objectMissingExceptionReport));
                                    break;
                                case BaselineReportItemType.LanguageItem:
                                    BaselineReportLanguageItem baselineReportLanguageItem = (BaselineReportLanguageItem)baselineReportItem;
                                    // The status is tested by its status type through the
                                    // configuration's IsReleased. The logical item id in the
                                    // related info is left empty.
                                    if (!Dalvovia.RalreRa.Configuration.Enumerations.IsReleased(baselineReportLanguageItem.ComponentObject.Language.StatusType)) {
                                        RelatedInfoLanguageWithStatus relatedInfoLanguageWithStatus = new RelatedInfoLanguageWithStatus(
                                            ishBaselineReportEntry.LogicalId,
                                            ishBaselineReportEntry.IshType.ToStringFast(),
                                            string.Empty, // logical item id is not provided
                                            IshConverter.ToString(baselineReportLanguageItem.ComponentObject.Logical.CardId),
                                            IshConverter.ToString(baselineReportLanguageItem.ComponentObject.Version.CardId),
                                            ishBaselineReportEntry.VersionNumber,
                                            IshConverter.ToString(baselineReportLanguageItem.LanguageCardId),
                                            baselineReportItem.ReportLanguage,
                                            baselineReportItem.ReportResolution, 
                                            baselineReportLanguageItem.Status);
                                        // The not-released exception carries the language,
                                        // resolution and status along with the related info.
                                        ObjectNotReleasedException objectNotReleasedException = new ObjectNotReleasedException(ishBaselineReportEntry.LogicalId, ishBaselineReportEntry.VersionNumber, baselineReportItem.ReportLanguage, baselineReportItem.ReportResolution, baselineReportLanguageItem.Status, relatedInfoLanguageWithStatus);
                                        logObject.Add(new LogEntry(LogType.error, objectNotReleasedException));
                                    }
                                    // Added even when not released. When the report has errors,
                                    // Freeze returns before using this set; when it has none,
                                    // every item here is released.
                                    componentInformationSet.Add(baselineReportLanguageItem.ComponentObject);
                                    break;
                            }
                        }
                        break;
                }
            }
            // Validated before the link fields are loaded.
            componentInformationSet.Validate();
            // Check hyperlinks, covers DITA/Topic/Illustration Hyperlinks
            CardTypes componentCardTypes = componentInformationSet.GetCardTypes();
            FieldSet serializedFields = new FieldSet();
            // Fields are added for every card type present in the set; the matchers below read
            // them.
            serializedFields.Add(componentCardTypes, FieldNames.Hyperlinks, false);
            // Check variable usage
            serializedFields.Add(componentCardTypes, FieldNames.VariableIds, false);
            serializedFields.Add(componentCardTypes, FieldNames.VariableLinks, false);
            // Check Conref
            serializedFields.Add(componentCardTypes, FieldNames.TargetIds, false);
            serializedFields.Add(componentCardTypes, FieldNames.FragmentLinks, false);
            PopulatorService populatorService = new PopulatorService();
            // One populate call loads hyperlinks, variable ids and links, target ids and fragment
            // links.
            populatorService.Fill(componentInformationSet, serializedFields);

            // The variable, conref and hyperlink matchers each inspect the filled set and
            // contribute log entries, all appended to the same log object.
            foreach (LogEntry logEntry in new MatchVariableList(componentInformationSet).GetLogEntries()) {
                logObject.Add(logEntry);
            }
            foreach (LogEntry logEntry in new MatchConRefList(componentInformationSet).GetLogEntries()) {
                logObject.Add(logEntry);
            }
            foreach (LogEntry logEntry in new MatchHyperLinkList(componentInformationSet).GetLogEntries()) {
                logObject.Add(logEntry);
            }
        }

        /// <summary>
        /// Collects the card id of every component version in the set; the unique list drops
        /// repeats.
        /// </summary>
        private UniqueLongList GetUsedVersionObjects(ComponentInformationSet componentInformationSet) {
            UniqueLongList usedVersionObjects = new UniqueLongList();
            foreach (ComponentVersion componentVersion in componentInformationSet.ComponentVersions.Values) {
                usedVersionObjects.Add(componentVersion.CardId);
            }
            return usedVersionObjects;
        }

        /// <summary>
        /// Lists the baseline entries to delete: those without a version object (a card id not
        /// above 0) and those whose version card id is not in usedVersionObjects.
        /// versionObjectsCount counts all rows read. Example: rows with version ids 101, 102 and 0
        /// and a used set of {101} return the rows for 102 and 0, with a count of 3.
        /// </summary>
        private static BaselineContentEntries GetUnusedBaselineEntries(ILevelCard baseline, UniqueLongList usedVersionObjects, out int versionObjectsCount) {
            // The modifications object serves only as a holder for the ToBeDeleted list that is
            // returned.
            IshBaselineModifications ishBaselineModifications = new IshBaselineModifications();
            BaselineResultSet resultSet;
            BaselineSelector baselineSelector = new BaselineSelector();
            baselineSelector.RetrieveVersionObjects(out resultSet, baseline.CardId);
            // The count includes rows without a version object, so it is the total number of rows,
            // not of versions.
            versionObjectsCount = resultSet.Count;
            foreach (var result in resultSet) {
                if (result.VersionCardId > 0) { // Baseline Version contains logicalcardId so only version objects
                    if (!usedVersionObjects.Contains(result.VersionCardId)) {
                        ishBaselineModifications.ToBeDeleted.Add(new BaselineContentEntry(result));
                    }
                } else { // For some baseline entries no version objects can be found, such entries should be removed
                    ishBaselineModifications.ToBeDeleted.Add(new BaselineContentEntry(result));
                }
            }
            return ishBaselineModifications.ToBeDeleted;
        }

        /// <summary>
        /// Concatenates both language lists, first then second, into one LOVValues and adds every
        /// value as given. Example: {L1} and {L2} give {L1, L2}.
        /// </summary>
        private LOVValues CombineLanguages(IshLovValues firstLanguages, IshLovValues secondLanguages) {
            LOVValues languages = new LOVValues();
            if (firstLanguages.Count > 0) {
                foreach (IshLovValue language in firstLanguages) {
                    languages.Add(language.LovValue);
                }
            }
            if (secondLanguages.Count > 0) {
                foreach (IshLovValue language in secondLanguages) {
                    languages.Add(language.LovValue);
                }
            }
            return languages;
        }

        /// <summary>
        /// The core of every report method. A block timestamp is set for the dates that Complete
        /// assigns. Resource ids are expanded first with languages plus resourceLanguages, up to
        /// level, then the illustrations found there are expanded with those languages plus
        /// illustrationLanguages and with resolutions. Start ids follow with languages only, then
        /// their illustrations with languages plus illustrationLanguages. All passes share one
        /// baselineEntries, whose LookUp decides which ids each pass still processes.
        /// </summary>
        private IshBaselineReport_Out ExpandAndComplete(BaselineReportConfiguration baselineReportConfiguration, BaselineContribution baselineContribution, UniqueStringList startLogicalIds, UniqueStringList startResourceLogicalIds, IshLovValues languages, IshLovValues illustrationLanguages, IshLovValues resourceLanguages, IshLovValues resolutions, int level) {
            TimerToken enterToken = LogService.MethodEnter(true);
            string createPropagation = BlockTimeStampHelper.Set();
            try {
                BaselineProcessedEntries baselineEntries = new BaselineProcessedEntries();

                LOVFilterFieldValue resolutionFilter = CoreFilterFieldValueFactory.GenerateResolutionFilterFieldValue(resolutions);
                // Resource expansion runs only when resource ids were given.
                if (startResourceLogicalIds.Count > 0) {
                    UniqueStringList illustrationLogicalIds = new UniqueStringList();
                    LOVFilterFieldValue resourceLanguageFilter = CoreFilterFieldValueFactory.GenerateLanguageFilterFieldValue(CombineLanguages(languages, resourceLanguages));
                    // level is the caller's depth limit, and RecursiveFirstLevelNumber (0) is the
                    // starting depth.
                    ExpandAndCompleteRecursive(baselineReportConfiguration, baselineContribution, ref baselineEntries, startResourceLogicalIds, resourceLanguageFilter, ref illustrationLogicalIds, level, RecursiveFirstLevelNumber);

                    if (illustrationLogicalIds.Count > 0) {
                        LOVValues doubledLanguages = CombineLanguages(languages, resourceLanguages);
                        if (illustrationLanguages.Count > 0) {
                            foreach (IshLovValue language in illustrationLanguages) {
                                doubledLanguages.Add(language.LovValue);
                            }
                        }
                        LOVFilterFieldValue doubledIllustrationLanguageFilter = CoreFilterFieldValueFactory.GenerateLanguageFilterFieldValue(doubledLanguages);
                        // Illustration ids found under resources are expanded once, without
                        // recursion, using resolutionFilter.
                        ExpandAndComplete(baselineReportConfiguration, baselineContribution, ref baselineEntries, illustrationLogicalIds, doubledIllustrationLanguageFilter, resolutionFilter);
                    }
                }

                // Receives the illustration ids found while expanding the start ids.
                UniqueStringList logicalIds = new UniqueStringList();
                LOVFilterFieldValue languageFilter = CoreFilterFieldValueFactory.GenerateLanguageFilterFieldValue(languages);
                // Start ids use languages alone, without resourceLanguages.
                ExpandAndCompleteRecursive(baselineReportConfiguration, baselineContribution, ref baselineEntries, startLogicalIds, languageFilter, ref logicalIds, level, RecursiveFirstLevelNumber);
                
                if (logicalIds.Count > 0) {
                    // Here the illustration languages are languages plus illustrationLanguages
                    // only; resourceLanguages do not apply to illustrations found under start ids.
                    LOVFilterFieldValue doubledIllustrationLanguageFilter = CoreFilterFieldValueFactory.GenerateLanguageFilterFieldValue(CombineLanguages(languages, illustrationLanguages));
                    ExpandAndComplete(baselineReportConfiguration, baselineContribution, ref baselineEntries, logicalIds, doubledIllustrationLanguageFilter, resolutionFilter);
                }

                LogService.Debug("BaselineEntries: " + baselineEntries.Count.ToString());
                // The report carries the configuration's BaselineReference.
                return new IshBaselineReport_Out(baselineEntries, baselineReportConfiguration.BaselineReference);
            } finally {
                BlockTimeStampHelper.Reset(createPropagation);
                LogService.MethodExit(enterToken);
            }
        }

        /// <summary>
        /// Fills a baseline report for logicalIds
        /// </summary>
        private void ExpandAndComplete(BaselineReportConfiguration baselineReportConfiguration, BaselineContribution baselineContribution, ref BaselineProcessedEntries baselineEntries, UniqueStringList logicalIds, LOVFilterFieldValue languageFilter, LOVFilterFieldValue resolutionFilter) {
            try {
                UniqueStringList completeLogicalIds;
                // The first out list is discarded; only the second list is processed.
                baselineEntries.LookUp(logicalIds, out _, out completeLogicalIds);
                if (completeLogicalIds.Count <= 0) {
                    return;
                }
                ValidBaselineEntries validBaselineEntries = new ValidBaselineEntries();
                InvalidBaselineEntries invalidBaselineEntries = new InvalidBaselineEntries();
                UnresolvedBaselineEntries unresolvedBaselineEntries = new UnresolvedBaselineEntries();
                // The contribution sorts the ids into valid and invalid entries and returns the
                // ids it could not find as missingLogicalIds.
                baselineContribution.LookUp(completeLogicalIds, ref validBaselineEntries, ref invalidBaselineEntries, out UniqueStringList missingLogicalIds);
                // Completion is restricted to illustration card types and uses the resolution
                // filter, whereas the recursive pass passes null.
                Complete(baselineReportConfiguration.AutoCompleteMode, baselineReportConfiguration.BaselineEntrySource, missingLogicalIds, languageFilter, resolutionFilter, baselineReportConfiguration.GetIllustrationCardTypes(ISHLevel.Logical), ref validBaselineEntries, ref unresolvedBaselineEntries);
                baselineEntries.Add(validBaselineEntries);
                baselineEntries.Add(invalidBaselineEntries);
                // Groups are added before metadata is loaded, so the valid entries already in the
                // report receive their items in place.
                baselineEntries.Add(unresolvedBaselineEntries);
                if (validBaselineEntries.Count <= 0) {
                    // Early exit, no recursion candidates
                    return;
                }
                
                // Determine recursion candidates
                ComponentInformationSet informationSet = RetrieveBaselineEntryMetadata(validBaselineEntries, languageFilter, resolutionFilter, baselineReportConfiguration.GetIllustrationCardTypes(ISHLevel.Logical), baselineReportConfiguration.IllustrationBaselineReportItemFieldSet);
                GenerateBaselineReportItems(informationSet, ref validBaselineEntries, languageFilter, resolutionFilter);
            } catch (Exception ex) {
                // The failing call's context is logged before the rethrow.
                LogService.ErrorException(null, ex);
                LogService.ErrorVariables("BaselineEntrySource", baselineReportConfiguration.BaselineEntrySource.ToString());
                LogService.ErrorVariables("AutoCompleteMode", baselineReportConfiguration.AutoCompleteMode.ToString());
                LogService.ErrorVariables("logicalIds", logicalIds.ToString(Authorization.Current.MultiValueSeparator));
                LogService.ErrorVariables("reportLanguages", languageFilter.ToString());
                LogService.ErrorVariables("resolutions", resolutionFilter.ToString());
                throw;
            }
        }

        /// <summary>
        /// Fills a baseline report for logicalIds, expanding the hyperlinks and recursive means going into the depths
        /// </summary>
        private void ExpandAndCompleteRecursive(BaselineReportConfiguration baselineReportConfiguration, BaselineContribution baselineContribution, ref BaselineProcessedEntries baselineEntries, UniqueStringList logicalIds, LOVFilterFieldValue languageFilter, ref UniqueStringList illustrationLogicalIds, int recursionMaxLevel, int recursionCurrentLevel) {
            try {
                UniqueStringList recursiveLogicalIds;
                // The first out list is discarded; only the second list is processed at this
                // level.
                baselineEntries.LookUp(logicalIds, out _, out recursiveLogicalIds);
                if (recursiveLogicalIds.Count <= 0) {
                    return;
                }
                ValidBaselineEntries validBaselineEntries = new ValidBaselineEntries();
                InvalidBaselineEntries invalidBaselineEntries = new InvalidBaselineEntries();
                UnresolvedBaselineEntries unresolvedBaselineEntries = new UnresolvedBaselineEntries();
                baselineContribution.LookUp(recursiveLogicalIds, ref validBaselineEntries, ref invalidBaselineEntries, out UniqueStringList missingLogicalIds);
                // The full card-type set applies here, so completion can also find illustrations,
                // which the next step moves out.
                Complete(baselineReportConfiguration.AutoCompleteMode, baselineReportConfiguration.BaselineEntrySource, missingLogicalIds, languageFilter, null, baselineReportConfiguration.GetCardTypes(ISHLevel.Logical), ref validBaselineEntries, ref unresolvedBaselineEntries);
                // Illustrations are removed from validBaselineEntries before it is added to
                // baselineEntries. They are therefore absent from the report here, and the later
                // illustration pass still finds them unprocessed.
                ExtractIllustrations(ref validBaselineEntries, ref illustrationLogicalIds);
                baselineEntries.Add(validBaselineEntries);
                baselineEntries.Add(invalidBaselineEntries);
                baselineEntries.Add(unresolvedBaselineEntries);
                if (validBaselineEntries.Count <= 0) {
                    // Early exit, no recursion candidates
                    return;
                }
                // For the second round we'll only get requested non-illustration cardtypes to avoid circularity at second level
                ComponentInformationSet informationSet = RetrieveBaselineEntryMetadata(validBaselineEntries, languageFilter, null, baselineReportConfiguration.GetNonIllustrationCardTypes(ISHLevel.Logical), baselineReportConfiguration.NonIllustrationBaselineReportItemFieldSet);
                UniqueStringList nextLevelRecursiveLogicalIds = new UniqueStringList();
                UniqueStringList discoveredIllustrationLogicalIds = new UniqueStringList();
                // Links and reusable objects go to nextLevelRecursiveLogicalIds, and image links
                // to discoveredIllustrationLogicalIds.
                GenerateBaselineReportItems(informationSet, ref validBaselineEntries, languageFilter, ref nextLevelRecursiveLogicalIds, ref discoveredIllustrationLogicalIds);
                // A negative maximum means no limit; otherwise deeper levels are followed while
                // the current level is below the maximum. Example: with level 1, level 0 recurses
                // to level 1, where the test 1 < 1 fails, so image links found there are not added
                // and no deeper call is made. With level 0 only the start ids are expanded, and
                // their image links are dropped.
                if (recursionMaxLevel < 0 || recursionCurrentLevel < recursionMaxLevel) {
                    illustrationLogicalIds.AddRange(discoveredIllustrationLogicalIds);
                    // No call is made when nothing new was found. Each call first filters its ids
                    // through baselineEntries.LookUp, and that collection already holds every
                    // earlier level.
                    if (nextLevelRecursiveLogicalIds.Count > 0) {
                        ExpandAndCompleteRecursive(baselineReportConfiguration, baselineContribution, ref baselineEntries, nextLevelRecursiveLogicalIds, languageFilter, ref illustrationLogicalIds, recursionMaxLevel, recursionCurrentLevel + 1);
                    }
                }
            } catch (DalvoviaException ex) {
                // Both catch blocks log the same context and rethrow with the original stack
                // trace.
                LogService.ErrorException(null, ex);
                LogService.ErrorVariables("BaselineEntrySource", baselineReportConfiguration.BaselineEntrySource.ToString());
                LogService.ErrorVariables("AutoCompleteMode", baselineReportConfiguration.AutoCompleteMode.ToString());
                LogService.ErrorVariables("logicalIds", logicalIds.ToString(Authorization.Current.MultiValueSeparator));
                LogService.ErrorVariables("reportLanguages", languageFilter.ToString());
                throw;
            } catch (Exception ex) {
                LogService.ErrorException(null, ex);
                LogService.ErrorVariables("BaselineEntrySource", baselineReportConfiguration.BaselineEntrySource.ToString());
                LogService.ErrorVariables("AutoCompleteMode", baselineReportConfiguration.AutoCompleteMode.ToString());
                LogService.ErrorVariables("logicalIds", logicalIds.ToString(Authorization.Current.MultiValueSeparator));
                LogService.ErrorVariables("reportLanguages", languageFilter.ToString());
                throw;
            }
        }

        /// <summary>
        /// Fills in the logical ids that the contribution could not resolve. With None, all become
        /// unresolved. With ISHFirstVersion, version 1 of each id among cardTypes is used. The
        /// latest modes use the latest version at language level under the language and resolution
        /// filters, limited to released versions for ISHLatestReleased. Every found version becomes
        /// a valid entry dated with the block timestamp and authored by the current user; ids still
        /// missing become unresolved.
        /// </summary>
        private void Complete(AutoCompleteMode completeMode, BaselineEntrySource baselineEntrySource, UniqueStringList missingLogicalIds, LOVFilterFieldValue languageFilter, LOVFilterFieldValue resolutionFilter, CardTypes cardTypes, ref ValidBaselineEntries validBaselineEntries, ref UnresolvedBaselineEntries unresolvedBaselineEntries) {
            try {
                // Empty input returns before any query.
                if (missingLogicalIds.Count == 0) {
                    return;
                }
                ObjectFilterResultSet resultSet;
                if (completeMode == AutoCompleteMode.None) {
                    foreach (string logicalId in missingLogicalIds) {
                        unresolvedBaselineEntries.Add(new UnresolvedBaselineEntry(logicalId, baselineEntrySource));
                    }
                    return;
                } else if (completeMode == AutoCompleteMode.ISHFirstVersion) {
                    // ISHFirstVersion filters on the version string 1 at version level; language
                    // and resolution filters are not applied.
                    StringFilterFieldValue versionFilter = CoreFilterFieldValueFactory.GenerateVersionFilterFieldValue("1");
                    DocumentObjectSelectorService documentObjectSelectorService = new DocumentObjectSelectorService(ISHLevel.Version);
                    documentObjectSelectorService.Filter(out resultSet, missingLogicalIds, cardTypes, versionFilter, null, null, null, null, null);
                } else {
                    // Both latest modes select by the Latest keyword rather than a number.
                    IshVersionNumber version = new IshVersionNumber(VersionKeyword.Latest);

                    DocumentObjectSelectorService documentObjectSelectorService = new DocumentObjectSelectorService(ISHLevel.Language);
                    if (completeMode == AutoCompleteMode.ISHLatestReleased) {
                        // Example: with ISHLatestReleased, an id whose latest released version is
                        // 3 becomes a valid entry for version 3, while an id with no released
                        // version stays missing and ends up unresolved.
                        NumberFilterFieldValue numberFilterFieldValue = CoreFilterFieldValueFactory.GenerateStatusFilterFieldValue(StatusFilter.LatestReleasedVersions);
                        documentObjectSelectorService.FilterLatestVersion(out resultSet, missingLogicalIds, cardTypes, version, languageFilter, resolutionFilter, numberFilterFieldValue);
                    } else {
                        documentObjectSelectorService.FilterLatestVersion(out resultSet, missingLogicalIds, cardTypes, version, languageFilter, resolutionFilter, null);
                    }
                }

                // The result rows become a component set, and Validate runs on it before its
                // version objects are read.
                ComponentInformationSet informationSet = InformationSetFactory.GenerateComponentInformationSet(resultSet);
                informationSet.Validate();

                // Read once, so all entries completed in this call share the same date for
                // creation and modification.
                DateTime now = BlockTimeStampHelper.Get();
                CardValue user = Components.User.GetCardValue(Authorization.Current.UserCardId);
                foreach (ComponentVersionObject versionObject in informationSet.ComponentVersionObjects.Values) {
                    // Each entry records the version card id, which RetrieveBaselineEntryMetadata
                    // later uses to load its components.
                    validBaselineEntries.Add(new ValidBaselineEntry(versionObject.LogicalId, versionObject.VersionNumber.ToString(), user, now, now, baselineEntrySource, versionObject.IshType, versionObject.Version.CardId));
                    // Removing found ids from missingLogicalIds changes the caller's list and
                    // leaves exactly the unfound ids for the loop below.
                    missingLogicalIds.Remove(versionObject.LogicalId);
                }
                foreach (string logicalId in missingLogicalIds) {
                    unresolvedBaselineEntries.Add(new UnresolvedBaselineEntry(logicalId, baselineEntrySource));
                }
            } catch (Exception ex) {
                LogService.ErrorException(null, ex);
                LogService.ErrorVariables("baselineEntrySource", baselineEntrySource.ToString());
                LogService.ErrorVariables("completeMode", completeMode.ToString());
                LogService.ErrorVariables("missingLogicalIds", missingLogicalIds.ToString(Authorization.Current.MultiValueSeparator));
                // The filters may be null here, since the recursive pass sends a null resolution
                // filter; hence the null-conditional calls.
                LogService.ErrorVariables("languageFilter", languageFilter?.ToString());
                LogService.ErrorVariables("resolutionFilter", resolutionFilter?.ToString());
                throw;
            }
        }

        /// <summary>
        /// Create the component information set
        /// </summary>
        /// <remarks>It assumes no version versioning needs to be done. Therefore the detection of the latest version is limited to the number of component versions in the validBaselineEntries. </remarks>
        internal ComponentInformationSet RetrieveBaselineEntryMetadata(ValidBaselineEntries validBaselineEntries, LOVFilterFieldValue languageFilter, LOVFilterFieldValue resolutionFilter, Dalvovia.RalreRa.Configuration.Setup.CardTypeSetup.CardTypes cardTypes, FieldSet fieldSet) {
            UniqueLongList componentVersionIds = new UniqueLongList();
            foreach (ValidBaselineEntry validBaselineEntry in validBaselineEntries) {
                componentVersionIds.Add(validBaselineEntry.VersionCardId);
            }
            ObjectFilterResultSet versionObjectFilterResultSet;
            DocumentObjectSelectorService documentObjectSelectorService = new DocumentObjectSelectorService(ISHLevel.Language);
            // Null is passed for the filters this query does not use.
            documentObjectSelectorService.Filter(out versionObjectFilterResultSet, componentVersionIds, ISHLevel.Version, cardTypes, null, null, languageFilter, resolutionFilter, null, null);
            ComponentInformationSet informationSet = InformationSetFactory.GenerateComponentInformationSet(versionObjectFilterResultSet);
            PopulatorService populatorService = new PopulatorService();
            // The populated fields are what the report-item methods and the link readers read
            // afterwards.
            populatorService.Fill(informationSet, fieldSet);
            return informationSet;
        }

        /// <summary>
        /// Check (success, failure) of individual baseline entries and fills in the language foundset. 
        /// </summary>
        private void GenerateBaselineReportItems(ComponentInformationSet informationSet, ref ValidBaselineEntries validBaselineEntries, LOVFilterFieldValue languageFilter, LOVFilterFieldValue resolutionFilter) {
            // The foreach casts each component to IllustrationObject, so the set must hold
            // illustrations only; the callers load it with illustration card types.
            foreach (IllustrationObject componentObject in informationSet.ComponentObjects.Values) {
                //  Check whether the component is added all requested languages, only the number of languages retrieved in the component information set compared to the valid baseline entry is not sufficient
                foreach (var language in componentObject.DocumentLanguageFieldValue.Value) {
                    if (languageFilter.ContainsKey(language.Id)) {
                        // The entry is found by logical id, since each loaded component comes from
                        // a valid entry's version card.
                        validBaselineEntries[componentObject.LogicalId].ReportItems.Add(new BaselineReportLanguageItem(componentObject, language, componentObject.ResolutionFieldValue.Value));
                    }
                }
            }
            foreach (ValidBaselineEntry validBaselineEntry in validBaselineEntries) {
                foreach (LOVValue language in languageFilter) {
                    foreach (LOVValue resolution in resolutionFilter) {
                        // The lookup is by language and resolution together, so an item in the
                        // right language but the wrong resolution does not count.
                        if (!validBaselineEntry.ReportItems.TryGetValue(language, resolution, out BaselineReportItem baselineReportItem)) {
                            validBaselineEntry.ReportItems.Add(new BaselineReportMissingItem(language, resolution));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Check (success, failure) of individual baseline entries and fills in the language foundset. Updates the uniquestringlist of logicalids to add the links discovered.
        /// </summary>
        private void GenerateBaselineReportItems(ComponentInformationSet informationSet, ref ValidBaselineEntries validBaselineEntries, LOVFilterFieldValue languageFilter, ref UniqueStringList nextLevelLogicalIds, ref UniqueStringList illustrationLogicalIds) {
            foreach (ComponentObject componentObject in informationSet.ComponentObjects.Values) {
                //  Check whether the component is added all requested languages, only the number of languages retrieved in the component information set compared to the valid baseline entry is not sufficient
                foreach (var language in componentObject.DocumentLanguageFieldValue.Value) {
                    if (languageFilter.ContainsKey(language.Id)) {
                        validBaselineEntries[componentObject.LogicalId].ReportItems.Add(new BaselineReportLanguageItem(componentObject, language));
                    }
                }
                // The three appends run for every loaded component, whatever its languages
                // matched.
                AppendLinks(componentObject, ref nextLevelLogicalIds);
                AppendReusableObjects(componentObject, ref nextLevelLogicalIds);
                AppendIllustrations(componentObject, ref illustrationLogicalIds);
            }
            foreach (ValidBaselineEntry validBaselineEntry in validBaselineEntries) {
                foreach (LOVValue language in languageFilter) {
                    // The lookup is by language alone, since non-illustrations carry no
                    // resolution.
                    if (!validBaselineEntry.ReportItems.TryGetValue(language, out BaselineReportItem baselineReportItem)) {
                        validBaselineEntry.ReportItems.Add(new BaselineReportMissingItem(language));
                    }
                }
            }
        }

        private void AppendLinks(ComponentObject componentObject, ref UniqueStringList nextLevelLogicalIds) {
            try {
                // Reads the Links field of the component's language card as a multi-string value,
                // so that field must be loaded.
                var textLinks = ((MultiStringFieldValue)componentObject.Language.FieldValues[FieldNames.Links]).Value;
                foreach (string logicalId in textLinks) {
                    // Any link longer than 255 characters throws LogicalIdTooLongException, which
                    // the catch logs and rethrows.
                    if (logicalId.Length > 255) {
                        throw new LogicalIdTooLongException(logicalId, 255.ToString());
                    }
                    nextLevelLogicalIds.Add(logicalId);
                }
            } catch (Exception ex) {
                LogService.ErrorException(null, ex);
                throw;
            }
        }

        private void AppendReusableObjects(ComponentObject componentObject, ref UniqueStringList nextLevelLogicalIds) {
            try {
                // Reusable objects are card values. Their Element becomes the next-level id, with
                // no length check.
                var reusableObjects = ((MultiCardFieldValue)componentObject.Language.FieldValues[FieldNames.ReusableObjects]).Value;
                foreach (CardValue cardValue in reusableObjects) {
                    nextLevelLogicalIds.Add(cardValue.Element);
                }
            } catch (Exception ex) {
                LogService.ErrorException(null, ex);
                throw;
            }
        }

        private void AppendIllustrations(ComponentObject componentObject, ref UniqueStringList illustrationLogicalIds) {
            try {
                // Image links are read as a multi-string value and enumerated directly; the same
                // 255-character limit applies.
                MultiStringFieldValue listStrings = (MultiStringFieldValue)componentObject.Language.FieldValues[FieldNames.ImageLinks];
                foreach (string logicalId in listStrings) {
                    if (logicalId.Length > 255) {
                        throw new LogicalIdTooLongException(logicalId, 255.ToString());
                    }
                    illustrationLogicalIds.Add(logicalId);
                }
            } catch (Exception ex) {
                LogService.ErrorException(null, ex);
                throw;
            }
        }

        /// <summary>
        /// Moves valid entries of type ISHType.ISHIllustration to illustrationLogicalIds. Ids are
        /// collected first and removed in a second loop, because removing inside the first foreach
        /// would change the collection being enumerated.
        /// </summary>
        private void ExtractIllustrations(ref ValidBaselineEntries validBaselineEntries, ref UniqueStringList illustrationLogicalIds) {
            UniqueStringList illustrationCandidatesLogicalIds = new UniqueStringList();
            if (validBaselineEntries.Count > 0) {
                foreach (ValidBaselineEntry validBaselineEntry in validBaselineEntries) {
                    if (validBaselineEntry.IshType == ISHType.ISHIllustration) {
                        illustrationCandidatesLogicalIds.Add(validBaselineEntry.LogicalId);
                    }
                }
            }
            if (illustrationCandidatesLogicalIds.Count > 0) {
                foreach (string logicalId in illustrationCandidatesLogicalIds) {
                    illustrationLogicalIds.Add(logicalId);
                    validBaselineEntries.Remove(logicalId);
                }
            }
        }

        /// <summary>
        /// Retrieve the requested metadata for the baselines in the filter result set
        /// </summary>
        /// <param name="objectFilterResultSet"></param>
        /// <param name="ishFieldsRequestedMetadata"></param>
        /// <returns></returns>
        private IshObjects GetMetadataForFilterResultSet(ObjectFilterResultSet objectFilterResultSet, IshRequestedFields ishFieldsRequestedMetadata) {
            // Wraps each filter result row in a baseline built from the row and populates all of
            // them in one call. It returns only those whose card id is still in LevelCards after
            // the populate, in result order.
            List<Dalvovia.RalreRa.Components.BaselineObjects.Baseline> silhouetteBaselines = new List<Dalvovia.RalreRa.Components.BaselineObjects.Baseline>();
            InformationSet informationSet = new InformationSet();
            foreach (var objectFilterResultSetEntry in objectFilterResultSet) {
                Dalvovia.RalreRa.Components.BaselineObjects.Baseline silhouetteBaseline = Dalvovia.RalreRa.Components.BaselineObjects.Baseline.Create(objectFilterResultSetEntry);
                silhouetteBaselines.Add(silhouetteBaseline);
                informationSet.Add(silhouetteBaseline);
            }
            this.FillInformationSet(ref informationSet, ishFieldsRequestedMetadata);
            IshObjects ishObjects = new IshObjects();
            foreach (var silhouetteBaseline in silhouetteBaselines) {
                // A baseline the populate call did not keep in LevelCards is left out of the
                // result.
                if (informationSet.LevelCards.ContainsKey(silhouetteBaseline.CardId)) {
                    ishObjects.Add(new IshObjectBaseline(silhouetteBaseline));
                }
            }
            return ishObjects;
        }

        /// <summary>
        /// Fill the information set with the requested baseline metadata
        /// </summary>
        /// <param name="informationSet"></param>
        /// <param name="ishFields">Metadata requested by clients</param>
        private void FillInformationSet(ref InformationSet informationSet, IshRequestedFields ishFields) {
            // The field set is generated for ISHType.ISHBaseline from the requested fields, with
            // true as the third argument.
            FieldSet fieldSet = FieldSetFactory.Generate(ishFields, ISHType.ISHBaseline, true);
            PopulatorService populatorService = new PopulatorService();
            populatorService.Fill(informationSet, fieldSet);
        }

        /// <summary>
        /// Validate a name and return a validated name
        /// </summary>
        /// <param name="objectName">"baseline"</param>
        /// <param name="name">name of the baseline</param>
        private string ValidateName(string objectName, string name, bool allowEmpty) {
            // Uses this class's name conform mode, so every name check in the class applies the
            // same rule.
            StringConformMode stringConformMode = this.GetNameStringConformMode();
            return ValidateHelper.ValidateName(objectName, name, allowEmpty, stringConformMode);
        }

        /// <summary>
        /// Validates that the baseline is not read-only.
        /// </summary>
        /// <param name="baseline"></param>
        /// <remarks>Will throw an IshException in case of not allowed access.</remarks>
        private void ValidateReadOnlyObject(Dalvovia.RalreRa.Components.BaselineObjects.Baseline baseline) {
            // The validation context is created for the baseline with true as its second argument,
            // and the rule throws when access is not allowed.
            DenyReadOnlyValidationRule denyReadOnlyRule = new DenyReadOnlyValidationRule();
            IValidationContext validationContext = CreateValidationContext(baseline, true);
            denyReadOnlyRule.Validate(validationContext);
        }
        #endregion

        #region Baseline Public enums
        /// <summary>
        /// Baseline's auto-complete mode determining how to handle missing versions.
        /// </summary>
        public enum AutoCompleteMode {
            /// <summary>
            /// No auto-completion: ids the source does not cover are reported as unresolved.
            /// </summary>
            None,
            /// <summary>
            /// Completes missing ids with version 1, without language or resolution filters.
            /// </summary>
            ISHFirstVersion,
            /// <summary>
            /// Completes missing ids with the latest released version under the language and
            /// resolution filters.
            /// </summary>
            ISHLatestReleased,
            /// <summary>
            /// Completes missing ids with the latest version under the language and resolution
            /// filters, without a status filter.
            /// </summary>
            ISHLatestAvailable
        }
        #endregion
    }
}
