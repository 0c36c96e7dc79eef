using Dalvovia.RalreRa.Configuration.Interfaces;
using Dalvovia.Utilities.Logging;
using System;

namespace Dalvovia.RalreRa.Configuration.Database
{
    /// <summary>
    /// Base Data class
    /// </summary>
    public abstract class BaseData
    {
        /// <summary>
        /// The DatabaseCommand object querying the database
        /// </summary>
        protected DatabaseCommand DatabaseCommand { get; }
        /// <summary>
        /// The DatabaseConfiguration object querying the database
        /// </summary>
        protected IDatabaseConfiguration DatabaseConfiguration { get; }

        /// <summary>
        /// The log service that allows for the log message to arrive in the right container
        /// </summary>
        protected ILogService LogService { get; }

        /// <summary>
        /// The log service that allows for the log message to arrive in the right container
        /// </summary>
        [Obsolete("Use property LogService instead.")]
        protected ILogService _logService { get => this.LogService; }

        /// <summary>
        /// Internal data class used to communicate with the database 
        /// <remarks>make sure the given databaseConfiguration is the correct one</remarks>
        /// </summary>
        /// <param name="databaseConfiguration">data class can work with</param>
        /// <param name="logService">logging service</param>
        protected BaseData(IDatabaseConfiguration databaseConfiguration, ILogService logService)
        {
            // The command is created from the configuration before either is stored, so a null
            // databaseConfiguration throws a NullReferenceException here, before any field is set.
            this.DatabaseCommand = databaseConfiguration.GenerateDatabaseCommand();
            // The command and the configuration come from the same object. Passing the
            // configuration of another database gives a command that does not match that vendor.
            this.DatabaseConfiguration = databaseConfiguration;
            this.LogService = logService;
        }

        /// <summary>
        /// Internal data class used to communicate with the database 
        /// <remarks>make sure the given databaseConfiguration is the correct one</remarks>
        /// </summary>
        /// <param name="databaseConfiguration">data class can work with</param>
        protected BaseData(IDatabaseConfiguration databaseConfiguration) 
            : this(databaseConfiguration, Dalvovia.Utilities.Logging.LogService.Create())
        {
        }
    }
}
