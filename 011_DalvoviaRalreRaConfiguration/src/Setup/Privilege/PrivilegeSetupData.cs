/*
 * Supplies the raw privilege rows for PrivilegeSetup from either Oracle or SQL Server. The
 * abstract class fixes two queries: every privilege held by cards of the user role card type, and
 * a single privilege value found by element name. The two subclasses run the same joins and column
 * aliases. They differ in bind syntax (:name versus @name), in the schema prefix on table names
 * and in the readcommitted table hints on SQL Server. Both return a DataSet filled by
 * DatabaseCommand.ExecuteQuery.
 */
using Dalvovia.RalreRa.Configuration.Database;
using Dalvovia.RalreRa.Configuration.Interfaces;
using System.Data;
using System.Text;

namespace Dalvovia.RalreRa.Configuration.Setup.Privilege
{
    public abstract class PrivilegeSetupData : BaseData
    {
        /// <summary>
        /// Rows carry UserRoleId, LOVID, ID, ELEMENT, VALUE, ROOTWORD, ISACTIVE and DESCRIPTION;
        /// PrivilegeSetup reads these by name, so the aliases in overrides must match.
        /// </summary>
        public abstract DataSet GetPrivileges(long userRoleCardTypeId, long privilegeLovId, long privilegesFieldId);

        /// <summary>
        /// Returns rows for the named element within the given LOV, with the same columns except
        /// UserRoleId.
        /// </summary>
        public abstract DataSet GetPrivilegeLovValue(long privilegeLovId, string privilegeElementName);

        protected PrivilegeSetupData(IDatabaseConfiguration databaseConfiguration) : base(databaseConfiguration) { }
    }

    internal class PrivilegeSetupDataOracle : PrivilegeSetupData
    {
        public PrivilegeSetupDataOracle(IDatabaseConfiguration databaseConfiguration) : base(databaseConfiguration) { }

        public override DataSet GetPrivileges(long userRoleCardTypeId, long privilegeLovId, long privilegesFieldId)
        {
            var sql = new StringBuilder();

            // These aliases are the column names PrivilegeSetup.CreateLovValue reads; renaming one
            // breaks that mapping.
            sql.AppendLine("select c.is_name UserRoleId, av.domain_id LOVID, av.value_id ID, av.is_name ELEMENT, pv.value VALUE, pv.rootword ROOTWORD, av.active ISACTIVE, pv.description DESCRIPTION ");
            // Join path: a card of the role type, its domain_values entry for the privileges
            // field, the all_values row that entry points to, and that value's permitted_values
            // text.
            sql.AppendLine("from card c, domain_values dv, all_values av, PERMITTED_VALUES pv");
            sql.AppendLine("where c.TYPE_CARD_ID = :cardTypeId and av.DOMAIN_ID = :domainId and pv.DOMAIN_ID = :domainId ");
            sql.AppendLine("and c.CARD_ID = dv.CARD_ID and dv.FIELD_ID = :fieldId ");
            // Filtering pv.LNG_ID to a single id limits the text columns to one language per
            // value.
            sql.AppendLine("and dv.VALUE = av.VALUE_ID and pv.VALUE_ID = av.VALUE_ID and pv.LNG_ID = :LngId ");
            // Ordered by role name, so the rows for one role are adjacent.
            sql.AppendLine("order by c.is_name ");

            var oracleParameters = new DatabaseParameters();
            // Oracle parameter names carry no prefix, matching the :name placeholders in the
            // statement.
            oracleParameters.Add(DatabaseCommand.CreateParameter("cardTypeId", userRoleCardTypeId));
            oracleParameters.Add(DatabaseCommand.CreateParameter("domainId", privilegeLovId));
            oracleParameters.Add(DatabaseCommand.CreateParameter("fieldId", privilegesFieldId));
            // The language id is the literal 1, passed as a long.
            oracleParameters.Add(DatabaseCommand.CreateParameter("LngId", 1L));

            var data = new DataSet();
            DatabaseCommand.ExecuteQuery(sql.ToString(), data, oracleParameters, Helpers.DatabaseCommentHelper.Generate());
            return data;
        }

