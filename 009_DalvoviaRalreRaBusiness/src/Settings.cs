/*
 * Serves the repository's single configuration card and the settings built around it: application
 * timestamps, the field setup for each object type, reading and writing the card's metadata, and
 * lookups of workflow and translation statuses. Most public methods share one frame: a log token
 * from LogService.MethodEnter, a catch that logs and rethrows, and a finally that hands the same
 * token to MethodExit. SetMetadata keeps a strict order: set a block timestamp, check the card is
 * writable, lock it inside a transaction, load and validate its current values, check privileges
 * per field, write, flush, complete, and finally clear the cached card. GetIshTypeDefinition
 * derives each field's flags from the lists built by InitializeSystemFields and
 * GetPrivateSystemFields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dalvovia.RalreRa.BorderControl;
using Dalvovia.RalreRa.BorderControl.Fields;
using Dalvovia.RalreRa.BorderControl.IshObject;
using Dalvovia.RalreRa.BorderControl.Settings;
using Dalvovia.RalreRa.Business.MetadataBindingObjects.Helpers;
using Dalvovia.RalreRa.Business.Validation;
using Dalvovia.RalreRa.Business.Validation.Rules;
using Dalvovia.RalreRa.Components;
using Dalvovia.RalreRa.Components.LovObjects;
using Dalvovia.RalreRa.Components.Settings;
using Dalvovia.RalreRa.Components.Settings.Extension;
using Dalvovia.RalreRa.Components.Settings.Translation;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Setup.CardTypeSetup;
using Dalvovia.RalreRa.Core;
using ConfigurationCard = Dalvovia.RalreRa.Components.Settings.ConfigurationCard;
using Dalvovia.RalreRa.Core.Helpers;
using Dalvovia.RalreRa.Core.Services.Depositor;
using Dalvovia.RalreRa.Core.Services.Populator;
using Dalvovia.RalreRa.Core.Settings;
using Dalvovia.RalreRa.Business.Helpers.Workflow;
using Dalvovia.Utilities.Common;
using Dalvovia.Utilities.Common.Exceptions;
using Dalvovia.Utilities.ConditionFilter;
using Dalvovia.Utilities.Logging.Tokens;
using Dalvovia.RalreRa.Core.Management;
using Dalvovia.RalreRa.Configuration.Interfaces;
using System.Transactions;
using Dalvovia.RalreRa.Business.Base;
using Dalvovia.RalreRa.Business.Interfaces;

namespace Dalvovia.RalreRa.Business
{
    /// <summary>
    /// Business entry point for configuration-level settings; it also overrides the per-type field
    /// definition and system field lists of BusinessClass for the configuration card type.
    /// </summary>
    public class Settings : BusinessClass, ISettings
    {
        #region GetStatus
        #region #@ GetGeneralSettings - Getter to IshApplicationSettings#
        /// <summary>
        /// Getter to IshApplicationSettings
        /// </summary>
        public IshApplicationSettings GetTimeZone()
        {
            // The token returned here is what MethodExit receives in the finally block, so the
            // exit is logged whether the method returns or throws.
            TimerToken logToken = LogService.MethodEnter(true);
            try
            {
                SettingsSelector settingsSelector = new SettingsSelector();
                // The returned settings are built only from the timestamps read by
                // SettingsSelector; nothing else is queried here.
                ApplicationSettings applicationSettings = new ApplicationSettings(settingsSelector.GetTimestamps());
                return new IshApplicationSettings(applicationSettings);
            }
            catch (Exception ex)
            {
                // The exception is logged and then rethrown with a bare throw, which keeps the
                // original stack trace for the caller.
                LogService.ErrorException(null, ex);
                throw;
            }
            finally
            {
                LogService.MethodExit(logToken);
            }
        }
        #endregion
        #region #@ RetrieveFieldSetupByIshType#
        public IshFieldSetup RetrieveFieldSetupByIshType(UniqueList<IshType> ishTypes)
        {
            TimerToken logToken = LogService.MethodEnter(true);
            try
            {
                InformationSet configurationInformationSet;
                // Only EnableSmartTagging is taken from the card; the information set returned
                // through the out parameter is not used later in this method.
                bool enableSmartTagging = ConfigurationCard.Get(out configurationInformationSet).EnableSmartTagging;
                MetadataBindings metadataBindings = null;
                // A failure to load the extension configuration does not stop the method: it is
                // logged as a warning and metadataBindings stays null, and that null is what every
                // GetIshTypeDefinition call below receives.
                try
                {
                    metadataBindings = ExtensionConfiguration.Get().XmlConfiguration.MetadataBindings;
                }
                catch(Exception e)
                {
                    LogService.WarnException("Checking the metadata bindings are ignored. Please ask the system administrator to verify the extension configuration file.", e);
                }

                List<ISHType> queryISHTypes = new List<ISHType>();
                // A null ishTypes is treated the same as an empty one, so both lead to the full
                // default list below.
                if (ishTypes != null)
                {
                    queryISHTypes.AddRange(ishTypes.Select(ishType => ishType.ISHType));
                }

                // With nothing requested, all nineteen types handled by the switch are queried, so
                // calling with an empty list returns the setup of every supported type.
                if (queryISHTypes.Count == 0)
                {
                    queryISHTypes.Add(ISHType.ISHConfiguration);
                    queryISHTypes.Add(ISHType.ISHModule);
                    queryISHTypes.Add(ISHType.ISHIllustration);
                    queryISHTypes.Add(ISHType.ISHLibrary);
                    queryISHTypes.Add(ISHType.ISHMasterDoc);
                    queryISHTypes.Add(ISHType.ISHTemplate);
                    queryISHTypes.Add(ISHType.ISHFolder);
                    queryISHTypes.Add(ISHType.ISHEDT);
                    queryISHTypes.Add(ISHType.ISHOutputFormat);
                    queryISHTypes.Add(ISHType.ISHPublication);
                    queryISHTypes.Add(ISHType.ISHBaseline);
                    queryISHTypes.Add(ISHType.ISHTranslationJob);
                    queryISHTypes.Add(ISHType.ISHUser);
                    queryISHTypes.Add(ISHType.ISHUserGroup);
                    queryISHTypes.Add(ISHType.ISHUserRole);
                    queryISHTypes.Add(ISHType.ISHAnnotation);
                    queryISHTypes.Add(ISHType.ISHProject);
                    queryISHTypes.Add(ISHType.ISHEvent);
                    queryISHTypes.Add(ISHType.ISHBackgroundTask);
                }

                IshFieldSetup ishFieldSetup = new IshFieldSetup();
                foreach (ISHType queryISHType in queryISHTypes)
                {
                    switch (queryISHType)
                    {
                        // The configuration type is described by this class's own override, which
                        // lists the fields of the configuration card.
                        case ISHType.ISHConfiguration:             ishFieldSetup.Add(GetIshTypeDefinition(queryISHType, metadataBindings, enableSmartTagging));                        break;
                        // These five document-like types share the DocumentObject definition, with
                        // the type passed through so it can tell them apart.
                        case ISHType.ISHModule:
                        case ISHType.ISHMasterDoc:
                        case ISHType.ISHIllustration:
                        case ISHType.ISHLibrary:                
                        case ISHType.ISHTemplate:              ishFieldSetup.Add(new DocumentObject().GetIshTypeDefinition(queryISHType, metadataBindings, enableSmartTagging));                 break;
                        case ISHType.ISHFolder:                    ishFieldSetup.Add(new Folder().GetIshTypeDefinition(queryISHType, metadataBindings, enableSmartTagging));                                break;
                        case ISHType.ISHEDT:                       ishFieldSetup.Add(new EDT().GetIshTypeDefinition(queryISHType, metadataBindings, enableSmartTagging));                                  break;
                        case ISHType.ISHOutputFormat:              ishFieldSetup.Add(new OutputFormat().GetIshTypeDefinition(queryISHType, metadataBindings, enableSmartTagging));                         break;
                        case ISHType.ISHPublication:         ishFieldSetup.Add(new PublicationOutput().GetIshTypeDefinition(queryISHType, metadataBindings, enableSmartTagging));                    break;
                        case ISHType.ISHBaseline:                  ishFieldSetup.Add(new Baseline().GetIshTypeDefinition(queryISHType, metadataBindings, enableSmartTagging));                             break;
                        case ISHType.ISHTranslationJob:            ishFieldSetup.Add(new TranslationJob().GetIshTypeDefinition(queryISHType, metadataBindings, enableSmartTagging));                       break;
                        case ISHType.ISHUser:                      ishFieldSetup.Add(new User().GetIshTypeDefinition(queryISHType, metadataBindings, enableSmartTagging));                                break;
                        case ISHType.ISHUserGroup:                 ishFieldSetup.Add(new UserGroup().GetIshTypeDefinition(queryISHType, metadataBindings, enableSmartTagging));                           break;
                        case ISHType.ISHUserRole:                  ishFieldSetup.Add(new UserRole().GetIshTypeDefinition(queryISHType, metadataBindings, enableSmartTagging));                            break;
                        case ISHType.ISHAnnotation:                ishFieldSetup.Add(new Annotation().GetIshTypeDefinition(queryISHType, metadataBindings, enableSmartTagging));                          break;
                        case ISHType.ISHProject:                   ishFieldSetup.Add(new Project().GetIshTypeDefinition(queryISHType, metadataBindings, enableSmartTagging));                             break;
                        case ISHType.ISHEvent:              ishFieldSetup.Add(new EventMonitor().GetIshTypeDefinition(queryISHType, metadataBindings, enableSmartTagging));                        break;
                        case ISHType.ISHBackgroundTask:            ishFieldSetup.Add(new BackgroundTask().GetIshTypeDefinition(queryISHType, metadataBindings, enableSmartTagging));                      break;
                        // Any type without a case here fails the whole call, so a new ISHType
                        // needs a case added before it can be requested. The exception type is
                        // written out in full because System, which is also imported, has a type
                        // with the same name.
                        default: throw new Dalvovia.Utilities.Common.Exceptions.NotImplementedException("Unknown ISHType '" + queryISHType.ToString() + "'");
                    }
                }
                return ishFieldSetup;
            }
            catch (Exception exception)
            {
                LogService.ErrorException(null, exception);
                throw;
            }
            finally
            {
                LogService.MethodExit(logToken);
            }
        }
        #endregion
        #endregion
        #region #@ Windchill ws: GetMetadata#
        public IshObjects GetMetadata(IshRequestedFields ishFieldsRequestedMetadata)
        {
            TimerToken logToken = LogService.MethodEnter(true);
            try
            {
                InformationSet informationSet;
                // Get hands back both the card and the information set it came from; only the
                // information set is filled below.
                ConfigurationCard configurationCard = ConfigurationCard.Get(out informationSet);
                // The requested fields are turned into a field set for the configuration type, and
                // that set decides which values the populator loads.
                FieldSet fieldSet = BorderControl.Factories.FieldSetFactory.Generate(ishFieldsRequestedMetadata, ISHType.ISHConfiguration, true);
                // The fill runs before the card is wrapped, so the returned object is built after
                // the requested fields have been loaded into the card's information set.
                new PopulatorService().Fill(informationSet, fieldSet);
                IshObjects ishObjects = new IshObjects();
                ishObjects.Add(new IshObjectConfiguration(configurationCard));
                return ishObjects;
            }
            catch (Exception exception)
            {
                LogService.ErrorException(null, exception);
                throw;
            }
            finally
            {
                LogService.MethodExit(logToken);
            }
        }
        #endregion
        #region #@ Windchill ws: SetMetadata#
        public void SetMetadata(IshFields ishFields, IshRequiredCurrentFields ishRequiredCurrentFields)
        {
            TimerToken logToken = LogService.MethodEnter(true);

            // We construct a new block timestamp that will be used to set the timestamp on all the output versions that will be updated by this command
            string blockTimeStamp = BlockTimeStampHelper.Set();
            // The block timestamp is set before this try and reset in its finally, so it is
            // released even when validation or the write fails.
            try
            {
                InformationSet informationSet;
                // InitializeConfigurationCard is used here where the read paths use Get; its
                // information set is the one locked, filled and flushed below.
                ConfigurationCard configurationCard = ConfigurationCard.InitializeConfigurationCard(out informationSet);
                // The read-only check runs before any transaction or lock is opened, so a
                // read-only card is rejected without touching storage.
                if (configurationCard.ReadOnly())
                {
                    throw new ObjectIsReadOnlyException("configurationCard", configurationCard.Element, string.Empty, IshConverter.ToString(configurationCard.CardId), configurationCard.Element, configurationCard.CardType.Element);
                }
                // Required joins an ambient transaction if there is one and otherwise starts one;
                // if any step below throws, Complete is never reached and disposing the scope
                // rolls the work back.
                using (TransactionScope scope = GetTransactionScope(TransactionScopeOption.Required))
                {
                    // The lock is taken inside the transaction and before the current values are
                    // filled and checked, so the check and the write below both happen while it is
                    // held.
                    informationSet.Lock();
                    CardTypes cardTypes = ConfigurationCard.GetCardTypes();
                    // The field set holds the fields being written and, after the append, the
                    // fields the caller requires to have certain current values, so one fill loads
                    // both.
                    FieldSet fieldSet = BorderControl.Factories.FieldSetFactory.Generate(ishFields, cardTypes);
                    BorderControl.Factories.FieldSetFactory.AppendToFieldSet(fieldSet, ishRequiredCurrentFields, cardTypes);
                    // When the caller does not send MODIFIED-ON it is added to the set, so its
                    // current value is loaded as well.
                    if (!ishFields.Exists("MODIFIED-ON", ISHLevel.None))
                    {
                        fieldSet.Add(cardTypes, "MODIFIED-ON", true);
                    }
                    // Filling has to come before the required-current check, because that check
                    // compares against the values loaded here.
                    new PopulatorService().Fill(informationSet, fieldSet);
                    // If the stored values differ from what the caller required, this throws
                    // inside the scope and nothing is written.
                    ValidateCurrentMetadataIsAsRequired(configurationCard, ishRequiredCurrentFields);
                    // Each field is checked for privileges right before its value is set; the
                    // check throws on denial, so one refused field aborts the whole update before
                    // the flush.
                    foreach (IshField ishField in ishFields)
                    {
                        ValidateRequirePrivilegeValidationRule(ishField.FieldDefinition.Element);
                        configurationCard.SetFieldValue(GetFieldValue(ishField, configurationCard));
                    }
                    // The changes go back to storage only after every field has passed its check,
                    // and the scope is completed only after the flush succeeds.
                    new DepositorService().Flush(informationSet);
                    scope.Complete();
                }
                // The cached configuration card is cleared only after a successful commit, so
                // later reads load the new values instead of the cached card.
                CallContext.RepositoryContext.Cache.ConfigurationCard = null;
                return;
            }
            catch (Exception exception)
            {
                LogService.ErrorException(null, exception);
                throw;
            }
            finally
            {
                BlockTimeStampHelper.Reset(blockTimeStamp);
                LogService.MethodExit(logToken);
            }
        }
        #endregion
        /// <summary>
        /// Returns whether the caller holds VPRIVILEGESYSTEMADMINISTRATOR; throwException is handed
        /// to the validation context and decides whether a denial throws or comes back as a return
        /// value.
        /// </summary>
        public Boolean AllowUpdate(Boolean throwException = true)
        {
            // for throwing IshObjectPrivilegeDeniedException
            // 1) metadata       VPRIVILEGESYSTEMADMINISTRATOR
            IValidationContext validationContext = CreateValidationContext(null, throwException);
            RequirePrivilegeValidationRule requirePrivilegeValidationRulePrivilege = new RequirePrivilegeValidationRule(new string[] { "VPRIVILEGESYSTEMADMINISTRATOR", "VPRIVILEGESYSTEMADMINISTRATOR" });
            return requirePrivilegeValidationRulePrivilege.Validate(validationContext);
        }

        #region #@GetPossibleTargetStatuses#
        /// <summary>
        /// Lists the statuses an object of the given type can move to for a set of user roles. A
        /// null or empty role list falls back to GetUserRoleLabels; otherwise each given role is
        /// looked up in the DUSERROLE list of values and its Value is used. The workflow engine for
        /// targetStatus then answers for all statuses, or only for moves out of fromStatus when it
        /// is given.
        /// </summary>
        public IshLovs GetPossibleTargetStatuses(TargetStatus targetStatus, IshType ishObjectType, UniqueStringList userRoles, string fromStatus, ActivityFilter activityFilter = ActivityFilter.None)
        {
            TimerToken logToken = LogService.MethodEnter(true);
            try
            {
                UniqueStringList userRoleValues;
                if (userRoles == null || userRoles.Count == 0)
                {
                    userRoleValues = GetUserRoleLabels();
                }
                else
                {
                    LOVValueManagement lovValueManagement = new LOVValueManagement();
                    // The DUSERROLE list id is looked up once, outside the loop, and reused for
                    // every role.
                    long userRoleLovId = GetLovDefinition("DUSERROLE").Id;
                    userRoleValues = new UniqueStringList();
                    foreach (string userRole in userRoles)
                    {
                        userRoleValues.Add(lovValueManagement.GetLOVValue(userRoleLovId, userRole,true).Value);
                    }
                }
                WorkflowEngine workflowEngine = WorkflowEngine.Create(targetStatus);
                // Null and empty fromStatus are handled the same way: both pick the overload that
                // ignores the starting status.
                if (String.IsNullOrEmpty(fromStatus))
                {
                    return new IshLovs(workflowEngine.GetPossibleTargetStatuses(ishObjectType.ISHType, userRoleValues, activityFilter));
                }
                else
                {
                    return new IshLovs(workflowEngine.GetPossibleTargetStatuses(ishObjectType.ISHType, userRoleValues, fromStatus, activityFilter));
                }
            }
            catch (Exception exception)
            {
                LogService.ErrorException(null, exception);
                throw;
            }
            finally
            {
                LogService.MethodExit(logToken);
            }
        }
        #endregion

        #region #@ GetDefaultInitialStatus#
        /// <summary>
        /// Picks a default initial status from the statuses open to the current user's roles, with
        /// no activity filter and no log frame. The first active value wins; if none is active the
        /// first value of any kind is used. Example: [A inactive, B active, C active] gives B, [A
        /// inactive, B inactive] gives A, and an empty list or a null Lov gives null.
        /// </summary>
        public IshLovValue GetDefaultInitialStatus(TargetStatus targetStatus, IshType ishObjectType)
        {
            Components.LovObjects.Lov lov = WorkflowEngine.Create(targetStatus).GetPossibleTargetStatuses(ishObjectType.ISHType, GetUserRoleLabels(), ActivityFilter.None);
            if (lov == null) return null;
            List<LovValue> activeLovValues = (from s in lov.Values where s.IsActive select s).ToList();
            LovValue firstActiveLovValueOrFirstLovValueOrDefault = activeLovValues.Count > 0 ? activeLovValues.FirstOrDefault() : lov.Values.FirstOrDefault();
            if (firstActiveLovValueOrFirstLovValueOrDefault != null) return new IshLovValue(firstActiveLovValueOrFirstLovValueOrDefault);
            return null;
        }
        #endregion
        #region #@ GetTranslationStatuses#
        public IshTranslationStatuses GetTranslationStatuses(IshType ishObjectType)
        {
            TimerToken logToken = LogService.MethodEnter(true);
            try
            {
                #region Get the resolved translation statuses through the conditional filtering engine
                // The translation configuration is filtered by a product definition with one
                // property, ISHType, set to the string form of the requested type, so only the
                // groups whose conditions match that type remain.
                Dictionary<string, List<string>> properties1 = new Dictionary<string, List<string>>();
                List<string> values1 = new List<string>();
                values1.Add(ishObjectType.ToString());
                properties1.Add("ISHType", values1);
                ProductDefinition productDefinition1 = new ProductDefinition(properties1);

                TranslationXmlConfiguration xmlTranslationConfiguration = TranslationXmlConfiguration.Get(TranslationConfiguration.Get().XmlConfiguration, productDefinition1);

                Dictionary<TranslationStatusType, string> translationStatuses = new Dictionary<TranslationStatusType, string>();
                // Zero remaining groups is allowed and leaves every status to the defaults below;
                // more than one remaining group is a configuration error.
                if (xmlTranslationConfiguration.TranslationStatusesGroups.Count > 0)
                {
                    if (xmlTranslationConfiguration.TranslationStatusesGroups.Count > 1)
                    {
                        throw new SystemFailureException("After conditional filtering of the translation configuration with ISHType, there should only be one group with translation statuses left.");
                    }
                    foreach (TranslationStatus translationStatus in xmlTranslationConfiguration.TranslationStatusesGroups[0])
                    {
                        TranslationStatusType translationStatusType = Components.Enumerations.ToTranslationStatusType(translationStatus.Type);
                        // A status type that appears twice in the remaining group is also a
                        // configuration error, so the dictionary holds at most one reference per
                        // type.
                        if (translationStatuses.ContainsKey(translationStatusType))
                        {
                            throw new SystemFailureException("After conditional filtering of the translation configuration with ISHType, there should only be one status per type left.");
                        }
                        translationStatuses.Add(translationStatusType, translationStatus.Reference);
                    }
                }
                #endregion

                #region Check for the validity of filteredTranslationStatuses before resolving to LOV references (missing statuses are fixed with sensible defaults)
                // Every one of the five status types ends up with a reference. Example: if the
                // group only sets Initial to X, the result is Initial mapped to X plus the four
                // defaults below.
                if (!translationStatuses.ContainsKey(TranslationStatusType.Initial))
                {
                    translationStatuses.Add(TranslationStatusType.Initial, "VSTATUSTOBETRANSLATED");
                }
                if (!translationStatuses.ContainsKey(TranslationStatusType.InTranslation))
                {
                    translationStatuses.Add(TranslationStatusType.InTranslation, "VSTATUSINTRANSLATION");
                }
                if (!translationStatuses.ContainsKey(TranslationStatusType.TranslationInReview))
                {
                    translationStatuses.Add(TranslationStatusType.TranslationInReview, "VSTATUSTRANSLATIONINREVIEW");
                }
                if (!translationStatuses.ContainsKey(TranslationStatusType.TranslationApproved))
                {
                    translationStatuses.Add(TranslationStatusType.TranslationApproved, "VSTATUSTRANSLATED");
                }
                if (!translationStatuses.ContainsKey(TranslationStatusType.TranslationRejected))
                {
                    translationStatuses.Add(TranslationStatusType.TranslationRejected, "VSTATUSTRANSLATIONREJECTED");
                }
                #endregion

                #region Map the filtered boundary TranslationStatusType culture agnostic enumerations to configuration LOVValue references
                long lovPropertyId = GetLovDefinition("DSTATUS").Id;
                LOVValueManagement _lovValueManagement = new LOVValueManagement();
                // All DSTATUS values are fetched once, with no activity filter, and each reference
                // is then looked up by key in that collection.
                LOVValues possibleTargetStatuses = _lovValueManagement.GetLOVValues(lovPropertyId, ActivityFilter.None);
                IshTranslationStatuses filteredTargetLovValues = new IshTranslationStatuses();
                foreach (KeyValuePair<TranslationStatusType, string> translationStatusKeyValuePair in translationStatuses)
                {
                    LOVValue lovStatus;
                    // A reference, configured or default, that has no matching DSTATUS value fails
                    // the whole call instead of being skipped.
                    if (!possibleTargetStatuses.TryGetValue(translationStatusKeyValuePair.Value, out lovStatus))
                    {
                        throw new InvalidObjectException("status", translationStatusKeyValuePair.Value, "ve", translationStatusKeyValuePair.Value);
                    }
                    // The stored LOVValue is wrapped first in a LovValue and then in an
                    // IshLovValue, and saved under its status type.
                    filteredTargetLovValues.Add(translationStatusKeyValuePair.Key, new IshLovValue(new LovValue(lovStatus)));
                }
                #endregion
                return filteredTargetLovValues;
            }
            catch (Exception exception)
            {
                LogService.ErrorException(null, exception);
                throw;
            }
            finally
            {
                LogService.MethodExit(logToken);
            }
        }
        #endregion

        #region #@ GetIshTypeDefinition#
        /// <summary>
        /// Describes the fields of the configuration card. Every field of CTCONFIGURATION except
        /// READ-ACCESS is included, all at level None, with flags taken from the system field lists
        /// of each CRUD mode and with the layout flag and source reference added.
        /// </summary>
        internal override IshTypeDefinition GetIshTypeDefinition(ISHType ishType, MetadataBindings metadataBindings, bool enableSmartTagging)
        {
            TimerToken logToken = LogService.MethodEnter("ishType", ishType.ToStringFast(), true);
            IshTypeDefinition ishTypeDefinition = new IshTypeDefinition(ishType);
            ISHLevel ishLevel = ISHLevel.None;
            CardTypeElement cardType = CardTypeElement.CTCONFIGURATION;
            try
            {
                List<string> privateSystemFields = GetPrivateSystemFields();
                List<string> readIshSystemFields = InitializeSystemFields(crudMode.Read);
                List<string> createIshSystemFields = InitializeSystemFields(crudMode.Create);
                List<string> updateIshSystemFields = InitializeSystemFields(crudMode.Update);
                // The minimal definitions only decide whether a field counts as part of the field
                // layout; they do not filter which fields are listed.
                FieldDefinitions minimalIshFieldLayoutFields = GetMinimalFieldDefinitions(cardType);

                foreach (IFieldDefinition fieldDefinition in GetFieldDefinitions(cardType))
                {
                    // Fields in the private list are left out of the definition, although
                    // InitializeSystemFields also adds them to every mode's list.
                    if (privateSystemFields.Contains(fieldDefinition.Element))
                    {
                        continue;
                    }
                    // With the lists built by InitializeSystemFields here, isReadOnly is false
                    // only for FISHDITADLVRCLIENTSECRET. Example: NAME gives isReadOnly true with
                    // isCreateOnly and isUpdateOnly false, while FISHDITADLVRCLIENTSECRET gives
                    // isReadOnly false with both others true.
                    bool isReadOnly = !readIshSystemFields.Contains(fieldDefinition.Element);
                    bool isCreateOnly = !createIshSystemFields.Contains(fieldDefinition.Element);
                    bool isUpdateOnly = !updateIshSystemFields.Contains(fieldDefinition.Element);
                    bool isInFieldLayout = minimalIshFieldLayoutFields.Exists(fieldDefinition.Element);

                    // The binding properties are looked up per field; only their SourceRef is
                    // passed on to the field definition.
                    MetadataBindingProperties metadataBindingProperties = MetadataBindingHelper.GetMetadataBindingProperties(metadataBindings, fieldDefinition, enableSmartTagging, ishType);
                    ishTypeDefinition.Add(new IshFieldDefinition(fieldDefinition, ishLevel, isReadOnly, isCreateOnly, isUpdateOnly, false, isInFieldLayout,false,metadataBindingProperties.SourceRef));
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
                LogService.MethodExit(logToken);
            }
        }

        /// <summary>
        /// Returns a new list on each call, so callers can change the result without affecting one
        /// another.
        /// </summary>
        private List<string> GetPrivateSystemFields()
        {
            return new List<string>()
            {
                "READ-ACCESS"
            };
        }
        #endregion
        #region #@ InitializeSystemFields#
        /// <summary>
        /// Builds the system field list for one CRUD mode. Read gets only FISHDITADLVRCLIENTSECRET,
        /// while Create and Update both get the same seven fields starting with NAME; the private
        /// fields are then added in every mode.
        /// </summary>
        protected override List<string> InitializeSystemFields(crudMode crudMode)
        {
            List<string> ishFields = new List<string>();
            if (crudMode == crudMode.Read)
            {
                ishFields.Add("FISHDITADLVRCLIENTSECRET");
            }
            if (crudMode != crudMode.Read)
            {
                ishFields.Add("NAME");
                ishFields.Add("CREATED-ON");
                ishFields.Add("MODIFIED-ON");
                ishFields.Add("FISHPUBSTATECONFIG");
                ishFields.Add("FISHTRANSJOBSTATECONFIG");
                ishFields.Add("FISHANNOTATIONSTATECONFG");
                ishFields.Add("FISHPROJECTSTATECONFG");
            }
            // Adding the private fields in every mode means READ-ACCESS is in all three lists;
            // GetIshTypeDefinition skips it before the lists are consulted.
            ishFields.AddRange(GetPrivateSystemFields());
            return ishFields;
        }
        #endregion
        #region #@ ValidateActionFieldRequired#

        #region #@ GetFieldRequirePrivilegeValidationRule#
        /// <summary>
        /// Maps a configuration field element to the privileges needed to change it. Each named
        /// field gets its own privilege together with VPRIVILEGESYSTEMADMINISTRATOR, and the three
        /// plugin fields share VPRIVILEGEPLUGINSETTINGS. Any other element, including NAME or
        /// MODIFIED-ON, gets only VPRIVILEGESYSTEMADMINISTRATOR, listed twice.
        /// </summary>
        private static RequirePrivilegeValidationRule GetFieldRequirePrivilegeValidationRule(string fieldElement)
        {
            switch (fieldElement)
            {
                case "FSTATECONFIGURATION":
                    return new RequirePrivilegeValidationRule(new[] { "VPRIVILEGEWORKFLOWSETTINGS", "VPRIVILEGESYSTEMADMINISTRATOR" });
                case "FTRANSLATIONCONFIGURATION":
                    return new RequirePrivilegeValidationRule(new[] { "VPRIVILEGETRANSLATIONSETTINGS", "VPRIVILEGESYSTEMADMINISTRATOR" });
                case "FISHINBOXCONFIGURATION":
                    return new RequirePrivilegeValidationRule(new[] { "VPRIVILEGEINBOXSETTINGS", "VPRIVILEGESYSTEMADMINISTRATOR" });
                case "FISHDELETEOBJPLUGINCFG":
                case "FISHWRITEOBJPLUGINCFG":
                case "FISHPUBLISHPLUGINCONFIG":
                    return new RequirePrivilegeValidationRule(new[] { "VPRIVILEGEPLUGINSETTINGS", "VPRIVILEGESYSTEMADMINISTRATOR" });
                case "FISHTAXONOMYCONFG":
                    return new RequirePrivilegeValidationRule(new[] { "VPRIVILEGETAXONOMYMANAGEMENT", "VPRIVILEGESYSTEMADMINISTRATOR" });
                case "FISHMETRICSCONFIGURATION":
                    return new RequirePrivilegeValidationRule(new[] { "VPRIVILEGEMETRICSMANAGEMENT", "VPRIVILEGESYSTEMADMINISTRATOR" });
                default:
                    return new RequirePrivilegeValidationRule(new[] { "VPRIVILEGESYSTEMADMINISTRATOR", "VPRIVILEGESYSTEMADMINISTRATOR" });
            }
        }
        #endregion
        #region #@ ValidateRequirePrivilegeValidationRule#
        /// <summary>
        /// A new rule and a throwing validation context are built on every call. The Boolean result
        /// of Validate is discarded, so a denial stops the caller only through the exception the
        /// context raises.
        /// </summary>
        private void ValidateRequirePrivilegeValidationRule(string fieldElement)
        {
            RequirePrivilegeValidationRule requirePrivilegeValidationRule = GetFieldRequirePrivilegeValidationRule(fieldElement);
            IValidationContext validationContext = CreateValidationContext(null, true);
            requirePrivilegeValidationRule.Validate(validationContext);
        }
        #endregion
        #endregion
    }
}
