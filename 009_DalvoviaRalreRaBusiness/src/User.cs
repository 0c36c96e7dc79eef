using System;
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Transactions;
using Dalvovia.RalreRa.BorderControl;
using Dalvovia.RalreRa.BorderControl.Fields;
using Dalvovia.RalreRa.BorderControl.Helpers;
using Dalvovia.RalreRa.BorderControl.IshObject;
using Dalvovia.RalreRa.BorderControl.Preferences;
using Dalvovia.RalreRa.Business.Base;
using Dalvovia.RalreRa.Business.Factories;
using Dalvovia.RalreRa.Business.Interfaces;
using Dalvovia.RalreRa.Business.Validation;
using Dalvovia.RalreRa.Business.Validation.Actions;
using Dalvovia.RalreRa.Business.Validation.Rules;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Components;
using Dalvovia.RalreRa.Configuration.Interfaces;
using Dalvovia.RalreRa.Configuration.Setup.CardTypeSetup;
using Dalvovia.RalreRa.Core;
using Dalvovia.RalreRa.Core.Helpers;
using Dalvovia.RalreRa.Core.Identity;
using Dalvovia.RalreRa.Core.Services.Depositor;
using Dalvovia.RalreRa.Core.Services.Populator;
using Dalvovia.RalreRa.Core.Services.Selector;
using Dalvovia.RalreRa.Core.Services.Selector.FilterResultSet;
using Dalvovia.RalreRa.Core.FieldValueObjects;
using Dalvovia.RalreRa.Core.FilterFieldValueObjects;
using Dalvovia.RalreRa.Core.Table;
using Dalvovia.RalreRa.Core.Table.Depositor;
using Dalvovia.RalreRa.Business.Helpers;
using Dalvovia.RalreRa.Business.MetadataBindingObjects.Helpers;
using Dalvovia.RalreRa.BorderControl.Factories;
using Dalvovia.RalreRa.BorderControl.Settings;
using Dalvovia.RalreRa.Components.FolderObjects;
using Dalvovia.RalreRa.Components.LovObjects;
using Dalvovia.RalreRa.Components.PreferenceObjects;
using Dalvovia.RalreRa.Components.Settings;
using Dalvovia.RalreRa.Components.Settings.Extension;
using Dalvovia.Utilities;
using Dalvovia.Utilities.Logging.Tokens;
using Dalvovia.Utilities.Common;
using Dalvovia.Utilities.Common.Exceptions;
using MetadataBindingHelper = Dalvovia.RalreRa.Business.MetadataBindingObjects.Helpers.MetadataBindingHelper;

namespace Dalvovia.RalreRa.Business
{
    /// <summary>
    /// Class allowing to work with user profiles in a data independent way (e.g. create, update ...), as well as provides functionality to verify if a specific user 
    /// is in a role, to get the metadata of the current user profile, change a users password, and to get preferences associated with a user profile.
    /// </summary>
    public class User : BusinessSystemClass, IUser
    {
        #region Constants

        /// <summary>
        /// All user fields live at level None, and this is used as the level of the activity
        /// condition.
        /// </summary>
        private const ISHLevel UserLevel = ISHLevel.None;

        #endregion

        #region Metadata

        /// <summary>
        ///     Returns the metadata of an existing user profile, identified by a userRed.
		/// </summary>
        /// <param name="userRef">userRef of the user profile whose metadata must be retrieved</param>
        /// <param name="ishFieldsRequestedMetadata">Requested metadata fields</param>
        /// <returns>An IshObjects collection containing the metadata of the requested user.</returns>
        public IshObjects GetMetadata(long userRef, IshRequestedFields ishFieldsRequestedMetadata)
        {
            try
            {
                LogService.MethodEnter();

                // The user and its information set are loaded together. The metadata fill below
                // then works on that same set.
                var user = Components.User.Get(userRef, out var informationSet);
                ValidateRequireUserName(user);

                return GetMetadata(user, informationSet, ishFieldsRequestedMetadata, false);
            }
            catch (Exception exception)
            {
                LogService.ErrorException(exception: exception);
                throw;
            }
            finally
            {
                LogService.MethodExit();
            }
        }

        /// <summary>
        ///     Returns the metadata of an existing user profile, identified by a userId.
		/// </summary>
        /// <param name="userId">userId of the user profile whose metadata must be retrieved</param>
        /// <param name="ishFieldsRequestedMetadata">Requested metadata fields.</param>
        /// <param name="includeActions">Flag determining whether or not to include the available actions in the result.</param>
        /// <returns>An IshObjects collection containing the metadata of the requested user.</returns>
        public IshObjects GetMetadata(string userId, IshRequestedFields ishFieldsRequestedMetadata, bool includeActions)
        {
            try
            {
                LogService.MethodEnter();

                var user = Components.User.Get(userId, out var informationSet);
                ValidateRequireUserName(user);

                return GetMetadata(user, informationSet, ishFieldsRequestedMetadata, includeActions);
            }
            catch (Exception exception)
            {
                LogService.ErrorException(exception: exception);
                throw;
            }
            finally
            {
                LogService.MethodExit();
            }
        }

        /// <summary>
        /// Returns the metadata of the current user profile.
        /// </summary>
        /// <param name="ishFieldsRequestedMetadata">Requested metadata fields.</param>
        /// <returns>An IshObjects collection containing the metadata of the current user profile.</returns>
        public IshObjects GetMyMetadata(IshRequestedFields ishFieldsRequestedMetadata)
        {
            try
            {
                LogService.MethodEnter();

                // The current user's own metadata is read without the user-name validation the
                // other overloads apply.
                var user = Components.User.Get(out var informationSet);
                return GetMetadata(user, informationSet, ishFieldsRequestedMetadata, false);
            }
            catch (Exception exception)
            {
                LogService.ErrorException(exception: exception);
                throw;
            }
            finally
            {
                LogService.MethodExit();
            }
        }

        /// <summary>
        ///     Returns the metadata for the specified users.
        /// </summary>
        /// <param name="userRefs">Requested users.</param>
        /// <param name="activityFilter">A filter indicating whether to only retrieve the users which are inside or outside of their activity period.</param>
        /// <param name="ishFieldsMetadataFilter">Filter fields.</param>
        /// <param name="ishFieldsRequestedMetadata">Requested metadata fields.</param>
        /// <returns>An IshObjects collection containing all requested users.</returns>
        public IshObjects RetrieveMetadata(UniqueLongList userRefs, ActivityFilter activityFilter, IshFilterFields ishFieldsMetadataFilter, IshRequestedFields ishFieldsRequestedMetadata)
        {
            try
            {
                LogService.MethodEnter();

                ValidateSystemFields(ishFieldsMetadataFilter, ishFieldsRequestedMetadata);

                var filterFieldValues = CoreFilterFieldValueFactory.GenerateFilterFieldValues(ishFieldsMetadataFilter);
                var selector = new UserSelectorService();

                // Unlike Find, this always passes an activity condition to the selector, including
                // for IncludeInactive.
                var activityFilterFieldValue = CoreFilterFieldValueFactory.GenerateActivityFilterFieldValue(activityFilter, UserLevel, filterFieldValues);
                
                // The id list and activity condition select the users first. Refine then narrows
                // that set with the caller's filter fields.
                selector.Filter(out ObjectFilterResultSet objectFilterResultSet, userRefs, activityFilterFieldValue);
                selector.Refine(ref objectFilterResultSet, filterFieldValues);

                return RetrieveMetadata(objectFilterResultSet, ishFieldsRequestedMetadata, false);
            }
            catch (Exception exception)
            {
                LogService.ErrorException(exception: exception);
                throw;
            }
            finally
            {
                LogService.MethodExit();
            }
        }

