using System;
using System.Collections.Generic;
using System.Transactions;
using Dalvovia.RalreRa.BorderControl.Factories;
using Dalvovia.RalreRa.BorderControl.Fields;
using Dalvovia.RalreRa.BorderControl.IshObject;
using Dalvovia.RalreRa.BorderControl.Settings;
using Dalvovia.RalreRa.Business.Base;
using Dalvovia.RalreRa.Business.Factories;
using Dalvovia.RalreRa.Business.Helpers;
using Dalvovia.RalreRa.Business.Interfaces;
using Dalvovia.RalreRa.Business.MetadataBindingObjects;
using Dalvovia.RalreRa.Business.MetadataBindingObjects.Helpers;
using Dalvovia.RalreRa.Business.Validation;
using Dalvovia.RalreRa.Business.Validation.Actions;
using Dalvovia.RalreRa.Business.Validation.Rules;
using Dalvovia.RalreRa.Components;
using Dalvovia.RalreRa.Components.Settings;
using Dalvovia.RalreRa.Components.Settings.Extension;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Interfaces;
using Dalvovia.RalreRa.Configuration.Setup.CardTypeSetup;
using Dalvovia.RalreRa.Core;
using Dalvovia.RalreRa.Core.FilterFieldValueObjects;
using Dalvovia.RalreRa.Core.Helpers;
using Dalvovia.RalreRa.Core.Services.Depositor;
using Dalvovia.RalreRa.Core.Services.Populator;
using Dalvovia.RalreRa.Core.Services.Selector;
using Dalvovia.RalreRa.Core.Services.Selector.FilterResultSet;
using Dalvovia.Utilities.Common;
using Dalvovia.Utilities.Common.Exceptions;
using Dalvovia.Utilities.Logging.Tokens;

using Dalvovia.RalreRa.Configuration.Common;
using Dalvovia.Utilities.Names;
namespace Dalvovia.RalreRa.Business
{
    /// <summary>
    /// Business layer UserGroup class
    /// </summary>
    public class UserGroup : BusinessSystemClass, IUserGroup
    {
        #region Properties
        /// <summary>
        /// User groups have no logical or version level, so activity filters and field lookups use
        /// level None.
        /// </summary>
        private const ISHLevel UserGroupLevel = ISHLevel.None;
        #endregion
        #region Methods

        #region public methods
        /// <summary>
        /// Check if user group can be created (privilege).
        /// <para>Console/SmartWeb interface could do a pre-check here before prompting for new user group name.</para>
        /// </summary>
        public bool AllowCreate(bool throwException = true)
        {
            // No card is passed because creation depends only on the caller's privileges, not on
            // an existing group.
            IValidationContext context = CreateValidationContext(null, throwException);
            RequirePrivilegeValidationRule requirePrivilegeValidationRule = new RequirePrivilegeValidationRule(LOVElements.UserManagementPrivilege, LOVElements.SystemAdministratorPrivilege);
            return requirePrivilegeValidationRule.Validate(context);
        }

        /// <summary>
        /// Check if user group update change on card is allowed.
        /// </summary>
        public bool AllowUpdate(IshObjectUserGroup ishObjectUserGroup, bool throwException = true)
        {
            // Validation runs on the group's card so the read-only rule can inspect that group;
            // user management or system administrator privilege is also required.
            IValidationContext context = CreateValidationContext(ishObjectUserGroup.NoneCard, throwException);
            RequirePrivilegeValidationRule requirePrivilegeValidationRule = new RequirePrivilegeValidationRule(LOVElements.UserManagementPrivilege, LOVElements.SystemAdministratorPrivilege);
            // Both rules are evaluated in one validator, so a read-only group is refused even for
            // a caller who holds the privilege.
            RuleValidator validator = new RuleValidator(new List<IValidationRule>() { new DenyReadOnlyValidationRule(), requirePrivilegeValidationRule });
            return validator.Validate(context);
        }

