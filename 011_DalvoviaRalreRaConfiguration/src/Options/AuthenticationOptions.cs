using System;
using System.Collections.Generic;
using System.Linq;

namespace Dalvovia.RalreRa.Configuration.Options
{
    /// <summary>
    /// Type containing options used for Authentication.
    /// This type is used by the Microsoft ASP.NET Core options framework to load configuration
    /// values into code options via the <see cref="AuthenticationOptions.Section"/> section.
    /// Never use this type directly, always use the native interface provided to you
    /// via dependency injection.
    /// </summary>
    public sealed class AuthenticationOptions
    {
        /// <summary>
        /// Options section to use when extracting data from the underlying configuration.
        /// </summary>
        public const string Section = "Authentication";

        /// <summary>
        /// Gets or sets the TriesBeforeLockout.
        /// </summary>
        public long TriesBeforeLockout { get; set; }

        /// <summary>
        /// Gets or sets the PasswordHistory.
        /// </summary>
        public long PasswordHistory { get; set; }

        /// <summary>
        /// Maximum period in days until a user password expires.
        /// </summary>
        public double MaximumPasswordAge { get; set; }

        /// <summary>
        /// Gets or sets the MinimumPasswordLength.
        /// </summary>
        public long MinimumPasswordLength { get; set; }

        /// <summary>
        /// Gets or sets the ExemptAccountList.
        /// </summary>
        public List<String> ExemptAccountList { get; set; } = new();

        /// <summary>
        /// A REGEXP representing the password complexity strength assumed. Invalid passwords will be rejected.
        /// </summary>
        public string PasswordComplexityPattern { get; set; } = ".*";
    }
}
