/*
 * Reads and writes LOV values in an Oracle database: it looks up a list by name, looks up its
 * values by id, element name or rootword, counts uses, and creates, updates, activates,
 * deactivates and deletes values. Lookups start from the query that CreateLovQuery or
 * CreateLovValueQuery builds, with its tables, join conditions and bound parameters. Each method
 * then adds its own condition and parameters and runs the query through DatabaseCommand into a new
 * DataSet. Creating a value takes two steps in order: a stored procedure inserts the value row and
 * returns its id, then a permitted_values label row is inserted under that id. Oracle error
 * numbers are mapped to DuplicateValueErrorException or ObjectStillInUseException, and any other
 * OracleException is rethrown unchanged.
 */
using System;
using System.Data.Common;
using System.Text;

using Oracle.ManagedDataAccess.Client;
using Oracle.ManagedDataAccess.Types;
using Dalvovia.RalreRa.Configuration.Database;
using Dalvovia.RalreRa.Configuration.Helpers;
using Dalvovia.Utilities.Common;
using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Core.Management
{
    /// <summary>
    /// The Oracle form of LOVValueManagementData: all SQL here uses ':' bind names and table names
    /// without a schema prefix.
    /// </summary>
    internal class LOVValueManagementDataOracle : LOVValueManagementData
    {
        /// <summary>
        /// Builds the list query with private lists included, so a list is found by name whether or
        /// not its IS_PUBLIC is 'Y', and returns the matching domain rows.
        /// </summary>
        public override System.Data.DataSet GetLov(string lovElement)
        {
            var databaseQuery = this.CreateLovQuery(true);
            // ' and ' is inserted only when earlier conditions exist, so the clause never starts
            // with 'and'; with includePrivateLovs true, CreateLovQuery adds no condition of its
            // own.
            if (databaseQuery.Where.Length > 0)
            {
                databaseQuery.Where.Append (" and ");
            }

            databaseQuery.Where.Append("d.is_name = :Element ");
            // The name is upper-cased before binding, so 'status' is searched as is_name 'STATUS';
            // a stored name containing lower-case letters would never match.
            databaseQuery.Where.DatabaseParameters.Add(this.DatabaseCommand.CreateParameter("Element", lovElement.ToUpper()));

            var dataSet = new System.Data.DataSet();
            this.DatabaseCommand.ExecuteQuery(databaseQuery, dataSet, DatabaseCommentHelper.Generate());

            return dataSet;
        }

        public override System.Data.DataSet GetLOVValue(long lovId, long valueId)
        {
            // The appended condition starts with 'and', so it relies on the query from
            // CreateLovValueQuery already holding conditions, which the override below always
            // writes.
            var databaseQuery = this.CreateLovValueQuery(lovId);
            databaseQuery.Where.Append("and av.value_id = :ValueId ");
            databaseQuery.Where.DatabaseParameters.Add(this.DatabaseCommand.CreateParameter("ValueId", valueId));

            var dataSet = new System.Data.DataSet();
            this.DatabaseCommand.ExecuteQuery(databaseQuery, dataSet, DatabaseCommentHelper.Generate());

            return dataSet;
        }

        /// <summary>
        /// isElement picks the column to match: true compares the upper-cased value with
        /// av.is_name, and false compares IshConverter.ToRootword(value) with pv.rootword. For
        /// example, 'Red' with isElement true looks for is_name 'RED'.
        /// </summary>
        public override System.Data.DataSet GetLOVValue(long lovId, string value, bool isElement)
        {
            var databaseQuery = this.CreateLovValueQuery(lovId);

            if (isElement)
            {
                databaseQuery.Where.Append("and av.is_name = :Value ");
                databaseQuery.Where.DatabaseParameters.Add(this.DatabaseCommand.CreateParameter("Value", value.ToUpper()));
            }
            else
            {
                databaseQuery.Where.Append("and pv.rootword = :Rootword ");
                databaseQuery.Where.DatabaseParameters.Add(this.DatabaseCommand.CreateParameter("Rootword", IshConverter.ToRootword(value)));
            }

            var dataSet = new System.Data.DataSet();
            this.DatabaseCommand.ExecuteQuery(databaseQuery, dataSet, DatabaseCommentHelper.Generate());

            return dataSet;
        }

        /// <summary>
        /// Matches either column in one query, so one entry's is_name and another entry's rootword
        /// can both match and return two rows; the caller receives every hit.
        /// </summary>
        public override System.Data.DataSet GetLOVValue(long lovId, string value)
        {
            var databaseQuery = this.CreateLovValueQuery(lovId);

            databaseQuery.Where.Append("and (av.is_name = :Value or pv.rootword = :Rootword) ");
            databaseQuery.Where.DatabaseParameters.Add(this.DatabaseCommand.CreateParameter("Value", value.ToUpper()));
            databaseQuery.Where.DatabaseParameters.Add(this.DatabaseCommand.CreateParameter("Rootword", IshConverter.ToRootword(value)));

            var dataSet = new System.Data.DataSet();
            this.DatabaseCommand.ExecuteQuery(databaseQuery, dataSet, DatabaseCommentHelper.Generate());

            return dataSet;
        }

        /// <summary>
        /// Counts domain_values rows that hold this value id and belong to a card with status ' '
        /// and is_level 3. The DataSet carries one row with a single Count column.
        /// </summary>
        public override System.Data.DataSet IsUsed(long valueId)
        {
            var stringBuilder = new StringBuilder();
            stringBuilder.AppendLine("select count(*) Count ");
            stringBuilder.AppendLine("from domain_values dv, card c ");
            stringBuilder.AppendLine("where dv.value = :ValueId and dv.card_id = c.card_id and c.status=' ' and c.is_level=3 ");

            // The query is plain text rather than a DatabaseQuery, so its parameters are gathered
            // in a separate DatabaseParameters and passed alongside it.
            var databaseParameters = new DatabaseParameters();
            databaseParameters.Add(this.DatabaseCommand.CreateParameter("ValueId", valueId));

            var dataSet = new System.Data.DataSet();
            this.DatabaseCommand.ExecuteQuery(stringBuilder.ToString(), dataSet, databaseParameters, DatabaseCommentHelper.Generate());

            return dataSet;
        }        

        /// <summary>
        /// The order matters: CreateLovValue yields the new value id that TranslateLovValue needs
        /// as the key of the label row. If the second step throws, nothing here removes the row the
        /// first step wrote.
        /// </summary>
        public override long Create(long lovId, string element, string value, string description, bool isActive)
        {
            var valueId = this.CreateLovValue(lovId, element, isActive);
            this.TranslateLovValue(lovId, value, description, valueId);

            return valueId;
        }

        /// <summary>
        /// Calls the stored procedure ISHCore.CreateLOVValue and reads the new id back from its
        /// return parameter. Oracle error 1 becomes a DuplicateValueErrorException naming the
        /// element.
        /// </summary>
        private long CreateLovValue(long lovId, string element, bool isActive)
        {
            var databaseParameters = new DatabaseParameters();
            // Every catch path throws, so this 0 is never returned; a caller only ever receives an
            // id read from the procedure.
            long valueId = 0;

            try
            {
                // CreateReturnParameter is reached through a cast to DatabaseCommandOracle, so any
                // other command type throws InvalidCastException here. The reference is kept so
                // its Value can be read after the procedure has run.
                var valueIdParameter = ((DatabaseCommandOracle) this.DatabaseCommand).CreateReturnParameter("ValueId", OracleDbType.Decimal, 10);
                databaseParameters.Add(new DatabaseParameter(valueIdParameter));
                databaseParameters.Add(this.DatabaseCommand.CreateParameter("VLOVID", lovId));
                databaseParameters.Add(this.DatabaseCommand.CreateParameter("VELEMENT", element));
                // The flag is stored as 'Y' or 'N', the same letters that MakeActive and
                // MakeInActive write and that the activity filter tests.
                if (isActive)
                {
                    databaseParameters.Add(this.DatabaseCommand.CreateParameter("VISACTIVE", "Y"));
                }
                else
                {
                    databaseParameters.Add(this.DatabaseCommand.CreateParameter("VISACTIVE", "N"));
                }

                this.DatabaseCommand.ExecuteCommand("ISHCore.CreateLOVValue", databaseParameters, System.Data.CommandType.StoredProcedure, DatabaseCommentHelper.Generate());

                // With OracleDbType.Decimal the provider hands back an OracleDecimal, so the value
                // is unboxed to that type first and then converted to long.
                valueId = (long)(OracleDecimal) valueIdParameter.Value;
            }
            catch (OracleException oex)
            {
                //A unique constraint violation
                if (oex.Number == 1)
                {
                    this.LogService.Error("Creating the LovValue failed: " + oex.Message);
                    throw new DuplicateValueErrorException(oex, element);
                }
                else
                {
                    // A bare throw keeps the original stack trace for every error number other
                    // than 1.
                    throw;
                }
            }

            return valueId;
        }

        /// <summary>
        /// Writes the label row for a value: the value text, its rootword from
        /// IshConverter.ToRootword, and lng_id fixed at 1. A duplicate here reports the label
        /// value, not the element.
        /// </summary>
        private void TranslateLovValue(long lovId, string value, string description, long valueId)
        {
            try
            {
                var databaseParameters = new DatabaseParameters();
                databaseParameters.Add(this.DatabaseCommand.CreateParameter("LovId", lovId));
                databaseParameters.Add(this.DatabaseCommand.CreateParameter("ValueId", valueId));
                databaseParameters.Add(this.DatabaseCommand.CreateParameter("Value", value));
                databaseParameters.Add(this.DatabaseCommand.CreateParameter("Rootword", IshConverter.ToRootword(value)));

                var stringBuilder = new StringBuilder();
                // A null or empty description drops the description column from the insert
                // entirely, so the column gets whatever the table supplies, and the Description
                // parameter is bound only in the other branch.
                if (string.IsNullOrEmpty(description))
                {
                    stringBuilder.AppendLine("insert into permitted_values (domain_id, value_id, value, rootword, lng_id) ");
                    stringBuilder.AppendLine("values(:LovId, :ValueId, :Value, :Rootword, :LngId) ");
                }
                else
                {
                    stringBuilder.AppendLine("insert into permitted_values (domain_id, value_id, value, rootword, description, lng_id) ");
                    stringBuilder.AppendLine("values(:LovId, :ValueId, :Value, :Rootword, :Description, :LngId) ");
                    databaseParameters.Add(this.DatabaseCommand.CreateParameter("Description", description));
                }
                // LngId is added after the branch because both insert forms reference it.
                databaseParameters.Add(this.DatabaseCommand.CreateParameter("LngId", 1L));

                this.DatabaseCommand.ExecuteCommand(stringBuilder.ToString(), databaseParameters, DatabaseCommentHelper.Generate());
            }

            catch (OracleException oex)
            {
                //A unique constraint violation
                if (oex.Number == 1)
                {
                    this.LogService.Error("Inserting the label of the LovValue failed: " + oex.Message);
                    throw new DuplicateValueErrorException(oex, value);
                }
                else
                {
                    throw;
                }
            }           
        }

        /// <summary>
        /// Rewrites the label, rootword and description of the lng_id 1 row for this value and
        /// list; the rootword is recomputed so rootword lookups follow the new text. If no row
        /// matches, nothing changes and no error is raised, because the affected count is
        /// discarded.
        /// </summary>
        public override void Update(long lovId, long valueId, string value, string description)
        {
            try
            {
                var stringBuilder = new StringBuilder();
                stringBuilder.AppendLine("update permitted_values ");
                stringBuilder.AppendLine("set value = :Value, rootword = :Rootword, description = :Description ");
                stringBuilder.AppendLine("where value_id = :ValueId and domain_id = :LovId and lng_id = :LngId");

                var databaseParameters = new DatabaseParameters();
                databaseParameters.Add(this.DatabaseCommand.CreateParameter("Value", value));
                databaseParameters.Add(this.DatabaseCommand.CreateParameter("Rootword", IshConverter.ToRootword(value)));
                databaseParameters.Add(this.DatabaseCommand.CreateParameter("Description", description));
                databaseParameters.Add(this.DatabaseCommand.CreateParameter("ValueId", valueId));
                databaseParameters.Add(this.DatabaseCommand.CreateParameter("LovId", lovId));
                databaseParameters.Add(this.DatabaseCommand.CreateParameter("LngId", 1L));

                this.DatabaseCommand.ExecuteCommand(stringBuilder.ToString(), databaseParameters, DatabaseCommentHelper.Generate());
            }

            catch (OracleException oex)
            {
                //A unique constraint violation
                if (oex.Number == 1)
                {
                    this.LogService.Error("Updating the LovValue failed: " + oex.Message);
                    throw new DuplicateValueErrorException(oex, value);
                }
                else
                {
                    throw;
                }
            }            
        }

        /// <summary>
        /// Sets the active flag in all_values only and leaves the label row untouched. Both ids
        /// must match, so a value id from another list changes no row.
        /// </summary>
        public override void MakeActive(long lovId, long valueId)
        {
            var stringBuilder = new StringBuilder();
            stringBuilder.AppendLine("update all_values ");
            stringBuilder.AppendLine("set active = 'Y' ");
            stringBuilder.AppendLine("where value_id = :ValueId and domain_id = :LovId");

            var databaseParameters = new DatabaseParameters();
            databaseParameters.Add(this.DatabaseCommand.CreateParameter("ValueId", valueId));
            databaseParameters.Add(this.DatabaseCommand.CreateParameter("LovId", lovId));
            this.DatabaseCommand.ExecuteCommand(stringBuilder.ToString(), databaseParameters, DatabaseCommentHelper.Generate());
        }

        /// <summary>
        /// Writing 'N' drops the value from queries built with ActivityFilter.Active and adds it to
        /// those built with Inactive.
        /// </summary>
        public override void MakeInActive(long lovId, long valueId)
        {
            var stringBuilder = new StringBuilder();
            stringBuilder.AppendLine("update all_values ");
            stringBuilder.AppendLine("set active = 'N' ");
            stringBuilder.AppendLine("where value_id = :ValueId and domain_id = :LovId");

            var databaseParameters = new DatabaseParameters();
            databaseParameters.Add(this.DatabaseCommand.CreateParameter("ValueId", valueId));
            databaseParameters.Add(this.DatabaseCommand.CreateParameter("LovId", lovId));

            this.DatabaseCommand.ExecuteCommand(stringBuilder.ToString(), databaseParameters, DatabaseCommentHelper.Generate());
        }

        /// <summary>
        /// Deletes the all_values row by value id alone, without any list check, and returns what
        /// ExecuteCommand reports. Oracle error 2292, raised while other rows still reference it,
        /// becomes ObjectStillInUseException.
        /// </summary>
        public override long Delete(long valueId)
        {
            try
            {
                var databaseParameters = new DatabaseParameters();
                databaseParameters.Add(this.DatabaseCommand.CreateParameter("ValueId", valueId));

                return this.DatabaseCommand.ExecuteCommand("delete from all_values where value_id = :ValueId", databaseParameters, DatabaseCommentHelper.Generate());
            }
            catch (OracleException oex)
            {
                //A foreign key violation
                if (oex.Number == 2292)
                {
                    throw new ObjectStillInUseException(oex);
                }
                else
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// Starts from InitializeRetrieveLovQuery and adds the domain table. When
        /// includePrivateLovs is false, IS_PUBLIC = 'Y' is written without a leading 'and', which
        /// is why GetLov checks the length before it adds ' and '.
        /// </summary>
        protected override DatabaseQuery CreateLovQuery(bool includePrivateLovs)
        {
            var databaseQuery = this.InitializeRetrieveLovQuery();

            databaseQuery.From.Append("domain d ");
            if (!includePrivateLovs)
            {
                databaseQuery.Where.Append("d.IS_PUBLIC = 'Y' ");
            }

            return databaseQuery;
        }

        /// <summary>
        /// Joins all_values to permitted_values on value id and list id, limited to lovId and
        /// lng_id 1. ActivityFilter.Active keeps 'Y' rows, Inactive keeps 'N' rows, and any other
        /// filter value adds no condition.
        /// </summary>
        protected override DatabaseQuery CreateLovValueQuery(long lovId, ActivityFilter activityFilter)
        {
            var databaseQuery = this.InitializeRetrieveLovValueQuery();

            databaseQuery.From.Append("all_values av, permitted_values pv ");
            databaseQuery.Where.AppendLine("av.value_id = pv.value_id and av.domain_id = pv.domain_id ");
            databaseQuery.Where.Append("and av.domain_id = :LovId and pv.domain_id = av.domain_id and pv.lng_id = :LngId ");

            if (activityFilter == ActivityFilter.Active)
            {
                databaseQuery.Where.Append("and av.ACTIVE = 'Y' ");
            }
            else if (activityFilter == ActivityFilter.Inactive)
            {
                databaseQuery.Where.Append("and av.ACTIVE = 'N' ");
            }

            // Parameters are stored on the Where part, so conditions the callers append later add
            // their parameters to the same collection, and all of them are bound together when the
            // query runs.
            databaseQuery.Where.DatabaseParameters.Add(this.DatabaseCommand.CreateParameter("LovId", lovId));
            databaseQuery.Where.DatabaseParameters.Add(this.DatabaseCommand.CreateParameter("LngId", 1L));

            return databaseQuery;
        }
    }
}
