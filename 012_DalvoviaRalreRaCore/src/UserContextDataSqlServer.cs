/*
 * SQL Server versions of the three user-card lookups, each returning USERID and USERNAME in a
 * DataSet. Each query gets the name by joining card to domain_values on the USERNAME field and to
 * permitted_values in the USERNAME list of values. Every table is prefixed with
 * DatabaseCommand.SchemaName and given a readcommitted hint. Parameters carry the @ prefix in both
 * the SQL text and their names. Their ids are looked up in ProjectConfiguration.Current on every
 * call.
 */
using System.Data;
using System.Text;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Database;
using Dalvovia.RalreRa.Configuration.Helpers;
using Dalvovia.Utilities.Common;

namespace Dalvovia.RalreRa.Core {
    internal class UserContextDataSqlServer : UserContextData {

        /// <summary>
        /// Checks that the card id belongs to a card of the user card type that has a USERNAME
        /// value; an empty result table means it does not. No status or is_level condition applies
        /// here.
        /// </summary>
        public override DataSet ValidateUser(long userId) {
            StringBuilder query = new StringBuilder();
            query.AppendLine("select c.card_id USERID, pv.value USERNAME ");
            // The from list spans two AppendLine calls; the trailing comma here joins it to the
            // domain_values line.
            query.AppendLine("from " + DatabaseCommand.SchemaName + ".card c with (readcommitted), " + DatabaseCommand.SchemaName + ".permitted_values pv with (readcommitted), ");
            query.AppendLine("     " + DatabaseCommand.SchemaName + ".domain_values dv with (readcommitted) ");
            query.AppendLine("where c.card_id = @UserId and c.type_Card_id = @UserCardTypeId ");
            query.AppendLine("and pv.domain_id = @DUserName and dv.field_id = @FUserName ");
            // dv.value holds a permitted_values id, hence the comparison with pv.value_id.
            query.Append("and dv.value = pv.value_id and c.card_id = dv.card_id ");

            DatabaseParameters parameters = new DatabaseParameters();
            parameters.Add(DatabaseCommand.CreateParameter("@UserId", userId));
            parameters.Add(DatabaseCommand.CreateParameter("@UserCardTypeId", ProjectConfiguration.Current.GetCardType(CardTypeElement.USER).Id));
            parameters.Add(DatabaseCommand.CreateParameter("@DUserName", ProjectConfiguration.Current.GetLOVDefinition("USERNAME").Id));
            parameters.Add(DatabaseCommand.CreateParameter("@FUserName", ProjectConfiguration.Current.GetFieldDefinition("USERNAME").Id));

            DataSet resultSet = new DataSet();
            DatabaseCommand.ExecuteQuery(query.ToString(), resultSet, parameters, DatabaseCommentHelper.Generate());
            return resultSet;
        }

        /// <summary>
        /// Looks up user cards with status ' ' and is_level 3 whose USERNAME rootword equals the
        /// converted username.
        /// </summary>
        public override DataSet GetUserInformation(string username) {
            StringBuilder query = new StringBuilder();
            query.AppendLine("select c.card_id USERID, pv.value USERNAME ");
            // Append, not AppendLine: the from list continues on the same line, kept apart by the
            // trailing ', '.
            query.Append("from " + DatabaseCommand.SchemaName + ".card c with (readcommitted), ");
            query.AppendLine(DatabaseCommand.SchemaName + ".domain_values dv with (readcommitted), " + DatabaseCommand.SchemaName + ".permitted_values pv with (readcommitted) ");
            query.AppendLine("where c.status =' ' and c.is_level= 3 and c.type_Card_id = @UserCardTypeId ");
            query.AppendLine("and dv.field_id = @FUsername and dv.card_id = c.card_id ");
            query.AppendLine("and dv.value = pv.value_id and pv.rootword = @Username and pv.domain_id = @DUserName ");

            DatabaseParameters parameters = new DatabaseParameters();
            parameters.Add(DatabaseCommand.CreateParameter("@UserCardTypeId", ProjectConfiguration.Current.GetCardType(CardTypeElement.USER).Id));
            parameters.Add(DatabaseCommand.CreateParameter("@FUsername", ProjectConfiguration.Current.GetFieldDefinition("USERNAME").Id));
            // Converted with IshConverter.ToRootword because it is compared with pv.rootword, not
            // pv.value.
            parameters.Add(DatabaseCommand.CreateParameter("@Username", IshConverter.ToRootword(username)));
            parameters.Add(DatabaseCommand.CreateParameter("@DUserName", ProjectConfiguration.Current.GetLOVDefinition("USERNAME").Id));

            DataSet resultSet = new DataSet();
            DatabaseCommand.ExecuteQuery(query.ToString(), resultSet, parameters, DatabaseCommentHelper.Generate());
            return resultSet;
        }

        /// <summary>
        /// Resolves an external id through the FISHEXTERNALID string field; the distinct collapses
        /// duplicate USERID and USERNAME rows from the four-way join.
        /// </summary>
        public override DataSet FindUser(string externalId) {
            StringBuilder query = new StringBuilder();
            query.AppendLine("select distinct c.card_id USERID, pv.value USERNAME ");
            // As in GetUserInformation, Append keeps the from list on one line, joined by the
            // trailing comma.
            query.Append("from " + DatabaseCommand.SchemaName + ".card c with (readcommitted), " + DatabaseCommand.SchemaName + ".string_values sv with (readcommitted), ");
            query.AppendLine(DatabaseCommand.SchemaName + ".domain_values dv with (readcommitted), " + DatabaseCommand.SchemaName + ".permitted_values pv with (readcommitted) ");
            query.AppendLine("where c.status =' ' and c.is_level= 3 and c.type_Card_id = @UserCardTypeId ");
            query.AppendLine("and sv.field_id = @FExternalId and sv.card_id = c.card_id ");
            // No trailing space: the line break from AppendLine is what separates this clause from
            // the next 'and'.
            query.AppendLine("and sv.rootword = @Rootword");
            query.AppendLine("and dv.field_id = @FUsername and dv.card_id = c.card_id ");
            query.AppendLine("and dv.value = pv.value_id and pv.domain_id = @DUserName ");

            DatabaseParameters parameters = new DatabaseParameters();
            parameters.Add(DatabaseCommand.CreateParameter("@UserCardTypeId", ProjectConfiguration.Current.GetCardType(CardTypeElement.USER).Id));
            parameters.Add(DatabaseCommand.CreateParameter("@FExternalId", ProjectConfiguration.Current.GetFieldDefinition("FISHEXTERNALID").Id));
            // The external id is compared in rootword form with sv.rootword.
            parameters.Add(DatabaseCommand.CreateParameter("@Rootword", IshConverter.ToRootword(externalId)));
            parameters.Add(DatabaseCommand.CreateParameter("@FUsername", ProjectConfiguration.Current.GetFieldDefinition("USERNAME").Id));
            parameters.Add(DatabaseCommand.CreateParameter("@DUserName", ProjectConfiguration.Current.GetLOVDefinition("USERNAME").Id));

            DataSet resultSet = new DataSet();
            DatabaseCommand.ExecuteQuery(query.ToString(), resultSet, parameters, DatabaseCommentHelper.Generate());
            return resultSet;
        }
    }
}
