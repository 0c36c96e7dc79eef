/*
 * Checks password changes, history and expiry. Settings builds password settings from a pattern, a
 * maximum age, a history capacity and a minimum length. Current builds a stored password hashed
 * with a fixed salt, whose history holds its own hash. A change is made by constructing a new
 * DalvoviaPassword from the current one and the new plain text, and each broken rule surfaces as
 * its own exception type.
 */
using System;
using System.Collections.Generic;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Core;
using Dalvovia.RalreRa.Core.Helpers;
using Dalvovia.Utilities.Common.Exceptions;
using Xunit;

namespace Dalvovia.Tests.Core
{
    /// <summary>
    /// Password rules: minimum length, complexity pattern, reuse against the history, history
    /// capacity and expiry.
    /// </summary>
    public class DalvoviaPasswordTests
    {
        /// <summary>
        /// A fixed salt keeps hashes equal across calls, so a plain text hashed here matches the
        /// hash stored in Current.
        /// </summary>
        private const string Salt = "c2FsdHNhbHRzYWx0";

        private static DalvoviaPasswordSettings Settings(string pattern = "", double maximumAge = 0, long historyCapacity = 3, long minimumLength = 8)
        {
            // The exempt account list starts empty. Defaults: no pattern, no maximum age, three
            // remembered passwords and a minimum of eight characters.
            return new DalvoviaPasswordSettings(new List<string>(), 5, pattern, maximumAge, historyCapacity, minimumLength);
        }

        private static DalvoviaPassword Current(DalvoviaPasswordSettings settings, string password = "Initial#123", DateTime? modifiedOn = null)
        {
            string hash = DalvoviaPasswordHelper.SaltAndHashPassword(password, Salt);
            // The history starts with the current hash, so changing to the current password hits
            // the history check.
            return new DalvoviaPassword(settings, hash, Salt, new Queue<string>(new[] { hash }), modifiedOn ?? DateTime.Now, 0, false);
        }

        [Fact]
        public void NewPassword_IsStoredHashedAndMatchesItsPlainText()
        {
            var changed = new DalvoviaPassword(Current(Settings()), "Another#456");

            // ToString does not return the plain text of the new password.
            Assert.NotEqual("Another#456", changed.ToString());
            Assert.True(changed.EqualsToPassword("Another#456"));
            Assert.False(changed.EqualsToPassword("Initial#123"));
        }

        [Fact]
        public void NewPassword_ShorterThanTheMinimumIsRejected()
        {
            // Four characters against a minimum of eight.
            Assert.Throws<NewPasswordPasswordTooSmallException>(() => new DalvoviaPassword(Current(Settings(minimumLength: 8)), "Ab#1"));
        }

        [Fact]
        public void NewPassword_NotMatchingTheComplexityPatternIsRejected()
        {
            var settings = Settings(pattern: "^(?=.*[0-9])(?=.*[A-Z]).+$");

            // The pattern needs a digit and an upper-case letter, and the candidate has neither.
            Assert.Throws<NewPasswordPasswordCompexityException>(() => new DalvoviaPassword(Current(settings), "alllowercase"));
        }

        [Fact]
        public void NewPassword_UsedBeforeIsRejected()
        {
            var current = Current(Settings(historyCapacity: 3));

            Assert.Throws<NewPasswordPasswordHistoryException>(() => new DalvoviaPassword(current, "Initial#123"));
        }

        [Fact]
        public void NewPassword_WithHistoryOffMayBeReused()
        {
            var current = Current(Settings(historyCapacity: 0));

            var changed = new DalvoviaPassword(current, "Initial#123");

            Assert.True(changed.EqualsToPassword("Initial#123"));
            // With a capacity of zero the history stays empty, even after a change, so it never
            // blocks reuse.
            Assert.Empty(changed.PasswordHistory.List);
        }

        [Fact]
        public void History_KeepsOnlyTheNewestEntries()
        {
            // Three entries with capacity two: the oldest is dropped on construction, and adding
            // h4 then drops h2. The newest two remain, oldest first.
            var history = new DalvoviaPasswordHistory(Settings(historyCapacity: 2), new Queue<string>(new[] { "h1", "h2", "h3" }));

            Assert.Equal(new[] { "h2", "h3" }, history.List);
            history.Add("h4");
            Assert.Equal(new[] { "h3", "h4" }, history.List);
            Assert.False(history.Contains("h2"));
            Assert.True(history.Contains("h4"));
        }

        [Fact]
        public void RejectedChange_LeavesTheCurrentHistoryAlone()
        {
            var current = Current(Settings(historyCapacity: 3));
            int before = current.PasswordHistory.List.Count;

            // Any exception type is accepted; the point is that the failed change added nothing to
            // the current history.
            Assert.ThrowsAny<Exception>(() => new DalvoviaPassword(current, "Initial#123"));

            Assert.Equal(before, current.PasswordHistory.List.Count);
        }

        [Fact]
        public void Expiry_OldPasswordExpiresOnlyWhenAMaximumAgeIsSet()
        {
            DateTime longAgo = DateTime.Now.AddDays(-100);

            // A password 100 days old is expired under a 30-day maximum and not expired with a
            // maximum of 0. A password changed just now is within 30 days.
            Assert.True(Current(Settings(maximumAge: 30), modifiedOn: longAgo).IsPasswordExpired());
            Assert.False(Current(Settings(maximumAge: 0), modifiedOn: longAgo).IsPasswordExpired());
            Assert.False(Current(Settings(maximumAge: 30), modifiedOn: DateTime.Now).IsPasswordExpired());
        }

        [Fact]
        public void Expiry_MissingModificationDateCountsAsExpired()
        {
            string hash = DalvoviaPasswordHelper.SaltAndHashPassword("Initial#123", Salt);
            // History and modification date are both null. Under a 30-day maximum, the missing
            // date counts as expired.
            var password = new DalvoviaPassword(Settings(maximumAge: 30), hash, Salt, null, null, 0, false);

            Assert.True(password.IsPasswordExpired());
        }

        [Fact]
        public void ExemptAccountListAll_ExemptsEveryAccount()
        {
            // ALL in the exempt list exempts an account that is not named in it.
            Assert.True(new DalvoviaPasswordSettings(new List<string> { "ALL" }, 5, "", 0, 3, 8).IsExemptAccount("jdoe"));
        }
    }
}
