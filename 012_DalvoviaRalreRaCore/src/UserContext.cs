using System;
using System.Security.Claims;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Factories;
using Dalvovia.RalreRa.Core.FieldValueObjects;
using Dalvovia.RalreRa.Core.FieldValueObjects.Base;
using Dalvovia.RalreRa.Core.Helpers;
using Dalvovia.RalreRa.Core.Identity.Extensions;
using Dalvovia.RalreRa.Core.Services.Populator;
using Dalvovia.Utilities.Common;
using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Core
{
    internal class UserContext : IUserContext
    {
        private readonly long _identityId;

        /// <summary>
        /// Every user property loads the card again through CurrentUserCard.Get, keyed by the
        /// identity id taken from the claims.
        /// </summary>
        public string AuthenticationContext => AuthenticationContextHelper.Assemble(GetCurrentUserCard());

        public bool IsAuthenticated { get; }
        public bool IsUserInitialized { get; }
        public long UserCardId => GetCurrentUserCard().CardId;

        public string UserName => GetCurrentUserCard().Name;

        /// <summary>
        /// Retrieve current active user's language (2 letters eg en)
        /// </summary>
        public string UserLanguage => GetLanguage(IshValueType.value);
        /// <summary>
        /// Retrieve current active user's language (eg VLANGUAGEEN)
        /// </summary>
        public string UserLanguageElement => GetLanguage(IshValueType.element);
        /// <summary>
        /// Retrieve current user's Id
        /// </summary>
        public string UserId => GetCurrentUserCard().Element;

        /// <summary>
        /// Roles granted to user [LOV elements]
        /// </summary>
        public LOVValues UserRoles => GetCurrentUserCard().UserRoles;

        /// <summary>
        /// Read rights granted to user [LOV elements]
        /// </summary>
        public LOVValues UserRights => GetCurrentUserCard().Rights;

        /// <summary>
        /// Privileges derived from all the roles he has been given [LOV elements]
        /// </summary>
        public LOVValues UserPrivileges => ProjectConfiguration.Current.PrivilegeSetup.PrivilegesDefinitions.GetPrivileges(UserRoles.ToStringList(IshValueType.element, true));

        /// <summary>
        /// WriteAccess to modify the fields of a card is direct or because user is in user group
        /// </summary>
        public CardValues UserGroups => GetCurrentUserCard().UserGroups;

        public bool CheckSecurity { get; private set; } = true;

        /// <summary>
        /// Constructor implicitly initializing UserContext to current user and thread.
        /// </summary>
        internal UserContext(ClaimsPrincipal principal)
        {
            // A principal without the user card id claim throws InvalidOperationException.
            _identityId = GetUserCardId(principal);

            // The card is loaded here so that a user who cannot be found fails at construction,
            // not on first use.
            GetCurrentUserCard();

            IsAuthenticated = true;
            IsUserInitialized = true;
        }

        /// <summary>
        /// Requires an exact match with user role shortname eg ish:Roles.check('VUSERROLEARTAUTHOR','VUSERROLEADMINISTRATOR');
        /// </summary>
        public bool IsInRole(string userRoleId) => GetCurrentUserCard().UserRoles.ContainsKey(userRoleId);

        /// <summary>
        /// Retrieves the favoritesfolder of the usercard if any
        /// </summary>
        /// <returns></returns>
        public bool TryGetFavoritesFolder(out CardValue favoritesFolder)
        {
            CurrentUserCard currentUserCard = GetCurrentUserCard();
            FieldValue favoritesFieldValue;
            // FISHFAVORITES is not loaded by default, so it is filled into the current card on
            // demand.
            if (currentUserCard.FieldValues.ContainsKey("FISHFAVORITES") == false)
            {
                InformationSet infoset = new InformationSet();
                infoset.Add(currentUserCard);
                FieldSet fieldset = new FieldSet();
                fieldset.Add(CardTypeElement.USER, "FISHFAVORITES", true);
                PopulatorService populatorService = new PopulatorService();
                populatorService.Fill(infoset, fieldset);
            }
            if (currentUserCard.FieldValues.TryGetValue("FISHFAVORITES", out favoritesFieldValue)
                && favoritesFieldValue.IsEmpty(false) == false)
            {
                favoritesFolder = ((CardFieldValue)favoritesFieldValue).Value;
                return true;
            }
            favoritesFolder = null;
            return false;
        }

        public bool IsUserType(string userTypeId)
            => GetCurrentUserCard().IsUserType(userTypeId);

        public bool HasWriteAccessOn(MultiCardFieldValue userGroup)
        {
            // The original value is used when there is one, so pending unsaved edits to the ACL do
            // not change the decision.
            CardValues usergroupValue = userGroup.HasOriginalValue ? userGroup.OriginalValue : userGroup.Value;

            // 1) ACL is not set
            if (usergroupValue.Count == 0)
                return true;

            CardValues currentUserUserGroup = GetCurrentUserCard().UserGroups;
            foreach (CardValue cardValue in usergroupValue)
            {
                // 4) Access granted because user is in a user group with 'write access'
                if (HasWriteAccessOn(currentUserUserGroup, cardValue.Id))
                    return true;
            }
            return false;
        }
        public bool HasWriteAccessOn(long userGroupId)
            => HasWriteAccessOn(GetCurrentUserCard().UserGroups, userGroupId);
        public bool HasReadAccess(MultiLOVFieldValue readAccess)
        {
            LOVValues readAccessValue = readAccess.HasOriginalValue ? readAccess.OriginalValue : readAccess.Value;

            // 1) ACL is not set
            if (readAccessValue.Count == 0)
                return true;

            CurrentUserCard cuCard = GetCurrentUserCard();
            foreach (LOVValue lovValue in readAccessValue)
            {
                foreach (LOVValue lovValueKnown in cuCard.Rights)
                {
                    if (lovValue.Id == lovValueKnown.Id)
                        return true;
                }
            }
            return false;
        }

        public bool HasPrivilege(string privilege)
        {
            // Privileges are worked out from the roles on every call.
            return UserPrivileges.ContainsKey(privilege);
        }

        public string GetLanguage(IshValueType valueType)
        {
            return GetCurrentUserCard().Language.ToString(valueType);
        }

        public string GetErrorDescription(DalvoviaException dalvoviaException) => ProjectConfiguration.Current.GetErrorDescription(UserLanguage, dalvoviaException);
        public string GetErrorDescription(Exception exception)
        {
            DalvoviaException tException = exception as DalvoviaException;
            if (tException == null)
                return exception.Message;
            else
                return GetErrorDescription(tException);
        }
        public string GetErrorDescription(DalvoviaException dalvoviaException, string language) => ProjectConfiguration.Current.GetErrorDescription(language, dalvoviaException);
        public string GetErrorDescription(Exception exception, string language)
        {
            DalvoviaException tException = exception as DalvoviaException;
            if (tException != null)
                return GetErrorDescription(tException, language);
            else
                return exception.Message;
        }

        /// <summary>
        /// Can be called by every GetData.cs as a trick to override the readsecurity for a dataset, leaving it to the caller to DisableOverrideReadSecurity
        /// </summary>
        /// <returns></returns>
        internal bool EnableOverrideReadSecurity()
        {
            // Returns false when the override is already on, so only the caller that turned it on
            // should turn it off again.
            if (CheckSecurity == false)
                return false;

            CheckSecurity = false;
            return true;
        }

        internal void DisableOverrideReadSecurity()
        {
            CheckSecurity = true;
        }

        private CurrentUserCard GetCurrentUserCard()
        {
            return CurrentUserCard.Get(_identityId, false);
        }

        private static bool HasWriteAccessOn(CardValues userGroups, long writeAccess)
        {
            foreach (CardValue userGroup in userGroups)
            {
                // 4) Access granted because user is in a user group with 'write access'
                if (userGroup.Id == writeAccess)
                {
                    return true;
                }
            }
            return false;
        }

        private static long GetUserCardId(ClaimsPrincipal principal)
        {
            long? userCardId = principal.GetUserCardId();
            if (userCardId == null)
            {
                throw new InvalidOperationException(
                    "The claim with user card identifier cannot be found.");
            }

            return (long)userCardId;
        }
    }//end class
}//end
