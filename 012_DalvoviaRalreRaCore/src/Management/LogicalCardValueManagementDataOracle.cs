/*
 * Builds the Oracle query that lists cards with is_level 3, joining each to its ml_string_values
 * row for the NAME field and LngId 1, and to its string_values row for the FTITLE field. The base
 * class supplies the select list through InitializeRetrieveQuery, and this override adds the FROM
 * and WHERE clauses and binds the parameters.
 */
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Database;
using Dalvovia.Utilities.Logging;
using Dalvovia.RalreRa.Core;

namespace Dalvovia.RalreRa.Core.Management {
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1053:StaticHolderTypesShouldNotHaveConstructors", Justification = "Reserved for future use.")]
    internal class LogicalCardValueManagementDataOracle : CardValueManagementDataOracle {
        public LogicalCardValueManagementDataOracle(bool checkSecurity)
            : base(checkSecurity) {
        }

        protected override DatabaseQuery CreateQuery(bool includeFlaggedForDeletion) {
            var query = InitializeRetrieveQuery();

            query.From
                .Append("card c, ml_string_values mv, string_values t_label ");

            query.Where
                .Append("c.is_level = 3 ")
                .Append("and c.card_id = mv.card_id and mv.field_id = :FieldValue and mv.lng_id = :LngId ")
                .Append("and c.card_id = t_label.card_id and t_label.field_id = :FieldLabel ");
            
            // When includeFlaggedForDeletion is false, only cards whose status is a single space
            // are kept. When it is true, cards with any status are returned.
            if (!includeFlaggedForDeletion) {
                query.Where.Append("and c.status = ' ' ");
            }

            // Field ids are looked up by name in ProjectConfiguration.Current on every call. The
            // parameter names are passed without the colon that the SQL text uses.
            query.Where.DatabaseParameters.Add(base.DatabaseCommand.CreateParameter("FieldValue", Configuration.ProjectConfiguration.Current.GetFieldDefinition("NAME").Id));
            query.Where.DatabaseParameters.Add(base.DatabaseCommand.CreateParameter("FieldLabel", Configuration.ProjectConfiguration.Current.GetFieldDefinition("FTITLE").Id));
            query.Where.DatabaseParameters.Add(base.DatabaseCommand.CreateParameter("LngId", 1L));
            return query;
        }

    }

}
