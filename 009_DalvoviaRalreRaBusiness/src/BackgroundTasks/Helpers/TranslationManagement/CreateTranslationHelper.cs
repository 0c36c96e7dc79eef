/*
 * Creates missing translations for a single logical object. It takes the caller's source language
 * objects and groups them by version. For every target language, and for modules every
 * translatable resolution, it checks whether a target language object already exists, picks a
 * source object through the configured source-language paths, and creates the translation with
 * assembled metadata and source content. Execute drives the order: load the sources, check target
 * languages, translatable resolutions and the initial status, then handle each version. Fields
 * filled by the first steps are read by the later ones, so those steps depend on that order.
 * Result holds the worst outcome so far, and progress builds into a 0–100 figure sent with each
 * event detail for the given progress id.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml;
using Dalvovia.RalreRa.BorderControl;
using Dalvovia.RalreRa.BorderControl.Fields;
using Dalvovia.RalreRa.BorderControl.IshObject;
using Dalvovia.RalreRa.Components;
using Dalvovia.RalreRa.Components.ComponentObjects;
using Dalvovia.RalreRa.Components.ComponentObjects.Base;
using Dalvovia.RalreRa.Components.ComponentObjects.Containers;
using Dalvovia.RalreRa.Components.Factories;
using Dalvovia.RalreRa.Components.Settings.Base;
using Dalvovia.RalreRa.Components.Settings.Translation;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Interfaces;
using Dalvovia.RalreRa.Configuration.Setup.CardTypeSetup;
using Dalvovia.RalreRa.Core;
using Dalvovia.RalreRa.Core.Factories;
using Dalvovia.RalreRa.Core.FieldValueObjects.Base;
using Dalvovia.RalreRa.Core.FilterFieldValueObjects;
using Dalvovia.RalreRa.Core.Helpers;
using Dalvovia.RalreRa.Core.Services.Populator;
using Dalvovia.RalreRa.Core.Services.Selector;
using Dalvovia.RalreRa.Core.Services.Selector.FilterResultSet;
using Dalvovia.Utilities.Common;
using Dalvovia.Utilities.Common.Exceptions;
using Dalvovia.Utilities.Logging;
using Dalvovia.Utilities.Logging.Tokens;

namespace Dalvovia.RalreRa.Business.BackgroundTasks.Helpers.TranslationManagement
{
    using EDT = Dalvovia.RalreRa.Components.EDT;
    /// <summary>
    /// Use it by constructing it with the source objects, target languages, extra metadata fields
    /// and event progress id, then calling Execute and reading Result; every step writes its
    /// outcome to the log service and to the event monitor record of that progress id.
    /// </summary>
    internal class CreateTranslationHelper
    {
        /// <summary>
        /// Static, so one log service is shared by every instance of the helper.
        /// </summary>
        private static readonly ILogService _logService = LogService.Create();

        /// <summary>
        /// Resource id of a DalvoviaException that ProcessVersionObject treats as "target language
        /// object already exists": the key goes into the existing list and the loop continues
        /// instead of rethrowing.
        /// </summary>
        private const int ComponentAlreadyExistsResourceId = -109;
        /// <summary>
        /// Resource id that the event-detail methods log as a warning about a missing event monitor
        /// record; other DalvoviaExceptions there are logged as errors, and none of them propagate.
        /// </summary>
        private const int ProgressIdNotFoundResourceId = -102001;

        private readonly IshObjects _ishObjects;
        private readonly IshLovValues _selectedTargetLanguages;
        private readonly IshFields _ishFields;
        private readonly long _progressId;
        /// <summary>
        /// Values of the selected target languages, read once in the constructor; when empty,
        /// Execute logs "no target languages" and stops before any version is processed.
        /// </summary>
        private readonly LOVValues _targetLanguages;
        /// <summary>
        /// Stays null until InitializeSourceLanguageObjects matches the caller's reference against
        /// the loaded logicals; null afterwards means no source language object was found, and
        /// Execute then ends without error.
        /// </summary>
        private ComponentLogical? _logicalObject;
        /// <summary>
        /// Version objects from the loaded information set; Execute looks each one up by the
        /// version card id keys of _languageObjects.
        /// </summary>
        private ComponentVersionObjects _versionObjects;
        /// <summary>
        /// Version card id → ("language=resolution" key → source language object); built in
        /// InitializeSourceLanguageObjects and iterated once per version in Execute.
        /// </summary>
        private Dictionary<long, Dictionary<string, ComponentObject>>? _languageObjects;
        private TranslationXmlConfiguration? _translationConfiguration;
        /// <summary>
        /// Resolutions of the module source objects, the raw input that
        /// InitializeTranslatableResolutions filters through the translation configuration.
        /// </summary>
        private LOVValues? _sourceResolutions;
        /// <summary>
        /// Only filled for modules; for other object types it stays null and
        /// PreprocessVersionObject passes a null resolution to FindPreferredSourceObject.
        /// </summary>
        private LOVValues? _translatableResolutions;
        /// <summary>
        /// Initial translation status for the object type; AssembleMetadata writes it as FSTATUS of
        /// every new translation, and Execute stops with Error when none is configured.
        /// </summary>
        private LOVValue? _initialStatus;
        /// <summary>
        /// Running progress; AddCurrentProgress keeps it at or below _maximumProgress, and the
        /// event-detail overloads report its ceiling.
        /// </summary>
        private double _currentProgress;
        /// <summary>
        /// Starts as Success and only changes through SetResult, so it always reflects the worst
        /// status reached.
        /// </summary>
        public ProgressStatus Result { get; private set; }
        private readonly int _maximumProgress = 100;

        /// <summary>
        /// Copies the arguments and sets Result to Success; no loading happens here, only a debug
        /// event with the object count.
        /// </summary>
        public CreateTranslationHelper(IshObjects ishObjects, IshLovValues targetLanguages, IshFields ishFields, long progressId)
        {
            _ishObjects = ishObjects;
            _selectedTargetLanguages = targetLanguages;
            _ishFields = ishFields;
            _progressId = progressId;
            _targetLanguages = _selectedTargetLanguages.LovValues;
            Result = ProgressStatus.Success;

            LogCreateTranslationStarted(EventLevel.Debug, ishObjects.Count);
        }

        public void Execute()
        {
            // Loads and groups the source objects; on Error nothing else runs and no "finished"
            // event is added.
            InitializeSourceLanguageObjects();
            if (Result == ProgressStatus.Error)
            {
                return;
            }
            // No source language object was found (the caller's cards did not resolve), so the run
            // is closed at 100 of 100 progress with the Warning already set.
            if (_logicalObject == null)
            {
                AddEventDetailWithProgress(EventLevel.Debug, "Creating translations finished", "Creating translations finished", DetailStatus.Information, EventDataType.None, null, _maximumProgress, _maximumProgress);
                return;
            }
            // Second "started" event, now with the logical object's name; a third, with languages
            // and resolutions, follows once those are known.
            LogCreateTranslationStarted(EventLevel.Debug, _ishObjects.Count, _logicalObject.Element);

            // The configuration is read only after the source objects are loaded;
            // FindPreferredSourceObject, GetFieldsToCopy and InitializeTranslatableResolutions
            // read this field later.
            _translationConfiguration = TranslationConfiguration.Get().XmlConfiguration;
            if (_targetLanguages.Count == 0)

            {
                LogNoTargetLanguages();
                LogCreateTranslationFinished();
                return;
            }

            // Only modules are split by resolution; when none of their source resolutions is
            // configured for translation there is nothing to create, and the run ends without
            // changing Result.
            if (_logicalObject.IshType == ISHType.ISHModule)
            {
                InitializeTranslatableResolutions();
                if (_translatableResolutions!.Count == 0)
                {
                    LogNoTranslatableResolutions();
                    LogCreateTranslationFinished();
                    return;
                }
            }

            LogCreateTranslationStarted(EventLevel.Verbose, _ishObjects.Count, _logicalObject.Element, _targetLanguages, _translatableResolutions);
            // Must come after _logicalObject is set, since the status is looked up by its ISH
            // type.
            InitializeInitialStatus();
            if (_initialStatus == null)
            {
                LogNoInitialStatus();
                SetResult(ProgressStatus.Error);
                LogCreateTranslationFinished();
                return;
            }

            // Each version gets an equal share of the 100 progress points, rounded to two
            // decimals; for example, 3 versions give 33.33 each.
            double progressPerVersion = Math.Round((double)_maximumProgress / (double)_languageObjects!.Keys.Count, 2);
            // Versions are processed one after another; an exception from ProcessVersionObject
            // ends the loop and leaves Execute without the final "finished" event.
            foreach (KeyValuePair<long, Dictionary<string, ComponentObject>> pair in _languageObjects)
            {
                ComponentVersionObject versionObject = _versionObjects[pair.Key];
                Dictionary<string, ComponentObject> languageObjects = pair.Value;
                ProcessVersionObject(versionObject, languageObjects, progressPerVersion);
            }

            LogCreateTranslationFinished();
        }

        /// <summary>
        /// Checks that all caller objects belong to one logical object, loads their language cards
        /// and builds _logicalObject, _versionObjects, _languageObjects and _sourceResolutions.
        /// Empty input, a mix of logical objects or a logical that does not match ends in Error;
        /// missing cards end in Warning.
        /// </summary>
        private void InitializeSourceLanguageObjects()
        {
            TimerToken timerToken = _logService.TimerBegin();
            try
            {
                string logicalRef = string.Empty;
                UniqueLongList languageCardIds = new UniqueLongList();
                foreach (BaseIshObject ishObject in _ishObjects)
                {
                    // Every entry must be an IshObjectComponent, or the cast throws. The unique
                    // list collapses duplicate card ids, so the later count comparison is against
                    // distinct ids.
                    languageCardIds.Add(((IshObjectComponent)ishObject).LanguageCardId);
                    // The first non-empty reference becomes the logical reference; any later
                    // object with a different reference aborts with Error.
                    if (string.IsNullOrEmpty(logicalRef))
                    {
                        logicalRef = ishObject.IshRef;
                    }
                    else if (logicalRef != ishObject.IshRef)
                    {
                        SystemFailureException exception = new SystemFailureException("The parameter 'ishObjects' should contain only one logical object!");
                        LogError("Initialize language objects", exception);
                        SetResult(ProgressStatus.Error);
                        return;
                    }
                }

                // Only reachable when the input is empty, because each object adds its card id
                // above.
                if (languageCardIds.Count == 0)
                {
                    SystemFailureException exception = new SystemFailureException("The parameter 'ishObjects' should contain at least one language object");
                    LogError("Initialize language objects", exception);
                    SetResult(ProgressStatus.Error);
                    return;
                }

                // Loads the language-level objects for all card ids in a single filter call and
                // turns the result into an information set of logicals, versions and language
                // objects.
                DocumentObjectSelectorService service = new DocumentObjectSelectorService(ISHLevel.Language);
                service.Filter(out ObjectFilterResultSet resultSet, languageCardIds, ISHLevel.Language, DocumentObject.GetCardTypes(true));
                ComponentInformationSet informationSet = InformationSetFactory.GenerateComponentInformationSet(resultSet);

                // A count mismatch means some card ids were not returned; each missing one is
                // logged and Result becomes Warning, but loading continues with those that were
                // found.
                if (informationSet.ComponentLanguages.Count != languageCardIds.Count)
                {
                    foreach (long languageCardId in languageCardIds)
                    {
                        if (!informationSet.ComponentLanguages.TryGetValue(languageCardId, out ComponentLanguage? language))
                        {
                            LogMissingSourceLanguageObject(languageCardId);
                        }
                    }

                    SetResult(ProgressStatus.Warning);
                }

                // With no language objects at all, _logicalObject stays null, and Execute takes
                // that as "nothing to translate".
                if (informationSet.ComponentLanguages.Count == 0)
                {
                    SetResult(ProgressStatus.Warning);
                    return;
                }

                // The logical object must be in the loaded set under the reference collected from
                // the input, otherwise Result becomes Error.
                if (!informationSet.ComponentLogicals.TryGetValue(logicalRef, out _logicalObject))
                {
                    SystemFailureException exception = new SystemFailureException("The logical object does not match with the language cards!");
                    LogError("Initialize language objects", exception);
                    SetResult(ProgressStatus.Error);
                    return;
                }

                _versionObjects = informationSet.ComponentVersionObjects;
                _languageObjects = new Dictionary<long, Dictionary<string, ComponentObject>>();
                _sourceResolutions = new LOVValues();
                // Sorts the loaded language objects into per-version groups that
                // ProcessVersionObject uses as candidate sources.
                foreach (ComponentObject languageObject in informationSet.ComponentObjects)
                {
                    // An object with more than one document language value is language independent
                    // and skipped; a version whose objects are all skipped gets no group and is
                    // not processed.
                    if (languageObject.DocumentLanguageFieldValue.Value.Count > 1)
                    {
                        LogSkippingLanguageIndependentObject(languageObject.Language.ObjectName);
                        continue;
                    }

                    // Creates the version's group the first time one of its objects is seen.
                    if (!_languageObjects.TryGetValue(languageObject.Version.CardId, out Dictionary<string, ComponentObject>? keyValuePairs))
                    {
                        keyValuePairs = new Dictionary<string, ComponentObject>();
                        _languageObjects.Add(languageObject.Version.CardId, keyValuePairs);
                    }

                    // Only module objects add resolutions; for other types _sourceResolutions
                    // stays empty.
                    if (languageObject.IshType == ISHType.ISHModule)
                    {
                        _sourceResolutions.Add(languageObject.Language.ResolutionFieldValue.Value);
                    }

                    // Key is "language=resolution"; an empty resolution gives, for example, "en=".
                    // FindPreferredSourceObject builds its lookup keys with the same method so
                    // they match.
                    string key = GenerateComponentObjectKey(languageObject.DocumentLanguage, languageObject.Language.Resolution);
                    keyValuePairs.Add(key, languageObject);
                }
            }
            catch (Exception exception)
            {
                // Unexpected failures are logged and added as an event detail, then rethrown to
                // the caller of Execute; the finally block still ends the timer.
                LogError("Initialize language objects", exception);
                throw;
            }
            finally
            {
                _logService.TimerEnd(timerToken);
            }
        }

        /// <summary>
        /// Creates all missing translations of one version and adds this version's share of
        /// progress. Existing objects count toward progress at once; each handled missing
        /// translation adds one more step.
        /// </summary>
        private void ProcessVersionObject(ComponentVersionObject versionObject, Dictionary<string, ComponentObject> sourceLanguageObjects, double maximumProgressPerVersion)
        {
            TimerToken timerToken = _logService.TimerBegin();
            try
            {
                PreprocessVersionObject(versionObject, sourceLanguageObjects, out UniqueStringList existingLanguageObjects, out LOVValues targetLanguagesWithNoFromLanguage, out Dictionary<string, TargetLanguageObject> missingTranslations, out UniqueStringList noSourceObjectToCreateTranslation);
                // Progress is split evenly over existing and missing objects; for example, a 33.33
                // share with 1 existing and 2 missing gives 11.11 per step, 11.11 added now and
                // 11.11 after each creation.
                int total = existingLanguageObjects.Count + missingTranslations.Keys.Count;
                double progress = maximumProgressPerVersion / total;
                AddCurrentProgress(progress * existingLanguageObjects.Count);

                Dictionary<string, TargetLanguageObject> createdTranslations = new Dictionary<string, TargetLanguageObject>();
                if (missingTranslations.Count > 0)
                {
                    LogStartCreateTranslationsForVersionObject(versionObject.LogicalId, versionObject.VersionNumber.ToString(), existingLanguageObjects, targetLanguagesWithNoFromLanguage, missingTranslations, noSourceObjectToCreateTranslation);
                    foreach (KeyValuePair<string, TargetLanguageObject> missingTranslationPair in missingTranslations)
                    {
                        try
                        {
                            // Each translation is created separately, so an earlier successful
                            // creation stays in place if a later one throws.
                            CreateTargetLanguageObject(missingTranslationPair.Value);
                        }
                        catch (DalvoviaException exception)
                        {
                            // "Already exists" (for instance, created in the meantime) is not a
                            // failure; the key is added to the existing list shown in the summary,
                            // and the loop continues.
                            if ((int)exception.ResourceId == ComponentAlreadyExistsResourceId)
                            {
                                existingLanguageObjects.Add(missingTranslationPair.Key);
                            }
                            else
                            {
                                // Any other DalvoviaException is logged with the target key and
                                // rethrown, which stops the remaining creations for this version
                                // and for all later versions.
                                LogError("Creating translation for '" + missingTranslationPair.Key + "'", exception);
                                throw;
                            }
                        }
                        catch (Exception exception)
                        {
                            LogError("Creating translation for '" + missingTranslationPair.Key + "'", exception);
                            throw;
                        }
                        createdTranslations.Add(missingTranslationPair.Key, missingTranslationPair.Value);
                        AddCurrentProgress(progress * 1d);
                    }
                }

                // The summary lists existing objects, languages without a source-language path,
                // created translations and targets without a usable source object.
                LogSummaryCreateTranslationsForVersionObject(versionObject.LogicalId, versionObject.VersionNumber.ToString(), existingLanguageObjects, targetLanguagesWithNoFromLanguage, createdTranslations, noSourceObjectToCreateTranslation);
            }
            catch (Exception exception)
            {
                LogError("Create translations", exception);
                throw;
            }
            finally
            {
                _logService.TimerEnd(timerToken);
            }
        }

        /// <summary>
        /// Loads the fields needed for the checks, then sorts every target (language, or language ×
        /// translatable resolution for modules) into four outputs: already existing, languages with
        /// no configured source language, missing with a chosen source, and missing with no usable
        /// source.
        /// </summary>
        private void PreprocessVersionObject(ComponentVersionObject versionObject, Dictionary<string, ComponentObject> sourceLanguageObjects, out UniqueStringList existingLanguageObjects, out LOVValues targetLanguagesWithNoFromLanguage, out Dictionary<string, TargetLanguageObject> missingTranslationObjects, out UniqueStringList noSourceObjectToCreateTranslation)
        {
            TimerToken timerToken = _logService.TimerBegin();
            try
            {
                ComponentInformationSet informationSet = new ComponentInformationSet();
                informationSet.Add(versionObject);
                // FISHBRANCHNR is loaded on the version because CheckTargetLanguageAlreadyExists
                // filters on the version's branch number.
                FillExtraFields(informationSet, versionObject.Version.CardTypeElement, new List<string> { "FISHBRANCHNR" });
                // The card type of the first source object is used to load status fields for all
                // source objects of the version.
                CardType? cardType = null;
                foreach (ComponentObject languageObject in sourceLanguageObjects.Values)
                {
                    if (cardType == null)
                    {
                        cardType = languageObject.Language.CardType;
                    }
                    informationSet.Add(languageObject);
                }
                if (cardType != null)
                {
                    // FSTATUS and FISHSTATUSTYPE supply the status type that
                    // FindPreferredSourceObject uses to prefer ready or existing sources; without
                    // any source objects no fields are loaded.
                    FillExtraFields(informationSet, cardType.CardTypeElement, new List<string> { "FSTATUS", "FISHSTATUSTYPE" });
                }

                existingLanguageObjects = new UniqueStringList();
                targetLanguagesWithNoFromLanguage = new LOVValues();
                missingTranslationObjects = new Dictionary<string, TargetLanguageObject>();
                noSourceObjectToCreateTranslation = new UniqueStringList();
                foreach (LOVValue targetLanguage in _targetLanguages)
                {
                    // Modules are checked once per translatable resolution, so 2 target languages
                    // × 3 resolutions give 6 checks; other types give one check per language.
                    if (_logicalObject!.IshType == ISHType.ISHModule)
                    {
                        foreach (LOVValue resolution in _translatableResolutions!)
                        {
                            FindPreferredSourceObject(versionObject, sourceLanguageObjects, targetLanguage, resolution, ref existingLanguageObjects, ref targetLanguagesWithNoFromLanguage, ref missingTranslationObjects, ref noSourceObjectToCreateTranslation);
                        }
                    }
                    else
                    {
                        FindPreferredSourceObject(versionObject, sourceLanguageObjects, targetLanguage, null, ref existingLanguageObjects, ref targetLanguagesWithNoFromLanguage, ref missingTranslationObjects, ref noSourceObjectToCreateTranslation);
                    }
                }
            }
            catch (Exception exception)
            {
                LogError("Preprocess version object", exception);
                throw;
            }
            finally
            {
                _logService.TimerEnd(timerToken);
            }
        }

        /// <summary>
        /// Places one target (language plus optional resolution) in exactly one of the four output
        /// collections. The ref parameters are the collections created by PreprocessVersionObject
        /// and are only added to here.
        /// </summary>
        private void FindPreferredSourceObject(ComponentVersionObject versionObject, Dictionary<string, ComponentObject> sourceLanguageObjects, LOVValue targetLanguage, LOVValue? resolution, ref UniqueStringList existingLanguageObjects, ref LOVValues targetLanguagesWithNoFromLanguage, ref Dictionary<string, TargetLanguageObject> missingTranslationObjects, ref UniqueStringList noSourceObjectToCreateTranslation)
        {
            string logicalId = versionObject.LogicalId;
            string version = versionObject.VersionNumber.ToString();
            // Key is "logicalId=version=language=resolution", with an empty last part when there
            // is no resolution; it names the target in the summaries and in the
            // created-translations dictionary.
            string key = resolution == null ? string.Format("{0}={1}={2}={3}", logicalId, version, targetLanguage, string.Empty) : string.Format("{0}={1}={2}={3}", logicalId, version, targetLanguage, resolution);
            // Existing targets are recorded and skipped before any source-language lookup.
            if (CheckTargetLanguageAlreadyExists(logicalId, CardTypes.Get(versionObject.Logical.CardType), version, versionObject.Version.BranchNumber.ToString(), targetLanguage, resolution))
            {
                existingLanguageObjects.Add(key);
            }
            else
            {
                // Configured source languages for the target, in configuration order; that order
                // decides which source wins below.
                List<string> sourceLanguages = _translationConfiguration!.LanguagePaths.GetPossibleSourceLanguages(targetLanguage.Value);
                if (sourceLanguages.Count == 0)
                {
                    // Recorded once per language even though modules check it once per resolution.
                    if (!targetLanguagesWithNoFromLanguage.ContainsKey(targetLanguage.Id))
                    {
                        targetLanguagesWithNoFromLanguage.Add(targetLanguage);
                    }
                }
                else
                {
                    ComponentObject? languageObject = null;
                    // The first candidate with Ready or Existing status wins and ends the search;
                    // otherwise the first candidate found in any status is kept. Example: with
                    // sources [de, fr], de in another status and fr Ready, fr is chosen; without
                    // fr, de is used.
                    foreach (string sourceLanguage in sourceLanguages)
                    {
                        string sourceKey = GenerateComponentObjectKey(sourceLanguage, resolution);
                        if (sourceLanguageObjects.TryGetValue(sourceKey, out ComponentObject? sourceObject))
                        {
                            if (sourceObject.Language.StatusType == StatusType.Ready || sourceObject.Language.StatusType == StatusType.Existing)
                            {
                                languageObject = sourceObject;
                                break;
                            }
                            else if (languageObject == null)
                            {
                                languageObject = sourceObject;
                            }
                        }
                    }
                    if (languageObject != null)
                    {
                        // The chosen source is wrapped together with the target language;
                        // CreateTargetLanguageObject later builds the translation from this pair.
                        missingTranslationObjects.Add(key, new TargetLanguageObject(targetLanguage, languageObject));
                    }
                    else
                    {
                        // Source languages are configured, but none of them is among the source
                        // objects of this version and resolution.
                        noSourceObjectToCreateTranslation.Add(key);
                    }
                }
            }
        }

        /// <summary>
        /// Returns true when at least one language object of the logical object matches the
        /// version, branch, target language and, when given, resolution. Without a resolution, an
        /// object in any resolution counts as existing.
        /// </summary>
        private bool CheckTargetLanguageAlreadyExists(string logicalId, CardTypes cardTypes, string versionNumber, string branchNumber, LOVValue language, LOVValue? resolution)
        {
            DocumentObjectSelectorService service = new DocumentObjectSelectorService(ISHLevel.Language);
            StringFilterFieldValue fieldValueVersion = (StringFilterFieldValue)FilterFieldValueFactory.Generate("VERSION", ISHLevel.Version, versionNumber);
            StringFilterFieldValue fieldValueBranchNumber = (StringFilterFieldValue)FilterFieldValueFactory.Generate("FISHBRANCHNR", ISHLevel.Version, branchNumber);
            LOVFilterFieldValue fieldValueLanguage = (LOVFilterFieldValue)FilterFieldValueFactory.Generate("DOC-LANGUAGE", ISHLevel.Language, language, FilterFieldValueOperator.Equal);
            LOVFilterFieldValue? fieldValueResolution = null;
            if (resolution != null)
            {
                fieldValueResolution = (LOVFilterFieldValue)FilterFieldValueFactory.Generate("FRESOLUTION", ISHLevel.Language, resolution, FilterFieldValueOperator.Equal);
            }

            // The null resolution filter is passed through as is, so only the given criteria
            // restrict the result.
            service.Filter(out ObjectFilterResultSet resultSet, new UniqueStringList(logicalId), cardTypes, fieldValueVersion, fieldValueBranchNumber, fieldValueLanguage, fieldValueResolution, null, null);
            if (resultSet.Count == 0)
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Builds and stores one translation: prepares the source revision, assembles metadata,
        /// produces the content stream and calls CreateTranslation. Exceptions are logged and
        /// rethrown for ProcessVersionObject to classify.
        /// </summary>
        private void CreateTargetLanguageObject(TargetLanguageObject targetLanguageObject)
        {
            TimerToken timerToken = _logService.TimerBegin();
            try
            {
                // Must run before AssembleMetadata and GenerateTargetFile, which both read the
                // source revision object.
                targetLanguageObject.InitializeRevisionObject();

                IshFields metadataFields = AssembleMetadata(targetLanguageObject);

                // The content stream is disposed as soon as CreateTranslation returns or throws.
                using (Stream metadataFile = GenerateTargetFile(targetLanguageObject))
                {
                    IshVersion ishVersion = targetLanguageObject.IshVersion;
                    // The resolution part of the logged key is always empty here, even for
                    // modules.
                    LogCreateNewTranslation(targetLanguageObject.LogicalId, targetLanguageObject.VersionNumber, targetLanguageObject.SourceLanguage.ToString()!, "", targetLanguageObject.TargetLanguage.ToString()!);
                    DocumentObject documentObject = new DocumentObject();
                    documentObject.CreateTranslation(new IshType("ISHType", targetLanguageObject.IshType, false), targetLanguageObject.LogicalId, ref ishVersion, targetLanguageObject.IshTargetLanguage, targetLanguageObject.IshResolution, metadataFields, targetLanguageObject.EDT, metadataFile);
                }
            }
            catch (Exception exception)
            {
                _logService.Error<Exception>(null, exception);
                throw;
            }
            finally
            {
                _logService.TimerEnd(timerToken);
            }
        }

        /// <summary>
        /// Returns the fields listed in the first copy-from-source entry of the configuration for
        /// the object's product definition; further entries are not read, and no entries give an
        /// empty list.
        /// </summary>
        private List<TranslationIshField> GetFieldsToCopy(TargetLanguageObject targetLanguageObject)
        {
            List<TranslationIshFields> copyFromSourceConfiguration = TranslationXmlConfiguration.Get(_translationConfiguration!, targetLanguageObject.GetProductDefinition()).TranslationObject.CopyFromSource.IshFields;
            if (copyFromSourceConfiguration.Count == 0)
            {
                return new List<TranslationIshField>();
            }
            return copyFromSourceConfiguration[0].Fields;
        }

        /// <summary>
        /// Builds the new translation's metadata: initial status, source language, fields copied
        /// from the source object, and finally the caller's fields, which replace any entry with
        /// the same element and level.
        /// </summary>
        private IshFields AssembleMetadata(TargetLanguageObject targetLanguageObject)
        {
            ComponentObject languageObject = targetLanguageObject.SourceLanguageObject;
            IshFields metadataFields = new IshFields();
            // _initialStatus is set by Execute before any version is processed, so it is non-null
            // here.
            metadataFields.Add(new IshField("FSTATUS", ISHLevel.Language, _initialStatus!.Element, IshValueType.element));
            metadataFields.Add(new IshField("FSOURCELANGUAGE", ISHLevel.Language, targetLanguageObject.SourceLanguage.Element, IshValueType.element));

            // Same instance as metadataFields, so the duplicate check below also catches a field
            // added earlier in the same loop.
            IshFields targetLanguageFields = metadataFields;
            List<TranslationIshField> fieldsToCopy = GetFieldsToCopy(targetLanguageObject);
            if (fieldsToCopy.Count > 0)
            {
                List<string> fieldsToGet = new List<string>();
                foreach (TranslationIshField field in fieldsToCopy)
                {
                    // Only fields not yet loaded on the source object are fetched, in a single
                    // populate call.
                    if (!languageObject.Language.FieldValues.ContainsKey(field.Name))
                    {
                        fieldsToGet.Add(field.Name);
                    }
                }
                if (fieldsToGet.Count > 0)
                {
                    ComponentInformationSet informationSet = new ComponentInformationSet();
                    informationSet.Add(languageObject);
                    FillExtraFields(informationSet, languageObject.Language.CardTypeElement, fieldsToGet);
                }

                foreach (TranslationIshField field in fieldsToCopy)
                {
                    // A configured copy field that is already present, such as FSTATUS or
                    // FSOURCELANGUAGE, or listed twice, throws FieldAlreadySpecifiedException and
                    // fails this translation.
                    if (targetLanguageFields.Exists(field.Name, ISHLevel.Language))
                    {
                        var exception = new FieldAlreadySpecifiedException(field.Name, ISHLevel.Language.ToStringFast());
                        exception.RelatedInfo.Add(RelatedInfoHelper.CreateRelatedInfoIshField(field.Name, ISHLevel.Language, string.Empty));
                        throw exception;
                    }
                    FieldValue fieldValue = languageObject.Language.FieldValues[field.Name];
                    // List, combo, card-list and date-time values are copied by key. All other
                    // field types are copied as literal text.
                    switch (fieldValue.FieldDefinition.Type)
                    {
                        case FieldType.LOV:
                        case FieldType.Date:
                        case FieldType.Card:
                            metadataFields.Add(new IshField(field.Name, ISHLevel.Language, fieldValue.ToString(IshValueType.element), IshValueType.element));
                            break;
                        default:
                            metadataFields.Add(new IshField(field.Name, ISHLevel.Language, fieldValue.ToString(IshValueType.value), IshValueType.value));
                            break;
                    }
                }
            }
            // Caller fields override everything assembled above; for example, a caller FSTATUS
            // replaces the initial status.
            if (_ishFields.Count > 0)
            {
                foreach (IshField ishField in _ishFields)
                {
                    if (metadataFields.TryGetValue(ishField.Element, ishField.IshLevel, out IshField? metadataField))
                    {
                        metadataFields.Remove(metadataField);
                    }
                    metadataFields.Add(ishField);
                }
            }
            return metadataFields;
        }

        /// <summary>
        /// Returns a readable stream positioned at 0 with the source revision's content. For
        /// structure EDTs, processing instructions are removed first; for other types the content
        /// is copied unchanged.
        /// </summary>
        private static Stream GenerateTargetFile(TargetLanguageObject targetLanguageObject)
        {
            if (targetLanguageObject.EDT.Type != EDTType.Structure)
            {
                MemoryStream sourceXml = new MemoryStream();
                targetLanguageObject.SourceRevisionObject.Revision.AppendContentToStream(sourceXml);
                // Rewinds after writing, so the consumer reads from the start instead of getting
                // an empty read.
                sourceXml.Position = 0;
                return sourceXml;
            }
            else
            {
                // The intermediate stream is disposed when the using block ends; the stream
                // returned by RemoveProcessingInstruction is rewound and handed back instead.
                using (MemoryStream source = new MemoryStream())
                {
                    targetLanguageObject.SourceRevisionObject.Revision.AppendContentToStream(source);
                    source.Position = 0;
                    Stream targetClean = RemoveProcessingInstruction(source);
                    targetClean.Position = 0;
                    return targetClean;
                }
            }
        }

        /// <summary>
        /// Keeps the worst status. Error is final; Warning or Error replace the current value; any
        /// other status sets Success unless a Warning is already set. Example: Warning then Success
        /// stays Warning, Warning then Error becomes Error, and Error then Warning stays Error.
        /// </summary>
        private void SetResult(ProgressStatus status)
        {
            if (Result == ProgressStatus.Error)
            {
                return;
            }

            switch (status)
            {
                case ProgressStatus.Warning:
                case ProgressStatus.Error:
                    Result = status;
                    break;
                default:
                    if (Result != ProgressStatus.Warning)
                    {
                        Result = ProgressStatus.Success;
                    }
                    break;
            }
        }

        /// <summary>
        /// Clamps at _maximumProgress so that rounding of per-version shares cannot report more
        /// than 100.
        /// </summary>
        private void AddCurrentProgress(double value)
        {
            _currentProgress += value;
            if (_currentProgress > _maximumProgress)
            {
                _currentProgress = _maximumProgress;
            }
        }

        /// <summary>
        /// Keeps only the source resolutions for which the configuration enables translation
        /// management; Execute stops when none remain.
        /// </summary>
        private void InitializeTranslatableResolutions()
        {
            _translatableResolutions = new LOVValues();
            foreach (LOVValue resolution in _sourceResolutions!)
            {
                if (_translationConfiguration!.RunTranslationManagementOnResolution(resolution))
                {
                    _translatableResolutions.Add(resolution);
                }
            }
        }

        /// <summary>
        /// Reads the Initial entry from the translation statuses of the logical object's ISH type;
        /// when there is none, _initialStatus stays null and Execute sets Error.
        /// </summary>
        private void InitializeInitialStatus()
        {
            _initialStatus = null;
            try
            {
                Settings settings = new Settings();
                if (!settings.GetTranslationStatuses(new IshType("ISHType", _logicalObject!.IshType, false)).TryGetValue(TranslationStatusType.Initial, out IshLovValue? ishLovValue))
                {
                    return;
                }
                _initialStatus = ishLovValue.LovValue;
            }
            catch (Exception exception)
            {
                LogError("Getting initial status", exception);
                throw;
            }
        }

        /// <summary>
        /// Removes processing instructions from XML content. It first parses with a catalog-based
        /// resolver; on any exception the stream is rewound and parsed again with the project's
        /// configured resolver.
        /// </summary>
        private static Stream RemoveProcessingInstruction(Stream inputStream)
        {
            try
            {
                inputStream.Position = 0;
                XmlReaderSettings xriSettings = IshXmlParser.GetXmlReaderSettings(new XmlDummyResolverUsingCatalog(ProjectConfiguration.Current.XMLCatalogFile), ValidationType.None, false);
                return IshProcessingInstruction.RemoveProcessingInstruction(inputStream, xriSettings);
            }
            catch (Exception)
            {
                // The first attempt may have consumed part of the stream, so it is rewound before
                // retrying.
                inputStream.Position = 0;
                XmlReaderSettings xriSettings = IshXmlParser.GetXmlReaderSettings(ProjectConfiguration.Current.XmlResolver, ValidationType.None, false);
                return IshProcessingInstruction.RemoveProcessingInstruction(inputStream, xriSettings);
            }
        }

        /// <summary>
        /// Adds the named fields of the given card type to a field set and lets the populator fill
        /// them into every object of the information set.
        /// </summary>
        private void FillExtraFields(ComponentInformationSet informationSet, CardTypeElement cardTypeElement, List<string> fields)
        {
            FieldSet fieldSet = new FieldSet();
            foreach (string field in fields)
            {
                fieldSet.Add(cardTypeElement, field, true);
            }
            PopulatorService populatorService = new PopulatorService();
            populatorService.Fill(informationSet, fieldSet);
        }

        /// <summary>
        /// A null resolution becomes an empty string, so non-resolution keys end with "=", for
        /// example "en=".
        /// </summary>
        private string GenerateComponentObjectKey(string language, LOVValue? resolution)
        {
            if (resolution == null)
            {
                return GenerateComponentObjectKey(language, string.Empty);
            }
            return GenerateComponentObjectKey(language, resolution.Value);
        }
        
        /// <summary>
        /// Joins language and resolution with "=", for example "en" and "Low" give "en=Low"; both
        /// key builders in this class go through here so their keys match.
        /// </summary>
        private string GenerateComponentObjectKey(string language, string resolution)
        {
            return language + "=" + resolution;
        }

        /// <summary>
        /// Builds the "start" message with the correct singular or plural and appends the object
        /// name, target languages and resolutions when given; it is written to the debug log and as
        /// an event detail at the given level.
        /// </summary>
        private void LogCreateTranslationStarted(EventLevel level, int count, string? objectName = null, LOVValues? targetLanguages = null, LOVValues? translatableResolutions = null)

        {
            StringBuilder description = new StringBuilder();
            if (count == 1)
            {
                description.Append(string.Format("Start creating translations for {0} language object", count));
            }
            else
            {
                description.Append(string.Format("Start creating translations for {0} language objects", count));
            }

            if (!string.IsNullOrEmpty(objectName))
            {
                description.AppendLine(" of '" + objectName + "'");
            }

            if (targetLanguages != null)
            {
                description.AppendLine(" in the following target languages: " + targetLanguages);
            }

            if (translatableResolutions != null && translatableResolutions.Count > 0)
            {
                description.AppendLine(" and the following resolutions: " + translatableResolutions);
            }

            _logService.Debug(description.ToString());

            AddEventDetail(level, "Start creating translations", description.ToString(), DetailStatus.Information);
        }

        /// <summary>
        /// Reports the overall outcome from Result and always reports progress as 100 of 100,
        /// whatever _currentProgress has reached.
        /// </summary>
        private void LogCreateTranslationFinished()
        {
            StringBuilder description = new StringBuilder();
            description.Append(string.Format("Creating translations for {0}", _ishObjects.Count));
            if (_ishObjects.Count == 1)
            {
                description.Append(" language object");
            }
            else
            {
                description.Append(" language objects");
            }
            description.Append(" of '" + _logicalObject!.Element + "' finished");
            switch (Result)
            {
                case ProgressStatus.Warning:
                    description.Append(" with warnings");
                    break;
                case ProgressStatus.Error:
                    description.Append(" with errors");
                    break;
                default:
                    description.Append(" successfully");
                    break;
            }

            _logService.Info(description.ToString());

            AddEventDetailWithProgress(EventLevel.Verbose, "Creating translations finished", description.ToString(), DetailStatus.Information, EventDataType.None, null, _maximumProgress, _maximumProgress);
        }

        /// <summary>
        /// Missing card ids are reported one by one, while SetResult is called once by the caller.
        /// </summary>
        private void LogMissingSourceLanguageObject(long languageCardId)
        {
            string description = string.Format("The source language object with card id {0} could not be found.", languageCardId);
            _logService.Warn(description);
            AddEventDetail(EventLevel.Warning, "Language object not found", description, DetailStatus.Warning);
        }

        /// <summary>
        /// Gives an information event per skipped language-independent object, so the user can see
        /// why no translation was created for it.
        /// </summary>
        private void LogSkippingLanguageIndependentObject(string objectName)
        {
            string description = "Translation Management is skipped for the language independent object '" + objectName + "'";
            _logService.Debug(description);
            AddEventDetail(EventLevel.Information, "Skipping language independent object", description, DetailStatus.Information);
        }

        private void LogNoTargetLanguages()
        {
            string description = "There are no target languages for '" + _logicalObject!.Element + "'";
            _logService.Debug(description);
            AddEventDetail(EventLevel.Information, "No target languages", description, DetailStatus.Information);
        }

        private void LogNoTranslatableResolutions()
        {
            string description = "There are no resolutions which must be translated";
            _logService.Error(description);
            AddEventDetail(EventLevel.Information, "No translatable resolutions", description, DetailStatus.Information);
        }

        private void LogNoInitialStatus()
        {
            string description = "There is no initial status for object type '" + _logicalObject!.CardType.Element + "'";
            _logService.Error(description);
            AddEventDetail(EventLevel.Exception, "No initial status", description, DetailStatus.Error);
        }

        /// <summary>
        /// Adds a short description plus an event-data summary listing languages without a source
        /// language, existing objects, planned translations and targets without a source object;
        /// empty sections are left out.
        /// </summary>
        private void LogStartCreateTranslationsForVersionObject(string logicalId, string version, UniqueStringList existingLanguageObjects, LOVValues targetLanguagesWithNoFromLanguage, Dictionary<string, TargetLanguageObject> missingTranslations, UniqueStringList noSourceObjectToCreateTranslation)
        {
            string description = string.Format("Start creating {0} translations for '{1}={2}'.", missingTranslations.Count, logicalId, version);
            _logService.Debug(description);
            AddEventDetail(EventLevel.Information, "Start creating translations", description, DetailStatus.Information);

            StringBuilder summary = new StringBuilder();
            summary.AppendLine(description);

            if (targetLanguagesWithNoFromLanguage.Count > 0)
            {
                summary.AppendLine();
                summary.AppendLine("The following languages have no FROM-language configured: ");
                foreach (LOVValue value in targetLanguagesWithNoFromLanguage)
                {
                    summary.AppendLine("* " + value.Value);
                }
            }
            if (existingLanguageObjects.Count > 0)
            {
                summary.AppendLine();
                summary.AppendLine("The following language objects already exist: ");
                foreach (string language in existingLanguageObjects)
                {
                    summary.AppendLine("* " + language);
                }
            }
            if (missingTranslations.Count > 0)
            {
                summary.AppendLine();
                summary.AppendLine("The following language objects will be created: ");
                foreach (KeyValuePair<string, TargetLanguageObject> value in missingTranslations)
                {
                    summary.AppendLine("* New language object '" + value.Key + "' from source '" + value.Value.SourceLanguageObject.Language.ObjectName + "'");
                }
            }
            if (noSourceObjectToCreateTranslation.Count > 0)
            {
                summary.AppendLine();
                summary.AppendLine("There is no language object provided to create the following possible target language objects: ");
                foreach (string language in noSourceObjectToCreateTranslation)
                {
                    summary.AppendLine("* " + language);
                }
            }

            // The summary goes as XML event data through the overload that converts the string to
            // a stream.
            AddEventDetailWithProgress(EventLevel.Verbose, "Start creating translations", description + " See eventdata for more details.", DetailStatus.Information, summary.ToString());
        }

        /// <summary>
        /// Same layout as the start summary, but lists created translations and adds the current
        /// Result, which reflects the whole run so far and not just this version.
        /// </summary>
        private void LogSummaryCreateTranslationsForVersionObject(string logicalId, string version, UniqueStringList existingLanguageObjects, LOVValues targetLanguagesWithNoFromLanguage, Dictionary<string, TargetLanguageObject> createdTranslations, UniqueStringList noSourceObjectToCreateTranslation)
        {
            StringBuilder description = new StringBuilder();
            description.Append(string.Format("Creation of {0} translations for '{1}={2}' is completed", createdTranslations.Count, logicalId, version));
            switch (Result)
            {
                case ProgressStatus.Warning:
                    description.Append(" with warnings");
                    break;
                case ProgressStatus.Error:
                    description.Append(" with errors");
                    break;
                default:
                    description.Append(" successfully");
                    break;
            }
            _logService.Debug(description.ToString());

            StringBuilder summary = new StringBuilder();
            summary.AppendLine(description.ToString());

            if (targetLanguagesWithNoFromLanguage.Count > 0)
            {
                summary.AppendLine();
                summary.AppendLine("The following languages have no FROM-language configured: ");
                foreach (LOVValue value in targetLanguagesWithNoFromLanguage)
                {
                    summary.AppendLine("* " + value.Value);
                }
            }
            if (existingLanguageObjects.Count > 0)
            {
                summary.AppendLine();
                summary.AppendLine("The following language objects already exist: ");
                foreach (string language in existingLanguageObjects)
                {
                    summary.AppendLine("* " + language);
                }
            }
            if (createdTranslations.Count > 0)
            {
                summary.AppendLine();
                summary.AppendLine("The following language objects are created: ");
                foreach (KeyValuePair<string, TargetLanguageObject> value in createdTranslations)
                {
                    summary.AppendLine("* New language object '" + value.Key + "' from source '" + value.Value.SourceLanguageObject.Language.ObjectName + "'");
                }
            }
            if (noSourceObjectToCreateTranslation.Count > 0)
            {
                summary.AppendLine();
                summary.AppendLine("There is no language object provided to create the following possible target language objects: ");
                foreach (string language in noSourceObjectToCreateTranslation)
                {
                    summary.AppendLine("* " + language);
                }
            }

            AddEventDetailWithProgress(EventLevel.Information, "Creating translations completed", description.ToString() + " See eventdata for more details.", DetailStatus.Information, summary.ToString());
        }

        private void LogCreateNewTranslation(string logicalId, string version, string sourceLanguage, string resolution, string targetLanguage)
        {
            // Placeholders are ordered so the target key uses {4} and the source key uses {2}; for
            // example, it gives "Creating new translation 'L=1=fr=' from source 'L=1=en='".
            string description = string.Format(CultureInfo.CurrentCulture, "Creating new translation '{0}={1}={4}={3}' from source '{0}={1}={2}={3}'", logicalId, version, sourceLanguage, resolution, targetLanguage);
            _logService.Debug(description);
            AddEventDetailWithProgress(EventLevel.Debug, "Creating new translation", description, DetailStatus.Information, EventDataType.None, null);
        }

        /// <summary>
        /// Writes the message in invariant form to the error log and adds an event detail with
        /// exception level and error status; callers decide whether to rethrow.
        /// </summary>
        private void LogError(string method, Exception exception)
        {
            string description = method + " failed with error: " + exception.GetInvariantMessage();
            _logService.ErrorException(description, exception);
            AddEventDetail(EventLevel.Exception, method + " failed", description, DetailStatus.Error);
        }

        private void AddEventDetail(EventLevel level, string action, string description, DetailStatus status)
        {
            AddEventDetail(level, action, description, status, EventDataType.None, null);
        }

        /// <summary>
        /// Event monitor failures are caught here and only logged, so a missing or failing event
        /// record never interrupts translation work.
        /// </summary>
        private void AddEventDetail(EventLevel level, string action, string description, DetailStatus status, EventDataType dataType, Stream? data)
        {
            try
            {
                EventMonitor eventMonitor = new EventMonitor();
                eventMonitor.AddEventDetail(_progressId, level, action, description, status, dataType, data);
            }
            catch (DalvoviaException exception)
            {
                // A missing progress record is logged as a warning; other DalvoviaExceptions are
                // logged as errors.
                if ((int)exception.ResourceId == ProgressIdNotFoundResourceId)
                {
                    _logService.WarnException(string.Format("Event monitor record with progress id '{0}' was not found.", _progressId), exception);
                }
                else
                {
                    _logService.ErrorException(null, exception);
                }
            }
            catch (Exception exception)
            {
                _logService.ErrorException(null, exception);
            }
        }

        /// <summary>
        /// Converts the summary text into a stream, sends it as XML event data, and disposes the
        /// stream when the call returns.
        /// </summary>
        private void AddEventDetailWithProgress(EventLevel level, string action, string description, DetailStatus status, string detail)
        {
            using (MemoryStream data = new MemoryStream())
            {
                IshConverter.ToStream(detail, data, null);
                AddEventDetailWithProgress(level, action, description, status, EventDataType.Xml, data);
            }
        }

        private void AddEventDetailWithProgress(EventLevel level, string action, string description, DetailStatus status, EventDataType dataType, Stream? data)
        {
            // Reports the ceiling of the running progress, for example 33.33 becomes 34, always
            // out of 100.
            AddEventDetailWithProgress(level, action, description, status, dataType, data, (int)Math.Ceiling(_currentProgress), _maximumProgress);
        }
        
        /// <summary>
        /// Same error handling as AddEventDetail: failures are logged by resource id and never
        /// propagated.
        /// </summary>
        private void AddEventDetailWithProgress(EventLevel level, string action, string description, DetailStatus status, EventDataType dataType, Stream? data, int currentProgress, int maximumProgress)
        {
            try
            {
                EventMonitor eventMonitor = new EventMonitor();
                eventMonitor.AddEventDetailWithProgress(_progressId, level, action, description, status, dataType, data, currentProgress, maximumProgress);
            }
            catch (DalvoviaException exception)
            {
                if ((int)exception.ResourceId == ProgressIdNotFoundResourceId)
                {
                    _logService.WarnException(string.Format("Event monitor record with progress id '{0}' was not found.", _progressId), exception);
                }
                else
                {
                    _logService.ErrorException(null, exception);
                }
            }
            catch (Exception exception)
            {
                _logService.ErrorException(null, exception);
            }
        }
    }
}