        /// <summary>
        /// Returns the metadata for the specified users.
        /// </summary>
        /// <param name="userIds">Requested users.</param>
        /// <param name="activityFilter">A filter indicating whether to only retrieve the users which are inside or outside of their activity period.</param>
        /// <param name="ishFieldsMetadataFilter">Filter fields.</param>
        /// <param name="ishFieldsRequestedMetadata">Requested metadata fields.</param>
        /// <param name="includeActions">Flag determining whether or not to include the available actions in the result.</param>
        /// <returns>An IshObjects collection containing all requested users.</returns>
        public IshObjects RetrieveMetadata(UniqueStringList userIds, ActivityFilter activityFilter, IshFilterFields ishFieldsMetadataFilter, IshRequestedFields ishFieldsRequestedMetadata, bool includeActions = false)
        {
            try
            {
                LogService.MethodEnter();

                ValidateSystemFields(ishFieldsMetadataFilter, ishFieldsRequestedMetadata);

                var filterFieldValues = CoreFilterFieldValueFactory.GenerateFilterFieldValues(ishFieldsMetadataFilter);
                var selector = new UserSelectorService();

                var activityFilterFieldValue = CoreFilterFieldValueFactory.GenerateActivityFilterFieldValue(activityFilter, UserLevel, filterFieldValues);

                selector.Filter(out ObjectFilterResultSet objectFilterResultSet, userIds, activityFilterFieldValue);
                selector.Refine(ref objectFilterResultSet, filterFieldValues);

                return RetrieveMetadata(objectFilterResultSet, ishFieldsRequestedMetadata, includeActions);
            }
            catch (Exception exception)
            {
                LogService.ErrorException(exception: exception);
                throw;
            }
            finally
            {
                LogService.MethodExit();
            }
        }

        /// <summary>
        /// Find all users matching the specified filter.
        /// </summary>
        /// <param name="activityFilter">A filter indicating whether to only find the users which are inside or outside of their activity period.</param>
        /// <param name="ishFieldsMetadataFilter">Filter fields.</param>
        /// <param name="ishFieldsRequestedMetadata">Requested metadata fields.</param>
        /// <param name="includeActions">Flag determining whether or not to include the available actions in the result.</param>
        /// <returns>An IshObjects collection containing all matching metadata</returns>
        public IshObjects Find(ActivityFilter activityFilter, IshFilterFields ishFieldsMetadataFilter, IshRequestedFields ishFieldsRequestedMetadata, bool includeActions = false)
        {
            try
            {
                LogService.MethodEnter();

                ValidateSystemFields(ishFieldsMetadataFilter, ishFieldsRequestedMetadata);

                var filterFieldValues = CoreFilterFieldValueFactory.GenerateFilterFieldValues(ishFieldsMetadataFilter);
                var selector = new UserSelectorService();
                
                if (activityFilter != ActivityFilter.None)
                {
                    var activityFilterFieldValue = CoreFilterFieldValueFactory.GenerateActivityFilterFieldValue(activityFilter, UserLevel, filterFieldValues);
                    // This is the only place the activity condition is added. With IncludeInactive
                    // nothing is added, so this method applies no activity-period restriction at
                    // all.
                    filterFieldValues.Add(1L, activityFilterFieldValue);
                }

                selector.Filter(out ObjectFilterResultSet objectFilterResultSet, filterFieldValues);
                selector.Refine(ref objectFilterResultSet, filterFieldValues);

                return RetrieveMetadata(objectFilterResultSet, ishFieldsRequestedMetadata, includeActions);
            }
            catch (Exception exception)
            {
                LogService.ErrorException(exception: exception);
                throw;
            }
            finally
            {
                LogService.MethodExit();
            }
        }

        #endregion

        #region Role Handling

        /// <summary>
        /// Verifies whether the current user profile has the user role with the specified <paramref name="userRoleId"/>.
        /// </summary>
        /// <param name="userRoleId">Id of the user role to verify membership of</param>
        /// <returns>true, if the current user profile has the user role with the specified id. false, if this is not the case.</returns>
        public bool IsInRole(string userRoleId)
        {
            return Authorization.Current.IsInRole(userRoleId);
        }

        /// <summary>
        /// Returns a collection of all userRoles the current user profile has.
        /// </summary>
        /// <returns>A collection of all userRoles.</returns>
        /// <remarks>The key of the returned dictionary entries corresponds with the definition in the connection settings, while the value is the element name.</remarks>
        public ReadOnlyCollection<NameValue> GetUserRoleIds()
        {
            LOVValues userRoles = Authorization.Current.UserRoles;
            var result = new List<NameValue>( userRoles.Count );
            foreach ( LOVValue userRole in userRoles)
            {
                result.Add( new NameValue { Name = userRole.Element, Value = userRole.Value } );
            }
            return result.AsReadOnly();
        }

        /// <summary>
        ///     Returns the privileges of the current user profile.
        /// </summary>
        /// <returns>An IshLovValues object with the privileges of the current user profile.</returns>
        public IshLovValues GetPrivileges()
        {
            return new IshLovValues(new LovValues(RepositoryContext.UserContext.UserPrivileges));
        }
        
        #endregion

        #region ChangePassword

