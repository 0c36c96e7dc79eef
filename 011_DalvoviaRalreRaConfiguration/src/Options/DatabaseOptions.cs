using System;

using Microsoft.Data.SqlClient;

using Oracle.ManagedDataAccess.Client;

using Dalvovia.RalreRa.Configuration.Common;
using Dalvovia.RalreRa.Configuration.Interfaces;

namespace Dalvovia.RalreRa.Configuration.Options
{
    /// <summary>
    /// Type containing options used for the database.
    /// This type is used by the Microsoft ASP.NET Core options framework to load configuration
    /// values into code options via the <see cref="DatabaseOptions.Section"/> section.
    /// Never use this type directly, always use the native interface provided to you
    /// via dependency injection.
    /// </summary>
    public sealed class DatabaseOptions
    {
        /// <summary>
        ///  Options section to use when extracting data from the underlying configuration.
        /// </summary>
        public const string Section = "Database";

        /// <summary>
        /// Database connection string used to connect to the database. This is usually extracted
        /// from /configuration/connectionStrings/add[@name="RalreRaAuthorDatabase"]
        /// </summary>
        public string ConnectionString { get; set; }

        /// <summary>
        /// Type of database used by RalreRaSTS. Supported values are: Oracle or SQLServer. This is usually
        /// extracted from /configuration/appsettings/DatabaseType
        /// </summary>
        public BaseDatabaseType DatabaseType { get; set; }

        /// <summary>
        /// Each timeout falls back to a DefaultValues.Database value when the section does not set
        /// it.
        /// </summary>
        public TimeSpan CommandTimeOut { get; set; } = DefaultValues.Database.CommandTimeOut;

        public TimeSpan LockTimeOut { get; set; } = DefaultValues.Database.LockTimeOut;

        /// <summary>
        /// Defaults to three connection attempts, with ConnectionLoopSleepTime between them.
        /// </summary>
        public int ConnectionRetries { get; set; } = 3;

        public TimeSpan ConnectionLoopSleepTime { get; set; } = DefaultValues.Database.ConnectionLoopSleepTime;

        /// <summary>
        /// Defaults to 1333 when not configured.
        /// </summary>
        public int MaxLongTextSegmentSize { get; set; } = 1333;

        public TimeSpan TransactionTimeOut { get; set; } = DefaultValues.Database.TransactionTimeout;


        /// <summary>
        /// The wait-time bounds are two separate settings, and nothing here checks that Min is not
        /// greater than Max.
        /// </summary>
        public TimeSpan ObjectLockWaitTimeMin { get; set; } = DefaultValues.Database.ObjectLockWaitTimeMin;
        public TimeSpan ObjectLockWaitTimeMax { get; set; } = DefaultValues.Database.ObjectLockWaitTimeMax;
        /// <summary>
        /// Defaults to 10 object lock attempts.
        /// </summary>
        public int ObjectLockRetries { get; set; } = 10;
        public TimeSpan ObjectLockWaitTimeQuery { get; set; } = DefaultValues.Database.ObjectLockWaitTimeQuery;
    }
}
