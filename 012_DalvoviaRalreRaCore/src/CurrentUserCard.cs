using System;
using Microsoft.Extensions.Caching.Memory;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Core.Helpers;
using Dalvovia.RalreRa.Core.Management;
using Dalvovia.RalreRa.Core.Services.Populator;
using Dalvovia.Utilities.Common.Exceptions;
using Dalvovia.Utilities.Logging.Tokens;
using CardValues = Dalvovia.RalreRa.Configuration.CardValues;
using LOVValue = Dalvovia.RalreRa.Configuration.LOVValue;
using LOVValues = Dalvovia.RalreRa.Configuration.LOVValues;

namespace Dalvovia.RalreRa.Core
{
    /// <summary>
    /// CurrentUserCard contains all (static) data of the current user
    /// </summary>
    internal class CurrentUserCard : UserCard
    {
        private static readonly Dalvovia.Utilities.Logging.ILogService LogService = Dalvovia.Utilities.Logging.LogService.Create();

        /// <summary>
        /// This lock only guards creating per-card lock objects. Loading the cards themselves is
        /// locked per card, so one slow user does not block other users.
        /// </summary>
        private static readonly object _lockUserCardLockObjectCache = new object();
        private static readonly IMemoryCache _userCardLockObjectCache = new MemoryCache(new MemoryCacheOptions());
        private static readonly IMemoryCache _userCardCache = new MemoryCache(new MemoryCacheOptions());
        /// <summary>
        /// A cached card is reused without any database query for up to 10 seconds after its last
        /// check. For example, a card checked at 12:00:00 is served straight from cache until
        /// 12:00:10.
        /// </summary>
        private const int CheckIsModifiedAfterInSeconds = 10;
        /// <summary>
        /// This is the MODIFIED-ON value from the database when the card was loaded, or the load
        /// time if the field was empty. IsModified compares against it.
        /// </summary>
        private DateTime _lastModified;

        /// <summary>
        /// This is the UTC time of the last load or modification check, and it drives the 10-second
        /// reuse window.
        /// </summary>
        private DateTime _timeStamp;

        internal static CurrentUserCard Get(long cardId, bool forceRefresh = false)
        {

            TimerToken token = LogService.TimerBegin();
            try
            {
                // Forcing to refresh, instantly return a fresh version of the user card
                if (forceRefresh)
                {
                    LogService.Debug("Forcing to refresh user card '{CardId}'...", cardId);
                    // A forced refresh is the only path that rejects disabled users with
                    // AccessDeniedUserDisabledException; normal initialization and refresh pass
                    // false.
                    return CreateCurrentUserCardInMemoryCache(cardId, true);
                }
                // WITHOUT LOCKING:
                // Try to reuse the existing object if it has less than [x] seconds history, 
                if (_userCardCache.TryGetValue(cardId, out CurrentUserCard preExistingUserCard))
                {
                    // This is a lock-free fast path: a stale read here only means falling through
                    // to the locked check below.
                    if (DateTime.UtcNow.Subtract(preExistingUserCard._timeStamp).TotalSeconds <= CheckIsModifiedAfterInSeconds)
                    {
                        return preExistingUserCard;
                    }
                }

                // WITH LOCKING:
                // check existing object
                lock (GetUserCardLockObject(cardId))
                {
                    // The cache is looked up again under the lock because another thread may have
                    // loaded or refreshed the card while this one waited.
                    if (_userCardCache.TryGetValue(cardId, out CurrentUserCard userCard))
                    {
                        DateTime now = DateTime.UtcNow;

                        // Try to reuse the existing object if it has less than [x] seconds history, not worth going down and querying the database
                        if (now.Subtract(userCard._timeStamp).TotalSeconds <= CheckIsModifiedAfterInSeconds)
                        {
                            return userCard;
                        }
                        // Update timestamp, as otherwise this call will query "is user card modified" all over again until the value got cached.
                        userCard._timeStamp = now;
                        // Check if the CurrentUserCard is modified and needs to be refreshed in the memory cache
                        if (userCard.IsModified())
                        {
                            LogService.Debug("Refreshing user card '{CardId}'...", cardId);
                            // A modified card is replaced by a new instance, so callers holding
                            // the old instance keep the old data.
                            return CreateCurrentUserCardInMemoryCache(cardId, false);
                        }
                        return userCard;
                    }

                    // Initialize the Current User Card data.
                    LogService.Debug("Initializing user card '{CardId}'...", cardId);
                    return CreateCurrentUserCardInMemoryCache(cardId, false);
                }
            }
            finally
            {
                LogService.TimerEnd(token);
            }
        }