        /// <summary>
        /// Changing password for current user.
        /// </summary>
        /// <param name="oldPassword">Current Password</param>
        /// <param name="newPassword">New Password</param>
        public void ChangePassword(string oldPassword, string newPassword)
        {
            TimerToken timer = LogService.MethodEnter(true);
            string blockTimeStamp = BlockTimeStampHelper.Set();
            try
            {
                // Identical old and new passwords are rejected before anything is loaded or
                // locked, so this check costs no database work and opens no transaction.
                if (oldPassword == newPassword )
                {
                    throw new NewPasswordPasswordHistoryException();
                }
                Components.User user = Components.User.Get(out InformationSet informationSet);
                using (TransactionScope transactionScope = base.GetTransactionScope(TransactionScopeOption.Required))
                {
                    // The lock is taken inside the transaction and before the fill, so the salt,
                    // history and lock fields read below stay the values that the flush
                    // overwrites.
                    informationSet.Lock();
                    var currentUserFieldSet = new FieldSet();
                    currentUserFieldSet.Add(user.CardTypeElement, "PASSWORD",                   true);
                    currentUserFieldSet.Add(user.CardTypeElement, "MODIFIED-ON",               true);

                    // Need to be refreshed because of the hashing algorithm that store next to the hash a salt used during the hash generation
                    // and because of the history we need also now the old values
                    currentUserFieldSet.Add(user.CardTypeElement, "FISHUSERTYPE",                true);
                    currentUserFieldSet.Add(user.CardTypeElement, "FISHPASSWORDSALT",           true);
                    currentUserFieldSet.Add(user.CardTypeElement, "FISHPASSWORDMODIFIEDON",    true);
                    currentUserFieldSet.Add(user.CardTypeElement, "FISHPASSWORDHISTORY",         true);
                    currentUserFieldSet.Add(user.CardTypeElement, "FISHFAILEDATTEMPTS",         true);
                    currentUserFieldSet.Add(user.CardTypeElement, "FISHLOCKED",                   true);
                    currentUserFieldSet.Add(user.CardTypeElement, "FISHLOCKEDSINCE",             true);

                    var populatorService = new PopulatorService();
                    populatorService.Fill(informationSet, currentUserFieldSet);

                    // The user type can only be checked after the fill, because FISHUSERTYPE is
                    // one of the fields loaded just above.
                    if (!user.IsInternalUser())
                    {
                        throw new AccessDeniedProfileMismatchException("This function can only be used for internal users.");
                    }
                    
                    // This runs only after the type check, so an external user's password fields
                    // are never touched.
                    user.SetPassword(oldPassword, newPassword);

                    var depositorService = new DepositorService();
                    depositorService.Flush(informationSet);
                    // Without Complete the scope rolls back when it is disposed, and the password
                    // change is lost even though the flush ran.
                    transactionScope.Complete();
                }
            }
            catch (Exception exception)
            {
                LogService.ErrorException(exception: exception);
                throw;
            }
            finally
            {
                // The reset is in finally so the block timestamp set at entry is cleared on every
                // path, including the early same-password exception.
                BlockTimeStampHelper.Reset(blockTimeStamp);
                LogService.MethodExit(timer);
            }
        }
        #endregion

        /// <summary>
        /// Creates a new user profile.
        /// </summary>
        /// <param name="userName">Name for the new user profile.</param>
        /// <param name="ishFields">Metadata fields describing the new user profile.</param>
        /// <returns>Id of the newly created user profile.</returns>
        public string Create(string userName, IshFields ishFields)
        {
            // The timer token from the entry call is passed to MethodExit in finally, so the
            // logged duration covers the whole call.
            TimerToken timer = LogService.MethodEnter(true);
            var blockTimeStamp = BlockTimeStampHelper.Set();
            try
            {
                // Checking privilege
                ValidateRequirePrivilegeValidationRule(new [] { "VPRIVILEGEUSERMANAGEMENT", "VPRIVILEGESYSTEMADMINISTRATOR" } );

                // UserType
                IshField userTypeField;
                // When no user type is supplied, the user defaults to internal. That means a
                // password becomes mandatory in ValidateUserType.
                if (!ishFields.TryGetValue("FISHUSERTYPE", ISHLevel.None, out userTypeField))
                {
                    userTypeField = new IshField("FISHUSERTYPE", ISHLevel.None, "VUSERTYPEINTERNAL", IshValueType.element);
                }
                else
                {
                    // The type field is removed from the caller's collection so the generic field
                    // loop below does not apply it a second time.
                    ishFields.Remove(userTypeField);
                }

                // This cast assumes FISHUSERTYPE always carries a LOV field value. Any other value
                // type throws here.
                LOVValue userType = ((LOVFieldValue)userTypeField.FieldValue).Value;

                // Validation runs before the transaction opens, so a missing password or external
                // id fails without any folder or user being written.
                ValidateUserType(userName, userType, ishFields);

                // UserDisplayName - Start
                IshField userDisplayName;
                if (!ishFields.TryGetValue("FISHUSERDISPLAYNAME", ISHLevel.None, out userDisplayName))
                {
                    // The display name falls back to the user name when the caller does not supply
                    // one.
                    userDisplayName = new IshField("FISHUSERDISPLAYNAME", ISHLevel.None, userName, IshValueType.none);
                    ishFields.Add(userDisplayName);
                }
                // UserDisplayName - End
                long newUserId;
                string newCardElement;

                using (TransactionScope transactionScope = GetTransactionScope(TransactionScopeOption.Required))
                {
                    // Folder - Start
                    var favoritesFolder = new FavoritesFolder();
                    var folderInformationSet = new FolderInformationSet {favoritesFolder};
                    // The favorites folder is flushed before the user is built, so it already
                    // exists when AddFavoritesFolder links it to the new user.
                    new DepositorService().Flush(folderInformationSet);
                    // Folder - End

                    // User - Start
                    var user = new Components.User(userName, (LOVFieldValue)userTypeField.FieldValue);
                    // ExternalIds - Start
                    if (userType.Element == "VUSERTYPEINTERNAL" && ishFields.TryGetValue("FISHEXTERNALID", ISHLevel.None, out IshField externalIdField))
                    {
                        var externalIdFieldValue = (MultiStringFieldValue)externalIdField.FieldValue;
                        if (!externalIdFieldValue.Contains(userName))
                        {
                            // Ensure that UserName is in external ids
                            externalIdFieldValue.Value.Add(userName);
                        }

                        user.SetFieldValue(externalIdFieldValue);
                        // The external id field is removed after it is applied so the generic loop
                        // does not overwrite the merged list.
                        ishFields.Remove(externalIdField);
                    }
                    // ExternalIds - End

                    foreach (IshField ishField in ishFields)
                    {
                        user.SetFieldValue(GetFieldValue(ishField, user, userName));
                    }

                    // The link to the folder is set before the user's flush, so the new user is
                    // written with its favorites reference.
                    user.AddFavoritesFolder(favoritesFolder);

                    InformationSet informationSet = new InformationSet();
                    informationSet.Add(user);

                    new DepositorService().Flush(informationSet);
                    // User - End

                    transactionScope.Complete();

                    // The card id and element are read after the flush, which is where the new
                    // user is written.
                    newUserId = user.CardId;
                    newCardElement = user.Element;
                }
                LogService.Debug($"User '{userName}' created [c:{newUserId} ce:{newCardElement}]");
                // The card element is returned, not the numeric card id. The card id only appears
                // in the debug log.
                return newCardElement;
            }
            catch (DalvoviaException dalvoviaException)
            {
                // A duplicate-object fault from the data layer is rethrown as
                // ObjectAlreadyExistException naming the user. Every other DalvoviaException
                // passes through unchanged.
                if (dalvoviaException.ResourceId == ExceptionConstants.ResourceIds.ObjectAlreadyExist)
                {
                    var objectAlreadyExistException = new ObjectAlreadyExistException(dalvoviaException, userName);
                    LogService.ErrorException(exception: objectAlreadyExistException);
                    throw objectAlreadyExistException;
                }
                LogService.ErrorException(exception: dalvoviaException);
                throw;
            }
            catch (Exception exception)
            {
                LogService.ErrorException(exception: exception);
                throw;
            }
            finally
            {
                BlockTimeStampHelper.Reset(blockTimeStamp);
                LogService.MethodExit(timer);
            }
        }

