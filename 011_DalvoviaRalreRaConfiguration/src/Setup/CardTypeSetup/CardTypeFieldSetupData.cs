using System.Data;
using Dalvovia.RalreRa.Configuration.Interfaces;
using Dalvovia.RalreRa.Configuration.Setup.LOV;
using Dalvovia.Utilities.Common;

namespace Dalvovia.RalreRa.Configuration.Setup.CardTypeSetup
{
    /// <summary>
    /// <see cref="DataAccessObject">DataAccessObject</see> for field setup access methods.
    /// </summary>
    internal abstract class CardTypeFieldSetupData : Database.BaseData
    {
        /// <summary>
        /// Create a new instance of data connections.
        /// </summary>
        protected CardTypeFieldSetupData(IDatabaseConfiguration databaseConfiguration) : base(databaseConfiguration) {}

        /// <summary>
        /// Retrieve cardtype information.
        /// </summary>
        public abstract DataSet GetCardTypes();

        /// <summary>
        /// Retrieve the fields related to cardtypes
        /// </summary>
        public abstract DataSet GetCardTypeFields();

        /// <summary>
        /// Retrieve the possible member cardtypes of the fields
        /// </summary>
        public abstract DataSet GetPossibleMembers();

        /// <summary>
        /// Retrieve the Metadataset based on the indexable identificator.
        /// </summary>
        protected abstract DataSet GetFields(long indexableId);

        /// <summary>
        /// Retrieve the indexable identification based on its class.
        /// </summary>
        protected abstract DataSet GetIndexableId(long lovId);

        /// <summary>Retrieve the DataSet containing all field information.</summary>
        /// <param name="projectConfiguration">Project configurations.</param>
        public DataSet GetFields(IProjectConfiguration projectConfiguration)
        {
            // The indexable class is found through the LOV named FIELD_CLASS. If it has no rows,
            // that counts as a setup failure and throws.
            if (!Database.DatabaseCommand.ValidateDataSet(GetIndexableId(projectConfiguration.GetLOVDefinition("FIELD_CLASS").Id), out _, out DataRowCollection dataRowCollectionIndexableId))
            {
                throw new SystemFailureException("There should be a class 'INDEX'");
            }
            // Only the first row is used, and it must have an INDEXABLEID column.
            long indexableId = IshConverter.ToLong("IndexableId", dataRowCollectionIndexableId[0]["INDEXABLEID"]);
            return GetFields(indexableId);
        }

        /// <summary>Retrieve the DataSet containing all field information.</summary>
        public DataSet GetFields(ILOVSetup lovSetup)
        {
            // This does the same work as the project-configuration overload, but the FIELD_CLASS
            // definition is looked up by name in lovSetup.
            if (!Database.DatabaseCommand.ValidateDataSet(GetIndexableId(lovSetup.LovDefinitions["FIELD_CLASS"].Id), out _, out DataRowCollection dataRowCollectionIndexableId))
            {
                throw new SystemFailureException("There should be a class 'INDEX'");
            }
            long indexableId = IshConverter.ToLong("IndexableId", dataRowCollectionIndexableId[0]["INDEXABLEID"]);
            return GetFields(indexableId);
        }
    }
}
