/*
 * Builds the LOV lookup from a data set of LOV rows and forwards element and id lookups to it.
 * Definitions are loaded once, in the constructor. The internal constructor first fetches the rows
 * through DatabaseFactory.
 */
using System.Data;
using Dalvovia.RalreRa.Configuration.Database;
using Dalvovia.RalreRa.Configuration.Factories;
using Dalvovia.RalreRa.Configuration.Interfaces;
using Dalvovia.Utilities.Common;

namespace Dalvovia.RalreRa.Configuration.Setup.LOV
{
    public class LOVSetup : ILOVSetup
    {
        public LOVDefinitions LovDefinitions { get; }

        public LOVDefinition this[string element]
        {
            get
            {
                return LovDefinitions[element];
            }
        }

        public LOVDefinition this[long id]
        {
            get
            {
                return LovDefinitions[id];
            }
        }

        internal LOVSetup(IDatabaseConfiguration databaseConfiguration) : this(DatabaseFactory.GenerateLOVSetupData(databaseConfiguration))
        {
        }

        public LOVSetup(LOVSetupData lovSetupData)
        {
            LovDefinitions = new LOVDefinitions();
            InitializeLovDefinitions(lovSetupData);
        }

        private void InitializeLovDefinitions(LOVSetupData lovSetupData)
        {
            // If the data set fails validation, the lookup stays empty and every later indexer
            // call throws InvalidObjectException.
            if (!DatabaseCommand.ValidateDataSet(lovSetupData.GetLovs(), out DataColumnCollection columns, out DataRowCollection rows))
            {
                return;
            }
            foreach (DataRow row in rows)
            {
                string element = row["LOVELEMENT"].ToString();
                // Each row needs LOVELEMENT and LOVID columns; a repeated element throws from
                // LOVDefinitions.Add.
                LovDefinitions.Add(new LOVDefinition(IshConverter.ToLong("LovId", row["LOVID"]), element));
            }
        }
    }
}