        /// <summary>
        /// Get the metadata information for single UserGroup
        /// </summary>
        /// <param name="userGroupId">UserGroupId in unique string notation</param>
        /// <param name="ishFieldsRequestedMetadata">Specification for requested metadata (ullogicalid is always included)</param>
        /// <param name="includeActions">If true then retrieve the list of available actions otherwise exclude the actions</param>
        /// <returns>The retrieved usergroup</returns>
        public IshObjects GetMetadata(string userGroupId, IshRequestedFields ishFieldsRequestedMetadata, bool includeActions)
        {
            try
            {
                LogService.MethodEnter();
                InformationSet informationSet;
                Components.UserGroup userGroup = Components.UserGroup.Get(userGroupId, out informationSet);

                return GetMetadata(userGroup, informationSet, ishFieldsRequestedMetadata, includeActions);
            }
            catch (Exception ex)
            {
                // The exception is logged here and rethrown unchanged, so callers still see the
                // original error and stack trace.
                LogService.ErrorException(null, ex);
                throw;
            }
            finally
            {
                LogService.MethodExit();
            }
        }

        /// <summary>
        /// A simple method for non-action object retrievals.
        /// </summary>
        /// <param name="id">Long id of the user group in string</param>
        public IshObjectUserGroup GetIshObjectUserGroup(string id)
        {
            // Passing empty requested fields still returns the always-included fields; index 0 is
            // safe because GetMetadata always returns exactly one object.
            return (IshObjectUserGroup)GetMetadata(id, IshRequestedFields.Empty, false)[0];
        }

        /// <summary>
        /// Retrieve UserGroup objects sorted by ActivityFilter
        /// </summary>
        /// <param name="userGroupIds">A <see cref="UniqueStringList"/> of user group version-ids. </param>
        /// <param name="activityFilter">A <see cref="ActivityFilter"/> defining the activefilter status.</param>
        /// <param name="ishFieldsMetadataFilter">The metadata filter values expressed as <see cref="IshFilterFields"/></param>
        /// <param name="ishFieldsRequestedMetadata">Specification for requested metadata (ullogicalid is always included)</param>
        /// <param name="includeActions">If true then retrieve the list of available actions otherwise exclude the actions</param>
        /// <returns>The retrieved usergroups</returns>
        public IshObjects RetrieveMetadata(UniqueStringList userGroupIds, ActivityFilter activityFilter, IshFilterFields ishFieldsMetadataFilter, IshRequestedFields ishFieldsRequestedMetadata, bool includeActions = false)
        {
            try
            {
                LogService.MethodEnter();
                FilterFieldValues filterFieldValues = CoreFilterFieldValueFactory.GenerateFilterFieldValues(ishFieldsMetadataFilter);
                UserGroupSelectorService selectorService = new UserGroupSelectorService();
                // The activity value is built from the same filter values so it agrees with them;
                // unlike Find, this path always applies it, even for ActivityFilter.None.
                FilterFieldValue activityFilterFieldValue = CoreFilterFieldValueFactory.GenerateActivityFilterFieldValue(activityFilter, UserGroupLevel, filterFieldValues);
                // Filter narrows to the given ids and activity state first; Refine then applies
                // the metadata filters to that smaller set.
                selectorService.Filter(out ObjectFilterResultSet resultSet, userGroupIds, activityFilterFieldValue);
                selectorService.Refine(ref resultSet, filterFieldValues);

                return RetrieveMetadata(resultSet, ishFieldsRequestedMetadata, includeActions);
            }
            catch (Exception ex)
            {
                LogService.ErrorException(null, ex);
                throw;
            }
            finally
            {
                LogService.MethodExit();
            }
        }

