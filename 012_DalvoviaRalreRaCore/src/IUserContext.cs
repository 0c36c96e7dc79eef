/*
 * Exposes the signed-in user to the rest of the core: identity (card id, name, login id,
 * language), security flags, and the user's roles, rights, privileges and groups, together with
 * checks against them. The access checks take the same field value types that LevelCard exposes
 * through UserGroup and ReadAccess. Error descriptions can be requested in a given language or,
 * through the shorter overloads, without one.
 */
using System;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Core;
using Dalvovia.RalreRa.Core.FieldValueObjects;
using Dalvovia.RalreRa.Core.Helpers.Diagnostics;
using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Core
{
    public interface IUserContext
    {
        string AuthenticationContext { get; }
        bool CheckSecurity { get; }
        bool IsAuthenticated { get; }
        /// <summary>
        /// Just initialized with 'APPHOST'
        /// </summary>
        bool IsUserInitialized { get; }
        long UserCardId { get; }
        string UserName { get; }
        string UserLanguage { get; }
        string UserLanguageElement { get; }
        string UserId { get; }
        LOVValues UserRoles { get; }
        LOVValues UserRights { get; }
        LOVValues UserPrivileges { get; }
        Configuration.CardValues UserGroups { get; }

        bool IsInRole(string userRoleId);
        /// <summary>
        /// Try pattern: the boolean result tells whether the out folder value was found.
        /// </summary>
        bool TryGetFavoritesFolder(out CardValue favoritesFolder);
        bool IsUserType(string userTypeId);
        bool HasWriteAccessOn(MultiCardFieldValue userGroup);
        bool HasWriteAccessOn(long userGroupId);
        bool HasReadAccess(MultiLOVFieldValue readAccess);
        bool HasPrivilege(string privilege);
        string GetLanguage(IshValueType valueType);

        string GetErrorDescription(DalvoviaException dalvoviaException);
        string GetErrorDescription(Exception exception);
        /// <summary>
        /// Unlike IAuthorizationService, this interface also offers the overload that takes a
        /// DalvoviaException together with a language.
        /// </summary>
        string GetErrorDescription(DalvoviaException dalvoviaException, string language);
        string GetErrorDescription(Exception exception, string language);
    }
}
