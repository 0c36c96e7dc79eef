/*
 * Exposes the current call's user context and its format settings behind IAuthorizationService,
 * forwarding almost every member unchanged to UserContext or FormatSettings from
 * BaseUserContextPrincipalService. Reads through UserContext pass the base class's principal
 * check. They therefore throw PrincipalException or IdentityException when the calling principal
 * is absent or rejected, except for read-only context types. Format settings bypass that check and
 * write straight into the repository context's settings object.
 */
using System;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Core.FieldValueObjects;
using Dalvovia.RalreRa.Core.Identity.Interfaces;
using Dalvovia.RalreRa.Core.Identity.Services.Base;
using Dalvovia.RalreRa.Core.Resources;
using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Core.Identity.Services
{
    internal class UserContextAuthorizationService : BaseUserContextPrincipalService, IAuthorizationService
    {
        #region Public properties

        /// <summary>
        /// IsUserContextIdentityValid is tested first and &amp;&amp; short-circuits, so a missing
        /// or rejected principal gives false here instead of the exception the UserContext getter
        /// would throw.
        /// </summary>
        public bool IsUserInitialized => IsUserContextIdentityValid && UserContext.IsUserInitialized;
        /// <summary>
        /// Like every member below that reads UserContext, this throws when the principal check
        /// fails.
        /// </summary>
        public bool CheckSecurity => UserContext.CheckSecurity;
        public bool IsAuthenticated => UserContext.IsAuthenticated;
        public string AuthenticationContext => UserContext.AuthenticationContext;
        public long UserCardId => UserContext.UserCardId;
        public string UserName => UserContext.UserName;
        public string UserLanguage => UserContext.UserLanguage;
        public string UserLanguageElement => UserContext.UserLanguageElement;
        public string UserId => UserContext.UserId;
        public CardValues UserGroups => UserContext.UserGroups;
        public LOVValues UserRights => UserContext.UserRights;
        public LOVValues UserRoles => UserContext.UserRoles;
        public LOVValues UserPrivileges => UserContext.UserPrivileges;
        #region IRepositoryFormatSettings
        /// <summary>
        /// These setters change FormatSettings on the repository context of the current call, so
        /// the new format is seen by every later reader of that context's settings, not just this
        /// service instance.
        /// </summary>
        public string DisplayDateTimeExtendedDateFormat
        {
            get { return FormatSettings.DisplayDateTimeExtendedDateFormat; }
            set { FormatSettings.DisplayDateTimeExtendedDateFormat = value; }
        }
        public string DisplayDateTimeFormat
        {
            get { return FormatSettings.DisplayDateTimeFormat; }
            set { FormatSettings.DisplayDateTimeFormat = value; }
        }
        public string InputDateTimeFormat
        {
            get { return FormatSettings.InputDateTimeFormat; }
            set { FormatSettings.InputDateTimeFormat = value; }
        }
        public string InputShortDateFormat
        {
            get { return FormatSettings.InputShortDateFormat; }
            set { FormatSettings.InputShortDateFormat = value; }
        }
        public string MultiValueSeparator
        {
            get { return FormatSettings.MultiValueSeparator; }
            set { FormatSettings.MultiValueSeparator = value; }
        }
        public string NumberDecimalSeparator
        {
            get { return FormatSettings.NumberDecimalSeparator; }
            set { FormatSettings.NumberDecimalSeparator = value; }
        }
        public string NumberGroupSeparator
        {
            get { return FormatSettings.NumberGroupSeparator; }
            set { FormatSettings.NumberGroupSeparator = value; }
        }
        #endregion
        #endregion


        /// <summary>
        /// Role, type, access and privilege checks are all answered by the user context; this class
        /// adds no logic of its own.
        /// </summary>
        public bool IsInRole(string userRoleId)
        {
            return UserContext.IsInRole(userRoleId);
        }

        /// <summary>
        /// The out value comes straight from UserContext.TryGetFavoritesFolder, including whatever
        /// it holds when false is returned.
        /// </summary>
        public bool TryGetFavoritesFolder(out CardValue favoritesFolder)
        {
            return UserContext.TryGetFavoritesFolder(out favoritesFolder);
        }

        public bool IsUserType(string userTypeId)
        {
            return UserContext.IsUserType(userTypeId);
        }

        public bool HasWriteAccessOn(MultiCardFieldValue userGroup)
        {
            return UserContext.HasWriteAccessOn(userGroup);
        }

        public bool HasWriteAccessOn(long userGroupId)
        {
            return UserContext.HasWriteAccessOn(userGroupId);
        }

        public bool HasReadAccess(MultiLOVFieldValue readAccess)
        {
            return UserContext.HasReadAccess(readAccess);
        }

        public bool HasPrivilege(string privilege)
        {
            return UserContext.HasPrivilege(privilege);
        }

        public string GetLanguage(IshValueType valueType)
        {
            return UserContext.GetLanguage(valueType);
        }

        /// <summary>
        /// Error descriptions also go through the guarded UserContext getter, so they too require a
        /// valid principal.
        /// </summary>
        public string GetErrorDescription(DalvoviaException dalvoviaException)
        {
            return UserContext.GetErrorDescription(dalvoviaException);
        }

        public string GetErrorDescription(Exception exception)
        {
            return UserContext.GetErrorDescription(exception);
        }

        public string GetErrorDescription(Exception exception, string language)
        {
            return UserContext.GetErrorDescription(exception, language);
        }
    }
}
