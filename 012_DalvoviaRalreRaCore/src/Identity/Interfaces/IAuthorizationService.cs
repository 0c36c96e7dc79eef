using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Core.FieldValueObjects;

namespace Dalvovia.RalreRa.Core.Identity.Interfaces
{
    /// <summary>
    /// Source of the user's identity, rights and formats; IUserContext exposes the same members
    /// read-only.
    /// </summary>
    public interface IAuthorizationService
    {
        /// <summary>
        /// Initialized can be true for the APPHOST default user while IsAuthenticated stays false.
        /// </summary>
        bool IsUserInitialized { get; }
        /// <summary>
        /// When false, the access checks below are not enforced.
        /// </summary>
        bool CheckSecurity { get; }
        /// <summary>Represents the RalreRa user is identified; the proper token and for trusted token the user exists.</summary>
        bool IsAuthenticated { get; }
        /// <summary>This represents the encapsulation of the IdentityService data in a secure context. Represents an encrypted or signed JWT with all claims, not just the scopes.</summary>
        string AuthenticationContext { get; }
        /// <summary>The CardID</summary>
        long UserCardId { get; }
        /// <summary>GU_USERLOGIN</summary>
        string UserName { get; }
        /// <summary>GU_LNG</summary>
        string UserLanguage { get; }
        /// <summary>GU_LNGELEM</summary>
        string UserLanguageElement { get; }
        /// <summary>GU_LOGINID</summary>
        string UserId { get; }
        /// <summary>
        /// Groups, rights, roles and privileges that the access checks compare against.
        /// </summary>
        CardValues UserGroups { get; }
        LOVValues UserRights { get; }
        LOVValues UserRoles { get; }
        LOVValues UserPrivileges { get; }

        /// <summary>
        /// Format settings carried per user; these can be changed, unlike the identity values.
        /// </summary>
        string DisplayDateTimeExtendedDateFormat { get; set; }
        string DisplayDateTimeFormat { get; set; }
        string InputDateTimeFormat { get; set; }
        string InputShortDateFormat { get; set; }
        string MultiValueSeparator { get; set; }
        string NumberDecimalSeparator { get; set; }
        string NumberGroupSeparator { get; set; }

        /// <summary>
        /// Checks return a yes or no answer and take ids, not labels.
        /// </summary>
        bool IsInRole(string userRoleId);
        bool TryGetFavoritesFolder(out CardValue favoritesFolder);
        bool IsUserType(string userTypeId);
        bool HasWriteAccessOn(MultiCardFieldValue userGroup);
        bool HasWriteAccessOn(long userGroupId);
        bool HasReadAccess(MultiLOVFieldValue readAccess);
        bool HasPrivilege(string privilege);
        string GetLanguage(IshValueType valueType);

        /// <summary>
        /// Unlike IUserContext, there is no overload taking both a DalvoviaException and a
        /// language.
        /// </summary>
        string GetErrorDescription(Utilities.Common.Exceptions.DalvoviaException dalvoviaException);
        string GetErrorDescription(System.Exception exception);
        string GetErrorDescription(System.Exception exception, string language);
    }
}
