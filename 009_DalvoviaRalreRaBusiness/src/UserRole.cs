/*
 * Manages user role objects: it checks privileges, reads role metadata, creates, updates and
 * deletes role cards, and builds the role type definition. Reads pass ids or filter fields through
 * UserRoleSelectorService (Filter, then Refine) into an ObjectFilterResultSet. PopulatorService
 * then fills the requested fields on an InformationSet, and each role is wrapped as an
 * IshObjectUserRole inside IshObjects. Create, Update and Delete each set BlockTimeStampHelper
 * first and hand its previous value back to Reset in finally. They each also require the
 * VPRIVILEGEUSERMANAGEMENT / VPRIVILEGESYSTEMADMINISTRATOR rule. Create and Update write inside a
 * TransactionScope through DepositorService.Flush and call Complete only after the flush succeeds.
 */
using System;
using System.Collections.Generic;
using System.Transactions;
using Dalvovia.Utilities.Common;
using Dalvovia.Utilities.Common.Exceptions;
using Dalvovia.Utilities.Logging.Tokens;
using Dalvovia.RalreRa.BorderControl.Fields;
using Dalvovia.RalreRa.BorderControl.IshObject;
using Dalvovia.RalreRa.BorderControl.Settings;
using Dalvovia.RalreRa.Business.Base;
using Dalvovia.RalreRa.Business.Helpers;
using Dalvovia.RalreRa.Components;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Interfaces;
using Dalvovia.RalreRa.Configuration.Setup.CardTypeSetup;
using Dalvovia.RalreRa.Business.MetadataBindingObjects.Helpers;
using Dalvovia.RalreRa.Core;
using Dalvovia.RalreRa.Business.Interfaces;
using Dalvovia.RalreRa.Business.Validation;
using Dalvovia.RalreRa.Business.Validation.Actions;
using Dalvovia.RalreRa.Business.Factories;
using Dalvovia.RalreRa.Business.Validation.Rules;
using Dalvovia.RalreRa.Components.Settings.Extension;
using Dalvovia.RalreRa.Core.FilterFieldValueObjects;
using Dalvovia.RalreRa.Core.Services;
using Dalvovia.RalreRa.Core.Services.Populator;
using Dalvovia.RalreRa.Core.Services.Selector;
using Dalvovia.RalreRa.Core.Services.Selector.FilterResultSet;
using Dalvovia.RalreRa.BorderControl.Factories;
using Dalvovia.RalreRa.Core.Helpers;
using Dalvovia.RalreRa.Core.Services.Depositor;

namespace Dalvovia.RalreRa.Business
{
    /// <summary>
    /// Provides methods to manage user roles.
    /// </summary>
    public class UserRole : Base.BusinessSystemClass, Interfaces.IUserRole
    {
        /// <summary>
        /// Represents the <see cref="Configuration.ISHLevel"/> that must be used for user roles
        /// </summary>
        private const ISHLevel UserRoleLevel = ISHLevel.None;

        #region Miscellaneous actions

        /// <summary>
        /// Returns if the specified user role can be updated
        /// </summary>
        /// <param name="ishObjectUserRole">user role to be updated</param>
        /// <param name="throwException">flag to throw exceptions</param>
        /// <returns><c>true</c> if the user role can be updated, otherwise <c>false</c></returns>
        public bool AllowUpdate(IshObjectUserRole ishObjectUserRole, bool throwException = true)
        {
            // The context wraps the role's NoneCard, and throwException decides inside the context
            // whether a failed rule throws or only yields false. The read-only rule is listed
            // before the privilege rule, so it is checked against this existing role as well as
            // the caller's privileges.
            var validationContext = CreateValidationContext(ishObjectUserRole.NoneCard, throwException);
            // Same privilege pair as AllowCreate, Create, Update and Delete; keep these in step
            // when changing who may manage roles.
            var requirePrivilegeValidationRule = new RequirePrivilegeValidationRule("VPRIVILEGEUSERMANAGEMENT",
                "VPRIVILEGESYSTEMADMINISTRATOR");
            var ruleValidator = new RuleValidator(new List<IValidationRule>(new IValidationRule[]
            {
                new DenyReadOnlyValidationRule(),
                requirePrivilegeValidationRule,
            }));
            return ruleValidator.Validate(validationContext);
        }

        #endregion

        #region Retrieve / Find

