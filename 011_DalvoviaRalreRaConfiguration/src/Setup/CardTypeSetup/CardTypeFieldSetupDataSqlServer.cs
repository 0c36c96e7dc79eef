/*
 * SQL Server versions of the Oracle card type setup queries, returning the same rows in new
 * DataSets. Every table name is prefixed with DatabaseCommand.SchemaName, concatenated into the
 * text. Each table carries a locking hint: readcommitted on field, field_class, card_fields and
 * member_values, and readuncommitted on all_values and card, which reads without shared locks and
 * can see uncommitted rows. Ids are bound as @-prefixed parameters, and the calling method's name
 * is passed with each statement.
 */
using System.Data;
using System.Text;

using Dalvovia.RalreRa.Configuration.Common;
using Dalvovia.RalreRa.Configuration.Database;
using Dalvovia.RalreRa.Configuration.Helpers;

namespace Dalvovia.RalreRa.Configuration.Setup.CardTypeSetup
{
    class CardTypeFieldSetupDataSqlServer : CardTypeFieldSetupData
    {
        public CardTypeFieldSetupDataSqlServer(Interfaces.IDatabaseConfiguration databaseConfiguration) : base(databaseConfiguration)
        {
        }

        protected override DataSet GetFields(long indexableId)
        {
            StringBuilder sql = new StringBuilder();
            // FieldType is built two lines down: CARD with card_ref 'Y' becomes CARDREFERENCE,
            // other CARD rows stay CARD, and all other types pass through unchanged.
            sql.AppendLine("select f.field_id FieldId, f.element FieldElement, f.value FieldName, f.description FieldDescription, f.domain_id LovId, ");
            //CARD and CARDREF have card_id has domain
            sql.AppendLine("(case f.type when 'CARD' then (case f.card_ref when 'Y' then 'CARDREFERENCE' else 'CARD' end) else f.type end) FieldType, ");
            sql.AppendLine("f.v_min FieldMinNoOfValues, f.v_max FieldMaxNoOfValues, f.is_system IsSystem, f.is_public IsPublic, ");
            // isnull does the job that nvl does in the Oracle version: 'Y' when a field_class row
            // links the field to @indexableId, otherwise 'N'.
            sql.AppendLine("isnull((select 'Y' from " + base.DatabaseCommand.SchemaName + ".field_class with (readcommitted) where field_id = f.field_id and class_id = @indexableId),'N') Indexable ");
            sql.AppendLine("from " + base.DatabaseCommand.SchemaName + ".field f with (readcommitted) ");
            sql.AppendLine("where f.type in ('CARD','DOMAIN', 'LONG','NUMBER','DATE', 'ML_STRING','STRING', 'DOCUMENT') ");
            sql.Append("order by element");

            DatabaseParameters parms = new DatabaseParameters();
            // Here the parameter name includes the @ prefix, unlike the Oracle version.
            parms.Add(this.DatabaseCommand.CreateParameter("@indexableId", indexableId));

            DataSet dataSet = new DataSet();
            this.DatabaseCommand.ExecuteQuery(sql.ToString(), dataSet, parms, DatabaseCommentHelper.Generate());
            return dataSet;
        }

        protected override DataSet GetIndexableId(long lovId)
        {
            // Only the schema name is interpolated; lovId stays a bound parameter. A list with no
            // INDEX value yields an empty DataSet.
            string sql = $"select value_id INDEXABLEID from {this.DatabaseCommand.SchemaName}.all_values with (readuncommitted) where is_name = 'INDEX' and domain_id = @lovId";

            DatabaseParameters parms = new DatabaseParameters();
            parms.Add(this.DatabaseCommand.CreateParameter("@lovId", lovId));

            DataSet dataSet = new DataSet();
            this.DatabaseCommand.ExecuteQuery(sql, dataSet, parms, DatabaseCommentHelper.Generate());

            return dataSet;
        }

        #region CardTypeData
        public override DataSet GetCardTypes()
        {
            StringBuilder sql = new StringBuilder();
            sql.AppendLine("select c.is_name CardTypeName, c.card_id CardTypeId ");
            sql.AppendLine("from " + base.DatabaseCommand.SchemaName + ".card c with (readuncommitted) ");
            // Same filter as in Oracle: is_level 2 and a status of exactly one space.
            sql.AppendLine("where c.is_level = 2 and c.status=' ' ");
            sql.Append("order by c.is_name");

            DataSet dataSet = new DataSet();
            this.DatabaseCommand.ExecuteQuery(sql.ToString(), dataSet, DatabaseCommentHelper.Generate());

            return dataSet;
        }

        public override DataSet GetCardTypeFields()
        {
            StringBuilder sql = new StringBuilder();
            sql.AppendLine("select cf.card_id CardTypeId, cf.field_id FieldId ");
            sql.AppendLine("from " + base.DatabaseCommand.SchemaName + ".card_fields cf with (readcommitted) ");
            // AppendLine ends this line with a newline, so the following order by is not joined
            // onto the 3.
            sql.AppendLine("where cf.is_level = 3");
            sql.Append("order by cf.seq");//order by seq is important because it's the definition of storage in RalreRa

            DataSet dataSet = new DataSet();
            this.DatabaseCommand.ExecuteQuery(sql.ToString(), dataSet, DatabaseCommentHelper.Generate());

            return dataSet;
        }

        public override DataSet GetPossibleMembers()
        {
            StringBuilder sql = new StringBuilder();
            sql.AppendLine("select mv.field_id FIELDID, mv.value MEMBERID ");
            // Both tables need the schema prefix; the comma join plus the where clause below acts
            // as an inner join on field_id.
            sql.AppendLine("from " + base.DatabaseCommand.SchemaName + ".member_values mv with (readcommitted), " + base.DatabaseCommand.SchemaName + ".field f with (readcommitted) ");
            sql.AppendLine("where mv.field_id = f.field_id and f.type = 'CARD' ");
            // group by leaves one row for each field and member value.
            sql.AppendLine("group by mv.field_id, mv.value ");
            sql.Append("order by mv.field_id");//order by is not of use, but don't delete

            DataSet dataSet = new DataSet();
            this.DatabaseCommand.ExecuteQuery(sql.ToString(), dataSet, DatabaseCommentHelper.Generate());

            return dataSet;
        }
        #endregion
    }
}
