/*
 * Provides in-memory implementations of IUserContext, ILevelCard and IValidationRule for the
 * validation tests, plus a helper that wraps a resource and a user context in a ValidationContext.
 * The user context records every privilege name it is asked about, so tests can check which names
 * a rule queried and in what order. ValidationTestSupport.Context takes the ClaimsPrincipal's name
 * from the user context, so the principal and the user context name the same user.
 */
using System;
using System.Collections.Generic;
using System.Security.Claims;
using Dalvovia.RalreRa.Business.Validation;
using Dalvovia.RalreRa.Business.Validation.Rules;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Interfaces;
using Dalvovia.RalreRa.Configuration.Setup.CardTypeSetup;
using Dalvovia.RalreRa.Configuration.Setup.LOV;
using Dalvovia.RalreRa.Core;
using Dalvovia.RalreRa.Core.FieldValueObjects;
using Dalvovia.RalreRa.Core.Interfaces;
using Dalvovia.Utilities.Common.Exceptions;
using ConfigurationFieldType = Dalvovia.RalreRa.Configuration.FieldType;
using ConfigurationIshValueType = Dalvovia.RalreRa.Configuration.IshValueType;

namespace Dalvovia.Tests.Business
{
    /// <summary>
    /// A user context held in memory: a name and the privileges the user holds. Only the members the
    /// validation rules read are answered; the rest are not needed without a database.
    /// </summary>
    internal sealed class FakeUserContext : IUserContext
    {
        /// <summary>
        /// The set compares names ordinally, so a privilege name must match exactly, including
        /// case.
        /// </summary>
        private readonly HashSet<string> _privileges;

        public FakeUserContext(string userName, params string[] privileges)
        {
            UserName = userName;
            // An explicit null for the params array yields an empty set rather than a null
            // reference.
            _privileges = new HashSet<string>(privileges ?? Array.Empty<string>(), StringComparer.Ordinal);
        }

        /// <summary>
        /// Holds every HasPrivilege argument in call order, including nulls and duplicates, so
        /// tests can compare it with the names a rule should have asked for.
        /// </summary>
        public List<string> PrivilegeQueries { get; } = new List<string>();

        public string AuthenticationContext => string.Empty;
        public bool CheckSecurity => true;
        public bool IsAuthenticated => true;
        public bool IsUserInitialized => true;
        /// <summary>
        /// These are fixed answers. The collection properties return a new empty instance on each
        /// read, so any change made to one is not kept.
        /// </summary>
        public long UserCardId => 42;
        public string UserName { get; }
        public string UserLanguage => "en";
        public string UserLanguageElement => "VLANGUAGEEN";
        public string UserId => UserName;
        public LOVValues UserRoles => new LOVValues();
        public LOVValues UserRights => new LOVValues();
        public LOVValues UserPrivileges => new LOVValues();
        public CardValues UserGroups => new CardValues(false);

        public bool HasPrivilege(string privilege)
        {
            // The name is recorded before the check, so null queries and failed lookups also
            // appear in the list.
            PrivilegeQueries.Add(privilege);
            return privilege != null && _privileges.Contains(privilege);
        }

        public bool IsInRole(string userRoleId) => false;
        public bool TryGetFavoritesFolder(out CardValue favoritesFolder) { favoritesFolder = null; return false; }
        public bool IsUserType(string userTypeId) => false;
        /// <summary>
        /// Access checks always grant, and role and type checks always deny. Error descriptions are
        /// simply the exception's message, or null when the exception is null.
        /// </summary>
        public bool HasWriteAccessOn(MultiCardFieldValue userGroup) => true;
        public bool HasWriteAccessOn(long userGroupId) => true;
        public bool HasReadAccess(MultiLOVFieldValue readAccess) => true;
        public string GetLanguage(ConfigurationIshValueType valueType) => "en";
        public string GetErrorDescription(DalvoviaException dalvoviaException) => dalvoviaException?.Message;
        public string GetErrorDescription(Exception exception) => exception?.Message;
        public string GetErrorDescription(DalvoviaException dalvoviaException, string language) => dalvoviaException?.Message;
        public string GetErrorDescription(Exception exception, string language) => exception?.Message;
    }

    /// <summary>
    /// A card of which only the read-only flag and the names matter to the read-only rule.
    /// </summary>
    internal sealed class FakeLevelCard : ILevelCard
    {
        private readonly bool _readOnly;

        /// <summary>
        /// objectName has a default, so tests that only care about the read-only flag can leave it
        /// out.
        /// </summary>
        public FakeLevelCard(bool readOnly, string objectName = "Object 1")
        {
            _readOnly = readOnly;
            ObjectName = objectName;
        }

        /// <summary>
        /// CardId and Element are constants and CardType is null, so any code that reads CardType
        /// from this card gets null.
        /// </summary>
        public long CardId => 1001;
        public CardType CardType => null;
        public string Element => "GUID-TEST";
        public string ObjectName { get; }
        public bool ReadOnly() => _readOnly;
    }

    /// <summary>
    /// A rule with a fixed outcome that counts how often it was asked.
    /// </summary>
    internal sealed class FakeRule : IValidationRule
    {
        private readonly bool _outcome;

        public FakeRule(bool outcome)
        {
            _outcome = outcome;
        }

        /// <summary>
        /// Calls counts every invocation. IsValid mirrors the last outcome and is false before the
        /// first call.
        /// </summary>
        public int Calls { get; private set; }
        public bool IsValid { get; private set; }

        public bool Validate(IValidationContext context)
        {
            Calls++;
            IsValid = _outcome;
            return _outcome;
        }
    }

    internal static class ValidationTestSupport
    {
        public static ClaimsPrincipal User(string name = "tester")
        {
            // The identity holds a single name claim. Its authentication type is non-empty, which
            // makes ClaimsIdentity.IsAuthenticated true.
            return new ClaimsPrincipal(new ClaimsIdentity(new[] { new Claim(ClaimTypes.Name, name) }, "test"));
        }

        public static ValidationContext Context(object resource, IUserContext userContext, bool throwException = false)
        {
            // With a null user context the principal is named "tester", the same default that User
            // uses. throwException defaults to false, so a failing rule returns false unless a
            // test asks for the exception.
            return new ValidationContext(resource, User(userContext?.UserName ?? "tester"), userContext, throwException);
        }
    }
}