        /// <summary>
        /// Retrieve UserGroup objects matching the filter specificastion
        /// </summary>
        /// <param name="activityFilter">A <see cref="ActivityFilter"/> defining the activefilter status.</param>
        /// <param name="ishFieldsMetadataFilter">The metadata filter values expressed as <see cref="IshFilterFields"/></param>
        /// <param name="ishFieldsRequestedMetadata">Specification for requested metadata (ullogicalid is always included)</param>
        /// <param name="includeActions">If true then retrieve the list of available actions otherwise exclude the actions</param>
        /// <returns>The retrieved usergroups</returns>
        public IshObjects Find(ActivityFilter activityFilter, IshFilterFields ishFieldsMetadataFilter, IshRequestedFields ishFieldsRequestedMetadata, bool includeActions = false)
        {
            try
            {
                LogService.MethodEnter();
                FilterFieldValues filterFieldValues = CoreFilterFieldValueFactory.GenerateFilterFieldValues(ishFieldsMetadataFilter);
                UserGroupSelectorService selectorService = new UserGroupSelectorService();
                // With ActivityFilter.None no activity condition is added, so active and
                // inactive groups alike are found.
                if (ActivityFilter.None != activityFilter)
                {
                    FilterFieldValue activityFilterFieldValue = CoreFilterFieldValueFactory.GenerateActivityFilterFieldValue(activityFilter, UserGroupLevel, filterFieldValues);
                    // Using the slot with key 1 for the activity filter keeps it apart from the
                    // metadata filters without having to find a free version slot.
                    filterFieldValues.Add(1, activityFilterFieldValue);   // Add at the last slot, don't have to care about version this way
                }
                selectorService.Filter(out ObjectFilterResultSet resultSet, filterFieldValues);

                selectorService.Refine(ref resultSet, filterFieldValues);
                return RetrieveMetadata(resultSet, ishFieldsRequestedMetadata, includeActions);
            }
            catch (Exception ex)
            {
                LogService.ErrorException(null, ex);
                throw;
            }
            finally
            {
                LogService.MethodExit();
            }
        }
        #endregion

        #region Create/Update/Delete methods
        /// <summary>
        /// Create a new user group
        /// </summary>
        /// <param name="userGroupName">Non-unique user group name</param>
        /// <param name="ishFields">Metadata for the new object. Note that name is a mandatory field, even though you won't find it in here.</param>
        /// <returns>The created usergroup version-id</returns>
        /// <exception cref="ObjectAlreadyExistException">The UserGroup already exists</exception>
        public string Create(string userGroupName, IshFields ishFields)
        {
            TimerToken timerToken = LogService.MethodEnter(createTimer: true);
            // The block time stamp taken here must be released in finally, so a failed create does
            // not leave it set.
            string blockTimeStamp = BlockTimeStampHelper.Set();
            try
            {
                ValidateRequirePrivilegeValidationRule(LOVElements.UserManagementPrivilege, LOVElements.SystemAdministratorPrivilege);
                long id;
                string element;
                // Required joins an ambient transaction if one exists, so this create commits or
                // rolls back with the caller's work.
                using (TransactionScope transactionScope = GetTransactionScope(TransactionScopeOption.Required))
                {
                    Components.UserGroup userGroup = new Components.UserGroup(userGroupName);
                    foreach (IshField ishField in ishFields)
                    {
                        // The name is passed so field values can be resolved against the new group
                        // before it has a card id.
                        userGroup.SetFieldValue(GetFieldValue(ishField, userGroup, userGroupName));
                    }

                    // Add all necessary objects to the informationset
                    InformationSet informationSet = new InformationSet();
                    informationSet.Add(userGroup);

                    DepositorService depositorService = new DepositorService();
                    depositorService.Flush(informationSet);
                    // Complete is called only after the flush succeeds; if the flush throws,
                    // disposing the scope rolls the insert back.
                    transactionScope.Complete();

                    // Card id and element are read after the flush, when the depositor has
                    // assigned them.
                    id = userGroup.CardId;
                    element = userGroup.Element;
                }
                LogService.Debug("UserGroup '" + userGroupName + "' created [c:" + id + " ce:" + element + "]");

                return element;
            }
            catch (DalvoviaException ex)
            {
                // A duplicate-name error from the data layer is wrapped as
                // ObjectAlreadyExistException so callers can catch it separately; other data
                // errors are rethrown unchanged.
                if (ex.ResourceId == ExceptionConstants.ResourceIds.ObjectAlreadyExist)
                {
                    ObjectAlreadyExistException exNew = new ObjectAlreadyExistException(ex, userGroupName);
                    LogService.ErrorException(null, exNew);
                    throw exNew;
                }
                LogService.ErrorException(null, ex);
                throw;
            }
            catch (Exception ex)
            {
                LogService.ErrorException(null, ex);
                throw;
            }
            finally
            {
                BlockTimeStampHelper.Reset(blockTimeStamp);
                LogService.MethodExit(timerToken);
            }
        }
        
