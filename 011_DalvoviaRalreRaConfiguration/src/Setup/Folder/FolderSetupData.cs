using System.Data;
using Dalvovia.RalreRa.Configuration.Database;
using Dalvovia.RalreRa.Configuration.Interfaces;

namespace Dalvovia.RalreRa.Configuration.Setup.Folder
{
    /// <summary>
    /// <see cref="DataAccessObject">DataAccessObject</see> for folder setup access methods.
    /// </summary>
    public abstract class FolderSetupData : BaseData
    {
        /// <summary>Retrieve FOLDERID information for the specified element.</summary>
        public abstract DataSet GetBaseFolderInformation(string element);

        /// <summary>Default Constructor</summary>
        /// <param name="databaseConfiguration">The database configuration.</param>
        protected FolderSetupData(IDatabaseConfiguration databaseConfiguration)
            : base(databaseConfiguration)
        {
        }
    }
}