        /// <summary>
        ///     Updates an existing user profile.
		/// </summary>
        /// <param name="userId">Id of the existing user profile, which should be updated.</param>
        /// <param name="ishFields">Metadata fields describing the user profile.</param>
        public void Update(string userId, IshFields ishFields)
        {
            // This is set only when the user type is supplied or the external ids actually change.
            // Type validation then runs once, after every field has been applied.
            var validateLock = false;
            var timer = LogService.MethodEnter(true);
            var blockTimeStamp = BlockTimeStampHelper.Set();

            try
            {
                var securedFields = new HashSet<string>{
                    "READ-ACCESS",
                    "FUSERGROUP",
                    "RIGHTS",
                    "FISHUSERROLES",
                    "PASSWORD",
                    "FISHUSERTYPE",
                    "FISHOBJECTACTIVE",
                    "FISHUSERDISABLED",
                    "FISHPASSWORDSALT",
                    "FISHPASSWORDMODIFIEDON",
                    "FISHLASTLOGINON",
                    "FISHFAILEDATTEMPTS",
                    "FISHLOCKEDSINCE",
                    "FISHPASSWORDHISTORY"
                };

                // The management privilege is required only when the update touches one of the
                // secured fields. Any other field can be updated without it.
                if (ishFields.Any(f => securedFields.Contains(f.Element)))
                {
                    ValidateRequirePrivilegeValidationRule(new[] { "VPRIVILEGEUSERMANAGEMENT", "VPRIVILEGESYSTEMADMINISTRATOR" } );
                }

                var user = Components.User.Get(userId, out InformationSet informationSet);
                // This check runs before the transaction opens and before the lock is taken.
                ValidateRequireUserName(user);

                using (TransactionScope transactionScope = GetTransactionScope(TransactionScopeOption.Required))
                {
                    informationSet.Lock();
                    // This processes the USERNAME field in the supplied fields against the stored
                    // user name, before the field set is generated from them.
                    ProcessMatchingLovField(user.UserName.Value, ishFields, user.IshLevel, "USERNAME");

                    var cardType = CardTypes.Get(user.CardType);
                    var fieldSet = FieldSetFactory.Generate(ishFields, cardType);

                    // These fields are filled even when the caller did not send them. The type,
                    // external-id and lock handling below compare against their loaded values, and
                    // password-related setters work on them.
                    fieldSet.Add(cardType,                                                "MODIFIED-ON",            true);
                    fieldSet.Add(cardType, "FISHUSERTYPE",                true);
                    fieldSet.Add(cardType, "FISHEXTERNALID",              true);
                    fieldSet.Add(cardType, "NAME",                                     true);
                    fieldSet.Add(cardType, "PASSWORD",                                 true);
                    fieldSet.Add(cardType, "FISHPASSWORDSALT",           true);
                    fieldSet.Add(cardType, "FISHPASSWORDMODIFIEDON",    true);
                    fieldSet.Add(cardType, "FISHPASSWORDHISTORY",         true);
                    fieldSet.Add(cardType, "FISHFAILEDATTEMPTS",         true);
                    fieldSet.Add(cardType, "FISHLOCKED",                   true);
                    fieldSet.Add(cardType, "FISHLOCKEDSINCE",             true);

                    // RIGHTS is loaded only when the group field changes, so it is present when
                    // the new group is set.
                    if (ishFields.Exists("FUSERGROUP", user.IshLevel))
                    {
                        fieldSet.Add(cardType, "RIGHTS", true);
                    }

                    var populatorService = new PopulatorService();
                    populatorService.Fill(informationSet, fieldSet);

                    if (ishFields.TryGetValue("FISHUSERTYPE", user.IshLevel, out IshField userTypeField))
                    {
                        // A supplied user type always triggers validation, even if it equals the
                        // stored type.
                        validateLock = true;
                        user.SetFieldValue(userTypeField.FieldValue);
                        ishFields.Remove(userTypeField);
                    }

                    if (ishFields.TryGetValue("NAME", user.IshLevel, out IshField nameField))
                    {
                        user.SetFieldValue(nameField.FieldValue);
                        ishFields.Remove(nameField);
                    }

                    // ExternalIds - Start
                    if (ishFields.TryGetValue("FISHEXTERNALID", user.IshLevel, out IshField externalIdsField))
                    {
                        var externalIdsFieldValue = (MultiStringFieldValue)externalIdsField.FieldValue;
                        // The comparison is with the stored original, so resending unchanged ids
                        // neither marks the field modified nor triggers validation.
                        if (!externalIdsFieldValue.Equals(user.ExternalIds.OriginalValue))
                        {
                            validateLock = true;
                            user.SetFieldValue(externalIdsFieldValue);
                        }

                        ishFields.Remove(externalIdsField);
                    }
                    // ExternalIds - End

                    // Locked - Start
                    if (ishFields.TryGetValue("FISHLOCKED", user.IshLevel, out IshField lockedField))
                    {
                        var lockedFieldValue = (LOVFieldValue)lockedField.FieldValue;
                        // Resending the stored lock value is a no-op. Only a change to FALSE,
                        // meaning an unlock, is applied, and any other change throws.
                        if (!lockedFieldValue.Value.Equals(user.Locked.OriginalValue))
                        {
                            if (lockedFieldValue.Value.Element == "FALSE")
                            {
                                user.SetFieldValue(lockedField.FieldValue);
                            }
                            else
                            {
                                throw new Dalvovia.Utilities.Common.Exceptions.NotImplementedException("Locking a user is an action which can not be triggered over the API, we advise to use FISHUSERDISABLED instead to deactivate the user profile.");
                            }
                        }

                        // Handled fields are removed from the collection so the generic loop below
                        // never applies them again.
                        ishFields.Remove(lockedField);
                    }
                    // Locked - End

                    foreach (IshField ishField in ishFields)
                    {
                        // Remaining fields go through GetFieldValue without a user name, unlike
                        // Create, which passes one.
                        user.SetFieldValue(GetFieldValue(ishField, user));
                    }

                    // This runs after all fields are set, so the validation sees the final user
                    // type and external ids together.
                    if (validateLock)
                    {
                        ValidateUserType(userId, user, ishFields);
                    }

                    var depositorService = new DepositorService();
                    depositorService.Flush(informationSet);
                    transactionScope.Complete();
                }
            }
            catch (Exception exception)
            {
                LogService.ErrorException(exception: exception);
                throw;
            }
            finally
            {
                BlockTimeStampHelper.Reset(blockTimeStamp);
                LogService.MethodExit(timer);
            }
        }

        /// <summary>
        ///     Deletes an existing user profile based on the id of the user profile.
		/// </summary>
        /// <param name="userId">Id of the existing user profile, which should be deleted</param>
        public void Delete(string userId)
        {
            var timer = LogService.MethodEnter(true);
            var blockTimeStamp = BlockTimeStampHelper.Set();

            try
            {
                ValidateRequirePrivilegeValidationRule(new[] { "VPRIVILEGEUSERMANAGEMENT", "VPRIVILEGESYSTEMADMINISTRATOR" } );

                var user = Components.User.Get(userId, out InformationSet _);
                // A user cannot delete their own profile. This check runs after the privilege
                // check and before any deletion.
                ValidateDenyUserNameValidationRule(Dalvovia.RalreRa.Business.Resources.LocalizedStrings.DeleteUser_Error_CurrentUser, user);
               
                Delete(user);
            }
            catch (Exception exception)
            {
                LogService.ErrorException(exception: exception);
                throw;
            }
            finally
            {
                BlockTimeStampHelper.Reset(blockTimeStamp);
                LogService.MethodExit(timer);
            }
        }

