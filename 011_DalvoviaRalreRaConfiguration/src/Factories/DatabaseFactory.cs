/*
 * Chooses the Oracle or SQL Server implementation of the database configuration and of the card
 * type field, LOV, folder and privilege setup data from a BaseDatabaseType value. The first method
 * takes the type directly, together with the connect string and registry setup. The four setup
 * methods take an IDatabaseConfiguration and read its BaseDatabaseType, so each object they build
 * matches that configuration's database. Each method has its own switch, so another database type
 * needs a case in all five; until then any other value ends in NotImplementedException.
 */
using System;

using Dalvovia.RalreRa.Configuration.Common;
using Dalvovia.RalreRa.Configuration.Database;
using Dalvovia.RalreRa.Configuration.Interfaces;
using Dalvovia.RalreRa.Configuration.Setup.Folder;
using Dalvovia.RalreRa.Configuration.Setup.LOV;
using Dalvovia.RalreRa.Configuration.Setup.Privilege;
using Dalvovia.RalreRa.Configuration.Setup.CardTypeSetup;


namespace Dalvovia.RalreRa.Configuration.Factories
{
    /// <summary>
    /// DatabaseFactory class.
    /// </summary>
    internal static class DatabaseFactory
    {
        /// <summary>
        /// Provides a Database Configuration.
        /// </summary>
        internal static DatabaseConfiguration GenerateDatabaseConfiguration(BaseDatabaseType databaseType, string connectString, IRegistrySetup registrySetup)
        {
            // connectString and registrySetup are passed unchanged to the chosen constructor;
            // nothing is checked here.
            switch (databaseType)
            {
                case BaseDatabaseType.Oracle:
                    return new DatabaseConfigurationOracle(connectString, registrySetup);
                case BaseDatabaseType.SQLServer:
                    return new DatabaseConfigurationSqlServer(connectString, registrySetup);
                // Any value other than Oracle or SQLServer lands here, and the message names it
                // through the enum's ToString so the unmatched type shows up in the exception.
                default:
                    throw new NotImplementedException(string.Format("Unknown database type {0}", databaseType));
            }
        }

        /// <summary>
        /// Provides a CardTypeFieldSetupData collection.
        /// </summary>
        internal static CardTypeFieldSetupData GenerateFieldSetupData(IDatabaseConfiguration databaseConfiguration)
        {
            // The branch comes from the configuration object rather than from a parameter, so the
            // setup data always targets the same database type as that configuration.
            switch (databaseConfiguration.BaseDatabaseType)
            {
                case BaseDatabaseType.Oracle:
                    return new CardTypeFieldSetupDataOracle(databaseConfiguration);
                case BaseDatabaseType.SQLServer:
                    return new CardTypeFieldSetupDataSqlServer(databaseConfiguration);
                // Same fallback as above: a configuration whose BaseDatabaseType is neither Oracle
                // nor SQLServer cannot get card type field setup data, and the call throws.
                default:
                    throw new NotImplementedException(string.Format("Unknown database type {0}", databaseConfiguration.BaseDatabaseType));
            }
        }

        /// <summary>
        /// Provides a LOVSetupData collection.
        /// </summary>
        internal static LOVSetupData GenerateLOVSetupData(IDatabaseConfiguration databaseConfiguration)
        {
            // Same two-way choice as the other setup methods; the returned LOV setup data keeps
            // the configuration it was built from.
            switch (databaseConfiguration.BaseDatabaseType)
            {
                case BaseDatabaseType.Oracle:
                    return new LOVSetupDataOracle(databaseConfiguration);
                case BaseDatabaseType.SQLServer:
                    return new LOVSetupDataSqlServer(databaseConfiguration);
                default:
                    throw new NotImplementedException(string.Format("Unknown database type {0}", databaseConfiguration.BaseDatabaseType));
            }
        }

        /// <summary>
        /// Provides a FolderSetupData collection.
        /// </summary>
        internal static FolderSetupData GenerateFolderSetupData(IDatabaseConfiguration databaseConfiguration)
        {
            switch (databaseConfiguration.BaseDatabaseType)
            {
                case BaseDatabaseType.Oracle:
                    return new FolderSetupDataOracle(databaseConfiguration);
                case BaseDatabaseType.SQLServer:
                    return new FolderSetupDataSqlServer(databaseConfiguration);
                default:
                    throw new NotImplementedException(string.Format("Unknown database type {0}", databaseConfiguration.BaseDatabaseType));
            }
        }

        /// <summary>
        /// Provides a PrivilegeSetupData collection.
        /// </summary>
        internal static PrivilegeSetupData GeneratePrivilegeSetupData(IDatabaseConfiguration databaseConfiguration)
        {
            // Privilege setup data follows the same pattern, so a new database type must also be
            // added here.
            switch (databaseConfiguration.BaseDatabaseType)
            {
                case BaseDatabaseType.Oracle:
                    return new PrivilegeSetupDataOracle(databaseConfiguration);
                case BaseDatabaseType.SQLServer:
                    return new PrivilegeSetupDataSqlServer(databaseConfiguration);
                default:
                    throw new NotImplementedException(string.Format("Unknown database type {0}", databaseConfiguration.BaseDatabaseType));
            }
        }
    }
}
