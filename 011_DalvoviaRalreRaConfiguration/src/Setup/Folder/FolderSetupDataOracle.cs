using System.Data;
using System.Text;
using Dalvovia.RalreRa.Configuration.Database;
using Dalvovia.RalreRa.Configuration.Helpers;
using Dalvovia.RalreRa.Configuration.Interfaces;

namespace Dalvovia.RalreRa.Configuration.Setup.Folder
{
    /// <summary>
    /// Folder DAO, containing the Oracle specific implementation of all methods.
    /// </summary>
    internal class FolderSetupDataOracle : FolderSetupData
    {
        public FolderSetupDataOracle(IDatabaseConfiguration databaseConfiguration)
            : base(databaseConfiguration)
        {
        }
        /// <summary>
        /// select c.card_Id "ID"
        /// from card c
        /// where c.status = ' ' and c.is_level = 3 and c.is_name = :element
        /// </summary>
        public override DataSet GetBaseFolderInformation(string element)
        {
            StringBuilder statement = new StringBuilder();
            statement.AppendLine("select c.card_id \"ID\" ");
            statement.AppendLine("from card c");
            // Only cards with a single-space status and is_level 3 that match the element name are
            // returned.
            statement.AppendLine("where c.status = ' ' and c.is_level = 3 and c.is_name = :element ");
            DatabaseParameters parameters = new DatabaseParameters();
            // In the Oracle version the parameter is named without a prefix, while the statement
            // text refers to it as :element.
            parameters.Add(this.DatabaseCommand.CreateParameter("element", element));
            DataSet dataSetResult = new DataSet();
            // Callers read column ID, and the quoted alias keeps that name in upper case.
            this.DatabaseCommand.ExecuteQuery(statement.ToString(), dataSetResult, parameters, DatabaseCommentHelper.Generate());
            return dataSetResult;
        }
    }
}
