using System.Data;
using System.Text;
using Dalvovia.RalreRa.Configuration.Helpers;
using Dalvovia.RalreRa.Configuration.Interfaces;

namespace Dalvovia.RalreRa.Configuration.Setup.LOV
{
    /// <summary>
    /// LOV Data Access Object, containing the SQLServer specific implementation of all methods.
    /// </summary>
    internal class LOVSetupDataSqlServer : LOVSetupData
    {
        public LOVSetupDataSqlServer(IDatabaseConfiguration databaseConfiguration)
            : base(databaseConfiguration)
        {
           
        }

        /// <summary>Retrieves all lovs with their lovid and lovelement</summary>
        /// <returns>Dataset containing lovs with columns LOVID and LOVELEMENT</returns>
        public override DataSet GetLovs()
        {
            StringBuilder statement = new StringBuilder();
            statement.Append("select d.domain_id LOVID, d.is_name LOVELEMENT ");
            // The table is qualified with the configured schema name and read under read-committed
            // locking. Unnamed domains are left out of the result.
            statement.Append("from " + this.DatabaseCommand.SchemaName + ".domain d with (readcommitted) ");
            statement.Append("where d.is_name is not null and d.is_name <> '' ");
            statement.Append("order by d.is_name");
            DataSet dataSetResult = new DataSet();
            // The result has the same column aliases as the Oracle query, so callers can read
            // either one the same way.
            DatabaseCommand.ExecuteQuery(statement.ToString(), dataSetResult, DatabaseCommentHelper.Generate());
            return dataSetResult;
        }

    }
}
