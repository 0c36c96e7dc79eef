/*
 * Holds card relation rows (card id, filtered value and card type) for one requested level and
 * hands them out as typed entries, either by index or by enumerating. The table with these three
 * Int64 columns is built in InitializeDataSet, and every entry reads its values back from those
 * column names. Only the requested level is supported.
 */
using System.Collections.Generic;
using System.Data;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Core.Services.Selector.FilterResultSet.Base;
using Dalvovia.Utilities.Common;
using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Core.Services.Selector.FilterResultSet
{
    /// <summary>
    /// contains the <see cref="CardRelationFilterResultSetEntry"/>; 
    /// </summary>
    public class CardRelationFilterResultSet : Base.FilterResultSet, IEnumerator<CardRelationFilterResultSetEntry>
    {
        /// <summary>
        /// Each access wraps the row at that index in a new entry and caches nothing; an index
        /// outside the first table's rows throws.
        /// </summary>
        public CardRelationFilterResultSetEntry this[int index]
        {
            get
            {
                return new CardRelationFilterResultSetEntry(ResultSet.Tables[0].Rows[index]);
            }
        }

        #region Constructor(s)
        internal CardRelationFilterResultSet(ISHLevel requestedLevel)
            : base(requestedLevel)
        {
        }
        #endregion

        #region Base abstract overrides
        /// <summary>
        /// The only level offered is the one given at construction, which matches GetColumnName
        /// accepting no other level.
        /// </summary>
        public override List<ISHLevel> GetPossibleLevels()
        {
            return new List<ISHLevel>()
            {
                RequestedLevel
            };
        }
        #endregion

        #region IEnumerator implementation
        public IEnumerator<CardRelationFilterResultSetEntry> GetEnumerator()
        {
            // The instance is its own enumerator, so every enumeration shares one cursor, and
            // calling this rewinds any enumeration in progress.
            this.Reset();
            return this;
        }
        #endregion

        #region Protected methodes(s)
        protected override void InitializeDataSet()
        {
            DataTable dataTable = new DataTable();
            dataTable.Columns.Add(CreateColumn("CARDID", "System.Int64"));
            dataTable.Columns.Add(CreateColumn("FILTEREDVALUE", "System.Int64"));
            dataTable.Columns.Add(CreateColumn("ISHTYPE", "System.Int64"));
            ResultSet = new DataSet();
            ResultSet.Tables.Add(dataTable);
        }

        /// <summary>
        /// Any level other than the requested one throws; the requested level maps to the CARDID
        /// column.
        /// </summary>
        protected override string GetColumnName(ISHLevel level)
        {
            if (level != RequestedLevel)
            {
                throw new InvalidParameterException("ISHLevel", level.ToString(), string.Format("The level conflicts with the requested level '{0}'", RequestedLevel));
            }
            return "CARDID";
        }
        #endregion

        #region IEnumerator Members

        public CardRelationFilterResultSetEntry Current => new CardRelationFilterResultSetEntry((DataRow) FilterResultSetEnumerator.Current);
        public void Dispose()
        {
            // nothing to dispose, we are only using inhereted dataset
        }
        /// <summary>
        /// Callers going through the non-generic IEnumerator get an exception here and must use the
        /// typed Current.
        /// </summary>
        object System.Collections.IEnumerator.Current => throw new NotImplementedException("Use the 'Current' property returning CardRelationFilterResultSetEntry");
        #endregion
    }
}