        /// <summary>
        /// Update an existing usergroup's metadata
        /// </summary>
        /// <param name="userGroupId">UserGroup's version-id in the unqiue string notation</param>
        /// <param name="ishFields">Metadata to update</param>
        public void Update(string userGroupId, IshFields ishFields)
        {
            TimerToken timerToken = LogService.MethodEnter(createTimer: true);
            string blockTimeStamp = BlockTimeStampHelper.Set();
            try
            {
                // The group is loaded before the privilege check, so an unknown id fails before
                // the privilege error would.
                Components.UserGroup currentUserGroup = Components.UserGroup.Get(userGroupId, out InformationSet informationSet);
                ValidateRequirePrivilegeValidationRule(LOVElements.UserManagementPrivilege, LOVElements.SystemAdministratorPrivilege);
                using (TransactionScope transactionScope = GetTransactionScope(TransactionScopeOption.Required))
                {
                    // The lock is taken inside the transaction scope, after the privilege check,
                    // so it is held only for the duration of this scope and only once the caller
                    // has the right to change the group.
                    informationSet.Lock();

                    //Use the logical version to check (in case it's updated from a non-read only version).
                    ProcessMatchingLovField(currentUserGroup.UserGroupName.Value, ishFields, currentUserGroup.IshLevel, FieldNames.UserGroupName);
                    CardTypes cardType = CardTypes.Get(currentUserGroup.CardType);
                    FieldSet fieldSet = FieldSetFactory.Generate(ishFields, cardType);
                    //Hardcoded the modified-on to always update. Note this is ignored if the full save mode is actived
                    if (!ishFields.Exists(FieldNames.ModifiedOn, currentUserGroup.IshLevel)) { fieldSet.Add(cardType, FieldNames.ModifiedOn, true); }

                    PopulatorService populatorService = new PopulatorService();
                    // The populator fills the requested fields before the new values are set, so
                    // the depositor has the current values to compare with and write over.
                    populatorService.Fill(informationSet, fieldSet);

                    foreach (IshField ishField in ishFields)
                    {
                        currentUserGroup.SetFieldValue(GetFieldValue(ishField, currentUserGroup));
                    }

                    DepositorService depositorService = new DepositorService();
                    depositorService.Flush(informationSet);
                    transactionScope.Complete();
                }
            }
            catch (Exception ex)
            {
                LogService.ErrorException(null, ex);
                throw;
            }
            finally
            {
                BlockTimeStampHelper.Reset(blockTimeStamp);
                LogService.MethodExit(timerToken);
            }
        }

        /// <summary>
        /// Delete the specified user group
        /// </summary>
        /// <param name="userGroupId">The usergroup's version-id in the unique-string notation</param>
        public void Delete(string userGroupId)
        {
            TimerToken timerToken = LogService.MethodEnter(createTimer: true);
            string blockTimeStamp = BlockTimeStampHelper.Set();
            try
            {
                // Loading first makes an unknown id fail here, before the privilege check and the
                // delete.
                Components.UserGroup userGroup = Components.UserGroup.Get(userGroupId, out InformationSet informationSet);
                ValidateRequirePrivilegeValidationRule(LOVElements.UserManagementPrivilege, LOVElements.SystemAdministratorPrivilege);
                Delete(userGroup, null);
            }
            catch (Exception ex)
            {
                LogService.ErrorException(null, ex);
                throw;
            }
            finally
            {
                BlockTimeStampHelper.Reset(blockTimeStamp);
                LogService.MethodExit(timerToken);
            }
        }
        #endregion

