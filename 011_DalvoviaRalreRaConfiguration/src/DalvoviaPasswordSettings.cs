using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Extensions.Options;
using Dalvovia.RalreRa.Configuration.Interfaces;
using Dalvovia.RalreRa.Configuration.Options;
using Dalvovia.Utilities.Common;

namespace Dalvovia.RalreRa.Configuration
{
    /// <summary>Configuration Helpers for anything Auth/Password related</summary>
    public class DalvoviaPasswordSettings : IDalvoviaPasswordSettings
    {
        /// <summary>List of accounts which are exempt from certain password setting features.</summary>
        /// <remarks>Empty ExemptAccountList means no exemptions allowed.
        /// Account name in all-caps.
        /// List may also be the literal string ALL, which means etverything is exempt.</remarks>
        public List<string> ExemptAccountList { get; }
        /// <summary>How many tries before the user gets locked out of his account (counter reset on success).
        /// A value of 0 disables lockout if you leave it on 0.
        /// Allowed range -> 0..99</summary>
        public long TriesBeforeLockout { get; set; }
        /// <summary>Regular expression used for password complexity verification.
        /// Empty string -> automatically succeeds.</summary>
        public string PasswordComplexityPattern { get; set; }
        /// <summary>Maximum number of DAYS a password may be used. When the password expires
        /// user has to enter a new one. When empty or 0 it is ignored.
        /// Allowed range -> 0..730</summary>
        public double MaximumPasswordAge { get; set; }
        /// <summary>How many historical passwords that can not be reused.
        /// Allowed range -> 0..20</summary>
        public long PasswordHistoryCapacity { get; set; }
        /// <summary>Minimum number of characters a password must be to get validated successfully.
        /// Allowed range -> 6..255</summary>
        public long MinimumPasswordLength { get; set; }

        /// <summary>Configuration On the fly object, transforming registry info into settings.</summary>
        internal DalvoviaPasswordSettings(IRegistrySetup registrySetup)
        {
            // Part0 ExemptAccountList
            ExemptAccountList = new List<string>();
            // Semicolons become commas and a space after a comma is dropped, so "a; b,c" gives A,
            // B, C. Only that one space is removed, and RemoveEmptyEntries skips empty pieces such
            // as doubled separators. An empty value gives an empty list.
            foreach( string account in registrySetup["AuthExemptAccountList", ""].Replace(";", ",").Replace(", ", ",").ToUpper().Split(",".ToCharArray(), StringSplitOptions.RemoveEmptyEntries)) {
                // Names are stored upper-cased, so a literal ALL lands in the list as the single
                // entry "ALL".
                ExemptAccountList.Add(account);
            }
            // Part1 TriesBeforeLockout
            TriesBeforeLockout = IshConverter.ToLong("AuthTriesBeforeLockout", registrySetup["AuthTriesBeforeLockout", "0"]);
            // Part2 PasswordComplexityPattern
            PasswordComplexityPattern = registrySetup["AuthPasswordComplexityPattern", ""];
            // Part3 AuthMaximumPasswordAge
            MaximumPasswordAge = Convert.ToDouble(registrySetup["AuthMaximumPasswordAge", "0"]);
            // Part4 AuthPasswordHistory
            PasswordHistoryCapacity = IshConverter.ToLong("AuthPasswordHistory", registrySetup["AuthPasswordHistory", "0"]);
            // Part5 AuthMinimumPasswordLength
            MinimumPasswordLength = IshConverter.ToLong("AuthMinimumPasswordLength", registrySetup["AuthMinimumPasswordLength", "0"]);
        }
        
        /// <summary>Constructor without mock in case you do not want to on the fly evaluate</summary>
        public DalvoviaPasswordSettings(List<string> exemptAccountList, long triesBeforeLockout, string passwordComplexityPattern, double maximumPasswordAge, long passwordHistoryCapacity, long minimumPasswordLength)
        {
            // The caller's list is stored as the same instance, not copied, so later changes to it
            // are seen here.
            ExemptAccountList = exemptAccountList;
            TriesBeforeLockout = triesBeforeLockout;
            PasswordComplexityPattern = passwordComplexityPattern;
            MaximumPasswordAge = maximumPasswordAge;
            PasswordHistoryCapacity = passwordHistoryCapacity;
            MinimumPasswordLength = minimumPasswordLength;
        }

        /// <summary>.NET Core version using Options instead of Registry hierarchy.</summary>
        public DalvoviaPasswordSettings(IOptionsMonitor<AuthenticationOptions> authenticationOptionsMonitor)
        {
            // CurrentValue is read once, so option changes after construction are not picked up by
            // this instance.
            var auth = authenticationOptionsMonitor.CurrentValue;
            // The list instance from the options object is shared, not copied.
            ExemptAccountList = auth.ExemptAccountList;
            TriesBeforeLockout = auth.TriesBeforeLockout;
            PasswordComplexityPattern = auth.PasswordComplexityPattern;
            MaximumPasswordAge = auth.MaximumPasswordAge;
            PasswordHistoryCapacity = auth.PasswordHistory;
            MinimumPasswordLength = auth.MinimumPasswordLength;
        }

        /// <summary>Easier way to verify if the specific account is an exempt account</summary>
        public bool IsExemptAccount(string userName)
        {
            // The comparison ignores case, so the upper-casing done at load time is not needed for
            // a match. An entry "ALL" exempts every account.
            return ExemptAccountList.Any(s => s.Equals("ALL", StringComparison.OrdinalIgnoreCase) || s.Equals(userName, StringComparison.OrdinalIgnoreCase));
        }
    }
}