        /// <summary>
        ///     <para>Sets the user preferences for one or more preference sets.</para>
        ///     <para>If a preference item was already existing, it will be updated with the new value.</para>
        ///     <para>If a preference item was not yet existing, it will be added.</para>
        ///     <para>One more more preference item within a preference set will be updated, added or removed, but not all items necessarily.</para>
		/// </summary>
        /// <param name="userId">Id of the user profile whose preferences must be updated.</param>
        /// <param name="ishPreferences">Preference sets with one more more preference items.</param>
        public void SetPreferences(string userId, IshPreferences ishPreferences)
        {
            TimerToken timer = LogService.MethodEnter(true);
            try
            {
                Components.User user = Components.User.Get(userId, out InformationSet informationSet);
                ValidateRequireUserName(user);

                using (TransactionScope transactionScope = base.GetTransactionScope(TransactionScopeOption.Required))
                {
                    var tableDepositor = new TableDepositor();
                    // The existing sets are loaded once and matched by name. A supplied set with
                    // an unknown name is created, and a known one has its items upserted.
                    var preferenceSetsPerName = PreferenceSets.GetByCardId(user.CardId);
                    foreach (IshPreferenceSet ishPreferenceSet in ishPreferences)
                    {
                        if (!preferenceSetsPerName.TryGetValue(ishPreferenceSet.Name, out  PreferenceSet preferenceSet))
                        {
                            preferenceSet = new PreferenceSet(user.CardId, ishPreferenceSet.Name);
                            // The set is inserted before its items because each new item is built
                            // with preferenceSet.Id.
                            tableDepositor.Insert(preferenceSet);
                            foreach (IshPreferenceItem ishPreferenceItem in ishPreferenceSet)
                            {
                                var preferenceItem = new PreferenceItem(preferenceSet.Id, ishPreferenceItem.Name, ishPreferenceItem.Value);
                                tableDepositor.Insert(preferenceItem);
                            }
                        }
                        else
                        {
                            var preferenceItemsPerName =  PreferenceItems.GetBySetId(preferenceSet.Id);
                            foreach (IshPreferenceItem ishPreferenceItem in ishPreferenceSet)
                            {
                                if (!preferenceItemsPerName.TryGetValue(ishPreferenceItem.Name, out  PreferenceItem preferenceItem))
                                {
                                    preferenceItem = new PreferenceItem(preferenceSet.Id, ishPreferenceItem.Name, ishPreferenceItem.Value);
                                    tableDepositor.Insert(preferenceItem);
                                }
                                else
                                {
                                    // Existing items get only their value overwritten. Stored
                                    // items that are absent from the supplied set stay untouched.
                                    preferenceItem.Value = ishPreferenceItem.Value;
                                    tableDepositor.Update(preferenceItem);
                                }
                            }
                        }
                    }
                    transactionScope.Complete();
                }
            }
            catch (Exception exception)
            {
                LogService.ErrorException(exception: exception);
                throw;
            }
            finally
            {
                LogService.MethodExit(timer);
            }
        }

        /// <summary>
        ///     Retrieves the user preferences for a user profile for the specified preference sets.
		/// </summary>
        /// <param name="userId">Id of the user profile whose preferences must be retrieved.</param>
        /// <param name="setNames">The preference setNames for which the preferences must be retrieved. If null all preference sets and preference items are retrieved.</param>
        /// <returns>User preferences for the specified preference sets.</returns>
        public IshPreferences RetrievePreferences(string userId, List<string> setNames = null)
        {
            TimerToken timer = LogService.MethodEnter(true);
            IshPreferences ishPreferences = new IshPreferences();
            try
            {
                Components.User user = Components.User.Get(userId, out InformationSet informationSet);
                ValidateRequireUserName(user);

                // When setNames is null, every set of the user is returned, each with all its
                // items.
                foreach (PreferenceSet preferenceSet in PreferenceSets.GetByCardId(user.CardId, setNames).Values)
                {
                    var ishPreferenceSet = new IshPreferenceSet(preferenceSet);
                    foreach (PreferenceItem preferenceItem in PreferenceItems.GetBySetId(preferenceSet.Id).Values)
                    {
                        ishPreferenceSet.Add(new IshPreferenceItem(preferenceItem));
                    }
                    ishPreferences.Add(ishPreferenceSet);
                }
                return ishPreferences;
            }
            catch (Exception exception)
            {
                LogService.ErrorException(exception: exception);
                throw;
            }
            finally
            {
                LogService.MethodExit(timer);
            }
        }

        /// <summary>
        /// Method to read a specific preferences set
        /// </summary>
        /// <param name="userId">Id of the user profile whose preferences must be retrieved.</param>
        /// <param name="setName">Name of the preferences set</param>
        /// <returns>An existing or a new (non existing) preference set</returns>
        public IshPreferenceSet GetPreferenceSet(string userId, string setName)
        {
            // A null or empty set name is rejected up front, because an empty name list would not
            // identify a single set.
            if (string.IsNullOrEmpty(setName) )
            {
                throw new RequiredParameterNotFoundException("setName","");
            }
            IshPreferences userPreferences = RetrievePreferences(userId, new List<string> { setName });
            if (userPreferences.TryGetValue(setName, out IshPreferenceSet preferenceSet))
            {
                return preferenceSet;
            }
            else 
            {
                // The empty set returned here is not persisted. It is only stored if it is later
                // passed to SetPreferenceSet.
                return new IshPreferenceSet(setName);
            }
        }

        /// <summary>
        ///     Sets the user preferences for one specified preference set.
        ///     <para>If a preference item was already existing, it will be updated with the new value.</para>
        ///     <para>If a preference item was not yet existing, it will be added.</para>
        ///     <para>One more more preference item within the preference set will be updated, added or removed, but not all items necessarily.</para>
        /// </summary>
        /// <param name="userId">Id of the user profile whose preferences must be updated.</param>
        /// <param name="ishPreferenceSet">An existing or a new (non existing) IshPreferenceSet</param>
        /// <remarks>
        /// This method wraps the SetPreferences (IshPreferences ishPreferences) with only one PreferenceSet and multiple PreferenceItems
        /// </remarks>
        public void SetPreferenceSet(string userId, IshPreferenceSet ishPreferenceSet)
        {
            IshPreferences ishPreferences = new IshPreferences();
            // Preferences for one set go through the same upsert path as SetPreferences, so the
            // same rules apply.
            ishPreferences.Add(ishPreferenceSet);
            SetPreferences(userId, ishPreferences);
        }

