/*
 * Abstract data access for looking up users by card id, user name or external id, returning
 * DataSets. Create picks the Oracle or the SQL Server implementation from the database type.
 */
using System.Data;

namespace Dalvovia.RalreRa.Core
{
    internal abstract class UserContextData : Base.BaseCoreData
    {
        public abstract DataSet ValidateUser(long cardId);
        public abstract DataSet GetUserInformation(string username);
        public abstract DataSet FindUser(string externalId);

        public static UserContextData Create()
        {
            if (IsOracleDatabase(null))
                return new UserContextDataOracle();
            else
                return new UserContextDataSqlServer();
        }
    }//end class
}//end namespace
