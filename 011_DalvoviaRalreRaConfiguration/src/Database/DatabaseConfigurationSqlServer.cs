/*
 * SQL Server form of the database configuration. It sets SQL Server limits and SQL fragments,
 * opens SqlConnection objects with retries, and reports the ambient System.Transactions
 * transaction when a connection fails for transaction reasons. The base constructor calls the
 * overrides here to normalize the connection string, capture server, database and user, and set
 * the command and lock timeouts, with a 10-minute lock default. The constructor body then sets the
 * schema dbo and the remaining defaults. Transaction-related failures end the attempt loop at once
 * instead of being retried.
 */
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using System;
using System.Data.Common;
using System.Globalization;
using System.Threading;
using System.Transactions;
using Dalvovia.RalreRa.Configuration.Interfaces;
using Dalvovia.RalreRa.Configuration.Options;
using Dalvovia.Utilities.Common;
using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Configuration.Database
{
    public class DatabaseConfigurationSqlServer : DatabaseConfiguration
    {
        private const int DefaultUpdateBatchSize = 500;

        private const string StandardSchemaName = "dbo";
        /// <summary>
        /// Prefix for the T-SQL SET LOCK_TIMEOUT statement; the value appended to it is read by SQL
        /// Server in milliseconds.
        /// </summary>
        public const string StandardLockTimeOutText = "set lock_timeout ";
        public const int LovValueDeleteLockTimeOut = 10000;
        public const int MaximumQueryLength = 15000;

        // unless the contrary is proven to be better
        private const int DefaultMaximumInputParameterLength = 4000;
        private const int DefaultTotalNumberOfLists = 1;
        /// <summary>
        /// Case-insensitive, accent-sensitive Latin1 collation used to build CollateSyntax.
        /// </summary>
        private const string DefaultCollation = "SQL_Latin1_General_CP1_CI_AS";

        public DatabaseConfigurationSqlServer(string connectionString, IRegistrySetup registrySetup)
            : base(BaseDatabaseType.SQLServer, connectionString, registrySetup)
        {
            // SchemaName is assigned after the base constructor has finished, so it is not yet set
            // while the overrides run.
            this.SchemaName = StandardSchemaName;
            Initialize();
        }

        public DatabaseConfigurationSqlServer(IOptionsMonitor<DatabaseOptions> databaseOptionsMonitor)
            : base(databaseOptionsMonitor)
        {
            this.SchemaName = StandardSchemaName;
            Initialize();
        }

        /// <summary>
        /// Tries awaits GenerateConnection retries times
        /// </summary>
        /// <param name="openConnection"></param>
        /// <returns></returns>
        /// <remarks>Always it will connect, sometimes the connection is actually returned</remarks>
        internal SqlConnection GenerateConnection(bool openConnection)
        {
            // Server and database names come from ValidateConnectionString, which ran during base
            // construction.
            string standardErrorMessage = $"Establishing a connection to database \"{this.InitialCatalog}\" on server \"{this.DataSource}\" failed";
            for (int i = 0; i < ConnectionRetries; i++)
            {
                DateTime start = DateTime.UtcNow;
                // Each attempt builds a new SqlConnection from the current
                // NormalizedConnectionString.
                if (this.TryGenerateConnection(openConnection, out SqlConnection result, out Exception connectionException))
                {
                    return result;
                }
                else
                {
                    int elapsed = Convert.ToInt32(DateTime.UtcNow.Subtract(start).TotalMilliseconds);
                    // Overcast the transaction exceptions, to reduce the amount of MSDTC for loop iterations and sleep times
                    string exceptionMessage = connectionException.Message;
                    // The match is made on the lower-cased message, and the thrown exception
                    // carries the transaction details instead of the original message or inner
                    // exception.
                    if (exceptionMessage.ToLower(CultureInfo.InvariantCulture).Contains("the operation is not valid for the state of the transaction"))
                    {
                        throw new DBNoConnectionException(standardErrorMessage + DatabaseConfigurationSqlServer.GetTransactionInformation());
                    }
                    else
                    {
                        // With ConnectionRetries 3, failures on attempts 0 and 1 are logged and
                        // followed by a sleep; the third failure throws with the original
                        // exception as the inner exception.
                        if (i + 1 >= ConnectionRetries)
                        {
                            throw new DBNoConnectionException(connectionException, standardErrorMessage + ": " + exceptionMessage);
                        }
                        else
                        {
                            LogService.Warn(standardErrorMessage + " after " + elapsed.ToString(CultureInfo.InvariantCulture) +
                                "ms with: " + exceptionMessage + ". . GenerateConnection will retry after " + ConnectionLoopSleepTime.ToString() + "ms");
                            Thread.Sleep(ConnectionLoopSleepTime);
                        }
                    }
                }
            }
            // Reached only when ConnectionRetries is 0 or negative, because every pass of the loop
            // either returns, throws or moves on to another attempt.
            throw new DBNoConnectionException(standardErrorMessage);
        }

        /// <summary>
        /// Tries to collect the current transaction and report on it
        /// </summary>
        /// <returns></returns>
        private static string GetTransactionInformation()
        {
            try
            {
                string txInfo;
                Transaction currentTx = Transaction.Current;
                if (currentTx == null)
                {
                    txInfo = " [no transaction]";
                }
                else
                {
                    var txStatus = currentTx.TransactionInformation.Status;
                    var txCreated = currentTx.TransactionInformation.CreationTime;
                    TimeSpan txAge = DateTime.UtcNow.Subtract(txCreated);
                    txInfo = string.Format(" [CurrentTransaction status='{0}' creationTime={1:HH:mm:ss} elapsed={2}m{3}s]", txStatus, txCreated, txAge.Minutes, txAge.Seconds);
                }
                return txInfo;
            }
            catch
            {
                return string.Empty;
            }
        }

        public override string GetNormalizedConnectionString()
        {
            return this.NormalizedConnectionString;
        }

        public override DatabaseCommand GenerateDatabaseCommand()
        {
            return new DatabaseCommandSqlServer(this);
        }

        public override string ToString()
        {
            // Shows server, database and user, not the password.
            return "[" + this.DataSource + "][" + this.InitialCatalog + "][" + this.UserId + "]";
        }

        /// <summary>
        /// SQL Server defaults: 4000-character input parameters, one list, backslash escape,
        /// batches of 500 and the fragment " collate SQL_Latin1_General_CP1_CI_AS".
        /// </summary>
        private void Initialize()
        {
            this.MaximumInputParameterLength = DefaultMaximumInputParameterLength;
            this.TotalNumberOfLists = DefaultTotalNumberOfLists;
            this.EscapeSyntax = " escape '" + StandardEscapeCharacter + "' ";
            this.UpdateBatchSize = DefaultUpdateBatchSize;
            this.CollateSyntax = " collate " + DefaultCollation;
        }

        /// <summary>
        /// Attempts await a <see cref="SqlConnection"/>
        /// </summary>
        /// <param name="openConnection"></param>
        /// <param name="sqlConnection"></param>
        /// <param name="connectionException"></param>
        /// <returns></returns>
        private bool TryGenerateConnection(bool openConnection, out SqlConnection sqlConnection, out Exception connectionException)
        {
            try
            {
                sqlConnection = new SqlConnection(this.NormalizedConnectionString);
                // With openConnection false the connection is only constructed, so only errors
                // raised by the constructor are caught here.
                if (openConnection) { sqlConnection.Open(); }
                connectionException = null;
                return true;
            }
            catch (TransactionException txException)
            {
                // TransactionException is not retried. It is rethrown wrapped, with its type,
                // message, ambient transaction details and stack trace in the text, and leaves
                // both this method and GenerateConnection.
                throw new DBNoConnectionException(txException, $"{txException.GetType()} - {txException.Message} {GetTransactionInformation()}. {txException.StackTrace}");
            }
            catch (Exception exception)
            {
                sqlConnection = null;
                // The full exception is handed back so GenerateConnection can attach it as the
                // inner exception after the last attempt.
                connectionException = exception;
                return false;
            }
        }

        protected override void SetDatabaseCommandTimeOut(TimeSpan databaseCommandTimeOut)
        {
            // Zero or negative input selects DefaultValues.Database.CommandTimeOut; any positive
            // value is kept as given.
            this.CommandTimeOut = databaseCommandTimeOut > TimeSpan.Zero ?
                databaseCommandTimeOut :
                DefaultValues.Database.CommandTimeOut;

            LogService.Info($"databaseCommandTimeOut[{this.CommandTimeOut}]");
        }

        protected override void SetDatabaseLockTimeOut(TimeSpan databaseLockTimeOut)
        {
            // Zero or less becomes DefaultLockTimeOut of 10 minutes, so the base setter's positive
            // check always passes on this path. For example, the registry default of 0 gives 10
            // minutes.
            this.LockTimeOut = databaseLockTimeOut > TimeSpan.Zero ?
                databaseLockTimeOut :
                DefaultLockTimeOut;

            LogService.Info($"databaseLockTimeOut[{this.LockTimeOut}]");
        }

        protected override string InitializeNormalizedConnectionString()
        {
            // Invariant upper-casing, then a substring test: a PROVIDER key anywhere in the string
            // triggers a rebuild without it; otherwise the string is returned unchanged.
            if (!this.ConnectionString.ToUpper(CultureInfo.InvariantCulture).Contains(ConnectStringProvider))
            {
                return this.ConnectionString;
            }
            return NormalizeConnection(this.ConnectionString, ConnectStringProvider);
        }

        protected override void ValidateConnectionString()
        {
            try
            {
                // Parsing with SqlConnectionStringBuilder validates the string and captures
                // server, database and user.
                SqlConnectionStringBuilder connectionStringBuilder = new SqlConnectionStringBuilder(this.NormalizedConnectionString);
                this.DataSource = connectionStringBuilder.DataSource;
                this.InitialCatalog = connectionStringBuilder.InitialCatalog;
                this.UserId = connectionStringBuilder.UserID;
                if (!string.IsNullOrEmpty(connectionStringBuilder.Password))
                {
                    // Only the builder copy is masked for the debug log;
                    // NormalizedConnectionString keeps the real password.
                    connectionStringBuilder.Password = "*****";
                }
                LogService.Debug("NormalizedConnectionString: {0}", connectionStringBuilder.ConnectionString);
            }
            catch (Exception exception)
            {
                // The parse error text is passed on, while the parameter value is given as a mask
                // instead of the connection string.
                throw new InvalidParameterException("Connect", "*****", exception.ToString());
            }
        }

        #region String Constants

        protected const string ConnectStringIntegratedSecurityValue = "SSPI";
        protected const string ConnectStringIntegratedSecurity = "INTEGRATED SECURITY";
        /// <summary>
        /// This key is compared against the upper-cased connection string, which is why the
        /// constant itself is upper case.
        /// </summary>
        protected const string ConnectStringProvider = "PROVIDER";

        #endregion String Constants

        #region memeber

        /// <summary>
        /// These are filled by ValidateConnectionString during base construction and used in error
        /// messages and ToString.
        /// </summary>
        protected string UserId { get; private set; }
        protected string DataSource { get; private set; }
        protected string InitialCatalog { get; private set; }

        /// <summary>
        /// Used by SetDatabaseLockTimeOut when the configured lock timeout is zero or negative.
        /// </summary>
        private static readonly TimeSpan DefaultLockTimeOut = TimeSpan.FromMinutes(10);
        /// <summary>
        /// 100 ms, compared with a fixed 1 second in the Oracle configuration.
        /// </summary>
        public static readonly TimeSpan DefaultObjectLockWaitTimeQuery = TimeSpan.FromMilliseconds(100);

        #endregion

        #region SQL Server Exception Numbers

        /// <summary>
        /// SQL Server error numbers as reported by SqlException.Number; -2 is the number SqlClient
        /// reports for a client-side timeout.
        /// </summary>
        public const int TimeOutException = -2;
        public const int InvalidColumnException = 207;                  // column 'xyz' is invalid in the select list because it is not contained in either an aggregate function or the GROUP BY clause.
        public const int InvalidDatabaseObjectException = 208;
        public const int ColumnCannotBeNull = 515;                      // Cannot insert the value NULL into column 'BASELINE_NAME', table ''; column does not allow nulls. UPDATE fails.
        public const int ConstraintViolationException = 547;
        public const int BufferLatchTimeOutContinueWaitingException = 844;
        public const int BufferLatchTimeOutException = 845;
        public const int LockOutOfResourceException = 1204;             // SQL Server has run out of LOCKS! Failed to acquire locks to insert, update, or delete a row. Tune locking parameters. 
        public const int LockTimeOutException = 1222;
        public const int DeadLockVictimException = 1205;
        public const int DuplicateValueOnIndexException = 2601;
        public const int NotEnoughResourcesException = 8645;

        #endregion

        #region Sql Server TRIDK Exception Numbers

        /// <summary>
        /// These numbers are above 50000, the range SQL Server allows for user-defined errors
        /// raised by application code.
        /// </summary>
        public const int CannotDeleteHasDescendantsException = 100004;
        public const int CardInUseOnAnotherCardException = 100005;
        public const int ChildrenInUseOnAnotherCardException = 100006;
        public const int AfterDeleteNotEnoughValuesException = 100007;
        public const int AfterDeleteChildrenNotEnoughValuesException = 100008;
        public const int CannotDeleteUserReferencedByBaseline = 100020;
        public const int CannotDeleteUserReferencedByEventMonitor = 100021;

        #endregion
    }
}