        /// <summary>
        ///     Finds the user preferences for a user profile for the specified filter parameters.
        /// </summary>
        /// <param name="userId">Id of the user profile whose preferences must be retrieved.</param>
        /// <param name="setNameFilter">Filter on preference set name</param>
        /// <param name="itemNameFilter">Filter on preference items of the preference sets</param>
        /// <returns>User preferences for the specified preference sets.</returns>
        /// <remarks>
        /// Do not call this method with nulls, since this query could return a huge amount of results
        /// </remarks>
        public IshPreferences FindPreferences(string userId, string setNameFilter = null, string itemNameFilter = null)
        {
            TimerToken timer = LogService.MethodEnter(true);
            IshPreferences ishPreferences = new IshPreferences();
            try
            {
                Components.User user = Components.User.Get(userId, out InformationSet informationSet);
                ValidateRequireUserName(user);

                foreach (PreferenceSet preferenceSet in PreferenceSets.GetByCardIdAndFilter(user.CardId, setNameFilter).Values)
                {
                    IshPreferenceSet ishPreferenceSet = new IshPreferenceSet(preferenceSet);
                    var preferenceItemsBySet =  PreferenceItems.GetBySetIdAndFilter(preferenceSet.Id, itemNameFilter);
                    // When no itemNameFilter is specified (null) or if there are PreferenceItems we still want to have the preference set information
                    if (itemNameFilter == null || preferenceItemsBySet.Count > 0)
                    {
                        foreach (PreferenceItem preferenceItem in preferenceItemsBySet.Values)
                        {
                            ishPreferenceSet.Add(new IshPreferenceItem(preferenceItem));
                        }
                        ishPreferences.Add(ishPreferenceSet);
                    }
                }
                return ishPreferences;
            }
            catch (Exception exception)
            {
                LogService.ErrorException(exception: exception);
                throw;
            }
            finally
            {
                LogService.MethodExit(timer);
            }
        }

        /// <summary>
        /// Deletes the preference set when <param name="itemName"/> parameter is not used. If <param name="itemName"/> is used only the 1 preference item will be removed
        /// </summary>
        /// <param name="userId">Id of the user profile whose preference item(s) should be deleted.</param>
        /// <param name="setName">Name of the preference set whose preference item(s) should be deleted</param>
        /// <param name="itemName">Optional parameter, when specified only 1 preference item will be removed</param>
        public void DeletePreference(string userId, string setName, string itemName = null)
        {
            TimerToken timer = LogService.MethodEnter(true);
            try
            {
                Components.User user = Components.User.Get(userId, out InformationSet informationSet);
                ValidateRequireUserName(user);
                // The set must already exist. An unknown name throws before any transaction is
                // opened.
                if (!PreferenceSets.GetByCardId(user.CardId).TryGetValue(setName, out PreferenceSet preferenceSet))
                {
                    throw new InvalidObjectException("set", setName, "setName", setName);
                }
                
                using (TransactionScope transactionScope = base.GetTransactionScope(TransactionScopeOption.Required))
                {
                    var tableDepositor = new TableDepositor();
                    // A null or empty item name deletes the whole set.
                    if (string.IsNullOrEmpty(itemName))
                    {
                        tableDepositor.Delete(preferenceSet);
                    }
                    else
                    {
                        var preferenceItemsPerName = PreferenceItems.GetBySetId(preferenceSet.Id);
                        if (!(preferenceItemsPerName.TryGetValue(itemName, out PreferenceItem preferenceItem)))
                        {
                            throw new InvalidObjectException("item", itemName, "itemName", itemName);
                        }
                        else
                        {
                            // Removing the last item deletes the set as well, so no empty set is
                            // left behind.
                            if (preferenceItemsPerName.Count == 1)
                            {
                                tableDepositor.Delete(preferenceSet);
                            }
                            else
                            {
                                tableDepositor.Delete(preferenceItem);
                            }
                        }
                    }
                    transactionScope.Complete();
                }
            }
            catch (Exception exception)
            {
                LogService.ErrorException(exception: exception);
                throw;
            }
            finally
            {
                LogService.MethodExit(timer);
            }
        }

        public bool AllowCreate(bool throwException = true)
        {
			// Creation has no target object, so the validation context is built without a card and
			// only the privilege rule applies.
			var validationContext = CreateValidationContext(null, throwException);
            return new RequirePrivilegeValidationRule(new[] { "VPRIVILEGEUSERMANAGEMENT", "VPRIVILEGESYSTEMADMINISTRATOR" } ).Validate( validationContext );
        }

        public bool AllowUpdate( IshObjectUser ishObject, bool throwException = true )
        {
			// Both rules must pass. A read-only profile cannot be updated even by a holder of the
			// privilege.
			var validationContext = CreateValidationContext( ishObject.NoneCard, throwException );
            var rules = new List<IValidationRule>
            {
                new DenyReadOnlyValidationRule(),
                new RequirePrivilegeValidationRule(new[] { "VPRIVILEGEUSERMANAGEMENT", "VPRIVILEGESYSTEMADMINISTRATOR" } ),
            };
			var ruleValidator = new RuleValidator( rules );
            return ruleValidator.Validate( validationContext );
        }

        public IshObjectUser GetIshObjectUser(string id)
        {
            // GetMetadata(string, ...) adds exactly one object, so index 0 is the requested user.
            var result = GetMetadata(id, IshRequestedFields.Empty, false);
            return (IshObjectUser) result[0];
        }

        #region For application uses UrlLoad

        /// <summary>
        /// Gets the ISH type definition. The type definition contains information about
        /// the available fields by the ISH type and what is the requirement level of every
        /// single field.
        /// </summary>
        /// <param name="ishType">Item ISH type.</param>
        /// <param name="metadataBindings">Metadata bindings that the metadata field properties is based upon.</param>
        /// <param name="enableSmartTagging">Flag determining whether smart tagging is enabled.</param>
        /// <returns>Item type definition that contains information about which fields can be
        /// attached to  (or added to) the item and the requirement level of a field (required or optional).</returns>
        internal override IshTypeDefinition GetIshTypeDefinition(ISHType ishType, MetadataBindings metadataBindings, bool enableSmartTagging)
        {
            TimerToken timerToken = LogService.MethodEnter("ishType",ishType.ToStringFast(), true);

            var ishTypeDefinition = new IshTypeDefinition(ishType);
            try
            {
                // Private fields are skipped outright. They also appear in every system-field list
                // built by InitializeSystemFields.
                List<string> privateFields = GetPrivateSystemFields();
                List<string> readFields = InitializeSystemFields(crudMode.Read);
                List<string> createFields = InitializeSystemFields(crudMode.Create);
                List<string> updateFields = InitializeSystemFields(crudMode.Update);
                FieldDefinitions mandatoryFields = GetMinimalFieldDefinitions(CardTypeElement.USER);

                foreach (IFieldDefinition metadataField in GetFieldDefinitions(CardTypeElement.USER))
                {
                    // We are using a blacklist of fields to make sure all custom metadata fields are returned
                    if (privateFields.Contains(metadataField.Element))
                    {
                        continue;
                    }

                    // Any field outside the Read list is marked read-only, and that includes
                    // custom fields.
                    bool readOnly = !readFields.Contains(metadataField.Element);
                    bool excludeInCreate = !createFields.Contains(metadataField.Element);
                    bool excludeInUpdate = !updateFields.Contains(metadataField.Element);
                    // A field is required only if it appears in the minimal field definitions for
                    // CTUSER.
                    bool required = mandatoryFields.Exists(metadataField.Element);
                    MetadataBindingProperties bindingProperties
                        = MetadataBindingHelper.GetMetadataBindingProperties(metadataBindings, metadataField, enableSmartTagging, ishType);

                    var ishFieldDefinition = new IshFieldDefinition(
                        metadataField,
                        ISHLevel.None, // Firm, OOTB UserProfileclass is not supporting IishlevelAttributes
                        readOnly,
                        excludeInCreate,
                        excludeInUpdate,
                        false, // Custom indicator, OOTB UserProfileclass is not supporting IishlevelAttributes
                        required,
                        false, // AccidentallyEditedBefore, NA
                        bindingProperties.SourceRef
                    );
                    ishTypeDefinition.Add(ishFieldDefinition);
                }
                return ishTypeDefinition;
            }
            catch (Exception exception)
            {
                LogService.ErrorException(exception: exception);
                throw;
            }
            finally
            {
                LogService.MethodExit(timerToken);
            }
        }