        /// <summary>
        /// Gets user role metadata.
        /// </summary>
        /// <param name="userRoleId">Id of the user role</param>
        /// <param name="ishFieldsRequestedMetadata"></param>
        /// <param name="includeActions"></param>
        /// <returns>user role and its metadata</returns>
        public IshObjects GetMetadata(string userRoleId, IshRequestedFields ishFieldsRequestedMetadata, bool includeActions)
        {
            try
            {
                LogService.MethodEnter();
                // Get returns the role together with the InformationSet it was loaded into;
                // passing that same set on lets the populator fill fields on this exact role
                // object.
                var userRole = Components.UserRole.Get(userRoleId, out var informationSet);
                return GetMetadata(userRole, informationSet, ishFieldsRequestedMetadata, includeActions);
            }
            catch (Exception ex)
            {
                // Logged and rethrown with a bare throw, so the caller sees the original exception
                // and stack trace; the finally block still records the method exit.
                LogService.ErrorException(null, ex);
                throw;
            }
            finally
            {
                LogService.MethodExit(null);
            }
        }

        /// <summary>
        /// Gets user role metadata.
        /// </summary>
        /// <param name="id">The Element or VRT</param>
        /// <returns>user role and its metadata as a <see cref="IshObjectUserRole"/></returns>
        public IshObjectUserRole GetIshObjectUserRole(string id)
        {
            // The private GetMetadata adds exactly one IshObjectUserRole, so index 0 is that role
            // and the cast holds. No extra fields are requested and no actions are attached.
            return (IshObjectUserRole)GetMetadata(id, IshRequestedFields.Empty, includeActions: false)[0];
        }

        /// <summary>
        /// Retrieves user role metadata
        /// </summary>
        /// <param name="userRoleIds">ids of the user roles</param>
        /// <param name="activityFilter">has this user role something on from a publish perspective</param>
        /// <param name="ishFieldsMetadataFilter">the metadata fields to filter</param>
        /// <param name="ishFieldsRequestedMetadata">the metadata requested</param>
        /// <param name="includeActions">optional</param>
        /// <returns>user roles and its metadata</returns>
        public IshObjects RetrieveMetadata(UniqueStringList userRoleIds, ActivityFilter activityFilter, IshFilterFields ishFieldsMetadataFilter, IshRequestedFields ishFieldsRequestedMetadata, bool includeActions = false)
        {
            try
            {
                LogService.MethodEnter();
                // The generated filter values are used twice: by the activity filter factory and
                // by Refine below.
                var filterFieldValues = CoreFilterFieldValueFactory.GenerateFilterFieldValues(ishFieldsMetadataFilter);
                var userRoleSelectorService = new UserRoleSelectorService();
                // Unlike Find, the activity filter value is generated here unconditionally,
                // including for ActivityFilter.None.
                var activityFilterIshFieldValue = CoreFilterFieldValueFactory.GenerateActivityFilterFieldValue(activityFilter, UserRoleLevel, filterFieldValues);
                // Filter selects by the given ids and the activity value; Refine then narrows that
                // same result set by the metadata filter values, so both steps must run in this
                // order.
                userRoleSelectorService.Filter(out var objectFilterResultSet, userRoleIds, activityFilterIshFieldValue);
                userRoleSelectorService.Refine(ref objectFilterResultSet, filterFieldValues);
                return RetrieveMetadata(objectFilterResultSet, ishFieldsRequestedMetadata, includeActions);
            }
            catch (Exception ex)
            {
                LogService.ErrorException(null, ex);
                throw;
            }
            finally
            {
                LogService.MethodExit(null);
            }
        }

