using System.Collections.Generic;

namespace Dalvovia.RalreRa.Configuration.Interfaces
{
    public interface IDalvoviaPasswordSettings
    {
        /// <summary>
        /// Get the list of all the user exceptions that do not expire and/or
        /// do not lock, normally the ReadOnly/WorkerUser in replication configurations.
        /// </summary>
        List<string> ExemptAccountList { get; }

        /// <summary>
        /// Number of attempts before the AccountLockoutRights are refid.
        /// Uppon going past this threshold the AccountLockoutRights are refid
        /// and can only be removed by the administrators
        /// </summary>
        long TriesBeforeLockout { get; set; }

        /// <summary>
        /// Checks if the password fulfills the complexity setup of the 
        /// Project.Configuration.LogicalAccessMaximumPasswordAgeICConfiguration
        /// </summary>
        string PasswordComplexityPattern { get; set; }

        /// <summary>
        /// Number of days the password is valid
        /// </summary>
        double MaximumPasswordAge { get; set; }

        /// <summary>
        /// Cycles of passwords to remember, can NOT use the exact same password while it remains
        /// in this cycle.
        /// </summary>
        long PasswordHistoryCapacity { get; set; }

        /// <summary>
        /// Smallest allow password length
        /// </summary>
        long MinimumPasswordLength { get; set; }

        /// <summary>
        /// Indicates if the <paramref name="userName"/> is exempt for the 
        /// secure logic such as expiration and lock-out.
        /// </summary>
        bool IsExemptAccount(string userName);
    }
}