        /// <summary>
        ///     Private system fields, to be excluded from the External / User visible (available) list.
		/// </summary>
        /// <returns>Field element definition list string.</returns>
        private List<string> GetPrivateSystemFields()
        {
            return new List<string>
                       {
                           "FISHFAVORITES",
                           "READ-ACCESS"
                       };
        }

        /// <summary>
        ///     Retrieves the new default field definition list for the UrlLoad mode.
        /// </summary>
        /// <returns>New default field definition list.</returns>
        protected override List<string> InitializeSystemFields(crudMode crudMode)
        {
            var readFieldDefinitionElements = new List<string>();

            if (crudMode == crudMode.Read)
            {
                readFieldDefinitionElements.Add("USERNAME");
                readFieldDefinitionElements.Add("NAME");
                readFieldDefinitionElements.Add("FISHOBJECTACTIVE");
                readFieldDefinitionElements.Add("FISHUSERDISABLED");
                readFieldDefinitionElements.Add("FISHLOCKED");
            }

            // Update mode receives these fields together with the salt, history and private
            // fields. Create mode receives only the salt, history and private fields.
            if (crudMode == crudMode.Read || crudMode == crudMode.Update)
            {
                readFieldDefinitionElements.Add("RIGHTS");
                readFieldDefinitionElements.Add("CREATED-ON");
                readFieldDefinitionElements.Add("MODIFIED-ON");
                readFieldDefinitionElements.Add("FISHPASSWORDMODIFIEDON");
                readFieldDefinitionElements.Add("FISHLASTLOGINON");
                readFieldDefinitionElements.Add("FISHFAILEDATTEMPTS");
                readFieldDefinitionElements.Add("FISHLOCKEDSINCE");
            }

            // The salt and history are added for every mode, whatever value crudMode has.
            readFieldDefinitionElements.Add("FISHPASSWORDSALT");
            readFieldDefinitionElements.Add("FISHPASSWORDHISTORY");

            if (crudMode == crudMode.Read)
            {
                // PASSWORD is added for Read mode only.
                readFieldDefinitionElements.Add("PASSWORD");
            }

            foreach (string privateFieldElement in GetPrivateSystemFields())
            {
                readFieldDefinitionElements.Add(privateFieldElement);
            }

            return readFieldDefinitionElements;
        }

        /// <summary>
        /// Deletes the children of the user
        /// </summary>
        /// <param name="card">User</param>
        /// <param name="informationSet">InformationSet that houses the card</param>
        protected override void DeleteChildObjects(LevelCard card, InformationSet informationSet)
        {
            var fieldSet = new FieldSet();
            // FISHFAVORITES is filled first because the card passed in may not have it loaded yet.
            fieldSet.Add(Components.User.GetCardTypes(),
                "FISHFAVORITES", true);
            var populatorService = new PopulatorService();
            populatorService.Fill(informationSet, fieldSet);
            if (!card.FieldValues.TryGetValue(
                "FISHFAVORITES", out var fieldValue))
            {
                // A user without a favorites field, or with an empty one, has no folder to remove,
                // and the method returns quietly.
                return;
            }
            if (fieldValue.IsEmpty())
            {
                return;
            }
            var folder = new Folder();
            // The favorites folder is deleted recursively by its id, so its whole subtree goes
            // with it.
            folder.DeleteRecursive(
                ((CardFieldValue)fieldValue).Value.Id);
        }
        private IshObjects RetrieveMetadata(ObjectFilterResultSet objectFilterResultSet, IshRequestedFields ishFieldsRequestedMetadata, bool includeActions)
        {
            var informationSet = new InformationSet();
            var requestedUsers = new Dictionary<long, Components.User>();

            foreach (ObjectFilterResultSetEntry objectFilterResultSetEntry in objectFilterResultSet)
            {
                var user = new Components.User(objectFilterResultSetEntry.NoneCardId);
                // The result set can hold the same card more than once. This dictionary keeps each
                // user once, in the order it was first seen.
                if (!requestedUsers.ContainsKey(user.CardId))
                {
                    requestedUsers.Add(user.CardId, user);
                    informationSet.Add(user);
                }
            }

            // Requested fields are turned into a field set for ISHUser. Per the comment below, an
            // empty request is filled with all fields.
            var fieldSet = FieldSetFactory.Generate(ishFieldsRequestedMetadata, ISHType.ISHUser, true);

            // When no fields are requested we automatically fill in all fields
            var populatorService = new PopulatorService();
            populatorService.Fill(informationSet, fieldSet);

            IshObjects ishObjects = new IshObjects();

            if (includeActions)
            {
                foreach (var user in requestedUsers.Values)
                {
                    // Only users whose card the populator actually loaded are returned. Ids
                    // without a card are dropped silently.
                    if (informationSet.LevelCards.ContainsKey(user.CardId))
                    {
                        var ishObjectUser = new IshObjectUser(user);
                        SetAvailableActions(ishObjectUser);
                        ishObjects.Add(ishObjectUser);
                    }
                }
            }
            else
            {
                foreach (var user in requestedUsers.Values)
                {
                    if (informationSet.LevelCards.ContainsKey(user.CardId))
                    {
                        var ishObjectUser = new IshObjectUser(user);       
                        ishObjects.Add(ishObjectUser);
                    }
                }
            }

            return ishObjects;
        }

        private IshObjects GetMetadata(Components.User user, InformationSet informationSet, IshRequestedFields ishFieldsRequestedMetadata, bool includeActions)
        {
            // This serves the single-user paths, which unlike RetrieveMetadata do not call
            // ValidateSystemFields on the requested fields.
            FieldSet fieldSet = FieldSetFactory.Generate(ishFieldsRequestedMetadata, ISHType.ISHUser, true);

            var populatorService = new PopulatorService();
            populatorService.Fill(informationSet, fieldSet);

            var ishObjectUser = new IshObjectUser(user);
            if (includeActions)
            {
                SetAvailableActions(ishObjectUser);
            }

            IshObjects ishObjects = new IshObjects();
            ishObjects.Add(ishObjectUser);

            return ishObjects;
        }

        private void SetAvailableActions(IshObjectNone ishObjectUser)
        {
            // The actions come from the shared lazy provider, evaluated against the user's card.
            ishObjectUser.AvailableActions = ActionProvider.Value.GetActions(ishObjectUser.NoneCard,false);
        }

        #region Dynamic mapping LOVField to CardField

