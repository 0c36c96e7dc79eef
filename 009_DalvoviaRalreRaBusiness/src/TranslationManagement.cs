/*
 * Narrows an expanded baseline, or a completed report for one master document version, down to the
 * component objects that still need translating, and creates translations for such a list. Both
 * pre-processing entry points only differ in how they obtain report entries; each passes them to
 * PreProcessBaselineReport. That method keeps released language items, then removes logicals whose
 * FNOTRANSLATIONMGMT value is TRUE and eligible versions already present in every target language,
 * reporting counts as event details under the given progress id. The resulting IshObjects is what
 * CreateTranslation takes, and every public method times itself and logs, then rethrows, any
 * exception.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Transactions;
using Dalvovia.RalreRa.BorderControl;
using Dalvovia.RalreRa.BorderControl.Factories;
using Dalvovia.RalreRa.BorderControl.Fields;
using Dalvovia.RalreRa.BorderControl.IshBaseline;
using Dalvovia.RalreRa.BorderControl.IshObject;
using Dalvovia.RalreRa.BorderControl.Settings;
using Dalvovia.RalreRa.Business.Base;
using Dalvovia.RalreRa.Business.BackgroundTasks;
using Dalvovia.RalreRa.Business.BackgroundTasks.Helpers.TranslationManagement;
using Dalvovia.RalreRa.BusinessLayer.Resources;
using Dalvovia.RalreRa.Components;
using Dalvovia.RalreRa.Components.BaselineObjects;
using Dalvovia.RalreRa.Components.ComponentObjects;
using Dalvovia.RalreRa.Components.ComponentObjects.Base;
using Dalvovia.RalreRa.Components.Settings.Extension;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Interfaces;
using Dalvovia.RalreRa.Configuration.Setup.CardTypeSetup;
using Dalvovia.RalreRa.Core;
using Dalvovia.RalreRa.Core.Factories;
using Dalvovia.RalreRa.Core.FieldValueObjects;
using Dalvovia.RalreRa.Core.FilterFieldValueObjects;
using Dalvovia.RalreRa.Core.Services.Populator;
using Dalvovia.RalreRa.Core.Services.Selector;
using Dalvovia.RalreRa.Core.Services.Selector.FilterResultSet;
using Dalvovia.Utilities.Common;
using Dalvovia.Utilities.Common.Exceptions;
using Dalvovia.Utilities.ConditionFilter;
using Dalvovia.Utilities.Logging.Tokens;
using NotImplementedException = Dalvovia.Utilities.Common.Exceptions.NotImplementedException;

namespace Dalvovia.RalreRa.Business
{
    /// <summary>
    /// TranslationManagement provides methods to cleanup the baseline information set to only released AND TranslationMgmt enabled objects and then afterwards can create translation jobs. 
    /// </summary>
    public class TranslationManagement : BusinessClass
    {
        /// <summary>Maximum percentage of the progress value before reporting “CreateTranslation” method has a completed percentage value of 100</summary>
        public const int CreateTranslationMaximumProgress = 100;

        /// <summary>
        /// Return the resources to include in the translation.
        /// </summary>
        public IshObjects PushPubPreProcessing(string baselineId, UniqueStringList masterReference, UniqueStringList resources, IshLovValues fromLanguageList, IshLovValues fromResolutionList, IshLovValues targetLanguageList, long progressId)
        {
            // objectName only labels event details and debug messages further down; it is not used
            // to look anything up.
            string objectName = "baselineId[" + baselineId + "]";
            // The token is closed in the finally block, so the elapsed time is recorded whether
            // the method returns or throws.
            TimerToken timerToken = LogService.TimerBegin();
            try
            {                    
                Baseline baseline = new Baseline();
                // fromLanguageList is passed three times in a row, so the same languages drive all
                // three language arguments of the expansion; the trailing RecursiveDefaultLevel is forwarded as is.
                IshBaselineReport_Out baselineReport_Out = baseline.ExpandBaseline(baselineId, masterReference, resources, fromLanguageList, fromLanguageList, fromLanguageList, fromResolutionList, Baseline.RecursiveDefaultLevel);

                // From here on the baseline and master paths share the same filtering, so any
                // change to what counts as translatable belongs in PreProcessBaselineReport.
                return PreProcessBaselineReport(objectName, baselineReport_Out.IshBaselineReportEntries, targetLanguageList, progressId);
            }
            catch (Exception e)
            {
                // Logged and rethrown with a bare throw, so the caller still receives the original
                // exception and stack trace.
                LogService.ErrorException(null, e);
                throw;
            }
            finally
            {
                LogService.TimerEnd(timerToken);
            }
        }

        /// <summary>
        /// Return the resources to include in the translation.
        /// </summary>
        public IshObjects PushMasterPreProcessing(string logicalId, IshVersion ishVersion, Baseline.AutoCompleteMode completeMode, UniqueStringList resources, IshLovValues fromLanguageList, IshLovValues fromResolutionList, IshLovValues targetLanguageList, long progressId)
        {
            // Built before the try block, so an exception while reading the version here is
            // neither logged by the catch nor timed.
            string objectName = "logicalId[" + logicalId + "] version[" + ishVersion.VersionNumber + "]";
            TimerToken timerToken = LogService.TimerBegin();
            try
            {
                // The report input starts from just this logical id and version;
                // CompleteReportByMode expands it according to completeMode, with the same logical
                // id also given as the only master reference.
                IshBaselineReport_In baselineReport_In = new IshBaselineReport_In(logicalId, ishVersion);
                Baseline baseline = new Baseline();
                IshBaselineReport_Out baselineReport_Out = baseline.CompleteReportByMode(baselineReport_In, completeMode, new UniqueStringList(logicalId), resources, fromLanguageList, fromLanguageList, fromLanguageList, fromResolutionList, Baseline.RecursiveDefaultLevel);

                return PreProcessBaselineReport(objectName, baselineReport_Out.IshBaselineReportEntries, targetLanguageList, progressId);
            }
            catch (Exception e)
            {
                LogService.ErrorException(null, e);
                throw;
            }
            finally
            {
                LogService.TimerEnd(timerToken);
            }
        }

        /// <summary>
        /// Return the objects (ishLogical) to translate, after cleanup on the report entries
        /// </summary>
        private IshObjects PreProcessBaselineReport(string objectName, List<IshBaselineReportEntry> ishBaselineReportEntries, IshLovValues targetLanguages, long progressId)
        {
            // Every early exit returns this same empty collection, so callers get an empty
            // IshObjects rather than null when nothing qualifies.
            IshObjects result = new IshObjects();
            EventMonitor eventMonitor = new EventMonitor();

            // Step 2: Extract BaselineReportLanguageItem with isRelease==True and add them to the informationSet
            ComponentInformationSet componentInformationSet = new ComponentInformationSet();
            // Collects the card type of every kept object; both cleanup steps use it to scope
            // field population and the version filter to just these types.
            CardTypes cardTypes = new CardTypes();
            foreach (IshBaselineReportEntry baselineReportEntry in ishBaselineReportEntries)
            {
                // Entries whose type is not Valid are skipped without any event detail, so they
                // never reach the result.
                if (baselineReportEntry.BaselineEntryType == BaselineProcessedEntryType.Valid)
                {
                    foreach (BaselineReportItem baselineReportItem in baselineReportEntry.BaselineEntry.ReportItems)
                    {
                        if (baselineReportItem.BaselineReportItemType == BaselineReportItemType.LanguageItem)
                        {
                            BaselineReportLanguageItem baselineReportLanguageItem = (BaselineReportLanguageItem)baselineReportItem;
                            // Unreleased language items are dropped here and never appear in the
                            // counts reported below.
                            if (baselineReportLanguageItem.IsReleased())
                            {
                                componentInformationSet.Add(baselineReportLanguageItem.ComponentObject);
                                cardTypes.Add(baselineReportLanguageItem.ComponentObject.Logical.CardType);
                            }
                        }
                    }
                }
            }
            // Validate is called once, after all released items have been added.
            componentInformationSet.Validate();

            // Step 3: Check if there are remaining objects
            int result_CountInitial = componentInformationSet.ComponentObjects.Count;
            // With no released objects the method records a successful summary and returns the
            // empty result without running either cleanup.
            if (result_CountInitial == 0)
            {
                eventMonitor.AddEventDetail(progressId, EventLevel.Summary, "Retrieve all released objects", objectName + " contains no released objects", DetailStatus.Success);
                LogService.Debug(objectName + " - 0 released objects");
                return result;
            }
            eventMonitor.AddEventDetail(progressId, EventLevel.Summary, "Retrieve all released objects", objectName + " contains " + result_CountInitial + " released objects", DetailStatus.Success);
            LogService.Debug(objectName + " - " + result_CountInitial + " released objects");

            // The return value is the number of logicals removed, and the remaining count is only
            // reported when it is above zero. Example: 10 released objects where one disabled
            // logical owns 3 of them gives the detail "7/10".
            if (CleanupLogicalObjects(objectName, ref componentInformationSet, cardTypes) > 0)
            {
                int result_CountAfter = componentInformationSet.ComponentObjects.Count;
                eventMonitor.AddEventDetail(progressId, EventLevel.Summary, "Checking TranslationManagement enabled", String.Format("Remaining Component Objects after removing Logical Objects with TranslationManagement disabled: {0}/{1}", result_CountAfter, result_CountInitial), DetailStatus.Success);
                LogService.Debug(objectName + " - Remaining Component Objects after removing Logical Objects with TranslationManagement disabled: " + result_CountAfter + "/" + result_CountInitial);
                if (result_CountAfter == 0)
                {
                    LogService.Debug(objectName + " - There are no released objects with TranslationManagement enabled");
                    return result;
                }
            }
            // Runs only when objects remain after the logical cleanup; the reported ratio is still
            // against the initial count, so it reads "4/10" rather than "4/7".
            if (CleanupVersionObjects(ref componentInformationSet, cardTypes, targetLanguages.LovValues) > 0)
            {
                int result_CountAfter = componentInformationSet.ComponentObjects.Count;
                eventMonitor.AddEventDetail(progressId, EventLevel.Summary, "Checking target languages", "Remaining Component Objects after removing Version Objects with all target languages already available: " + result_CountAfter + "/" + result_CountInitial, DetailStatus.Success);
                LogService.Debug(objectName + " - Remaining Component Objects after removing Version Objects with all target languages already available: " + result_CountAfter + "/" + result_CountInitial);
                if (result_CountAfter == 0)
                {
                    LogService.Debug(objectName + " - All released objects with TranslationManagement enabled have already all target languages");
                    return result;
                }
            }

            // per cardId make combination of different versions of the same logical cardId (which pertains to different languages), and for each combination add one result to be processed     
            Dictionary<long, List<ComponentObject>> componentObjectsByLogicalId = new Dictionary<long, List<ComponentObject>>();
            // Groups component objects by their logical CardId so that all versions and languages
            // of one logical are added to the result next to each other.
            foreach (ComponentObject componentObject in componentInformationSet.ComponentObjects.Values)
            {
                List<ComponentObject> componentObjects;
                if (componentObjectsByLogicalId.TryGetValue(componentObject.Logical.CardId, out componentObjects))
                {
                    componentObjects.Add(componentObject);
                }
                else
                {
                    componentObjects = new List<ComponentObject> { componentObject };
                    componentObjectsByLogicalId.Add(componentObject.Logical.CardId, componentObjects);
                }
            }
            foreach (List<ComponentObject> componentObjects in componentObjectsByLogicalId.Values)
            {
                foreach (ComponentObject componentObject in componentObjects)
                {
                    // Each remaining component object becomes exactly one IshObject; the grouping
                    // changes only the order, not the count.
                    result.Add(IshObjectFactory.GenerateIshObjectComponent(componentObject));
                }
            }

            // return the IshObjects to process
            return result;
        }

        /// <summary>
        /// Populates FNOTRANSLATIONMGMT for the collected card types, removes every logical whose
        /// value element is "TRUE" from the set, and returns how many logicals were removed (not
        /// how many component objects went with them).
        /// </summary>
        private int CleanupLogicalObjects(string objectName, ref ComponentInformationSet componentInformationSet, CardTypes cardTypes)
        {
            // Step 1: Fill in all the logicals via the BaselineReportLanguageItem extraction
            PopulatorService populatorService = new PopulatorService();
            FieldSet fieldSet = new FieldSet();
            // The field is resolved by name from the current project configuration and added only
            // for the card types gathered from released items.
            IFieldDefinition fieldDefinition = ProjectConfiguration.Current.GetFieldDefinition("FNOTRANSLATIONMGMT");
            fieldSet.Add(cardTypes, fieldDefinition);
            // Fill has to run before the loop below, which casts and reads the populated
            // FNOTRANSLATIONMGMT value from each logical's FieldValues.
            populatorService.Fill(componentInformationSet, fieldSet);

            // Step 2: Remove from the informationSet those that does not have translation mgmt on
            List<ComponentLogical> logicalsWithTranslationMgmtDisabled = new List<ComponentLogical>();
            // Logicals to drop are gathered first and removed afterwards, so the ComponentLogicals
            // collection is not changed while it is being enumerated.
            foreach (ComponentLogical componentLogical in componentInformationSet.ComponentLogicals.Values)
            {
                LOVFieldValue lovFieldValue = (LOVFieldValue)componentLogical.FieldValues["FNOTRANSLATIONMGMT"];
                // A logical with no value set keeps translation management enabled; only an
                // element equal to "TRUE" marks it for removal.
                if (lovFieldValue.Value != null)
                {
                    if (lovFieldValue.Value.Element == "TRUE")
                    {
                        logicalsWithTranslationMgmtDisabled.Add(componentLogical);
                    }
                }
            }

            // Step 3: Remove all the components associated to such logical
            if (logicalsWithTranslationMgmtDisabled.Count > 0)
            {
                LogService.Debug(objectName + " - Removing " + logicalsWithTranslationMgmtDisabled.Count + " Logical Objects with TranslationManagement disabled");
                foreach (ComponentLogical logicalWithTranslationMgmtDisabled in logicalsWithTranslationMgmtDisabled)
                {
                    componentInformationSet.Remove(logicalWithTranslationMgmtDisabled);
                }
            }
            else
            {
                LogService.Debug(objectName + " - There are no Logical Objects with TranslationManagement disabled");
            }

            return logicalsWithTranslationMgmtDisabled.Count;
        }

        /// <summary>
        /// Removes versions of illustrations, master documents and modules that already exist in
        /// every target language, and returns the number of versions actually removed from the set.
        /// </summary>
        private int CleanupVersionObjects(ref ComponentInformationSet componentInformationSet, CardTypes cardTypes, LOVValues targetLanguages)
        {
            // Step 1: Construct list of object versions to be found with the objectfilterresultset
            UniqueLongList cardIdsToEvaluate = new UniqueLongList();
            // Only these three types are evaluated; versions of any other type are never removed
            // by this method.
            foreach (ComponentVersion componentVersion in componentInformationSet.ComponentVersions.Values.Where(componentVersion => componentVersion.CardType.IshType == ISHType.ISHIllustration || componentVersion.CardType.IshType == ISHType.ISHMasterDoc || componentVersion.CardType.IshType == ISHType.ISHModule))
            {
                cardIdsToEvaluate.Add(componentVersion.CardId);
            }

            // Step 2: Retrieve the objectfilterresult set with all indexversioninstancecardid fieldvalue links
            LOVFilterFieldValue languageFilterVersionFieldValue = (LOVFilterFieldValue)FilterFieldValueFactory.Generate(ProjectConfiguration.Current.GetFieldDefinition("DOC-LANGUAGE"), ISHLevel.Language, targetLanguages, FilterFieldValueOperator.In);
            ObjectFilterResultSet objectFilterResultSet;
            DocumentObjectSelectorService documentObjectSelectorService = new DocumentObjectSelectorService(ISHLevel.Language);
            // The filter runs at version level over the collected card ids and card types, with
            // the language condition as the only extra criterion; the remaining null arguments add
            // no further conditions.
            documentObjectSelectorService.Filter(out objectFilterResultSet, cardIdsToEvaluate, ISHLevel.Version, cardTypes, null, null, languageFilterVersionFieldValue, null, null, null);
            
            // Step 3: Group by versioncardids and the count their version instances
            Dictionary<long, int> versionCardIdWithLanguageCount = new Dictionary<long, int>();
            // Counts the returned rows per VersionCardId, giving how many matching language
            // instances each version has.
            foreach (ObjectFilterResultSetEntry versionInstanceRow in objectFilterResultSet)
            {
                int versionCardIdLanguageCount;
                if (versionCardIdWithLanguageCount.TryGetValue(versionInstanceRow.VersionCardId, out versionCardIdLanguageCount))
                {
                    versionCardIdWithLanguageCount[versionInstanceRow.VersionCardId] = versionCardIdLanguageCount + 1;
                }
                else
                {
                    versionCardIdWithLanguageCount.Add(versionInstanceRow.VersionCardId, 1);
                }
            }

            // Step 4: Remove the versioncardids which are translated in all target languages from the componentinformationset
            int result = 0;
            // If no version has any instance in a target language nothing can be fully translated,
            // so 0 is returned and the caller reports nothing.
            if (versionCardIdWithLanguageCount.Count == 0)
            {
                return result;
            }
            
            // A version is removed only when its row count equals the number of target languages.
            // Example: with de, fr and ja as targets, a version with de and fr rows counts 2 and
            // stays, one with all three counts 3 and is removed.
            foreach (KeyValuePair<long, int> versionCardIdWithAmountOfInstances in versionCardIdWithLanguageCount.Where(versionCard => versionCard.Value == targetLanguages.Count))
            {
                ComponentVersion componentVersionToRemove;
                // Ids absent from the set are skipped without counting, so result reflects only
                // removals that happened.
                if (componentInformationSet.ComponentVersions.TryGetValue(versionCardIdWithAmountOfInstances.Key, out componentVersionToRemove))
                {
                    result++;
                    componentInformationSet.Remove(componentVersionToRemove);
                }
            }
            return result;
        }

        /// <summary>
        /// The <see cref="CreateTranslation"/> Function takes the <paramref name="ishObjects"/> from <see cref="PushPubPreProcessing"/> or <see cref="PushMasterPreProcessing"/> 
        /// and creates the translations for the <paramref name="targetLanguages"/>.
        /// </summary>
        /// <param name="ishObjects">The ishObjects identified in the Pre-Processing functions</param>
        /// <param name="targetLanguages">The target languages we will send out for translation</param>
        /// <param name="ishFields">The fields passed on to the translation creation</param>
        /// <param name="progressId">The progress to report to</param>
        /// <returns>The resulting progress status</returns>
        public string CreateTranslation(IshObjects ishObjects, IshLovValues targetLanguages, IshFields ishFields, long progressId)
        {
            TimerToken timerToken = LogService.TimerBegin();
            try
            {
                // All translation work, including progress reporting under progressId, is done by
                // the helper; this method only times the call, logs failures and returns the
                // helper's result as a string.
                CreateTranslationHelper helper = new CreateTranslationHelper(ishObjects, targetLanguages, ishFields, progressId);

                helper.Execute();

                return helper.Result.ToString();
            }
            catch (Exception e)
            {
                LogService.ErrorException(null, e);
                throw;
            }
            finally
            {
                LogService.TimerEnd(timerToken);
            }
        }
        
        /// <summary>
        /// Get the IshTypeDefinition
        /// </summary>
        internal override IshTypeDefinition GetIshTypeDefinition(ISHType ishType, MetadataBindings metadataBindings, bool enableSmartTagging)
        {
            // Translation management has no IshType definition, so any call here throws.
            throw new NotImplementedException("IshType definition is not applicable to type " + GetType().Name);
        }

        /// <summary>
        /// Identifies the SystemFields; not applicable to this type
        /// </summary>
        protected override List<string> InitializeSystemFields(crudMode crudMode)
        {
            // System fields do not apply to this class; calling this throws rather than returning
            // an empty list.
            throw new NotImplementedException(FrameworkResources.ErrNothingHere);
        }
    }
}
