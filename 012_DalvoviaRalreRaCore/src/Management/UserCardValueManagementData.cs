/*
 * Builds the database query that lists user cards, with one variant for Oracle and one for SQL
 * Server. Both join each card to its multilingual NAME value for language id 1 and to its
 * FISHUSERDISPLAYNAME string as label. They keep only cards whose is_level is 3 and by default
 * skip cards flagged for deletion.
 */
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Database;

namespace Dalvovia.RalreRa.Core.Management
{
    internal class UserCardValueManagementDataOracle : CardValueManagementDataOracle
    {
        public UserCardValueManagementDataOracle(bool checkSecurity) : base(checkSecurity)
        {
        }

        protected override DatabaseQuery CreateQuery(bool includeFlaggedForDeletion)
        {
            var commandText = InitializeRetrieveQuery();
            // The trailing space on each fragment separates it from the next appended text.
            commandText.From.Append("card c, ml_string_values mv, string_values t_label ");
            commandText.Where.Append("c.is_level = 3 ");
            commandText.Where.Append("and c.card_id = mv.card_id and mv.field_id = :FieldValue and mv.lng_id = :LngId ");
            commandText.Where.Append("and c.card_id = t_label.card_id and t_label.field_id = :FieldLabel ");
            // Without the flag only cards whose status is a single blank are returned; with it the
            // status is not filtered at all.
            if (!includeFlaggedForDeletion)
            {
                commandText.Where.Append("and c.status = ' ' ");
            }
            // Field ids are resolved from the project configuration each time the query is built;
            // the parameter names here carry no prefix while the SQL text refers to them with a
            // colon.
            commandText.Where.DatabaseParameters.Add(DatabaseCommand.CreateParameter("FieldValue", ProjectConfiguration.Current.GetFieldDefinition("NAME").Id));
            commandText.Where.DatabaseParameters.Add(DatabaseCommand.CreateParameter("FieldLabel", ProjectConfiguration.Current.GetFieldDefinition("FISHUSERDISPLAYNAME").Id));
            commandText.Where.DatabaseParameters.Add(DatabaseCommand.CreateParameter("LngId", 1L));
            return commandText;
        }
    }

    internal class UserCardValueManagementDataSqlServer : CardValueManagementDataSqlServer
    {
        public UserCardValueManagementDataSqlServer(bool checkSecurity) : base(checkSecurity)
        {
        }

        protected override DatabaseQuery CreateQuery(bool includeFlaggedForDeletion)
        {
            var commandText = InitializeRetrieveQuery();
            // SQL Server variant: tables are schema-qualified and carry a readcommitted table
            // hint, and parameters use the @ prefix both in the SQL text and in their names.
            commandText.From.Append($"{DatabaseCommand.SchemaName}.card c with (readcommitted), ");
            commandText.From.Append($"{DatabaseCommand.SchemaName}.ml_string_values mv with (readcommitted), ");
            commandText.From.Append($"{DatabaseCommand.SchemaName}.string_values t_label with (readcommitted) ");
            commandText.Where.Append("c.is_level = 3 ");
            commandText.Where.Append("and c.card_id = mv.card_id and mv.field_id = @FieldValue and mv.lng_id = @LngId ");
            commandText.Where.Append("and c.card_id = t_label.card_id and t_label.field_id = @FieldLabel ");
            if (!includeFlaggedForDeletion)
            {
                commandText.Where.Append("and c.status = ' ' ");
            }
            commandText.Where.DatabaseParameters.Add(DatabaseCommand.CreateParameter("@FieldValue", ProjectConfiguration.Current.GetFieldDefinition("NAME").Id));
            commandText.Where.DatabaseParameters.Add(DatabaseCommand.CreateParameter("@FieldLabel", ProjectConfiguration.Current.GetFieldDefinition("FISHUSERDISPLAYNAME").Id));
            commandText.Where.DatabaseParameters.Add(DatabaseCommand.CreateParameter("@LngId", 1L));
            return commandText;
        }
    }
}
