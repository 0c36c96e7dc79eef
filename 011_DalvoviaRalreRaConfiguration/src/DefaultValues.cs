/*
 * Fixed timeouts and wait times for database access and for the search index connection, used as
 * fallbacks where the configuration gives no value.
 */
using System;

namespace Dalvovia.RalreRa.Configuration
{
    /// <summary>
    /// Default values used when a setting is not configured.
    /// </summary>
    public static class DefaultValues
    {
        /// <summary>
        /// Database defaults.
        /// </summary>
        public static class Database
        {
            /// <summary>
            /// These are static readonly rather than const because a TimeSpan cannot be a
            /// compile-time constant.
            /// </summary>
            public static readonly TimeSpan CommandTimeOut = TimeSpan.FromMinutes(5);
            public static readonly TimeSpan LockTimeOut = TimeSpan.FromMinutes(10);
            public static readonly TimeSpan ConnectionLoopSleepTime = TimeSpan.FromSeconds(1);
            public static readonly TimeSpan TransactionTimeout = TimeSpan.FromMinutes(10);
            /// <summary>
            /// Together with ObjectLockWaitTimeMax this gives a range from 500 ms to 2 s, with the
            /// minimum below the maximum.
            /// </summary>
            public static readonly TimeSpan ObjectLockWaitTimeMin = TimeSpan.FromMilliseconds(500);
            public static readonly TimeSpan ObjectLockWaitTimeMax = TimeSpan.FromSeconds(2);
            public static readonly TimeSpan ObjectLockWaitTimeQuery = TimeSpan.FromSeconds(1);
        }

        /// <summary>
        /// Search index defaults.
        /// </summary>
        public static class SolrLucene
        {
            public static readonly TimeSpan ConnectionTimeout = TimeSpan.FromSeconds(30);
        }
    }
}
