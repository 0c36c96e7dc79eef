/*
 * Holds a user's stored salted password hash together with its expiry date, failed-attempt count
 * and lock flag, and derives a changed password from an existing one. The first constructor wraps
 * values read from storage. The second checks a new plain-text password against the length and
 * pattern rules, hashes it with the existing salt, rejects it if that hash is already in the
 * history, and then appends it. EqualsToPassword and IsPasswordExpired answer login-time questions
 * from that state.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Core.Helpers;
using Dalvovia.Utilities.Common.Exceptions;
using Dalvovia.Utilities.Logging;

namespace Dalvovia.RalreRa.Core
{
    public class DalvoviaPassword
    {
        private string _encryptedPassword;
        private string _passwordSalt;
        public DalvoviaPasswordSettings DalvoviaPasswordSettings { get; private set; }
        public decimal? FailedAttemptsCount { get; private set; }
        public DateTime? PasswordModifiedOn { get; private set; }
        public DalvoviaPasswordHistory PasswordHistory { get; private set; }
        public bool UserIsLocked { get; private set; }

        private ILogService _logService = LogService.Create(null);

        public DalvoviaPassword(DalvoviaPasswordSettings dalvoviaPasswordSettings, string currentEncryptedPassword, string passwordSalt, Queue<string> passwordHistory, DateTime? passwordModifiedOn,
            decimal? failedAttemptsCount, bool userIsLocked)
        {
            DalvoviaPasswordSettings = dalvoviaPasswordSettings;
            _encryptedPassword = currentEncryptedPassword;
            _passwordSalt = passwordSalt;
            PasswordHistory = new DalvoviaPasswordHistory(dalvoviaPasswordSettings, passwordHistory);
            PasswordModifiedOn = passwordModifiedOn;
            FailedAttemptsCount = failedAttemptsCount;
            UserIsLocked = userIsLocked;
        }

        /// <summary>
        /// Builds the successor of an existing password. Any exception thrown by the validators
        /// aborts construction, so no object holding a rejected password is returned. Failed
        /// attempts and lock state carry over unchanged, while PasswordModifiedOn is reset to local
        /// now.
        /// </summary>
        public DalvoviaPassword(DalvoviaPassword currentDalvoviaPassword, string newUnencryptedPassword)
        {
            DalvoviaPasswordSettings = currentDalvoviaPassword.DalvoviaPasswordSettings;
            // The history queue is copied, so the trimming and appending done here leave the
            // current object's history untouched.
            PasswordHistory = new DalvoviaPasswordHistory(DalvoviaPasswordSettings, new Queue<string>(currentDalvoviaPassword.PasswordHistory.List));
            ValidateNewPassword(DalvoviaPasswordSettings, newUnencryptedPassword);
            _passwordSalt = currentDalvoviaPassword._passwordSalt;
            _encryptedPassword = DalvoviaPasswordHelper.SaltAndHashPassword(newUnencryptedPassword, _passwordSalt);
            // The reuse check runs before Add, so the new hash is never compared with itself.
            ValidatePasswordAlreadyUsed(PasswordHistory, _encryptedPassword);
            PasswordHistory.Add(_encryptedPassword);
            PasswordModifiedOn = DateTime.Now;
            FailedAttemptsCount = currentDalvoviaPassword.FailedAttemptsCount;
            UserIsLocked = currentDalvoviaPassword.UserIsLocked;
        }

        public bool IsPasswordExpired()
        {
            bool passwordExpired = false;
            // A MaximumPasswordAge of zero or less turns expiry off, and a missing modification
            // date counts as expired. Example: a password modified on day 1 with a maximum of 90
            // expires from day 91 at the same time of day, because the test is less than or equal.
            if (DalvoviaPasswordSettings.MaximumPasswordAge > 0)
            {
                if (PasswordModifiedOn.HasValue == false)
                {
                    _logService.Warn("The value of the FISHPASSWORDMODIFIEDON is empty for internal user. Password expired variable is set to true");
                    passwordExpired = true;
                }
                else if (PasswordModifiedOn.Value.AddDays(DalvoviaPasswordSettings.MaximumPasswordAge) <= DateTime.Now)
                {
                    passwordExpired = true;
                }
            }
            return passwordExpired;
        }

        public bool EqualsToPassword(object obj)
        {
            string encryptedPasswordToCompare = DalvoviaPasswordHelper.SaltAndHashPassword(obj.ToString(),_passwordSalt);
            // Both hashes are decoded from Base64 before the byte comparison, so a stored value
            // that is not valid Base64 makes Convert throw FormatException.
            if (DalvoviaPasswordHelper.ArraysAreEqual(Convert.FromBase64String(_encryptedPassword),Convert.FromBase64String(encryptedPasswordToCompare)))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns the stored hash rather than any plain text.
        /// </summary>
        public override string ToString()
        {
            return _encryptedPassword;
        }

        private void ValidateNewPassword(DalvoviaPasswordSettings dalvoviaPasswordSettings, string newUnencryptedPassword)
        {
            // A minimum length of zero or less, or an empty pattern, turns that check off. The
            // length check runs first, so a password that is both too short and off-pattern
            // reports only the length.
            if (dalvoviaPasswordSettings.MinimumPasswordLength > 0 && newUnencryptedPassword.Length < dalvoviaPasswordSettings.MinimumPasswordLength)
            {
                throw new NewPasswordPasswordTooSmallException(dalvoviaPasswordSettings.MinimumPasswordLength.ToString());
            }

            if (dalvoviaPasswordSettings.PasswordComplexityPattern.Length > 0 && !Regex.IsMatch(newUnencryptedPassword, dalvoviaPasswordSettings.PasswordComplexityPattern))
            {
                throw new NewPasswordPasswordCompexityException(dalvoviaPasswordSettings.PasswordComplexityPattern);
            }
        }

        private void ValidatePasswordAlreadyUsed(DalvoviaPasswordHistory dalvoviaPasswordHistory, string encryptedPassword)
        {
            if (dalvoviaPasswordHistory.Contains(encryptedPassword))
            {
                throw new NewPasswordPasswordHistoryException();
            }
        }
    }
}
