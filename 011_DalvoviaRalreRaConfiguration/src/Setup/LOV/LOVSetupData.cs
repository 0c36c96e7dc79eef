/*
 * Abstract source of LOV rows; a subclass supplies GetLovs, whose LOVID and LOVELEMENT columns
 * LOVSetup reads.
 */
using System.Data;
using Dalvovia.RalreRa.Configuration.Database;
using Dalvovia.RalreRa.Configuration.Interfaces;

namespace Dalvovia.RalreRa.Configuration.Setup.LOV
{
    public abstract class LOVSetupData : BaseData
    {
        public abstract DataSet GetLovs();

        protected LOVSetupData(IDatabaseConfiguration databaseConfiguration) : base(databaseConfiguration)
        {
        }
    }
}
