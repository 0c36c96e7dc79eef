/*
 * Carries out LOV value reads and writes against SQL Server: it looks up a list by name, looks up
 * values by id, element name or rootword, counts uses, and creates, updates, activates,
 * deactivates and deletes values. Every table name is prefixed with DatabaseCommand.SchemaName,
 * and every parameter name carries '@'. Reads start from CreateLovQuery or CreateLovValueQuery,
 * whose tables carry the readcommitted hint; each method then adds its own conditions and
 * parameters and fills a new DataSet. Create runs a stored procedure that returns the new id
 * through an OUTPUT parameter, then inserts the label row under that id. SqlException numbers 2601
 * and 547 are mapped to domain exceptions, and all other errors are rethrown.
 */
using System;
using System.Data.Common;
using System.Text;
using Dalvovia.RalreRa.Configuration.Database;
using Dalvovia.RalreRa.Configuration.Helpers;
using Microsoft.Data.SqlClient;
using System.Data;
using Dalvovia.Utilities.Common;
using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Core.Management
{
    /// <summary>
    /// The SQL Server form of LOVValueManagementData. SqlClient binds parameters by name, so the
    /// order in which they are added to a collection does not matter here.
    /// </summary>
    internal class LOVValueManagementDataSqlServer : LOVValueManagementData
    {
        /// <summary>
        /// Looks up one list by its upper-cased name and includes lists whose IS_PUBLIC is not 'Y';
        /// for example, 'status' is searched as 'STATUS'.
        /// </summary>
        public override System.Data.DataSet GetLov(string lovElement)
        {
            var databaseQuery = this.CreateLovQuery(true);
            // ' and ' is needed only when CreateLovQuery or its initializer left a condition
            // behind. With includePrivateLovs true nothing is added here, so the name test can
            // come first.
            if (databaseQuery.Where.Length > 0)
            {
                databaseQuery.Where.Append (" and ");
            }

            databaseQuery.Where.Append("d.is_name = @Element ");
            databaseQuery.Where.DatabaseParameters.Add(this.DatabaseCommand.CreateParameter("@Element", lovElement.ToUpper()));

            var dataSet = new System.Data.DataSet();
            this.DatabaseCommand.ExecuteQuery(databaseQuery, dataSet, DatabaseCommentHelper.Generate());

            return dataSet;
        }
        
        public override System.Data.DataSet GetLOVValue(long lovId, long valueId)
        {
            // The 'and' prefix relies on the join and list conditions that CreateLovValueQuery
            // writes before this point.
            var databaseQuery = this.CreateLovValueQuery(lovId);
            databaseQuery.Where.Append("and av.value_id = @ValueId ");
            databaseQuery.Where.DatabaseParameters.Add(this.DatabaseCommand.CreateParameter("@ValueId", valueId));

            var dataSet = new System.Data.DataSet();
            this.DatabaseCommand.ExecuteQuery(databaseQuery, dataSet, DatabaseCommentHelper.Generate());

            return dataSet;
        }

        /// <summary>
        /// isElement true matches av.is_name against the upper-cased value, and false matches
        /// pv.rootword against the rootword that IshConverter.ToRootword derives from value.
        /// </summary>
        public override System.Data.DataSet GetLOVValue(long lovId, string value, bool isElement)
        {
            var databaseQuery = this.CreateLovValueQuery(lovId);

            if (isElement)
            {
                databaseQuery.Where.Append("and av.is_name = @Value ");
                databaseQuery.Where.DatabaseParameters.Add(this.DatabaseCommand.CreateParameter("@Value", value.ToUpper()));
            }
            else
            {
                databaseQuery.Where.Append("and pv.rootword = @Rootword ");
                databaseQuery.Where.DatabaseParameters.Add(this.DatabaseCommand.CreateParameter("@Rootword", IshConverter.ToRootword(value)));
            }

            var dataSet = new System.Data.DataSet();
            this.DatabaseCommand.ExecuteQuery(databaseQuery, dataSet, DatabaseCommentHelper.Generate());

            return dataSet;
        }

        /// <summary>
        /// Accepts a match on either the element name or the rootword, so one call can return more
        /// than one row when different values match in different columns.
        /// </summary>
        public override System.Data.DataSet GetLOVValue(long lovId, string value)
        {
            var databaseQuery = this.CreateLovValueQuery(lovId);

            databaseQuery.Where.Append("and (av.is_name = @Value or pv.rootword = @Rootword) ");
            databaseQuery.Where.DatabaseParameters.Add(this.DatabaseCommand.CreateParameter("@Value", value.ToUpper()));
            databaseQuery.Where.DatabaseParameters.Add(this.DatabaseCommand.CreateParameter("@Rootword", IshConverter.ToRootword(value)));
            
            var dataSet = new System.Data.DataSet();
            this.DatabaseCommand.ExecuteQuery(databaseQuery, dataSet, DatabaseCommentHelper.Generate());

            return dataSet;
        }

        /// <summary>
        /// Counts references to the value from domain_values rows whose card has status ' ' and
        /// is_level 3. The single result row carries a Count column.
        /// </summary>
        public override System.Data.DataSet IsUsed(long valueId)
        {
            var stringBuilder = new StringBuilder();
            stringBuilder.AppendLine("select count(*) Count ");
            // Both tables are schema-qualified and read with the readcommitted hint, so the count
            // is taken under read-committed semantics whatever isolation level the session uses.
            stringBuilder.AppendLine("from " + this.DatabaseCommand.SchemaName + ".domain_values dv with (readcommitted), " + this.DatabaseCommand.SchemaName + ".card c with (readcommitted) ");
            stringBuilder.AppendLine("where dv.value = @ValueId and dv.card_id = c.card_id and c.status=' ' and c.is_level=3 ");

            var databaseParameters = new DatabaseParameters();
            databaseParameters.Add(this.DatabaseCommand.CreateParameter("@ValueId", valueId));

            var dataSet = new System.Data.DataSet();
            this.DatabaseCommand.ExecuteQuery(stringBuilder.ToString(), dataSet, databaseParameters, DatabaseCommentHelper.Generate());

            return dataSet;
        }

        /// <summary>
        /// The value row must exist, and its id must be known, before the label insert, which uses
        /// that id as value_id. If the second step fails, nothing here undoes the first.
        /// </summary>
        public override long Create(long lovId, string element, string value, string description, bool isActive)
        {
            var valueId = this.CreateLovValue(lovId, element, isActive);
            this.TranslateLovValue(lovId, value, description, valueId);

            return valueId;
        }

        private long CreateLovValue(long lovId, string element, bool isActive)
        {
            // No initial value is needed: the compiler accepts the later return because each catch
            // path ends in a throw.
            long valueId;
            try
            {
                // The arguments are passed by position in the exec text, so @DomainId, @Element,
                // @IsActive, @ValueId must keep the procedure's parameter order. The OUTPUT
                // keyword is what carries the new id back into @ValueId.
                string command = "exec " + this.DatabaseCommand.SchemaName + ".ISHCore_CreateLOVValue @DomainId, @Element, @IsActive, @ValueId OUTPUT";

                var databaseParameters = new DatabaseParameters();
                databaseParameters.Add(this.DatabaseCommand.CreateParameter("@DomainId", lovId));
                databaseParameters.Add(this.DatabaseCommand.CreateParameter("@Element", element));
                if (isActive)
                {
                    databaseParameters.Add(this.DatabaseCommand.CreateParameter("@IsActive", "Y"));
                }
                else
                {
                    databaseParameters.Add(this.DatabaseCommand.CreateParameter("@IsActive", "N"));
                }

                // CreateOutputParameter is reached through a cast to DatabaseCommandSqlServer, so
                // any other command type throws InvalidCastException. The reference is kept so its
                // Value can be read after the call.
                var valueIdParameter = ((DatabaseCommandSqlServer) this.DatabaseCommand).CreateOutputParameter("@ValueId", SqlDbType.Decimal, 10);
                databaseParameters.Add(new DatabaseParameter(valueIdParameter));
                this.DatabaseCommand.ExecuteCommand(command, databaseParameters, DatabaseCommentHelper.Generate());

                valueId = IshConverter.ToLong("OutValueId", valueIdParameter.Value);
            }
            catch (SqlException sex)
            {
                //A duplicate key in a unique index
                if (sex.Number == 2601)
                {
                    this.LogService.Error("Creating the LovValue failed: " + sex.Message);
                    throw new DuplicateValueErrorException(sex, element);
                }
                else
                {
                    // Any SqlException other than 2601 leaves through a bare throw with its stack
                    // trace intact.
                    throw;
                }
            }

            return valueId;
        }

        /// <summary>
        /// Inserts the label row for the new value with lng_id 1 and the rootword computed from
        /// value. A duplicate reports the label value to the caller, not the element.
        /// </summary>
        private void TranslateLovValue(long lovId, string value, string description, long valueId)
        {
            try
            {
                var databaseParameters = new DatabaseParameters();
                databaseParameters.Add(this.DatabaseCommand.CreateParameter("@DomainId", lovId));
                databaseParameters.Add(this.DatabaseCommand.CreateParameter("@ValueId", valueId));
                databaseParameters.Add(this.DatabaseCommand.CreateParameter("@Value", value));
                databaseParameters.Add(this.DatabaseCommand.CreateParameter("@Rootword", IshConverter.ToRootword(value)));

                var stringBuilder = new StringBuilder();
                // When description is null or empty, the column is left out and @Description is
                // never created, so the row gets whatever the table supplies for it.
                if (string.IsNullOrEmpty(description))
                {
                    stringBuilder.AppendLine("insert into " + this.DatabaseCommand.SchemaName + ".permitted_values (domain_id, value_id, value, rootword, lng_id) ");
                    stringBuilder.AppendLine("values(@DomainId, @ValueId, @Value, @Rootword, @LngId) ");
                }
                else
                {
                    stringBuilder.AppendLine("insert into " + this.DatabaseCommand.SchemaName + ".permitted_values (domain_id, value_id, value, rootword, description, lng_id) ");
                    stringBuilder.AppendLine("values(@DomainId, @ValueId, @Value, @Rootword, @Description, @LngId) ");
                    databaseParameters.Add(this.DatabaseCommand.CreateParameter("@Description", description));
                }
                // @LngId is added after the branch because both insert texts reference it.
                databaseParameters.Add(this.DatabaseCommand.CreateParameter("@LngId", 1L));

                this.DatabaseCommand.ExecuteCommand(stringBuilder.ToString(), databaseParameters, DatabaseCommentHelper.Generate());
            }

            catch (SqlException sex)
            {
                //A duplicate key in a unique index
                if (sex.Number == 2601)
                {
                    this.LogService.Error("Inserting the label of the LovValue failed: " + sex.Message);
                    throw new DuplicateValueErrorException(sex, value);
                }
                else
                {
                    throw;
                }
            }            
        }

        /// <summary>
        /// Updates the label, rootword and description of the lng_id 1 row. Unlike the insert,
        /// description is always in the set list. A missing row is not reported, because the
        /// affected count from ExecuteCommand is dropped.
        /// </summary>
        public override void Update(long lovId, long valueId, string value, string description)
        {
            try
            {
                var stringBuilder = new StringBuilder();
                stringBuilder.AppendLine("update " + this.DatabaseCommand.SchemaName + ".permitted_values ");
                stringBuilder.AppendLine("set value = @Value, rootword = @Rootword, description = @Description ");
                stringBuilder.AppendLine("where value_id = @ValueId and domain_id = @DomainId and lng_id = @LngId");

                var databaseParameters = new DatabaseParameters();
                databaseParameters.Add(this.DatabaseCommand.CreateParameter("@Value", value));
                databaseParameters.Add(this.DatabaseCommand.CreateParameter("@Rootword", IshConverter.ToRootword(value)));
                databaseParameters.Add(this.DatabaseCommand.CreateParameter("@Description", description));
                databaseParameters.Add(this.DatabaseCommand.CreateParameter("@ValueId", valueId));
                databaseParameters.Add(this.DatabaseCommand.CreateParameter("@DomainId", lovId));
                databaseParameters.Add(this.DatabaseCommand.CreateParameter("@LngId", 1L));

                this.DatabaseCommand.ExecuteCommand(stringBuilder.ToString(), databaseParameters, DatabaseCommentHelper.Generate());
            }

            catch (SqlException sex)
            {
                //A duplicate key in a unique index
                if (sex.Number == 2601)
                {
                    this.LogService.Error("Updating the LovValue failed: " + sex.Message);
                    throw new DuplicateValueErrorException(sex, value);
                }
                else
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// Sets all_values.active to 'Y' only where both the value id and the list id match; the
        /// label row is not touched.
        /// </summary>
        public override void MakeActive(long lovId, long valueId)
        {
            var stringBuilder = new StringBuilder();
            stringBuilder.AppendLine("update " + this.DatabaseCommand.SchemaName + ".all_values ");
            stringBuilder.AppendLine("set active = 'Y' ");
            stringBuilder.AppendLine("where value_id = @ValueId and domain_id = @DomainId ");

            var databaseParameters = new DatabaseParameters();
            databaseParameters.Add(this.DatabaseCommand.CreateParameter("@DomainId", lovId));
            databaseParameters.Add(this.DatabaseCommand.CreateParameter("@ValueId", valueId));

            this.DatabaseCommand.ExecuteCommand(stringBuilder.ToString(), databaseParameters, DatabaseCommentHelper.Generate());
        }

        /// <summary>
        /// Writing 'N' removes the value from queries built with ActivityFilter.Active and adds it
        /// to those built with Inactive.
        /// </summary>
        public override void MakeInActive(long lovId, long valueId)
        {
            var stringBuilder = new StringBuilder();
            stringBuilder.AppendLine("update " + this.DatabaseCommand.SchemaName + ".all_values ");
            stringBuilder.AppendLine("set active = 'N' ");
            stringBuilder.AppendLine("where value_id = @ValueId and domain_id = @DomainId ");

            var databaseParameters = new DatabaseParameters();
            databaseParameters.Add(this.DatabaseCommand.CreateParameter("@DomainId", lovId));
            databaseParameters.Add(this.DatabaseCommand.CreateParameter("@ValueId", valueId));

            this.DatabaseCommand.ExecuteCommand(stringBuilder.ToString(), databaseParameters, DatabaseCommentHelper.Generate());
        }

        /// <summary>
        /// Deletes by value id alone and returns the result of ExecuteCommand. Error 547 from a
        /// referencing row becomes ObjectStillInUseException.
        /// </summary>
        public override long Delete(long valueId)
        {
            try
            {
                var stringBuilder = new StringBuilder();
                // The interpolation yields SET LOCK_TIMEOUT 10000, so the delete waits at most
                // 10000 ms for locks before it fails, and DEADLOCK_PRIORITY LOW makes this session
                // the preferred deadlock victim. Both of those errors carry numbers other than
                // 547, so they are rethrown unchanged.
                stringBuilder.AppendLine($"SET LOCK_TIMEOUT {10000}");
                stringBuilder.AppendLine("SET DEADLOCK_PRIORITY LOW");
                stringBuilder.AppendLine("delete from " + this.DatabaseCommand.SchemaName + ".all_values where value_id = @ValueId");
                
                var databaseParameters = new DatabaseParameters();
                databaseParameters.Add(this.DatabaseCommand.CreateParameter("@ValueId", valueId));

                return this.DatabaseCommand.ExecuteCommand(stringBuilder.ToString(), databaseParameters, DatabaseCommentHelper.Generate());
            }
            catch (SqlException sex)
            {
                //A foreign key violation
                if (sex.Number == 547)
                {
                    throw new ObjectStillInUseException(sex);
                }
                else
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// Adds the schema-qualified domain table with the readcommitted hint. When
        /// includePrivateLovs is false, the IS_PUBLIC = 'Y' test is written without a leading
        /// 'and'.
        /// </summary>
        protected override DatabaseQuery CreateLovQuery(bool includePrivateLovs)
        {
            var databaseQuery = this.InitializeRetrieveLovQuery();

            databaseQuery.From.Append(this.DatabaseCommand.SchemaName + ".domain d with (readcommitted) ");
            if (!includePrivateLovs)
            {
                databaseQuery.Where.Append("d.IS_PUBLIC = 'Y' ");
            }
            
            return databaseQuery;
        }

        /// <summary>
        /// Joins all_values and permitted_values on value id and list id, restricted to lovId and
        /// lng_id 1. ActivityFilter.Active adds ACTIVE = 'Y', Inactive adds 'N', and any other
        /// value adds no filter.
        /// </summary>
        protected override DatabaseQuery CreateLovValueQuery(long lovId, ActivityFilter activityFilter)
        {
            var databaseQuery = this.InitializeRetrieveLovValueQuery();

            databaseQuery.From.Append(this.DatabaseCommand.SchemaName + ".all_values av with (readcommitted), "
                + this.DatabaseCommand.SchemaName + ".permitted_values pv with (readcommitted) ");

            databaseQuery.Where.AppendLine(" av.value_id = pv.value_id and av.domain_id = pv.domain_id ");
            // @LovId appears twice in this text but is bound once, because SqlClient matches
            // parameters by name.
            databaseQuery.Where.Append("and av.domain_id = @LovId and pv.domain_id = @LovId and pv.lng_id = @LngId ");

            if (activityFilter == ActivityFilter.Active)
            {
                databaseQuery.Where.Append("and av.ACTIVE = 'Y' ");
            }
            else if (activityFilter == ActivityFilter.Inactive)
            {
                databaseQuery.Where.Append("and av.ACTIVE = 'N' ");
            }

            // Parameters are stored with the Where clause, so the callers' later parameters
            // (@ValueId, @Value, @Rootword) join the same collection without colliding with @LovId
            // and @LngId.
            databaseQuery.Where.DatabaseParameters.Add(this.DatabaseCommand.CreateParameter("@LovId", lovId));
            databaseQuery.Where.DatabaseParameters.Add(this.DatabaseCommand.CreateParameter("@LngId", 1L));

            return databaseQuery;
        }
    }
}
