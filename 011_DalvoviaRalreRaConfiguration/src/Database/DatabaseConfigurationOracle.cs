/*
 * Oracle form of the database configuration. It sets Oracle limits and SQL fragments, opens
 * OracleConnection objects with retries, and records the data type of the PAGE_FILE column. During
 * the base constructor the overrides normalize the connection string by dropping a PROVIDER key,
 * store the data source and user id, and force LockTimeOut to zero. The constructor body then sets
 * defaults and queries the page file type through DatabaseCommandOracle. GenerateConnection loops
 * over TryGenerateConnection, which turns a failure into a message, and between attempts it may
 * rewrite NormalizedConnectionString so that Validate Connection is enabled.
 */
using Microsoft.Extensions.Options;
using System;
using System.Data;
using System.Globalization;
using System.Threading;
using Dalvovia.RalreRa.Configuration.Helpers;
using Dalvovia.RalreRa.Configuration.Interfaces;
using Dalvovia.RalreRa.Configuration.Options;
using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Configuration.Database
{
    public class DatabaseConfigurationOracle : DatabaseConfiguration
    {
        private const string StandardSchemaName = "";
        private const string BlobDataType = "BLOB";

        //assumption:200tabs+7lov's+max100character=1330
        private const int DefaultMaximumInputParameterLength = 1330;
        private const int DefaultTotalNumberOfLists = 12;
        private const int DefaultUpdateBatchSize = 100;
        private const string ConnectStringProvider = "PROVIDER";

        public DatabaseConfigurationOracle(string connectionString, IRegistrySetup registrySetup)
            : base(BaseDatabaseType.Oracle, connectionString, registrySetup)
        {
            // GetDataTypePageFile runs last because it issues a query through a command built on
            // this configuration, which must already hold its connection string and defaults.
            Initialize();
            GetDataTypePageFile();
        }

        public DatabaseConfigurationOracle(IOptionsMonitor<DatabaseOptions> databaseOptionsMonitor)
            : base(databaseOptionsMonitor)
        {
            Initialize();
            GetDataTypePageFile();
        }

        /// <summary>
        /// Tries await GenerateConnection retries times
        /// </summary>
        /// <param name="openConnection"></param>
        /// <returns></returns>
        /// <remarks>Always it will connect, sometimes the connection is actually returned</remarks>
        internal Oracle.ManagedDataAccess.Client.OracleConnection GenerateConnection(bool openConnection)
        {
            // The data source in this message was captured by ValidateConnectionString during base
            // construction.
            string standardErrorMessage = "Establishing a connection to \"" + this._dataSource + "\" failed";
            // Worked case with ConnectionRetries 3: attempts 0 and 1 log a warning and sleep after
            // failing, and attempt 2 throws DBNoConnectionException with the last failure message.
            // A value of 0 skips the loop, and the final throw then carries no detail.
            for (int i = 0; i < this.ConnectionRetries; i++)
            {
                DateTime start = DateTime.UtcNow;
                Oracle.ManagedDataAccess.Client.OracleConnection result;
                string exceptionMessage;
                if (this.TryGenerateConnection(openConnection, out result, out exceptionMessage))
                {
                    return result;
                }
                else
                {
                    // Elapsed time of this single attempt, used only in the warning text.
                    int elapsed = Convert.ToInt32(DateTime.UtcNow.Subtract(start).TotalMilliseconds);
                    if (i + 1 >= this.ConnectionRetries)
                    {
                        throw new DBNoConnectionException(standardErrorMessage + ": " + exceptionMessage);
                    }
                    else
                    {
                        LogService.Warn(standardErrorMessage + " after " + elapsed.ToString(CultureInfo.InvariantCulture) +
                            "ms with: " + exceptionMessage + ". . GenerateConnection will retry after " + this.ConnectionLoopSleepTime.ToString() + "ms");
                        // From Oracle.ManagedDataAccess it seems that newer builds by default prefer a more efficient connection pool
                        // which avoids the Validate Connection Property. Due to the fact that we do not see the configured value ValidateConnection=true reflected in our logging 
                        // I'll add it automatically while opening the connection
                        try
                        {
                            // A change made here persists in NormalizedConnectionString, so every
                            // later attempt and later call on this instance uses the string with
                            // Validate Connection on. The warning therefore appears only once,
                            // because the flag is already set afterwards.
                            var builder = new Oracle.ManagedDataAccess.Client.OracleConnectionStringBuilder(this.NormalizedConnectionString);
                            if (!builder.ValidateConnection)
                            {
                                LogService.Warn("Switching to a connection string with 'Validate Connection' enabled to enforce valid connections in the connection pool. Potentially caused by unresponsiveness of the environment/network/data");
                                builder.ValidateConnection = true;
                                this.NormalizedConnectionString = builder.ToString();
                            }
                        }
                        catch
                        {
                            // do-nothing, any issues will pop up later on, esle where
                        }
                        // Blocks the calling thread for ConnectionLoopSleepTime before the next
                        // attempt.
                        Thread.Sleep(this.ConnectionLoopSleepTime);
                    }
                }
            }
            throw new DBNoConnectionException(standardErrorMessage);
        }

        public override string GetNormalizedConnectionString()
        {
            return this.NormalizedConnectionString;
        }

        public override DatabaseCommand GenerateDatabaseCommand()
        {
            return new DatabaseCommandOracle(this);
        }

        /// <summary>
        /// Uses an exact, case-sensitive comparison with "BLOB"; both the initial value and the
        /// failure fallback make this return true.
        /// </summary>
        public bool IsPageFileBlobDataType()
        {
            return _pageFileDataType == BlobDataType;
        }

        public override string ToString()
        {
            // Shows only the data source and the user id, not the password.
            return "[][" + this._dataSource + "][" + this._userId + "]";
        }

        /// <summary>
        /// Oracle defaults: empty schema name, 1330-character input parameters, 12 lists, backslash
        /// escape and batches of 100. CollateSyntax is not set, so it stays null.
        /// </summary>
        private void Initialize()
        {
            this.SchemaName = StandardSchemaName;
            this.MaximumInputParameterLength = DefaultMaximumInputParameterLength;
            this.TotalNumberOfLists = DefaultTotalNumberOfLists;
            this.EscapeSyntax = " escape '" + StandardEscapeCharacter + "' ";
            this.UpdateBatchSize = DefaultUpdateBatchSize;
        }

        /// <summary>
        /// Attempts await a <see cref="Oracle.ManagedDataAccess.Client.OracleConnection"/>
        /// </summary>
        /// <param name="openConnection"></param>
        /// <param name="oracleConnection"></param>
        /// <param name="exceptionMessage"></param>
        /// <returns></returns>
        private bool TryGenerateConnection(bool openConnection, out Oracle.ManagedDataAccess.Client.OracleConnection oracleConnection, out string exceptionMessage)
        {
            try
            {
                // With openConnection false the connection is only constructed, so only errors
                // raised by the constructor are caught here.
                oracleConnection = new Oracle.ManagedDataAccess.Client.OracleConnection(this.NormalizedConnectionString);
                if (openConnection) oracleConnection.Open();
                exceptionMessage = string.Empty;
                return true;
            }
            catch (Oracle.ManagedDataAccess.Client.OracleException oracleException)
            {
                // If GetOracleExceptionMessage throws SystemFailureException, that exception
                // leaves this handler and is not caught by the general handler below, so it ends
                // the retry loop at once.
                exceptionMessage = GetOracleExceptionMessage(oracleException);
                oracleConnection = null;
                return false;
            }
            catch (Exception exception)
            {
                oracleConnection = null;
                exceptionMessage = exception.Message;
                return false;
            }
        }

        /// <summary>
        /// Builds "message [errNr:number]". An OracleException with no Errors is treated as a
        /// system failure: it is logged as fatal and thrown instead of a message being returned.
        /// </summary>
        private string GetOracleExceptionMessage(Oracle.ManagedDataAccess.Client.OracleException oracleException)
        {
            if (oracleException.Errors == null || oracleException.Errors.Count == 0)
            {
                SystemFailureException exception = new SystemFailureException(oracleException, "The OracleException contains no errors");
                LogService.FatalException(null, exception);
                throw exception;
            }
            try
            {
                return oracleException.Message + " [errNr:" + oracleException.Number + "]";
            }
            catch (Exception exception)
            {
                LogService.ErrorException(null, exception);
                SystemFailureException failure = new SystemFailureException(oracleException, "OracleException contains no error message or no error number");
                LogService.FatalException(null, failure);
                throw failure;
            }
        }

        /// <summary>
        /// Retrieves the data type of the page file column, falling back to BLOB
        /// </summary>
        private void GetDataTypePageFile()
        {
            try
            {
                // Reads the column type from user_tab_columns, which covers only the connecting
                // user's own tables.
                DataSet queryDataSet = new DataSet();
                DatabaseCommandOracle databaseCommand = new DatabaseCommandOracle(this);
                // Retrieve the DataType of the Page_File column of the All_Pages table (could have been modified by TRIDK)
                databaseCommand.ExecuteQuery("select data_type from user_tab_columns where table_name='ALL_PAGES' and column_name='PAGE_FILE'", queryDataSet, DatabaseCommentHelper.Generate());
                // Rows[0] throws when no row matches; the catch below turns that, a missing table
                // or any connection failure into the BLOB fallback.
                this._pageFileDataType = queryDataSet.Tables[0].Rows[0]["DATA_TYPE"].ToString();
            }
            catch (Exception exception)
            {
                // The failure is logged only at debug level, and the BLOB default is stored so
                // IsPageFileBlobDataType still answers.
                LogService.DebugException("Getting PageFileDataType failed", exception);
                this._pageFileDataType = BlobDataType;
            }
        }

        protected override void SetDatabaseCommandTimeOut(TimeSpan databaseCommandTimeOut)
        {
            // Zero or negative input selects DefaultValues.Database.CommandTimeOut. For example,
            // the registry default of 0 minutes gives that default, while 10 minutes stays 10
            // minutes.
            this.CommandTimeOut = databaseCommandTimeOut > TimeSpan.Zero ?
                databaseCommandTimeOut :
                DefaultValues.Database.CommandTimeOut;

            LogService.Info($"databaseCommandTimeOut[{this.CommandTimeOut}]");
        }

        protected override void SetDatabaseLockTimeOut(TimeSpan databaseLockTimeOut)
        {
            // The argument is ignored, and zero passes the LockTimeOut setter because the base
            // type here is Oracle.
            this.LockTimeOut = TimeSpan.Zero; // there is no lock time out for Oracle connections
        }

        protected override string InitializeNormalizedConnectionString()
        {
            // Substring test on the whole upper-cased string: if PROVIDER appears anywhere, the
            // string is rebuilt by NormalizeConnection without that key; otherwise it is returned
            // unchanged.
            if (!this.ConnectionString.ToUpper().Contains(ConnectStringProvider))
            {
                return this.ConnectionString;
            }
            return NormalizeConnection(this.ConnectionString, ConnectStringProvider);
        }

        protected override void ValidateConnectionString()
        {
            try
            {
                // Parsing with OracleConnectionStringBuilder both validates the string and
                // captures DataSource and UserID for messages and ToString.
                Oracle.ManagedDataAccess.Client.OracleConnectionStringBuilder connectionStringBuilder = new Oracle.ManagedDataAccess.Client.OracleConnectionStringBuilder(this.NormalizedConnectionString);
                this._dataSource = connectionStringBuilder.DataSource;
                this._userId = connectionStringBuilder.UserID;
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

        /// <summary>
        /// A fixed 1 second, compared with 100 ms in the SQL Server configuration.
        /// </summary>
        public static TimeSpan DefaultObjectLockWaitTimeQuery { get { return TimeSpan.FromSeconds(1); } }
        private string _userId;
        private string _dataSource;
        /// <summary>
        /// Starts as BLOB, and field initializers run before the base constructor, so the field
        /// already has a value when construction begins.
        /// </summary>
        private string _pageFileDataType = BlobDataType;

        #region Oracle Exception Numbers

        /// <summary>
        /// Oracle error numbers as positive ORA codes, so that ORA-00001 is 1; they are compared
        /// against an exception's error number.
        /// </summary>
        public const int DuplicateValueOnIndexException = 1;                           // unique constraint (%s.%s) violated
        public const int ResourceBusyAndNOWAITSpecifiedException = 54;                  // resource busy and acquire with NOWAIT specified
        public const int DeadLockOnResourceException = 60;
        public const int InvalidColumnException = 904;
        public const int InvalidTableException = 942;
        public const int ConstraintViolationException = 2292;
        public const int DistributedTransactionTimeOut = 2049;                          // Oracle.DataAccess.Client.OracleException: ORA-02049: timeout: distributed transaction waiting for lock
        public const int ResourceBusyAndWAITTimeoutExpiredException = 30006;            // resource busy; acquire with WAIT timeout expired
        #endregion
        #region TRIDK Exception Numbers      
        //SYSTEM
        public const int TridkGeneralException = 20001;
        /// <summary>
        /// These numbers lie in the 20000 to 20999 range that Oracle reserves for errors raised by
        /// application code.
        /// </summary>
        public const int MinNoOfValuesException = 20002;                                // minNoOfValues
        public const int CardIsInUseException = 20003;                                  // card is in use
        public const int InstallCrawlerFailedException = 20004;                         // install crawler failed
        public const int DeleteCardFailedException = 20005;                             // delete card failed        
        #endregion
    }
}
