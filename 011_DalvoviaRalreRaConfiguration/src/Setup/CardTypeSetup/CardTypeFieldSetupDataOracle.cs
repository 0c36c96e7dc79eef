/*
 * Oracle queries that load card type setup data: fields with their indexable flag, the id of the
 * INDEX value of a list of values, level-2 card types, the fields of each card type, and the
 * distinct member values of CARD fields. Each method fills a new DataSet through the shared
 * DatabaseCommand and passes the calling method's name with the statement. Where a query takes an
 * id, the id is bound as a parameter. Oracle upper-cases unquoted column aliases, so the returned
 * columns come back as FIELDID, CARDTYPEID and so on.
 */
using System.Data;
using System.Text;

using Dalvovia.RalreRa.Configuration.Common;
using Dalvovia.RalreRa.Configuration.Database;
using Dalvovia.RalreRa.Configuration.Helpers;

namespace Dalvovia.RalreRa.Configuration.Setup.CardTypeSetup
{
    class CardTypeFieldSetupDataOracle : CardTypeFieldSetupData
    {
        public CardTypeFieldSetupDataOracle(Interfaces.IDatabaseConfiguration databaseConfiguration) : base(databaseConfiguration)
        {
        }

        protected override DataSet GetFields(long indexableId)
        {
            StringBuilder sql = new StringBuilder();
            // FieldType is built two lines down: a CARD field with card_ref 'Y' becomes
            // CARDREFERENCE, a CARD field with any other card_ref stays CARD, and every other type
            // is returned as stored.
            sql.AppendLine("select f.field_id FieldId, f.element FieldElement, f.value FieldName, f.description FieldDescription, f.domain_id LovId, ");
            //CARD and CARDREF have card_id has domain
            sql.AppendLine("(case f.type when 'CARD' then (case f.card_ref when 'Y' then 'CARDREFERENCE' else 'CARD' end) else f.type end) FieldType, ");
            sql.AppendLine("f.v_min FieldMinNoOfValues, f.v_max FieldMaxNoOfValues, f.is_system IsSystem, f.is_public IsPublic, ");
            // nvl turns a missing field_class row into 'N': a field linked to class :indexableId
            // gives 'Y', any other field gives 'N'.
            sql.AppendLine("nvl((select 'Y' from field_class where field_id = f.field_id and class_id = :indexableId),'N') Indexable ");
            sql.AppendLine("from field f ");
            sql.AppendLine("where f.type in ('CARD','DOMAIN', 'LONG','NUMBER','DATE', 'ML_STRING','STRING', 'DOCUMENT') ");
            sql.Append("order by element");

            DatabaseParameters parms = new DatabaseParameters();
            // The parameter is added under its bare name, while the SQL text refers to it as
            // :indexableId.
            parms.Add(this.DatabaseCommand.CreateParameter("indexableId", indexableId));

            DataSet dataSet = new DataSet();
            this.DatabaseCommand.ExecuteQuery(sql.ToString(), dataSet, parms, DatabaseCommentHelper.Generate());
            return dataSet;
        }

        protected override DataSet GetIndexableId(long lovId)
        {
            // Returns no rows when the list has no value named INDEX; the caller then gets an
            // empty DataSet.
            string sql = $"select value_id INDEXABLEID from all_values where is_name = 'INDEX' and domain_id = :lovId";

            DatabaseParameters parms = new DatabaseParameters();
            parms.Add(this.DatabaseCommand.CreateParameter("lovId", lovId));

            DataSet dataSet = new DataSet();
            this.DatabaseCommand.ExecuteQuery(sql, dataSet, parms, DatabaseCommentHelper.Generate());

            return dataSet;
        }

        #region CardTypeData
        public override DataSet GetCardTypes()
        {
            StringBuilder sql = new StringBuilder();
            sql.AppendLine("select c.is_name CardTypeName, c.card_id CardTypeId");
            sql.AppendLine("from card c");
            // Only card rows at is_level 2 whose status is a single space are returned, sorted by
            // name.
            sql.AppendLine("where c.is_level = 2 and c.status = ' '");
            sql.Append("order by c.is_name");

            DataSet dataSet = new DataSet();
            this.DatabaseCommand.ExecuteQuery(sql.ToString(), dataSet, DatabaseCommentHelper.Generate());

            return dataSet;
        }

        public override DataSet GetCardTypeFields()
        {
            StringBuilder sql = new StringBuilder();
            sql.AppendLine("select cf.card_id CardTypeId, cf.field_id FieldId");
            sql.AppendLine("from card_fields cf ");
            sql.AppendLine("where cf.is_level = 3 ");
            sql.Append("order by cf.seq");//order by seq is important because it's the definition of storage in RalreRa

            DataSet dataSet = new DataSet();
            this.DatabaseCommand.ExecuteQuery(sql.ToString(), dataSet, DatabaseCommentHelper.Generate());

            return dataSet;
        }

        public override DataSet GetPossibleMembers()
        {
            StringBuilder sql = new StringBuilder();
            sql.AppendLine("select mv.field_id FIELDID, mv.value MEMBERID ");
            sql.AppendLine("from member_values mv, field f ");
            sql.AppendLine("where mv.field_id = f.field_id and f.type = 'CARD' ");
            // group by removes duplicate field and value pairs, so each possible member appears
            // once per field.
            sql.AppendLine("group by mv.field_id, mv.value ");
            sql.Append("order by mv.field_id");//order by is not of use, but don't delete

            DataSet dataSet = new DataSet();
            this.DatabaseCommand.ExecuteQuery(sql.ToString(), dataSet, DatabaseCommentHelper.Generate());

            return dataSet;
        }
        #endregion
    }
}