        /// <summary>
        /// Finds user roles
        /// </summary>
        /// <param name="activityFilter">has this user role something on from a publish perspective</param>
        /// <param name="ishFieldsMetadataFilter">the metadata fields to filter</param>
        /// <param name="ishFieldsRequestedMetadata">the metadata requested</param>
        /// <param name="includeActions">optional</param>
        /// <returns>user roles and its metadata</returns>
        public IshObjects Find(ActivityFilter activityFilter, IshFilterFields ishFieldsMetadataFilter, IshRequestedFields ishFieldsRequestedMetadata, bool includeActions = false)
        {
            try
            {
                LogService.MethodEnter();
                var filterFieldValues = CoreFilterFieldValueFactory.GenerateFilterFieldValues(ishFieldsMetadataFilter);
                var userRoleSelectorService = new UserRoleSelectorService();
                ObjectFilterResultSet objectFilterResultSet;
                // For ActivityFilter.None no activity value is built. Filtering then rests only on
                // the metadata filter values.
                if (activityFilter != ActivityFilter.None)
                {
                    var activityFilterIshFieldValue = CoreFilterFieldValueFactory.GenerateActivityFilterFieldValue(activityFilter, UserRoleLevel, filterFieldValues);
                    // The activity value goes into the same filterFieldValues collection, so both
                    // Filter and Refine below receive it.
                    filterFieldValues.Add(1, activityFilterIshFieldValue);
                }

                userRoleSelectorService.Filter(out objectFilterResultSet, filterFieldValues);
                userRoleSelectorService.Refine(ref objectFilterResultSet, filterFieldValues);
                return RetrieveMetadata(objectFilterResultSet, ishFieldsRequestedMetadata, includeActions);
            }
            catch (Exception ex)
            {
                LogService.ErrorException(null, ex);
                throw;
            }
            finally
            {
                LogService.MethodExit(null);
            }
        }
        #endregion

        #region Create

        /// <summary>
        /// Returns if a new user role can be created
        /// </summary>
        /// <param name="throwException">flag to throw exceptions</param>
        /// <returns><c>true</c> if the user role can be created, otherwise <c>false</c></returns>
        public bool AllowCreate(bool throwException = true)
        {
            // No object exists yet, so the context gets a null card. Only the privilege rule runs,
            // because there is no existing role to be read-only.
            var validationContext = CreateValidationContext(null, throwException);
            var requirePrivilegeValidationRule = new RequirePrivilegeValidationRule("VPRIVILEGEUSERMANAGEMENT",
                "VPRIVILEGESYSTEMADMINISTRATOR");
            return requirePrivilegeValidationRule.Validate(validationContext);
        }

        /// <summary>
        /// Creates a user role.
        /// </summary>
        /// <param name="userRoleName">name of the user role.</param>
        /// <param name="ishFields">Additional metadata.</param>
        /// <returns>The element of the user roles .</returns>
        public string Create(string userRoleName, IshFields ishFields)
        {
            // The log token returned here is passed to MethodExit in finally to pair enter and
            // exit.
            var logToken = LogService.MethodEnter();
            // Set returns the previous block timestamp value; Reset in finally restores it whether
            // Create returns or throws.
            var previousBlockTimeStampValue = BlockTimeStampHelper.Set();

            try
            {
                // The privilege check runs before the transaction is opened or any role object is
                // built.
                ValidateRequirePrivilegeValidationRule("VPRIVILEGEUSERMANAGEMENT", "VPRIVILEGESYSTEMADMINISTRATOR");

                long createdCardId;
                string element;

                using (TransactionScope transactionScope = GetTransactionScope())
                {
                    // With an empty ishFields the role carries only the name; each supplied field
                    // is converted by GetFieldValue against this role before being set.
                    var userRole = new Components.UserRole(userRoleName);

                    foreach (var ishField in ishFields)
                    {
                        userRole.SetFieldValue(GetFieldValue(ishField, userRole));
                    }

                    // A fresh InformationSet holds only the new role, so Flush writes just this
                    // object.
                    InformationSet informationSet = new InformationSet();
                    informationSet.Add(userRole);
                    DepositorService depositorService = new DepositorService();
                    depositorService.Flush(informationSet);

                    // Complete only marks the scope for commit; the commit itself happens when the
                    // using block disposes the scope. An exception before this line leaves the
                    // scope uncompleted, and disposing it rolls the work back.
                    transactionScope.Complete();
                    // CardId and Element are read after Flush, while still inside the scope, and
                    // are kept for logging and the return value.
                    createdCardId = userRole.CardId;
                    element = userRole.Element;
                }

                // Reached only after the scope was disposed without error, so the logged id and
                // element belong to the committed role.
                LogService.Debug($"UserRole '{userRoleName}' created [c:{createdCardId.ToString()} ce:{element}]");
                return element;
            }
            catch (DalvoviaException dalvoviaException)
            {
                // A duplicate value is rethrown as ObjectAlreadyExistException carrying the
                // requested role name. Any other DalvoviaException is rethrown unchanged.
                if (dalvoviaException.ResourceId == ExceptionConstants.ResourceIds.ObjectAlreadyExist)
                {
                    var wrappedException = new ObjectAlreadyExistException(dalvoviaException, userRoleName);
                    LogService.ErrorException(null, wrappedException);
                    throw wrappedException;
                }

                LogService.ErrorException(null, dalvoviaException);
                throw;
            }
            catch (Exception ex)
            {
                LogService.ErrorException(null, ex);
                throw;
            }
            finally
            {
                // Restores the block timestamp captured at the start and closes the log entry on
                // every path.
                BlockTimeStampHelper.Reset(previousBlockTimeStampValue);
                LogService.MethodExit(logToken);
            }
        }

