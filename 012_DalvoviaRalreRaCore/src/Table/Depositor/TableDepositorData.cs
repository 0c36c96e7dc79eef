/*
 * Abstract database access for table rows: Create returns the Oracle implementation when the
 * configured database is Oracle and the SQL Server one otherwise. The subclasses carry out insert,
 * update, delete and lock with the given key and value lists, and the two protected helpers hand
 * them the configured lock wait times.
 */
using System;
using System.Collections.Generic;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Setup.Table;
using Dalvovia.RalreRa.Core.Base;
using Dalvovia.RalreRa.Core.Table.FieldValues;

namespace Dalvovia.RalreRa.Core.Table.Depositor
{
    internal abstract class TableDepositorData : BaseCoreData
    {
        public static TableDepositorData Create()
        {
            if (IsOracleDatabase(null))
                return new TableDepositorDataOracle();
            return new TableDepositorDataSqlServer();
        }

        public abstract void Insert(TableDefinition tableDefinition, List<NumberTableFieldValue> identifiers,List<TableFieldValue> values);

        public abstract void Update(TableDefinition tableDefinition, List<TableFieldValue> keyValues, List<TableFieldValue> values);

        public abstract void Delete(TableDefinition tableDefinition, List<TableFieldValue> keyValues);

        public abstract void Lock(TableDefinition tableDefinition, List<TableFieldValue> keyValues, int numberOfAttempts);

        protected TimeSpan GetNextLockWaitTime() => ProjectConfiguration.Current.GetNextLockWaitTime();

        protected TimeSpan GetObjectLockWaitTimeQuery() => ProjectConfiguration.Current.ObjectLockWaitTimeQuery;
    }
}