        public override DataSet GetPrivilegeLovValue(long privilegeLovId, string privilegeElementName)
        {
            var dbQuery = new DatabaseQuery();

            // Same aliases as GetPrivileges minus UserRoleId, so CreateLovValue can read either
            // result.
            dbQuery.Select.Append("av.domain_id LOVID, av.value_id ID, av.is_name ELEMENT, pv.value VALUE, pv.rootword ROOTWORD, av.active ISACTIVE, pv.description DESCRIPTION ");
            dbQuery.From.Append("all_values av, permitted_values pv ");
            dbQuery.Where.AppendLine("av.value_id = pv.value_id and av.domain_id = pv.domain_id ");
            // Both tables are restricted to the LOV and joined on value_id and domain_id, so the
            // element name only matches within this LOV.
            dbQuery.Where.Append("and av.domain_id = :LovId and pv.domain_id = av.domain_id and pv.lng_id = :LngId ");
            dbQuery.Where.Append("and av.is_name = :Value ");
            // Parameters are attached to the builder's Where clause rather than passed separately,
            // as GetPrivileges does.
            dbQuery.Where.DatabaseParameters.Add(DatabaseCommand.CreateParameter("Value", privilegeElementName));
            dbQuery.Where.DatabaseParameters.Add(DatabaseCommand.CreateParameter("LovId", privilegeLovId));
            dbQuery.Where.DatabaseParameters.Add(DatabaseCommand.CreateParameter("LngId", 1L));

            var data = new DataSet();
            DatabaseCommand.ExecuteQuery(dbQuery, data, Helpers.DatabaseCommentHelper.Generate());
            return data;
        }
    }

    internal class PrivilegeSetupDataSqlServer : PrivilegeSetupData
    {
        public PrivilegeSetupDataSqlServer(IDatabaseConfiguration databaseConfiguration) : base(databaseConfiguration) { }

        public override DataSet GetPrivileges(long userRoleCardTypeId, long privilegeLovId, long privilegesFieldId)
        {
            var sql = new StringBuilder();

            sql.AppendLine("select c.is_name UserRoleId, av.domain_id LOVID, av.value_id ID, av.is_name ELEMENT, pv.value VALUE, pv.rootword ROOTWORD, av.active ISACTIVE, pv.description DESCRIPTION ");
            // Table names are qualified with DatabaseCommand.SchemaName, unlike the Oracle text.
            sql.AppendLine("from " + DatabaseCommand.SchemaName + ".card c, " + DatabaseCommand.SchemaName + ".domain_values dv, " + DatabaseCommand.SchemaName + ".all_values av, " + DatabaseCommand.SchemaName + ".PERMITTED_VALUES pv");
            sql.AppendLine("where c.TYPE_CARD_ID = @cardTypeId and av.DOMAIN_ID = @domainId and pv.DOMAIN_ID = @domainId ");
            sql.AppendLine("and c.CARD_ID = dv.CARD_ID and dv.FIELD_ID = @fieldId ");
            sql.AppendLine("and dv.VALUE = av.VALUE_ID and pv.VALUE_ID = av.VALUE_ID and pv.LNG_ID = @LngId ");
            sql.AppendLine("order by c.is_name ");

            var databaseParameters = new DatabaseParameters();
            // SQL Server parameter names include the @ prefix used in the statement.
            databaseParameters.Add(DatabaseCommand.CreateParameter("@cardTypeId", userRoleCardTypeId));
            databaseParameters.Add(DatabaseCommand.CreateParameter("@domainId", privilegeLovId));
            databaseParameters.Add(DatabaseCommand.CreateParameter("@fieldId", privilegesFieldId));
            databaseParameters.Add(DatabaseCommand.CreateParameter("@LngId", 1L));

            var data = new DataSet();
            DatabaseCommand.ExecuteQuery(sql.ToString(), data, databaseParameters, Helpers.DatabaseCommentHelper.Generate());
            return data;
        }

        public override DataSet GetPrivilegeLovValue(long privilegeLovId, string privilegeElementName)
        {
            var dbQuery = new DatabaseQuery();

            dbQuery.Select.Append("av.domain_id LOVID, av.value_id ID, av.is_name ELEMENT, pv.value VALUE, pv.rootword ROOTWORD, av.active ISACTIVE, pv.description DESCRIPTION ");
            // The readcommitted hints apply read-committed locking to these two tables for this
            // query.
            dbQuery.From.Append(DatabaseCommand.SchemaName + ".all_values av with (readcommitted), " + DatabaseCommand.SchemaName + ".permitted_values pv with (readcommitted) ");
            dbQuery.Where.Append(" av.value_id = pv.value_id and av.domain_id = pv.domain_id ");
            // @LovId filters both tables directly; pv.domain_id also equals av.domain_id through
            // the join above.
            dbQuery.Where.Append("and av.domain_id = @LovId and pv.domain_id = @LovId and pv.lng_id = @LngId ");
            dbQuery.Where.Append("and av.is_name = @Value ");
            dbQuery.Where.DatabaseParameters.Add(DatabaseCommand.CreateParameter("@Value", privilegeElementName));
            dbQuery.Where.DatabaseParameters.Add(DatabaseCommand.CreateParameter("@LovId", privilegeLovId));
            dbQuery.Where.DatabaseParameters.Add(DatabaseCommand.CreateParameter("@LngId", 1L));

            var data = new DataSet();
            DatabaseCommand.ExecuteQuery(dbQuery, data, Helpers.DatabaseCommentHelper.Generate());
            return data;
        }
    }
}
