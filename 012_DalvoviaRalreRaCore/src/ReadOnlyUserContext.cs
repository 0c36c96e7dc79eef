/*
 * An abstract IUserContext that knows only a user name and grants nothing. Every access, role and
 * privilege check returns false, the role, right, privilege and group collections come back empty,
 * and the members that would need a real user card throw NotSupportedException. The user name
 * doubles as UserId and the language is fixed to English. Dalvovia exceptions are translated
 * through the current project configuration, either in that fixed language or in one given by the
 * caller.
 */
using System;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Core.FieldValueObjects;
using Dalvovia.Utilities.Common.Exceptions;
using NotSupportedException = System.NotSupportedException;

namespace Dalvovia.RalreRa.Core
{
    /// <summary>
    /// Cannot be used for mergin values in repository
    /// </summary>
    public abstract class ReadOnlyUserContext : IUserContext
    {
        public string AuthenticationContext => throw new NotSupportedException();

        public bool CheckSecurity => false;

        public bool IsAuthenticated => false;

        public bool IsUserInitialized => false;

        public long UserCardId => Int64.MinValue;

        public string UserName { get; }

        public string UserLanguage => "en";
        public string UserLanguageElement => "VLANGUAGEEN";
        public string UserId => UserName;

        /// <summary>
        /// Each read builds a new empty collection, so anything a caller adds is not kept between
        /// reads.
        /// </summary>
        public LOVValues UserRoles => new LOVValues();

        public LOVValues UserRights => new LOVValues();

        public LOVValues UserPrivileges => new LOVValues();

        public CardValues UserGroups => new CardValues(false);

        protected ReadOnlyUserContext(string userName)
        {
            UserName = userName;
        }

        /// <summary>
        /// Requires an exact match with user role shortname eg ish:Roles.check('VUSERROLEARTAUTHOR','VUSERROLEADMINISTRATOR');
        /// </summary>
        /// <param name="userRoleId"></param>
        /// <returns></returns>
        public bool IsInRole(string userRoleId) => false;

        public bool TryGetFavoritesFolder(out CardValue favoritesFolder) => throw new NotSupportedException();

        public bool IsUserType(string userTypeId) => throw new NotSupportedException();

        public bool HasWriteAccessOn(MultiCardFieldValue userGroup) => false;

        public bool HasWriteAccessOn(long userGroupId) => false;

        public bool HasReadAccess(MultiLOVFieldValue readAccess) => false;

        public bool HasPrivilege(string privilege) => false;

        public string GetLanguage(IshValueType valueType) => throw new NotSupportedException();

        /// <summary>
        /// Uses the fixed UserLanguage, so descriptions are English unless the overload taking a
        /// language is called.
        /// </summary>
        public string GetErrorDescription(DalvoviaException dalvoviaException) => ProjectConfiguration.Current.GetErrorDescription(UserLanguage, dalvoviaException);
        /// <summary>
        /// Non-Dalvovia exceptions fall back to their raw message, which is not translated.
        /// </summary>
        public string GetErrorDescription(Exception exception)
        {
            DalvoviaException tException = exception as DalvoviaException;
            if (tException != null)
                return GetErrorDescription(tException);
            else
                return exception.Message;
        }
        public string GetErrorDescription(DalvoviaException dalvoviaException, string language) => ProjectConfiguration.Current.GetErrorDescription(language, dalvoviaException);
        /// <summary>
        /// The language is passed on to the Dalvovia overload, while other exceptions return their
        /// untranslated Message. A null exception ends in NullReferenceException when Message is
        /// read.
        /// </summary>
        public string GetErrorDescription(Exception exception, string language)
        {
            DalvoviaException tException = exception as DalvoviaException;
            if (tException != null)
                return GetErrorDescription(tException, language);
            else
                return exception.Message;
        }

    }//end ReadOnlyUserContext
}//end namespace
