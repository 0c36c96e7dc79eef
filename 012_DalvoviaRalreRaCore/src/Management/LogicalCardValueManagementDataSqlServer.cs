/*
 * Builds the SQL Server form of the query that lists cards with is_level 3, joined to their
 * ml_string_values row for the NAME field and LngId 1 and to their string_values row for the
 * FTITLE field. The select list comes from InitializeRetrieveQuery in the base class, and this
 * override adds the FROM and WHERE clauses and the bound parameters.
 */
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Database;
using Dalvovia.Utilities.Logging;
using Dalvovia.RalreRa.Core;

namespace Dalvovia.RalreRa.Core.Management {
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1053:StaticHolderTypesShouldNotHaveConstructors", Justification = "Reserved for future use.")]
    internal class LogicalCardValueManagementDataSqlServer : CardValueManagementDataSqlServer {
        public LogicalCardValueManagementDataSqlServer(bool checkSecurity)
            : base(checkSecurity) {
        }

        protected override DatabaseQuery CreateQuery(bool includeFlaggedForDeletion) {
            var query = InitializeRetrieveQuery();

            // Each table is qualified with DatabaseCommand.SchemaName and read with the
            // readcommitted table hint. The trailing comma on each fragment makes the three
            // appends form one FROM list.
            query.From
                .Append(base.DatabaseCommand.SchemaName + ".card c with (readcommitted), ")
                .Append(base.DatabaseCommand.SchemaName + ".ml_string_values mv with (readcommitted), ")
                .Append(base.DatabaseCommand.SchemaName + ".string_values t_label with (readcommitted) ");

            query.Where
                .Append("c.is_level = 3 ")
                .Append("and c.card_id = mv.card_id and mv.field_id = @FieldValue and mv.lng_id = @LngId ")
                .Append("and c.card_id = t_label.card_id and t_label.field_id = @FieldLabel ");
           
            // Unless includeFlaggedForDeletion is true, only cards whose status is a single space
            // pass.
            if (!includeFlaggedForDeletion) {
                query.Where.Append("and c.status = ' ' ");
            }


            // Here the parameter names carry the @ prefix used in the SQL text, and LngId is bound
            // to the fixed value 1L.
            query.Where.DatabaseParameters.Add(base.DatabaseCommand.CreateParameter("@FieldValue", Configuration.ProjectConfiguration.Current.GetFieldDefinition("NAME").Id));
            query.Where.DatabaseParameters.Add(base.DatabaseCommand.CreateParameter("@FieldLabel", Configuration.ProjectConfiguration.Current.GetFieldDefinition("FTITLE").Id));
            query.Where.DatabaseParameters.Add(base.DatabaseCommand.CreateParameter("@LngId", 1L));

            return query;
        }

    }

}
