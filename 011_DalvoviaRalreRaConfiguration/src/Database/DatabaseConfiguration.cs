/*
 * Holds the connection and tuning settings shared by the Oracle and SQL Server database
 * configurations. The settings come either from registry-style key lookups or from a
 * DatabaseOptions monitor. Both constructors follow the same sequence: set the database type, pass
 * the command and lock timeouts through the abstract setters, read the retry count and retry
 * sleep, then build NormalizedConnectionString and validate it. The abstract members are
 * overridden by the derived classes and called from these base constructors, so the overrides run
 * before the derived constructor bodies. NormalizeConnection is a helper the overrides use to
 * rebuild a connection string without selected keys.
 */
using Microsoft.Extensions.Options;
using System;
using System.Data.Common;
using System.Globalization;
using System.Linq;
using Dalvovia.RalreRa.Configuration.Helpers;
using Dalvovia.RalreRa.Configuration.Interfaces;
using Dalvovia.RalreRa.Configuration.Options;
using Dalvovia.Utilities.Common.Exceptions;
using Dalvovia.Utilities.Logging;

namespace Dalvovia.RalreRa.Configuration.Database
{
    public abstract class DatabaseConfiguration : IDatabaseConfiguration
    {
        /// <summary>
        /// Backslash used by the derived classes to build EscapeSyntax, which gives the fragment "
        /// escape '\' ".
        /// </summary>
        internal const string StandardEscapeCharacter = @"\";
        internal const string DefaultListSeparator = @"|";
        /// <summary>
        /// Backing field for LockTimeOut; it is written only through the property setter, which
        /// applies the SQL Server check.
        /// </summary>
        TimeSpan _lockTimeOut;

        /// <summary>
        /// Registry path. Initialize runs first so that BaseDatabaseType is known before the lock
        /// timeout setter reads it. The connection string is set afterwards, then normalized and
        /// validated, and a validation failure aborts construction.
        /// </summary>
        internal DatabaseConfiguration(BaseDatabaseType databaseType, string connectionString, IRegistrySetup registrySetup)
        {
            Initialize(databaseType, registrySetup);
            this.ConnectionString = connectionString;
            this.NormalizedConnectionString = this.InitializeNormalizedConnectionString();
            ValidateConnectionString();
        }

        /// <summary>
        /// Options path. It takes a single snapshot of CurrentValue; nothing here subscribes to
        /// later changes of the monitored options.
        /// </summary>
        protected DatabaseConfiguration(IOptionsMonitor<DatabaseOptions> databaseOptionsMonitor)
        {
            Initialize(databaseOptionsMonitor.CurrentValue);
        }

        /// <summary>
        /// Initialize the Database Configuration
        /// </summary>
        /// <param name="databaseType">BaseDatabaseType</param>
        /// <param name="registrySetup">IRegistrySetup</param>
        /// <remarks>Uses IshRegistryValues to obtain values for the database configuration</remarks>
        private void Initialize(BaseDatabaseType databaseType, IRegistrySetup registrySetup)
        {
            this.DatabaseType = databaseType;
            // Only Oracle and SQLServer are accepted; any other value throws
            // NotImplementedException before any setting is read.
            switch (this.DatabaseType)
            {
                case BaseDatabaseType.Oracle:
                    this.BaseDatabaseType = BaseDatabaseType.Oracle;
                    break;
                case BaseDatabaseType.SQLServer:
                    this.BaseDatabaseType = BaseDatabaseType.SQLServer;
                    break;
                default:
                    throw new NotImplementedException("Unknown database type");
            }
            // Registry values are whole minutes with "0" as the default. For example, 5 gives a
            // 5-minute command timeout, while 0 makes the derived setter fall back to
            // DefaultValues.Database.CommandTimeOut.
            this.SetDatabaseCommandTimeOut(TimeSpan.FromMinutes(Utilities.Common.IshConverter.ToInteger("DALVOVIA_RALRERA_DatabaseCommandTimeOut", registrySetup["DALVOVIA_RALRERA_DatabaseCommandTimeOut", "0"])));
            // On SQL Server a value of 0 becomes the 10-minute default; the Oracle setter ignores
            // the value and stores zero.
            this.SetDatabaseLockTimeOut(TimeSpan.FromMinutes(Utilities.Common.IshConverter.ToInteger("DALVOVIA_RALRERA_DatabaseLockTimeOut", registrySetup["DALVOVIA_RALRERA_DatabaseLockTimeOut", "0"])));
            // Defaults to 3 when the key is absent. GenerateConnection makes exactly this many
            // attempts, so 0 or less means no attempt is made at all.
            this.ConnectionRetries = Utilities.Common.IshConverter.ToInteger("DALVOVIA_RALRERA_ConnectionRetries", registrySetup["DALVOVIA_RALRERA_ConnectionRetries", 3.ToString(CultureInfo.InvariantCulture)]);
            // The sleep between attempts is read in milliseconds and defaults to
            // DefaultValues.Database.ConnectionLoopSleepTime.
            this.ConnectionLoopSleepTime = TimeSpan.FromMilliseconds(Utilities.Common.IshConverter.ToInteger("DALVOVIA_RALRERA_ConnectionLoopSleepTime", registrySetup["DALVOVIA_RALRERA_ConnectionLoopSleepTime", DefaultValues.Database.ConnectionLoopSleepTime.TotalMilliseconds.ToString(CultureInfo.InvariantCulture)]));
        }

