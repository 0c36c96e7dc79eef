/*
 * Deletes the translations of a document language object and checks check-out rules before an
 * action runs. DeleteTranslations first populates a few flags on the given information set. It
 * returns early when translation management is off or the object is itself a translation.
 * Otherwise it selects matching language objects into a ComponentInformationSet, flags each for
 * deletion and flushes them in one depositor call. ValidateCheckOutFields builds a rule list from
 * the current action and runs it through a RuleValidator. It attaches the object's related info to
 * any DalvoviaException that comes out.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using Dalvovia.RalreRa.Core;
using Dalvovia.RalreRa.Core.FilterFieldValueObjects;
using Dalvovia.RalreRa.Core.Services.Depositor;
using Dalvovia.Utilities.Logging;
using Dalvovia.Utilities.Logging.Tokens;
using Dalvovia.RalreRa.Core.Services.Populator;
using Dalvovia.RalreRa.Core.Factories;
using Dalvovia.RalreRa.Components.Factories;
using Dalvovia.RalreRa.Components.ComponentObjects.Base;
using Dalvovia.RalreRa.Core.FieldValueObjects.Base;
using FieldValue = Dalvovia.RalreRa.Core.FieldValueObjects.Base.FieldValue;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.Utilities.Common;
using Dalvovia.Utilities.ConditionFilter;
using Dalvovia.Utilities.Connect.SolrLucene;
using Dalvovia.RalreRa.Core.Services.Selector;
using Dalvovia.RalreRa.Business.Base;
using Dalvovia.RalreRa.Business.Interfaces;
using Dalvovia.RalreRa.Business.Validation.Rules;
using Dalvovia.RalreRa.Business.Factories;
using Dalvovia.RalreRa.Components.Settings;
using Dalvovia.RalreRa.Configuration.Setup;
using System.Collections.Concurrent;
using Dalvovia.Utilities.Common.Exceptions;
using Dalvovia.RalreRa.Core.Services.Selector.FilterResultSet;
using Dalvovia.RalreRa.Components.ComponentObjects;
using System.Linq;
using System.Diagnostics;
using Dalvovia.RalreRa.Core.FieldValueObjects;
using CardTypeSetup = Dalvovia.RalreRa.Configuration.Setup.CardTypeSetup;

namespace Dalvovia.RalreRa.Business
{
    /// <summary>
    /// Document business.
    /// </summary>
    public partial class DocumentObject : BusinessClass, IDocumentObject
    {
        #region Helper methods
        /// <summary>
        /// Selects language-level objects by logical id, card type and version number; the branch,
        /// language, resolution and source-language filter slots are passed as null.
        /// </summary>
        private static ObjectFilterResultSet FindAllLanguageObjects(ComponentVersionObject componentVersionObject)
        {
            DocumentObjectSelectorService documentObjectSelectorService = new DocumentObjectSelectorService(ISHLevel.Language);
            // The version number is turned into a string because the version filter is a
            // StringFilterFieldValue.
            StringFilterFieldValue versionFilterFieldValue = CoreFilterFieldValueFactory.GenerateVersionFilterFieldValue(componentVersionObject.VersionNumber.ToString());
            ObjectFilterResultSet sourceObjects;
            documentObjectSelectorService.Filter(out sourceObjects,
                                                 new UniqueStringList(componentVersionObject.LogicalId),
                                                 CardTypeSetup.CardTypes.Get(componentVersionObject.Logical.CardType),
                                                 versionFilterFieldValue,
                                                 (StringFilterFieldValue)null,
                                                 (LOVFilterFieldValue)null,
                                                 (LOVFilterFieldValue)null,
                                                 (NumberFilterFieldValue)null,
                                                 (FilterFieldValue)null);
            return sourceObjects;
        }

        /// <summary>
        /// The populator fills informationSet, and the flags read below come from componentObject,
        /// so componentObject is expected to be part of that set.
        /// </summary>
        private void DeleteTranslations(Core.InformationSet informationSet, ComponentObject componentObject)
        {
            string name = componentObject.ObjectName;
            // The returned timer token is closed by MethodExit in the finally block, so it is
            // released on early returns and on exceptions alike.
            TimerToken methodInternalToken = LogService.MethodEnter("ObjectName", name, true);
            try
            {
                #region Collect all to be deleted translations
                FieldSet requiredFields = new FieldSet();
                // The translation-management field is requested only when the logical level has
                // not loaded it yet; branch number and source language are always requested.
                if (!componentObject.Logical.FieldValues.ContainsKey("FNOTRANSLATIONMGMT"))
                {
                    requiredFields.Add(componentObject.Logical.CardTypeElement, "FNOTRANSLATIONMGMT", true);
                }
                requiredFields.Add(componentObject.Version.CardTypeElement, "FISHBRANCHNR", true);
                requiredFields.Add(componentObject.Language.CardTypeElement, "FSOURCELANGUAGE", true);
                PopulatorService populatorService = new PopulatorService();
                populatorService.Fill(informationSet, requiredFields);

                // With translation management disabled nothing is selected or deleted.
                if (!componentObject.Logical.IsTranslationManagementEnabled())
                {
                    LogService.Debug("There are no translations to delete, because Translation Management is disabled for '{0}'.", name);
                    return;
                }
                // A non-empty source language marks this object as a translation, so only a
                // writing language with an empty source language reaches the deletion below.
                if (!componentObject.Language.SourceLanguageFieldValue.IsEmpty(false)) // REMARK do not perform a security (=read admintoken) verification
                {
                    LogService.Debug("There are no translations to delete, because '{0}' is a translation of '{1}'. Only the writing language will trigger translations to be deleted.", name, componentObject.Language.SourceLanguage);
                    return;
                }

                // Version and branch filters keep the selection to the same version and branch as
                // the current object.
                StringFilterFieldValue filterFieldValueVersion = FilterFieldValueFactory.Generate(componentObject.Version.Version, ISHLevel.Version);
                StringFilterFieldValue filterFieldValueBranch = FilterFieldValueFactory.Generate(componentObject.Version.BranchNumber, ISHLevel.Version);
                LOVFilterFieldValue filterFieldValueDocumentLanguage = null;
                // A version-level NotEqual filter can only exclude one document language. With
                // several document languages no filter is set; the source-language filter below
                // keeps the writing language out, and it is also removed further down.
                if (componentObject.Language.DocumentLanguageFieldValue.Value.Count == 1)
                {
                    // With one document language, for example "en", this NotEqual filter leaves
                    // the "en" object out of the results.
                    filterFieldValueDocumentLanguage = (LOVFilterFieldValue)FilterFieldValueFactory.Generate(componentObject.Language.DocumentLanguageFieldValue.FieldDefinition, ISHLevel.Language, componentObject.Language.DocumentLanguageFieldValue.Value, FilterFieldValueOperator.NotEqual);
                }
                // NotEmpty on FSOURCELANGUAGE keeps only objects that have a source language, that
                // is, translations.
                FilterFieldValue filterFieldValueSourceLanguage = FilterFieldValueFactory.Generate("FSOURCELANGUAGE", ISHLevel.Language, new LOVValues(), FilterFieldValueOperator.NotEmpty);
                LOVFilterFieldValue filterFieldValueResolution = null;
                // For illustrations the current resolution is added as a filter, so only
                // translations of that resolution are selected.
                if (componentObject.IshType == ISHType.ISHIllustration)
                {
                    filterFieldValueResolution = FilterFieldValueFactory.Generate(componentObject.Language.ResolutionFieldValue, ISHLevel.Language);
                }
                ObjectFilterResultSet translations;
                DocumentObjectSelectorService documentObjectSelectorService = new DocumentObjectSelectorService(ISHLevel.Language);
                documentObjectSelectorService.Filter(out translations,
                                                     new UniqueStringList(componentObject.LogicalId),
                                                     CardTypeSetup.CardTypes.Get(componentObject.Logical.CardType),
                                                     filterFieldValueVersion,
                                                     filterFieldValueBranch,
                                                     filterFieldValueDocumentLanguage,
                                                     filterFieldValueResolution,
                                                     (NumberFilterFieldValue)null,
                                                     filterFieldValueSourceLanguage);

                ComponentInformationSet translationSet = new ComponentInformationSet(); //REMARK ComponentInformationSet needed for getting Source Language
                // The set is seeded with the current version object before the factory adds the
                // filter results through the ref parameter.
                translationSet.Add(componentObject.VersionObject);
                InformationSetFactory.GenerateComponentInformationSet(translations, ref translationSet);
                #endregion Collect all to be deleted translations

                #region Delete collected translations
                // REMARK if 'translationSet' contains more than 1 document the writing language will be included and removed.
                if (componentObject.Language.DocumentLanguageFieldValue.Value.Count > 1)
                {
                    //First remove 'current writing language' object from 'translationSet'
                    ComponentLanguage writingLanguage;
                    // TryGetValue makes the removal a no-op when the writing language is not in
                    // the set; Remove runs only when it is found.
                    if (translationSet.ComponentLanguages.TryGetValue(componentObject.Language.CardId, out writingLanguage))
                    {
                        translationSet.Remove(writingLanguage);
                    }
                }
                // The count is taken after the writing language has been removed, so it covers
                // translations only.
                int translationNumber = translationSet.ComponentLanguages.Count;
                // An empty selection returns before any fields are populated or the depositor is
                // called.
                if (translationNumber == 0)
                {
                    LogService.Debug("There are no translations to delete for '{0}'", name);
                    return;
                }
                // A checked-out writing language is logged plainly; otherwise the deletion is
                // logged as coming from a status change.
                if (componentObject.Language.LevelCardStatus == LevelCardStatus.CheckedOut)
                {
                    LogService.Info("Deleting {0} translations of '{1}'", translationNumber, name);
                }
                else
                {
                    LOVFieldValue oldStatus = componentObject.Language.Status;
                    // OriginalValue and Value of the status field give the old and new status for
                    // the log line.
                    LogService.Info("Deleting {0} translations of '{1}' triggered by status transition from '{2}' to '{3}'", translationNumber, name, oldStatus.OriginalValue, oldStatus.Value);
                }
                // A fresh field set is built for the delete, and it is filled on translationSet
                // rather than on the original information set.
                requiredFields = new FieldSet();
                AddAdditionalFieldsForDelete(requiredFields, componentObject);
                populatorService.Fill(translationSet, requiredFields);

                foreach (ComponentObject translation in translationSet.ComponentObjects)
                {
                    LogService.Debug("Delete translation '{0}'", translation.Language.ObjectName);
                    // FlagForDeletion only marks each translation; nothing is removed until the
                    // single Flush call below.
                    FlagForDeletion(translationSet, translation, true);
                }
                DepositorService depositorService = new DepositorService();
                // One Flush call writes all flagged translations.
                depositorService.Flush(translationSet);
                #endregion Delete collected translations
            }
            catch (Exception ex)
            {
                // The exception is logged and then rethrown with throw, which keeps the original
                // stack trace.
                LogService.ErrorException(null, ex);
                throw;
            }
            finally
            {
                LogService.MethodExit(methodInternalToken);
            }
        }
        #endregion

        #region Validation
        private static string GetCheckedOutBy(ComponentObject componentObject)
        {
            // Reads the checked-out-by user from the language level; the same value is used for
            // rule input and for the exception message.
            return componentObject.Language.FieldValues["FISHCHECKEDOUTBY"]
                .ToString();
        }

        /// <summary>
        /// Picks the rules by action. UndoCheckOut needs a checked-out object and the checking-out
        /// user or a user with one of the two named privileges. CheckIn needs a checked-out object
        /// and the checking-out user. CheckOut and every other action get a
        /// DenyCheckedOutValidationRule, with false and true respectively.
        /// </summary>
        private void ValidateCheckOutFields(ComponentObject componentObject, RalreRa.Plugins.Host.CurrentAction currentAction)
        {
            List<IValidationRule> validationRules = new List<IValidationRule>();
            if (currentAction.Equals(RalreRa.Plugins.Host.CurrentAction.UndoCheckOut))
            {
                validationRules.Add(new RequireCheckedOutValidationRule());
                validationRules.Add(new RequireUserNameValidationRule(GetCheckedOutBy(componentObject), "VPRIVILEGESYSTEMADMINISTRATOR", "VPRIVILEGEUNDOCHECKOUTCONTENT"));
            }
            else if (currentAction.Equals(RalreRa.Plugins.Host.CurrentAction.CheckIn))
            {
                validationRules.Add(new RequireCheckedOutValidationRule());
                validationRules.Add(new RequireUserNameValidationRule(GetCheckedOutBy(componentObject)));
            }
            else if (currentAction.Equals(RalreRa.Plugins.Host.CurrentAction.CheckOut))
            {
                validationRules.Add(new DenyCheckedOutValidationRule(false));
            }
            else
            {
                validationRules.Add(new DenyCheckedOutValidationRule(true));
            }

            // All collected rules are handed to one validator, which runs them against the context
            // built for componentObject.
            Validation.RuleValidator validator = new Validation.RuleValidator(validationRules);
            try
            {
                validator.Validate(CreateValidationContext(componentObject, true));
            }
            catch (InvalidUserForActionException ex)
            {
                // A wrong-user failure is turned into LngIsCheckedOutException, carrying the
                // object name and the checked-out-by user. The related info is added to the new
                // exception.
                LngIsCheckedOutException exception = new LngIsCheckedOutException(ex, componentObject.ObjectName, GetCheckedOutBy(componentObject));
                exception.RelatedInfo.Add(componentObject.GetRelatedInfo());
                throw exception;
            }
            catch (DalvoviaException ex)
            {
                // Other DalvoviaException types keep their type; they get the object's related
                // info and are rethrown unchanged.
                ex.RelatedInfo.Add(componentObject.GetRelatedInfo());
                throw;
            }
        }

        /// <summary>
        /// Being an instance property initializer, each DocumentObject gets its own Lazy. The
        /// provider, its filter and the feature-toggle helper are built on the first access to
        /// Value. The information set returned by ConfigurationCard.Get is not used afterwards.
        /// </summary>
        private Lazy<Validation.Actions.IActionProvider> ActionProvider { get; } = new Lazy<Validation.Actions.IActionProvider>(() =>
        {
            Core.InformationSet informationSet;
            return new Validation.Actions.ActionProvider(new Validation.Actions.ActionFilter(new Validation.ValidationContextFactory(), new Helpers.FeatureToggleHelper(ConfigurationCard.Get(out informationSet))));
        });

        #endregion Validation

    }
}