        #endregion

        #region Update

        /// <summary>
        /// Updates a user role
        /// </summary>
        /// <param name="userRoleId">Id of the user role</param>
        /// <param name="ishFields">Metadata of the user role</param>
        public void Update(string userRoleId, IshFields ishFields)
        {
            var logToken = LogService.MethodEnter();
            string previousBlockTimeStampValue = BlockTimeStampHelper.Set();

            try
            {
                // The returned informationSet is reused for the lock, the populate step and the
                // flush below, so all of them act on the same loaded role.
                var userRole = Components.UserRole.Get(userRoleId, out var informationSet);

                ValidateRequirePrivilegeValidationRule("VPRIVILEGEUSERMANAGEMENT", "VPRIVILEGESYSTEMADMINISTRATOR");

                using (var transactionScope = GetTransactionScope())
                {
                    // The lock is taken inside the transaction scope, before any field of the role
                    // is read or changed.
                    informationSet.Lock();

                    ProcessMatchingLovField(userRole.UserRoleName.Value, ishFields, userRole.IshLevel, "FISHUSERROLENAME");
                    // The field set is built from the caller's fields for the role's own card
                    // type, so the populator loads exactly the fields about to be written.
                    CardTypes cardType = CardTypes.Get(userRole.CardType);
                    FieldSet fieldSet = FieldSetFactory.Generate(ishFields, cardType);
                    // If the caller did not supply MODIFIED-ON at the role's level, it is added to
                    // the field set so the populator loads that field too.
                    if (!ishFields.Exists("MODIFIED-ON", userRole.IshLevel))
                    {
                        fieldSet.Add(cardType, "MODIFIED-ON", true);
                    }

                    PopulatorService populatorService = new PopulatorService();
                    // Current values are filled before the new ones are set. Setting fields first
                    // and filling afterwards would let the populator overwrite the caller's
                    // values.
                    populatorService.Fill(informationSet, fieldSet);

                    // Same per-field conversion as in Create; fields are applied one by one on the
                    // loaded role.
                    foreach (var ishField in ishFields)
                    {
                        userRole.SetFieldValue(GetFieldValue(ishField, userRole));
                    }

                    // Flush writes the changed role from the same set; Complete follows only after
                    // Flush has returned, so a failed flush leaves the transaction uncompleted.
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
                BlockTimeStampHelper.Reset(previousBlockTimeStampValue);
                LogService.MethodExit(logToken);
            }
        }

        #endregion

        #region Delete

        /// <summary>
        /// Deletes a user role.
        /// </summary>
        /// <param name="userRoleId">Id of the user role.</param>
        public void Delete(string userRoleId)
        {
            var logToken = LogService.MethodEnter();
            var previousBlockTimeStampValue = BlockTimeStampHelper.Set();
            // Roles are matched by Element, not by display name, with exact string comparison by
            // List.Contains. For example, a role whose Element is VUSERROLEADMINISTRATOR cannot be
            // deleted, whatever its Name is.
            var readOnlyUserRoles = new List<string> { "VUSERROLETRANSLATORSERVICE", "VUSERROLEADMINISTRATOR" };

            try
            {
                var userRole = Components.UserRole.Get(userRoleId, out var informationSet);

                // This check runs before the privilege check, so even a privileged caller gets
                // ObjectIsReadOnlyException for these two roles.
                if (readOnlyUserRoles.Contains(userRole.Element))
                {
                    throw new ObjectIsReadOnlyException("userRole", userRole.Name, $"You are not allowed to delete the system user role \"{userRole.Name}\"", IshConverter.ToString(userRole.CardId), userRole.Element, userRole.CardType.Element);
                }

                ValidateRequirePrivilegeValidationRule("VPRIVILEGEUSERMANAGEMENT", "VPRIVILEGESYSTEMADMINISTRATOR");

                // Deletion itself is handed to the Delete overload that takes the loaded role
                // object.
                Delete(userRole);
            }
            catch (Exception ex)
            {
                LogService.ErrorException(null, ex);
                throw;
            }
            finally
            {
                BlockTimeStampHelper.Reset(previousBlockTimeStampValue);
                LogService.MethodExit(logToken);
            }
        }

        #endregion

        #region Private helper methods

        /// <summary>
        /// Generates the IshTypeDefinition based on the specified user role settings.
        /// </summary>
        /// <param name="ishType">Type of the object.</param>
        /// <param name="metadataBindings"></param>
        /// <param name="enableSmartTagging"></param>
        /// <returns>The IshTypeDefinition.</returns>
        internal override IshTypeDefinition GetIshTypeDefinition(ISHType ishType, MetadataBindings metadataBindings, bool enableSmartTagging)
        {
            // Only ishType's name is passed to the entry log; the definition object is created
            // before the try so it exists throughout.
            var logToken = LogService.MethodEnter("ishType", ishType.ToStringFast());
            var ishTypeDefinition = new IshTypeDefinition(ishType);
            try
            {
                // READ-ACCESS is the only private field; the loop below leaves it out of the
                // definition entirely.
                var privateSystemFields = GetPrivateSystemFields();

                // Trace: the Read list is FISHUSERROLENAME, NAME, FISHOBJECTACTIVE, READ-ACCESS.
                // The Create and Update lists are each CREATED-ON, MODIFIED-ON, READ-ACCESS.
                var readSystemFields = InitializeSystemFields(crudMode.Read);
                var createSystemFields = InitializeSystemFields(crudMode.Create);
                var updateSystemFields = InitializeSystemFields(crudMode.Update);
                var minimalFieldDefinitions = GetMinimalFieldDefinitions(CardTypeElement.CTUSERROLE);

                foreach (var fieldDefinition in GetFieldDefinitions(CardTypeElement.CTUSERROLE))
                {
                    if (!privateSystemFields.Contains(fieldDefinition.Element))
                    {
                        // Each flag is the negation of membership in the matching list. For NAME:
                        // it is in the Read list, so readonly_ is false. It is absent from the
                        // Create and Update lists, so mandatorycreated and mandatorymodified are
                        // true. For MODIFIED-ON the result is readonly_ true and both mandatory
                        // flags false.
                        bool readonly_ = !readSystemFields.Contains(fieldDefinition.Element);
                        bool mandatorycreated = !createSystemFields.Contains(fieldDefinition.Element);
                        bool mandatorymodified = !updateSystemFields.Contains(fieldDefinition.Element);
                        // isMinimal is true when the field also appears among the minimal field
                        // definitions of the user role card type.
                        bool isMinimal = minimalFieldDefinitions.Exists(fieldDefinition.Element);
                        var metadataBindingProperties = MetadataBindingHelper.GetMetadataBindingProperties(metadataBindings, fieldDefinition, enableSmartTagging, ishType);
                        // Every field is defined at ISHLevel.None, matching UserRoleLevel, with
                        // the three remaining boolean arguments fixed to false and only SourceRef
                        // taken from the binding properties.
                        ishTypeDefinition.Add(new IshFieldDefinition(fieldDefinition, ISHLevel.None, readonly_, mandatorycreated, mandatorymodified, false, isMinimal, false, metadataBindingProperties.SourceRef));
                    }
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
        /// Returns the list of private (sensitive) system fields
        /// </summary>
        /// <returns>system fields to be private</returns>
        private List<string> GetPrivateSystemFields()
        {
            // A new list is built on each call, so callers may add to the returned list without
            // affecting later calls.
            var privateSystemFields = new List<string>();
            privateSystemFields.Add("READ-ACCESS");

            return privateSystemFields;
        }

        /// <inheritdoc />
        protected override List<string> InitializeSystemFields(crudMode crudMode)
        {
            var systemFields = new List<string>();

            // The Read branch and the non-Read branch are exclusive, so each mode gets exactly one
            // of the two groups of fields.
            if (crudMode == crudMode.Read)
            {
                systemFields.Add("FISHUSERROLENAME");
                systemFields.Add("NAME");
                systemFields.Add("FISHOBJECTACTIVE");
            }

            if (crudMode != crudMode.Read)
            {
                systemFields.Add("CREATED-ON");
                systemFields.Add("MODIFIED-ON");
            }

            var privateSystemFields = GetPrivateSystemFields();
            // The private fields are appended to the list for every mode; GetIshTypeDefinition
            // excludes them before the lists are consulted, so they never reach the definition.
            foreach (var privateSystemField in privateSystemFields)
            {
                systemFields.Add(privateSystemField);
            }

            return systemFields;
        }

        /// <summary>
        /// Retrieves user role metadata
        /// </summary>
        /// <param name="objectFilterResultSet"></param>
        /// <param name="ishFieldsRequestedMetadata"></param>
        /// <param name="includeActions"></param>
        /// <returns>user roles and its metadata</returns>
        private IshObjects RetrieveMetadata(ObjectFilterResultSet objectFilterResultSet, IshRequestedFields ishFieldsRequestedMetadata, bool includeActions = false)
        {
            // One InformationSet is shared by all roles found, so a single Fill call below loads
            // their fields together.
            InformationSet informationSet = new InformationSet();
            Dictionary<long, Components.UserRole> userRolesDictionary = new Dictionary<long, Components.UserRole>();

            foreach (ObjectFilterResultSetEntry objectFilterResultSetEntry in objectFilterResultSet)
            {
                Components.UserRole userRole = new Components.UserRole(objectFilterResultSetEntry.NoneCardId);
                // The dictionary keyed by CardId drops repeated entries from the result set; the
                // first role built for a card is kept and added to the set only once.
                if (!userRolesDictionary.ContainsKey(userRole.CardId))
                {
                    userRolesDictionary.Add(userRole.CardId, userRole);
                    informationSet.Add(userRole);
                }
            }

            // The field set is built once for the user role type from the requested fields and
            // filled for all collected roles in one call.
            var fieldSet = FieldSetFactory.Generate(ishFieldsRequestedMetadata, ISHType.ISHUserRole, true);
            PopulatorService populatorService = new PopulatorService();
            populatorService.Fill(informationSet, fieldSet);

            IshObjects ishObjects = new IshObjects();
            // Both branches wrap the same roles and differ only in whether actions are attached;
            // the output follows the dictionary's enumeration order.
            if (includeActions)
            {
                foreach (Components.UserRole userRole in userRolesDictionary.Values)
                {
                    // Roles whose CardId is not a key of LevelCards after Fill are left out of the
                    // result without an error.
                    if (informationSet.LevelCards.ContainsKey(userRole.CardId))
                    {
                        var userRoleHydrated = new IshObjectUserRole(userRole);
                        SetAvailableActions(userRoleHydrated);
                        ishObjects.Add(userRoleHydrated);
                    }
                }
            }
            else
            {
                foreach (Components.UserRole userRole in userRolesDictionary.Values)
                {
                    // Same LevelCards check as the branch above, so both branches return the same
                    // set of roles.
                    if (informationSet.LevelCards.ContainsKey(userRole.CardId))
                    {
                        ishObjects.Add(new IshObjectUserRole(userRole));
                    }
                }
            }

            return ishObjects;
        }

        private IshObjects GetMetadata(Components.UserRole userRole, InformationSet informationSet, IshRequestedFields ishFieldsRequestedMetadata, bool includeActions)
        {
            // Fields are filled on the InformationSet the role was loaded with, so the wrapper
            // created next sees the populated values.
            var fieldSet = FieldSetFactory.Generate(ishFieldsRequestedMetadata, ISHType.ISHUserRole, true);
            PopulatorService populatorService = new PopulatorService();
            populatorService.Fill(informationSet, fieldSet);

            var ishObjectUserRole = new IshObjectUserRole(userRole);
            if (includeActions)
            {
                SetAvailableActions(ishObjectUserRole);
            }

            IshObjects ishObjects = new IshObjects();
            ishObjects.Add(ishObjectUserRole);

            return ishObjects;
        }

        private void SetAvailableActions(IshObjectNone ishObjectUserRole)
        {
            // Actions are computed from the role's NoneCard, with false as the second argument, by
            // the provider built on first use.
            ishObjectUserRole.AvailableActions = ActionProvider.Value.GetActions(ishObjectUserRole.NoneCard, false);
        }

        /// <summary>
        /// Lazy builds the provider only on the first access of Value in this instance, reading the
        /// configuration card at that moment and reusing the same provider afterwards. Lazy's
        /// default mode runs the factory once even under concurrent access.
        /// </summary>
        private Lazy<IActionProvider> ActionProvider { get; } = new Lazy<IActionProvider>(() =>
        {
            var configurationCard = Components.Settings.ConfigurationCard.Get(out var configurationInformationSet);
            return new ActionProvider(new ActionFilter(new ValidationContextFactory(),
                new FeatureToggleHelper(configurationCard)));
        });

        #endregion
    }
}
