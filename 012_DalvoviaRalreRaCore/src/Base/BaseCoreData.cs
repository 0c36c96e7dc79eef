/*
 * Gives the core's data access classes a database configuration and a way to tell Oracle from
 * other database types. Each constructor passes a DatabaseConfiguration to BaseData: the
 * parameterized one takes it from the given project configuration, and the parameterless one takes
 * it from ProjectConfiguration.Current. The static size limits are shared by all subclasses.
 */
using System.Runtime.CompilerServices;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Database;
using Dalvovia.RalreRa.Configuration.Setup.Table;
using Dalvovia.Utilities.Logging;




namespace Dalvovia.RalreRa.Core.Base
{
    /// <summary>
    /// Base class for the data access classes of the core
    /// </summary>
    internal abstract class BaseCoreData : BaseData
    {
        readonly protected static int MaximumInStringColumn = 1400;
        readonly protected static byte DefaultDecimalLength = 10;
        readonly protected static byte MaximumSizeDateValue = 50;
        readonly protected static byte MaximumSizeNumberValue = 38;
        readonly protected static byte MaximumScaleNumberValue = 10;
        readonly protected static int MaximumInRootword = 255;
        readonly protected static int MaximumNumberOfElementsInINCLAUSE = 999;

        protected BaseCoreData(Configuration.Interfaces.IProjectConfiguration projectConfiguration)
            : base(projectConfiguration.DatabaseConfiguration)
        {
        }

        protected BaseCoreData()
            : base(ProjectConfiguration.Current.DatabaseConfiguration)
        {
        }

        /// <summary>
        /// A null argument falls back to ProjectConfiguration.Current, so callers without a project
        /// configuration at hand can pass null, as the event monitor factory does.
        /// </summary>
        protected static bool IsOracleDatabase(Configuration.Interfaces.IProjectConfiguration projectConfiguration = null)
        {
            return (projectConfiguration ?? ProjectConfiguration.Current).DatabaseConfiguration.BaseDatabaseType == BaseDatabaseType.Oracle;
        }
    }
}
