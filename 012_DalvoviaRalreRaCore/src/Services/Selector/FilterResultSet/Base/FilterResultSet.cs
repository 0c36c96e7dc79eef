/*
 * Holds filter results in a DataSet and reads only its first table. It merges other result sets
 * into itself, keeps rows by card id at a given level, collects card ids, and enumerates rows.
 * Derived classes define the columns through InitializeDataSet, map levels to column names and
 * list the possible levels.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Interfaces;
using Dalvovia.RalreRa.Core.Interfaces.Services.Selector;
using Dalvovia.Utilities.Common;
using Dalvovia.Utilities.Logging;

namespace Dalvovia.RalreRa.Core.Services.Selector.FilterResultSet.Base
{
    public abstract class FilterResultSet : IFilterResultSet
    {
        protected static readonly ILogService LogService = Dalvovia.Utilities.Logging.LogService.Create();
        protected IEnumerator FilterResultSetEnumerator;
        public abstract List<ISHLevel> GetPossibleLevels();
        protected ISHLevel RequestedLevel { get; }
        protected DataSet ResultSet { get; set; }
        /// <summary>
        /// Returns 0 when there are no tables; otherwise it is the row count of the first table
        /// only.
        /// </summary>
        public Int32 Count { get { if (this.ResultSet.Tables.Count == 0) { return 0; } else { return this.ResultSet.Tables[0].Rows.Count; } } }

        protected abstract void InitializeDataSet();

        internal FilterResultSet(ISHLevel requestedLevel)
        {
            this.RequestedLevel = requestedLevel;
            // This virtual call runs before any derived constructor body, so InitializeDataSet can
            // rely on RequestedLevel but not on fields that derived constructors assign.
            InitializeDataSet();
        }

        public void Merge(FilterResultSet filterResultSet)
        {
            if (filterResultSet.Count == 0)
                return;

            // When this set is empty, the other DataSet object is adopted by reference, so both
            // result sets then share it.
            if (this.Count == 0)
                this.ResultSet = filterResultSet.ResultSet;
            else if (filterResultSet.ResultSet.Tables[0].Rows.Count > 0)
                this.ResultSet.Merge(filterResultSet.ResultSet);
        }

        public void Add(DataSet resultSet)
        {
            // A DataSet that has tables but no rows still replaces ResultSet when this set is
            // empty.
            if (resultSet == null || resultSet.Tables.Count == 0)
                return;

            if (this.Count == 0)
                this.ResultSet = resultSet;
            else if (resultSet.Tables[0].Rows.Count > 0)
                this.ResultSet.Merge(resultSet);
        }

        public void Keep(IList<Int64> cardIds, ISHLevel level)
        {
            if (this.Count == 0)
                return;

            String levelColumnName = GetColumnName(level);

            DataRowCollection rows = this.ResultSet.Tables[0].Rows;
            // Only the first row is checked. If its level column is null, no rows are removed.
            if (rows[0].IsNull(levelColumnName))
                return;

            foreach (DataRow row in rows)
            {
                long cardId = IshConverter.ToLong(levelColumnName, row[levelColumnName]);
                if (!cardIds.Contains(cardId))
                    row.Delete();
            }
            // Delete only marks the rows. AcceptChanges is what removes them from the table.
            this.ResultSet.Tables[0].AcceptChanges();
        }

        public UniqueLongList GetCardIds(ISHLevel level)
        {
            UniqueLongList cardIds = new UniqueLongList();
            if (this.Count <= 0)
                return cardIds;

            String levelColumnName = GetColumnName(level);

            DataRowCollection rows = this.ResultSet.Tables[0].Rows;
            // Returns an empty list when the first row's level column is null, even if later rows
            // hold values.
            if (rows[0].IsNull(levelColumnName))
                return cardIds;

            foreach (DataRow row in rows)
            {
                cardIds.Add(IshConverter.ToLong(levelColumnName, row[levelColumnName]));
            }

            return cardIds;
        }

        protected abstract String GetColumnName(ISHLevel level);        

        public Boolean MoveNext()
        {
            // Reset must be called first, because it is the only method shown that assigns the
            // enumerator.
            return this.FilterResultSetEnumerator.MoveNext();
        }

        public void Reset()
        {
            // Each Reset builds a new enumerator over the current first table, so rows merged or
            // removed earlier are reflected.
            this.FilterResultSetEnumerator = this.ResultSet.Tables[0].Rows.GetEnumerator();
            this.FilterResultSetEnumerator.Reset();
        }

        protected static DataColumn CreateColumn(String columnName, String columnType)
        {
            // The type is given by name, for example "System.Int64". The column allows nulls and
            // duplicates.
            return new DataColumn(columnName)
            {
                DataType = Type.GetType(columnType),
                Unique = false,
                AllowDBNull = true
            };
        }
    }
}
