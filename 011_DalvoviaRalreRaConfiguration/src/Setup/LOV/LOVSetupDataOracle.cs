using System.Data;
using System.Text;
using Dalvovia.RalreRa.Configuration.Helpers;
using Dalvovia.RalreRa.Configuration.Interfaces;

namespace Dalvovia.RalreRa.Configuration.Setup.LOV
{
    /// <summary>
    /// LOV Data Access Object, containing the Oracle specific implementation of all methods.
    /// </summary>
    internal class LOVSetupDataOracle : LOVSetupData
    {
        public LOVSetupDataOracle(IDatabaseConfiguration databaseConfiguration)
            : base(databaseConfiguration)
        {
           
        }

        /// <summary>Retrieves all lovs with their lovid and lovelement</summary>
        /// <returns>Dataset containing lovs with columns LOVID and LOVELEMENT</returns>
        public override DataSet GetLovs()
        {
            StringBuilder statement = new StringBuilder();
            // Only named domains are read, and rows come back sorted by name. Callers get a single
            // table with the columns LOVID and LOVELEMENT.
            statement.Append("select d.domain_id LOVID, d.is_name LOVELEMENT ");
            statement.Append("from domain d where d.is_name is not null ");
            statement.Append("order by d.is_name");
            DataSet dataSetResult = new DataSet();
            // The query takes no parameters, so the overload without a parameter collection is
            // used.
            DatabaseCommand.ExecuteQuery(statement.ToString(), dataSetResult, DatabaseCommentHelper.Generate());
            return dataSetResult;
        }

    }
}