        /// <summary>
        ///     Creates a fresh user card under the lock of the card and stores it in the memory cache.
        /// </summary>
        /// <param name="cardId"></param>
        /// <param name="checkIfUserIsDisabled"></param>
        /// <returns></returns>
        private static CurrentUserCard CreateCurrentUserCardInMemoryCache(long cardId, bool checkIfUserIsDisabled)
        {
            // The per-card lock is re-entrant for the same thread, so taking it here is harmless
            // when called from inside Get's lock, and it serializes forced refreshes that take no
            // lock of their own.
            lock (GetUserCardLockObject(cardId))
            {
                CurrentUserCard currentUserCard = new CurrentUserCard(cardId);
                ValidateCurrentUserCard(currentUserCard, checkIfUserIsDisabled);
                // The cache entry expires after the configured absolute time, whatever the reuse
                // window is, so an unused card is reloaded in full on its next request.
                _userCardCache.Set(cardId, currentUserCard, GetCacheAbsoluteExpiration());

                return currentUserCard;
            }
        }

        private static TimeSpan GetCacheAbsoluteExpiration()
        {
            return ProjectConfiguration.Current.GetMemoryCacheAbsoluteExpiration();
        }

        /// <summary>
        ///     The object is only a container for locking (inexpensive) and is cached somewhat longer than the user card itself.
        /// </summary>
        /// <param name="cardId"></param>
        /// <returns></returns>
        private static object GetUserCardLockObject(long cardId)
        {
            // if the _userCardLockObjectCache holds it, then fetch the lock item for this user card cardId
            if (_userCardLockObjectCache.TryGetValue(cardId, out object userCardLockObject)) return userCardLockObject;

            // This is double-checked creation so that two threads never get different lock objects
            // for the same card.
            lock (_lockUserCardLockObjectCache)
            {
                if (!_userCardLockObjectCache.TryGetValue(cardId, out userCardLockObject))
                {
                    // add a lock object for this user card only, the lock object expires after the default cache expiration + 1 min to hold locks longer then the actual data objects
                    TimeSpan expirationTime = GetCacheAbsoluteExpiration().Add(TimeSpan.FromMinutes(1));
                    userCardLockObject = new object();
                    _userCardLockObjectCache.Set(cardId, userCardLockObject, expirationTime);
                }
            }
            return userCardLockObject;
        }

        /// <summary>
        /// Validates a CurrentUserCard and populates the disabled flag and the modification date.
        /// </summary>
        private static void ValidateCurrentUserCard(CurrentUserCard currentUserCard, bool checkIfUserIsDisabled)
        {
            InformationSet informationSet = new InformationSet();
            informationSet.Add(currentUserCard);
            // Validation runs before the fields are populated, so an unknown card id fails before
            // the disabled flag is read.
            informationSet.Validate();

            // Read the disabled flag and the modification date along

            FieldSet fieldSet = new FieldSet();
            fieldSet.Add(currentUserCard.CardTypeElement, "FISHUSERDISABLED");
            fieldSet.Add(currentUserCard.CardTypeElement, "MODIFIED-ON");
            PopulatorService populatorService = new PopulatorService();
            populatorService.Fill(informationSet, fieldSet);
            // Validated deactivated user account
            if (checkIfUserIsDisabled && currentUserCard.FieldValues["FISHUSERDISABLED"].AsLovFieldValue().Value.Element == "TRUE")
            {
                throw new AccessDeniedUserDisabledException();
            }

            // When MODIFIED-ON is empty, the load time is used instead. A later check then sees
            // the empty field and reports not modified.
            DateTime lastModified = DateTime.UtcNow;
            if (currentUserCard.FieldValues.TryGetValue("MODIFIED-ON", out var fieldValue2)
                && fieldValue2.IsEmpty(false) == false)
            {
                var modifiedOn = fieldValue2.AsDateFieldValue().Value;
                if (modifiedOn != null)
                {
                    lastModified = modifiedOn.Value;
                }
            }

            currentUserCard.SetLastModifiedOn(lastModified);
        }