        /// <summary>
        /// User types other than internal and external pass without any validation.
        /// </summary>
        private void ValidateUserType(string objectName, LOVValue userType, IshFields ishFields)
        {
            // String comparison for "a" == "a"
            switch (userType.Element)
            {
                case "VUSERTYPEINTERNAL":
                    ValidateInternalUserType(objectName, ishFields);
                    return;
                case "VUSERTYPEEXTERNAL":
                    ValidateExternalUserType(objectName, ishFields);
                    return;
            }
        }

        private void ValidateInternalUserType(string objectName, IshFields ishFields)
        {
            // The definition is loaded only to fill in the details of the exception.
            var passwordFieldDefinition = ProjectConfiguration.Current.GetFieldDefinition("PASSWORD");
            // For internal users a PASSWORD field only has to be present. Its value is not checked
            // here.
            if (ishFields.Exists("PASSWORD", ISHLevel.None))
            {
                return;
            }

            var exception = new MissingValueLevelCardException(
                "PASSWORD", objectName, "The password must be set for an internal user", "", "",
                CardTypeElement.USER.ToString(),
                passwordFieldDefinition.Id.ToString(),
                passwordFieldDefinition.Element,
                passwordFieldDefinition.Type.ToString(),
                passwordFieldDefinition.Min.ToString(),
                passwordFieldDefinition.Max.ToString());
            // We add some extra details to the information used by Customer Care.
            exception.RelatedInfo.Add(RelatedInfoHelper.CreateRelatedInfoIshField("PASSWORD", ISHLevel.None, typeof(string), string.Empty));
            throw exception;
        }

        private void ValidateExternalUserType(string objectName, IshFields ishFields)
        {
            var externalIdFieldDefinition = ProjectConfiguration.Current.GetFieldDefinition("FISHEXTERNALID");
            if (!ishFields.TryGetValue("FISHEXTERNALID", ISHLevel.None, out IshField externalIdField))
            {
                throw new MissingValueLevelCardException(
                    "FISHEXTERNALID", objectName, "The ExternalId must be set for an external user", "", "",
                    CardTypeElement.USER.ToString(),
                    externalIdFieldDefinition.Id.ToString(),
                    externalIdFieldDefinition.Element,
                    externalIdFieldDefinition.Type.ToString(),
                    externalIdFieldDefinition.Min.ToString(),
                    externalIdFieldDefinition.Max.ToString());
            }

            // The external id counts as empty after trimming, so a value of only whitespace is
            // rejected.
            if (externalIdField.Value.Trim().Length == 0)
            {
                throw new MissingValueLevelCardException(
                    "FISHEXTERNALID", objectName, "The ExternalId cannot be empty for an external user", "", "",
                    CardTypeElement.USER.ToString(),
                    externalIdFieldDefinition.Id.ToString(),
                    externalIdFieldDefinition.Element,
                    externalIdFieldDefinition.Type.ToString(),
                    externalIdFieldDefinition.Min.ToString(),
                    externalIdFieldDefinition.Max.ToString());
            }
        }

        /// <summary>
        /// A modified user type takes precedence. If the type is unchanged but the external ids
        /// changed, only external users get the external-id check.
        /// </summary>
        private void ValidateUserType(string objectName, Components.User user, IshFields ishFields)
        {
            // Both casts assume Update loaded FISHUSERTYPE and FISHEXTERNALID. It always adds both
            // to its field set.
            var userTypeFieldValue = (LOVFieldValue)user.FieldValues["FISHUSERTYPE"];
            var externalIdsFieldValue = (MultiStringFieldValue)user.FieldValues["FISHEXTERNALID"];

            if (userTypeFieldValue.Status == FieldValueStatus.Updated)
            {
                // String comparison for "a" == "a"
                switch (userTypeFieldValue.Value.Element)
                {
                    case "VUSERTYPEINTERNAL":
                        // Becoming internal requires a password in this same update and still runs
                        // the external-id check.
                        ValidateInternalUserType(objectName, ishFields);
                        user.CheckExternalId();
                        return;
                    case "VUSERTYPEEXTERNAL":
                        user.CheckExternalId();
                        return;
                }
            }
            else if (externalIdsFieldValue.Status == FieldValueStatus.Updated)
            {
                // String comparison for "a" == "a"
                switch (userTypeFieldValue.Value.Element)
                {
                    case "VUSERTYPEEXTERNAL":
                        user.CheckExternalId();
                        return;
                }
            }
        }

        /// <summary>
        ///     Validates the system fields.
        /// </summary>
        /// <param name="ishFieldsMetadataFilter">The ish fields metadata filter.</param>
        /// <param name="ishFieldsRequestedMetadata">The ish fields requested metadata.</param>
        /// <remarks>Principals not able to validate current user when IdP really updates current user with features like FISHLASTLOGINON or network Profile changes</remarks>
        private void ValidateSystemFields(IshFilterFields ishFieldsMetadataFilter, IshRequestedFields ishFieldsRequestedMetadata)
        {
            // The filter list is shorter than the requested-field list below. Filtering on
            // FUSERGROUP, FISHUSERROLES or FISHOBJECTACTIVE needs no privilege, but requesting
            // them does.
            var securedElementsFilter = new HashSet<string>
            {
                "READ-ACCESS",
                "RIGHTS",
                "PASSWORD",
                "FISHUSERTYPE",
                "FISHUSERDISABLED",
                "FISHPASSWORDSALT",
                "FISHPASSWORDHISTORY",
            };
            // Each list is checked separately, so a secured field in either one is enough to
            // demand the privilege.
            if (ishFieldsMetadataFilter.Any(f => securedElementsFilter.Contains(f.Element)))
            {
                ValidateRequirePrivilegeValidationRule(new[] { "VPRIVILEGEUSERMANAGEMENT", "VPRIVILEGESYSTEMADMINISTRATOR" });
            }
            var securedFieldsRequestedMetadata = new HashSet<string>
            {
                "READ-ACCESS",
                "FUSERGROUP",
                "RIGHTS",
                "FISHUSERROLES",
                "PASSWORD",
                "FISHUSERTYPE",
                "FISHOBJECTACTIVE",
                "FISHPASSWORDSALT",
                "FISHPASSWORDHISTORY",
                "FISHUSERDISABLED",
            };
            if (ishFieldsRequestedMetadata.Any(f => securedFieldsRequestedMetadata.Contains(f.Element)))
            {
                ValidateRequirePrivilegeValidationRule(new[] { "VPRIVILEGEUSERMANAGEMENT", "VPRIVILEGESYSTEMADMINISTRATOR" });
            }
        }

        private void ValidateRequireUserName(Components.User user)
        {
            // The two privileges are passed here together with an empty string as the rule
            // arguments.
            ValidateRequireUserNameValidationRule(user, string.Empty, new[] { "VPRIVILEGEUSERMANAGEMENT", "VPRIVILEGESYSTEMADMINISTRATOR" } );
        }

        /// <summary>
        /// The action provider is created on first use. This happens once per User instance, so
        /// instances do not share it.
        /// </summary>
        private readonly Lazy<IActionProvider> ActionProvider = new Lazy<IActionProvider>(() =>
        {
            var actionFilter = new ActionFilter(
                new ValidationContextFactory(),
                new Dalvovia.RalreRa.Business.Helpers.FeatureToggleHelper(ConfigurationCard.Get(out var _))
            );
            return new ActionProvider(actionFilter);
        });
         #endregion
        #endregion
    }
}
