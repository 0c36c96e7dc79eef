using System.Data;
using System.Text;
using Dalvovia.RalreRa.Configuration.Database;
using Dalvovia.RalreRa.Configuration.Helpers;
using Dalvovia.RalreRa.Configuration.Interfaces;

namespace Dalvovia.RalreRa.Configuration.Setup.Folder
{
    /// <summary>
    /// Folder DAO, containing the SQLServer specific implementation of all methods.
    /// </summary>
    internal class FolderSetupDataSqlServer : FolderSetupData
    {
        public FolderSetupDataSqlServer(IDatabaseConfiguration databaseConfiguration) : base(databaseConfiguration) {}

        /// <summary>
        /// select c.card_Id "ID"
        /// from card c
        /// where c.status = ' ' and c.is_level = 3 and c.is_name = @element
        /// </summary>
        public override DataSet GetBaseFolderInformation(string element)
        {
            StringBuilder statement = new StringBuilder();
            statement.AppendLine("select c.card_id \"ID\" ");
            statement.AppendLine("from card c");
            // The filter is the same as in the Oracle statement: a single-space status, is_level 3
            // and a matching element name.
            statement.AppendLine("where c.status = ' ' and c.is_level = 3 and c.is_name = @element ");
            DatabaseParameters parameters = new DatabaseParameters();
            // In the SQL Server version the parameter name includes the @ prefix, which matches
            // the @element placeholder in the statement.
            parameters.Add(DatabaseCommand.CreateParameter("@element", element));
            DataSet dataSetResult = new DataSet();
            // Unlike the LOV query, this table name is not qualified with the schema name.
            DatabaseCommand.ExecuteQuery(statement.ToString(), dataSetResult, parameters, DatabaseCommentHelper.Generate());
            return dataSetResult;
        }
    }
}