        #region Properties

        /// <summary>
        /// Returns all UserGroups
        /// </summary>
        public CardValues UserGroups
        {
            get { return UserGroupFieldValue.Value; }
        }

        /// <summary>
        /// Returns all Rights
        /// </summary>
        public LOVValues Rights
        {
            get { return RightsFieldValue.Value; }
        }

        /// <summary>
        /// Gets the language of the user
        /// </summary>
        public LOVValue Language
        {
            get { return UserLanguageFieldValue.Value; }
        }

        /// <summary>
        /// Gets the roles of the user
        /// </summary>
        public LOVValues UserRoles
        {
            get { return UserRolesFieldValue.Value; }
        }


        /// <summary>
        /// Gets the display name of the user
        /// </summary>
        internal string DisplayName
        {
            // This throws if FISHUSERDISPLAYNAME was not populated on the card.
            get { return FieldValues["FISHUSERDISPLAYNAME"].ToString(); }
        }

        /// <summary>
        /// Gets the email of the user
        /// </summary>
        internal string Email
        {
            get { return FieldValues["FISHEMAIL"].ToString(); }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Creates a user card object that contains the logged in user
        /// </summary>
        private CurrentUserCard(long cardId) : base(cardId)
        {
        }

        #endregion

        #region IsUserType

        public override bool IsUserType(string userTypeId)
        {
            // FISHUSERTYPE is loaded on first use only, because it is not part of the initial
            // population.
            if (FieldValues.ContainsKey("FISHUSERTYPE"))
            {
                return base.IsUserType(userTypeId);
            }

            // Populate the UserType!
            var informationSet = new InformationSet();
            informationSet.Add(this);
            var fieldSet = new FieldSet();
            fieldSet.Add(CardTypeElement.USER, "FISHUSERTYPE");
            var populatorService = new PopulatorService();
            populatorService.Fill(informationSet, fieldSet);

            return base.IsUserType(userTypeId);
        }

        #endregion

        /// <summary>
        /// Populates additional information in the current user about the modified stamp.
        /// </summary>
        /// <returns></returns>
        private bool IsModified()
        {
            LogService.Debug("Check modification date...");
            // force re-populate the last modified date in database
            PopulatorService populatorService = new PopulatorService();
            var informationSet = new InformationSet();
            informationSet.Add(this);
            var fieldSet = new FieldSet();
            fieldSet.Add(CardTypeElement, "MODIFIED-ON");
            populatorService.Fill(informationSet, fieldSet);

            // If the database returns no date, databaseLastModified keeps the stored value and the
            // card counts as unchanged.
            var databaseLastModified = _lastModified;
            if (!FieldValues.TryGetValue("MODIFIED-ON", out var fieldValue))
            {
                // Not populated, not worth the effort
                return false;
            }

            // An empty MODIFIED-ON is treated as unchanged rather than as modified.
            if (fieldValue.IsEmpty(false))
            {
                return false;
            }

            var modifiedOn = fieldValue.AsDateFieldValue().Value;
            if (modifiedOn != null)
            {
                databaseLastModified = modifiedOn.Value;
            }

            // Any difference, including an older date, triggers a reload.
            return (_lastModified != databaseLastModified);
        }

        private void SetLastModifiedOn(DateTime modifiedOn)
        {
            _lastModified = modifiedOn;
            _timeStamp = DateTime.UtcNow;
        }
    }
}