        /// <summary>
        /// Initialize the Database Configuration
        /// </summary>
        /// <param name="options">DatabaseOptions</param>
        /// <remarks>Uses DatabaseOptions to obtain values for the database configuration</remarks>
        private void Initialize(DatabaseOptions options)
        {
            this.ConnectionString = options.ConnectionString;
            // Both type properties are set before the timeouts because the LockTimeOut setter
            // reads BaseDatabaseType to decide whether zero is allowed.
            this.DatabaseType = this.BaseDatabaseType = options.DatabaseType;

            SetDatabaseCommandTimeOut(options.CommandTimeOut);
            SetDatabaseLockTimeOut(options.LockTimeOut);

            ConnectionRetries = options.ConnectionRetries;
            ConnectionLoopSleepTime = options.ConnectionLoopSleepTime;

            // Normalization must follow the ConnectionString assignment because the override reads
            // that property; validation then parses the normalized form.
            NormalizedConnectionString = this.InitializeNormalizedConnectionString();
            ValidateConnectionString();
        }

        public abstract string GetNormalizedConnectionString();

        public abstract DatabaseCommand GenerateDatabaseCommand();

        protected static ILogService LogService
        {
            // Each access creates a logger through LogService.Create(null); nothing is cached.
            get { return Utilities.Logging.LogService.Create(null); }
        }

        /// <summary>
        /// The unaltered connection string, but normalized (between "" etc)
        /// </summary>
        protected string ConnectionString { get; set; }

        protected BaseDatabaseType DatabaseType { get; private set; }

        /// <summary>
        /// As normalized with the DbConnectionStringBuilder
        /// </summary>
        protected string NormalizedConnectionString { get; set; }

        protected int ConnectionRetries { get; private set; }

        protected TimeSpan ConnectionLoopSleepTime { get; private set; }

        protected abstract void SetDatabaseCommandTimeOut(TimeSpan databaseCommandTimeOut);

        public int TotalNumberOfLists { get; protected set; }

        public int MaximumInputParameterLength { get; protected set; }

        protected abstract void SetDatabaseLockTimeOut(TimeSpan databaseLockTimeOut);

        public TimeSpan LockTimeOut
        {
            get { return this._lockTimeOut; }
            set
            {
                // Only SQL Server rejects zero or negative values; for Oracle, zero is the value
                // actually stored.
                if (BaseDatabaseType == BaseDatabaseType.SQLServer && value <= TimeSpan.Zero)
                {
                    throw new InvalidValueException("LockTimeOut", "The LockTimeOut must be bigger than 0");
                }
                this._lockTimeOut = value;
            }
        }

        /// <summary>
        /// Starts at the library default; the derived SetDatabaseCommandTimeOut replaces it during
        /// construction.
        /// </summary>
        public TimeSpan CommandTimeOut { get; protected set; } = DefaultValues.Database.CommandTimeOut;

        public BaseDatabaseType BaseDatabaseType { get; private set; }

        public string SchemaName { get; protected set; }

        public string EscapeSyntax { get; protected set; }

        public int UpdateBatchSize { get; protected set; }

        public string CollateSyntax { get; protected set; }

        protected abstract string InitializeNormalizedConnectionString();

        /// <summary>
        /// Rebuilds a connection string with every key upper-cased and the keys named in
        /// skipComponents left out, matched case-insensitively. For example, "Provider=X;Data
        /// Source=db" with skip PROVIDER keeps only DATA SOURCE with value db. Null or empty input
        /// throws ArgumentNullException, and a null skip list keeps every key.
        /// </summary>
        protected static string NormalizeConnection(string connectionString, params string[] skipComponents)
        {
            if (string.IsNullOrEmpty(connectionString))
            {
                throw new ArgumentNullException("connectionString");
            }
            DbConnectionStringBuilder dbConnectionStringBuilder = new DbConnectionStringBuilder { ConnectionString = connectionString };
            DbConnectionStringBuilder result = new DbConnectionStringBuilder();
            foreach (string key in dbConnectionStringBuilder.Keys)
            {
                // FirstOrDefault returns the matching skip entry or null, so a non-empty result
                // means the key is listed and is dropped.
                if (skipComponents == null || string.IsNullOrEmpty(skipComponents.FirstOrDefault(item => string.Equals(item, key, StringComparison.OrdinalIgnoreCase))))
                {
                    result.Add(key.ToUpper(), dbConnectionStringBuilder[key]);
                }
            }
            return result.ConnectionString;
        }

        protected abstract void ValidateConnectionString();
    }
}
