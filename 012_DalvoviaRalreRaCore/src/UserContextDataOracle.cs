/*
 * Oracle queries that look up user cards, each returning USERID and USERNAME columns in a DataSet.
 * Each query reads the name by joining card to domain_values for the USERNAME field, then to
 * permitted_values in the USERNAME list of values, and selects pv.value. Card type, field and list
 * ids are read from ProjectConfiguration.Current on every call. All inputs are bound as parameters
 * whose names lack the colon used in the SQL text.
 */
using System.Data;
using System.Text;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Database;
using Dalvovia.RalreRa.Configuration.Helpers;
using Dalvovia.Utilities.Common;

namespace Dalvovia.RalreRa.Core {
    internal class UserContextDataOracle : UserContextData {
        /// <summary>
        /// Matches one card id of the user card type. Unlike the two lookups below, it applies no
        /// c.status or c.is_level condition, so it can return a card those queries would skip.
        /// </summary>
        public override DataSet ValidateUser(long userId) {
            StringBuilder query = new StringBuilder();
            query.AppendLine("select c.card_id USERID, pv.value USERNAME ");
            query.AppendLine("from card c, permitted_values pv, domain_values dv ");
            query.AppendLine("where c.card_id = :UserId and c.type_Card_id = :UserCardTypeId ");
            query.AppendLine("and pv.domain_id = :DUserName and dv.field_id = :FUserName ");
            // dv.value holds a permitted_values id, which is why it is compared with pv.value_id.
            query.Append("and dv.value = pv.value_id and c.card_id = dv.card_id ");

            DatabaseParameters parameters = new DatabaseParameters();
            parameters.Add(DatabaseCommand.CreateParameter("UserId", userId));
            parameters.Add(DatabaseCommand.CreateParameter("UserCardTypeId", ProjectConfiguration.Current.GetCardType(CardTypeElement.USER).Id));
            parameters.Add(DatabaseCommand.CreateParameter("DUserName", ProjectConfiguration.Current.GetLOVDefinition("USERNAME").Id));
            parameters.Add(DatabaseCommand.CreateParameter("FUserName", ProjectConfiguration.Current.GetFieldDefinition("USERNAME").Id));

            DataSet resultSet = new DataSet();
            DatabaseCommand.ExecuteQuery(query.ToString(), resultSet, parameters, DatabaseCommentHelper.Generate());
            return resultSet;
        }

        /// <summary>
        /// Matches on pv.rootword rather than pv.value, so the username is converted with
        /// IshConverter.ToRootword before it is bound.
        /// </summary>
        public override DataSet GetUserInformation(string username) {
            StringBuilder query = new StringBuilder();
            query.AppendLine("select c.card_id USERID, pv.value USERNAME ");
            query.AppendLine("from card c, domain_values dv, permitted_values pv ");
            query.AppendLine("where c.status =' ' and c.is_level= 3 and c.type_Card_id = :UserCardTypeId ");
            query.AppendLine("and dv.field_id = :FUsername and dv.card_id = c.card_id ");
            query.AppendLine("and dv.value = pv.value_id and pv.rootword = :Username and pv.domain_id = :DUserName ");

            DatabaseParameters parameters = new DatabaseParameters();
            parameters.Add(DatabaseCommand.CreateParameter("UserCardTypeId", ProjectConfiguration.Current.GetCardType(CardTypeElement.USER).Id));
            parameters.Add(DatabaseCommand.CreateParameter("FUsername", ProjectConfiguration.Current.GetFieldDefinition("USERNAME").Id));
            parameters.Add(DatabaseCommand.CreateParameter("Username", IshConverter.ToRootword(username)));
            parameters.Add(DatabaseCommand.CreateParameter("DUserName", ProjectConfiguration.Current.GetLOVDefinition("USERNAME").Id));

            DataSet resultSet = new DataSet();
            DatabaseCommand.ExecuteQuery(query.ToString(), resultSet, parameters, DatabaseCommentHelper.Generate());
            return resultSet;
        }

        /// <summary>
        /// Finds user cards, under the same status and is_level conditions as GetUserInformation,
        /// whose FISHEXTERNALID string field has the given external id as its rootword. The
        /// distinct collapses repeated USERID and USERNAME pairs that the joins can produce.
        /// </summary>
        public override DataSet FindUser(string externalId) {
            StringBuilder query = new StringBuilder();
            query.AppendLine("select distinct c.card_id USERID, pv.value USERNAME ");
            query.AppendLine("from card c, string_values sv, domain_values dv, permitted_values pv");
            query.AppendLine("where c.status =' ' and c.is_level= 3 and c.type_Card_id = :UserCardTypeId ");
            query.AppendLine("and sv.field_id = :FExternalId and sv.card_id = c.card_id ");
            // Neither this string nor the next has a separating space, so the line break from
            // AppendLine is what keeps the two clauses apart.
            query.AppendLine("and sv.rootword = :Rootword");
            query.AppendLine("and dv.field_id = :FUsername and dv.card_id = c.card_id ");
            query.AppendLine("and dv.value = pv.value_id and pv.domain_id = :DUserName ");

            DatabaseParameters parameters = new DatabaseParameters();
            parameters.Add(DatabaseCommand.CreateParameter("UserCardTypeId", ProjectConfiguration.Current.GetCardType(CardTypeElement.USER).Id));
            parameters.Add(DatabaseCommand.CreateParameter("FExternalId", ProjectConfiguration.Current.GetFieldDefinition("FISHEXTERNALID").Id));
            // The external id is converted to rootword form to match the sv.rootword column it is
            // compared with.
            parameters.Add(DatabaseCommand.CreateParameter("Rootword", IshConverter.ToRootword(externalId)));
            parameters.Add(DatabaseCommand.CreateParameter("FUsername", ProjectConfiguration.Current.GetFieldDefinition("USERNAME").Id));
            parameters.Add(DatabaseCommand.CreateParameter("DUserName", ProjectConfiguration.Current.GetLOVDefinition("USERNAME").Id));

            DataSet resultSet = new DataSet();
            DatabaseCommand.ExecuteQuery(query.ToString(), resultSet, parameters, DatabaseCommentHelper.Generate());
            return resultSet;
        }
    }
}