        #region internal methods (overridden)
        internal override IshTypeDefinition GetIshTypeDefinition(ISHType ishType, MetadataBindings metadataBindings, bool enableSmartTagging)
        {
            TimerToken timerToken = LogService.MethodEnter("ishType", ishType.ToStringFast(), true);
            IshTypeDefinition ishTypeDefinition = new IshTypeDefinition(ishType, null);
            try
            {
                // Private system fields are left out of the type definition entirely, so clients
                // never see them, while the lists below only withhold individual rights.
                List<string> privateSystemFields = GetPrivateSystemFields();
                List<string> readableSystemFields = InitializeSystemFields(crudMode.Read);
                List<string> createableSystemFields = InitializeSystemFields(crudMode.Create);
                List<string> updatableSystemFields = InitializeSystemFields(crudMode.Update);
                @FieldDefinitions minimalFieldDefinitions = GetMinimalFieldDefinitions(CardTypeElement.CTUSERGROUP);
                foreach (IFieldDefinition fieldDefinition in GetFieldDefinitions(CardTypeElement.CTUSERGROUP))
                {
                    // Ignore private system fields
                    if (privateSystemFields.Contains(fieldDefinition.Element))
                    {
                        continue;
                    }
                    // A field is readable unless the read-mode system list names it; the
                    // createable and updatable flags follow the same inverted rule, so a name in a
                    // list withholds that right.
                    bool readable = !readableSystemFields.Contains(fieldDefinition.Element);
                    bool createable = !createableSystemFields.Contains(fieldDefinition.Element);
                    bool updatable = !updatableSystemFields.Contains(fieldDefinition.Element);
                    bool isMinimalFieldDefinition = minimalFieldDefinitions.Exists(fieldDefinition.Element);
                    MetadataBindingProperties metadataBindingProperties = MetadataBindingHelper.GetMetadataBindingProperties(metadataBindings, fieldDefinition, enableSmartTagging, ishType);
                    ishTypeDefinition.Add(new IshFieldDefinition(fieldDefinition, ISHLevel.None, readable, createable, updatable, false, isMinimalFieldDefinition, false, metadataBindingProperties.SourceRef));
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
        #endregion

        #region protected methods (overriden)
        /// <summary>
        /// Retrieve the private usergroup fields
        /// </summary>
        /// <returns></returns>
        private List<string> GetPrivateSystemFields()
        {
            return new List<string> { FieldNames.ReadAccess };
        }

        /// <summary>
        /// Synchronizes <see cref="PopulatorService"/> and <see cref="DepositorService"/> with WriteFieldTypes.ALL_FIELDS. <see cref="BusinessSystemClass.InitializeSystemFields"/>
        /// </summary>
        /// <returns>Field list</returns>
        protected override List<string> InitializeSystemFields(crudMode crudMode)
        {
            List<string> systemFields = new List<string>();
            // Read mode lists the name fields and the active flag, which makes them non-readable
            // in the type definition, because it inverts this list.
            if (crudMode == crudMode.Read)
            {
                systemFields.Add(FieldNames.UserGroupName);
                systemFields.Add(FieldNames.Name);
                //The 'FISHOBJECT' fields are read-only     <-- If you directly add the fisObjectActive inside a yaml field settings file.
                systemFields.Add(FieldNames.ObjectActive);
            }
            // Create and update both withhold the created-on and modified-on fields, so clients
            // can never write them directly; Update sets modified-on itself.
            if (crudMode != crudMode.Read)
            {
                //The 'Modified/creation on field are system and read-only
                systemFields.Add(FieldNames.CreatedOn);
                systemFields.Add(FieldNames.ModifiedOn);
            }
            //Private System fields
            foreach (string privateSystemField in GetPrivateSystemFields())
            {
                systemFields.Add(privateSystemField);
            }
            return systemFields;
        }
        #endregion
        #region private methods

        /// <summary>
        /// Retrieve the usergroups.
        /// </summary>
        /// <param name="objectFilterResultSet">The filtered object result set</param>
        /// <param name="ishFieldsRequestedMetadata">A <see cref="IshRequestedFields"/> representing which fields should be returned.</param>
        /// <param name="includeActions">If true then retrieve the list of available actions otherwise exclude the actions</param>
        /// <returns>Returns an ISHObjects containing zero or more <see cref="IshObjectUserGroup"/> objects</returns>
        private IshObjects RetrieveMetadata(ObjectFilterResultSet objectFilterResultSet, IshRequestedFields ishFieldsRequestedMetadata, bool includeActions)
        {
            InformationSet informationSet = new InformationSet();
            Dictionary<long, Components.UserGroup> userGroupDictionary = new Dictionary<long, Components.UserGroup>();
            foreach (ObjectFilterResultSetEntry objectFilterResultSetEntry in objectFilterResultSet)
            {
                Components.UserGroup userGroup = new Components.UserGroup(objectFilterResultSetEntry.NoneCardId);
                // A result set can list the same card more than once; the dictionary keeps one
                // group per card id, so duplicates produce one result.
                if (!userGroupDictionary.ContainsKey(userGroup.CardId))
                {
                    userGroupDictionary.Add(userGroup.CardId, userGroup);
                    informationSet.Add(userGroup);
                }
            }
            // Passing true lets the factory add the always-included fields such as the logical id
            // on top of the requested ones.
            FieldSet fieldSet = FieldSetFactory.Generate(ishFieldsRequestedMetadata, ISHType.ISHUserGroup, true);
            PopulatorService populatorService = new PopulatorService();
            populatorService.Fill(informationSet, fieldSet);

            IshObjects ishObjects = new IshObjects();
            // The loop is split on includeActions so the action provider is only created when
            // actions are asked for.
            if (includeActions)
            {
                foreach (Components.UserGroup userUserGroup in userGroupDictionary.Values)
                {
                    // Only groups the populator actually loaded into LevelCards are returned, so
                    // ids that no longer exist or were filtered out drop out silently instead of
                    // failing.
                    if (informationSet.LevelCards.ContainsKey(userUserGroup.CardId))
                    {
                        IshObjectUserGroup ishObjectUserGroup = new IshObjectUserGroup(userUserGroup);
                        // Get the available actions for the IshObjectUserGroup
                        SetAvailableActions(ishObjectUserGroup);
                        ishObjects.Add(ishObjectUserGroup);
                    }
                }
            }
            else
            {
                foreach (Components.UserGroup userUserGroup in userGroupDictionary.Values)
                {
                    if (informationSet.LevelCards.ContainsKey(userUserGroup.CardId))
                    {
                        ishObjects.Add(new IshObjectUserGroup(userUserGroup));
                    }
                }
            }
            return ishObjects;
        }

        /// <summary>
        /// Helps to get metadata using UserGroup object
        /// </summary>
        /// <param name="userGroup">User group</param>
        /// <param name="informationSet">Associated information set</param>
        /// <param name="ishFieldsRequestedMetadata">The requested fields to return</param>
        /// <param name="includeActions">If true then retrieve the list of available actions otherwise exclude the actions</param>
        /// <returns>Returns an <see cref="IshObjects"/> containing zero or more <see cref="IshObjectUserGroup"/> objects</returns>
        private IshObjects GetMetadata(Components.UserGroup userGroup, InformationSet informationSet, IshRequestedFields ishFieldsRequestedMetadata, bool includeActions)
        {
            FieldSet fieldSet = FieldSetFactory.Generate(ishFieldsRequestedMetadata, ISHType.ISHUserGroup, true);

            PopulatorService populatorService = new PopulatorService();
            populatorService.Fill(informationSet, fieldSet);

            IshObjectUserGroup ishObjectUserGroup = new IshObjectUserGroup(userGroup);
            if (includeActions)
            {
                SetAvailableActions(ishObjectUserGroup);
            }
            IshObjects ishObjects = new IshObjects();
            ishObjects.Add(ishObjectUserGroup);

            return ishObjects;
        }

        /// <summary>
        /// Set the available actions on the IshObjects (usergroups)
        /// </summary>
        /// <param name="ishObjectUserGroup">UserGroup</param>
        private void SetAvailableActions(IshObjectNone ishObjectUserGroup)
        {
            // The lazy provider is shared by every call on this instance and built at most once,
            // on the first request for actions.
            ishObjectUserGroup.AvailableActions = ActionProvider.Value.GetActions(ishObjectUserGroup.NoneCard);
        }

        /// <remarks>
        /// Lazy loaded to minimize the policy validation (during lazy loaded)
        /// </remarks>
        private Lazy<IActionProvider> ActionProvider { get; } = new Lazy<IActionProvider>(() =>
        {
            // The configuration card is read only when the provider is first created, not when
            // UserGroup is constructed.
            return new ActionProvider(
                new ActionFilter(new ValidationContextFactory(), new FeatureToggleHelper(ConfigurationCard.Get(out var _))));
        });

        #endregion
        #endregion
    }
}
