/*
 * Computes and applies the change in a component object's document languages. Create stores the
 * object and resolves its EDT, either the one passed in or one read from the object's current
 * revision. Validate compares the new language field value with its original value, enforces the
 * language rules and records which languages to insert and which to delete. Synchronize must
 * follow Validate: it inserts a content row for each added language and marks the row of each
 * removed language as deleted. Each of the two methods does its work at most once per instance,
 * guarded by a flag.
 */
using Dalvovia.RalreRa.Components;
using Dalvovia.RalreRa.Components.ComponentObjects;
using Dalvovia.RalreRa.Components.ComponentObjects.Base;
using Dalvovia.RalreRa.Components.Factories;
using Dalvovia.RalreRa.Components.IshTableObjects;
using Dalvovia.RalreRa.Components.LovObjects;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Core;
using Dalvovia.RalreRa.Core.Helpers;
using Dalvovia.RalreRa.Core.Services.Populator;
using Dalvovia.RalreRa.Core.Table.Depositor;
using Dalvovia.Utilities.Common.Exceptions;
using Dalvovia.Utilities.Logging;

namespace Dalvovia.RalreRa.Business.Helpers.DocumentObject
{
    using EDT = Dalvovia.RalreRa.Components.EDT;

    /// <summary>Simple data holder to synchronize the content table</summary>
    internal class LanguageApplicability
    {
        private static ILogService _logService = LogService.Create();

        private ComponentObject _componentObject;
        private EDT _edt;

        private bool _isValidated;
        private bool _isSynchronized;
        private LovValues _languagesToInsert;
        private LovValues _languagesToDelete;

        private LanguageApplicability(ComponentObject componentObject)
        {
            _componentObject = componentObject;
        }

        public void Validate()
        {
            // Validation runs once; later calls keep the lists computed the first time.
            if (_isValidated) return;
            LovValues languagesNew = new LovValues(_componentObject.DocumentLanguageFieldValue.Value);
            // Object validation - EDT specific
            if (languagesNew.Count > 1 && _edt.Type == EDTType.EdtDts)
            {
                // More than one language on an EdtDts EDT is rejected before any list is built, so
                // nothing is recorded for Synchronize.
                throw new InvalidLanguageException(languagesNew.ToString(), "You are not allowed to update the language" +
                                                                                          " of an XML document.");
            }

            _languagesToDelete = new LovValues();
            _languagesToInsert = new LovValues();
            // Update
            if (_componentObject.DocumentLanguageFieldValue.HasOriginalValue)
            {
                // Check if first languages remain
                bool oneLanguageRemains = false;
                // Worked example: original {en, de} and new {de, fr} puts en in the delete list,
                // sets oneLanguageRemains through de, and the next loop puts fr in the insert
                // list.
                LovValues languagesOriginal = new LovValues(_componentObject.DocumentLanguageFieldValue.OriginalValue);
                foreach (LovValue languageOriginalItem in languagesOriginal)
                {
                    if (languagesNew.ContainsKey(languageOriginalItem.Id))
                        oneLanguageRemains = true;
                    else
                        _languagesToDelete.Add(languageOriginalItem);
                }
                // If no original language survives, e.g. original {en} and new {fr}, the update is
                // refused instead of becoming a full replacement.
                if (!oneLanguageRemains)
                {
                    throw new ReplaceAllLanguagesNotAllowedException(languagesOriginal.ToString(), languagesNew.ToString());
                }
                // Calculate languages to insert
                foreach (LovValue languageNewItem in languagesNew)
                {
                    if (!languagesOriginal.ContainsKey(languageNewItem.Id))
                    {
                        _languagesToInsert.Add(languageNewItem);
                    }
                }
            }
            // Insert
            else
            {
                // With no original value the field is being set for the first time, so every new
                // language is inserted and none deleted.
                foreach (LovValue languageNewItem in languagesNew)
                {
                    _languagesToInsert.Add(languageNewItem);
                }
            }
            _isValidated = true;
        }
        public void Synchronize()
        {
            // The insert and delete lists exist only after Validate, so calling this first is
            // treated as a system failure.
            if (!_isValidated)
                throw new SystemFailureException("Synchronize method can only be called on a validated LanguageApplicability");
            if (_isSynchronized) return;

            TableDepositor tableDepositor = new TableDepositor();
            // insert languages     
            if (_languagesToInsert.Count > 0)
            {
                _logService.Info<LovValues>("Adding the following languages: {0}", _languagesToInsert);
                foreach (LovValue languageItem in _languagesToInsert)
                {
                    _logService.Debug<string, long>("Adding language '{0}' [id:{1}]", languageItem.Value, languageItem.Id);
                    try
                    {
                        tableDepositor.Insert(IshContentObject.Create(_componentObject, languageItem));
                    }
                    catch (DuplicateValueErrorException duplicateValueErrorException)
                    {
                        // A duplicate insert is rethrown with a key made of logical id, version
                        // number, language value and resolution, keeping the original inner
                        // exception.
                        string resourceFilterString = $"{_componentObject.LogicalId}={_componentObject.VersionNumber.ToString()}={languageItem.Value}={_componentObject.Language.Resolution}";
                        throw new DuplicateValueErrorException(duplicateValueErrorException.InnerException, resourceFilterString);
                    }
                }
            }
            // delete languages
            if (_languagesToDelete.Count > 0)
            {
                _logService.Info<LovValues>("Removing the following languages: {0}", _languagesToDelete);
                foreach (LovValue languageItem in _languagesToDelete)
                {
                    _logService.Debug<string, long>("Removing language '{0}' [id:{1}]", languageItem.Value, languageItem.Id);
                    //PERFORMANCE: Optimization by not logging the delete but an update on the deletion field
                    IshContentObject ishContentObject = IshContentObject.Get(_componentObject, languageItem);
                    ishContentObject.Deleted = true;
                    ishContentObject.DeletedOn = BlockTimeStampHelper.Get();
                    tableDepositor.Update(ishContentObject);
                }
            }
            // Set only after both loops finish, so an exception part way through leaves the
            // instance unsynchronized.
            _isSynchronized = true;
        }
        private void Initialize(EDT edt)
        {
            if (edt != null)
            {
                _edt = edt;
            }
            else
            {
                // With no EDT supplied, a new information set holding the object is filled with
                // its current revision, a revision object for the object's language is added and
                // validated, and the EDT is read from that revision.
                ComponentInformationSet informationSet = new ComponentInformationSet();
                informationSet.Add(_componentObject);
                PopulatorService populatorService = new PopulatorService();
                populatorService.FillCurrentRevision(informationSet);
                ComponentRevisionObject componentRevisionObject = ComponentObjectFactory.GenerateComponentRevisionObject(_componentObject, new Revision(_componentObject.Language));
                informationSet.Add(componentRevisionObject);
                informationSet.Validate(); // Overkill because we already know that edt is on version
                _edt = componentRevisionObject.Revision.EDT;
            }
        }

        /// <summary>
        /// The constructor is private, so instances come only from here; a null edt makes
        /// Initialize look the EDT up from the database.
        /// </summary>
        public static LanguageApplicability Create(ComponentObject componentObject, EDT edt)
        {
            LanguageApplicability result = new LanguageApplicability(componentObject);
            result.Initialize(edt);
            return result;
        }
    }
}
