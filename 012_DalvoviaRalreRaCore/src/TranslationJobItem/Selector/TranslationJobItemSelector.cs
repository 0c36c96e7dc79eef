/*
 * Returns the ids, taken from a given set, of translation job items that share a topic with
 * another job item. The SQL is left to a database-specific TranslationJobItemSelectorData chosen
 * once in the constructor. The status filter is turned into a string list before the query, and
 * the first result table is read into longs. The whole call is timed and logged together with the
 * number of ids found.
 */
using System.Collections.Generic;
using System.Data;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Core.Base;
using Dalvovia.Utilities.Common;
using Dalvovia.Utilities.Logging;
using Dalvovia.Utilities.Logging.Tokens;

namespace Dalvovia.RalreRa.Core.TranslationJobItem.Selector {
    public class TranslationJobItemSelector {

        #region members
        /// <summary>
        /// Shared by all instances; the timer around each filter call reports through it.
        /// </summary>
        private static ILogService _logService = LogService.Create(null);
        private TranslationJobItemSelectorData _selectorData;
        #endregion

        #region constructors
        public TranslationJobItemSelector() {
            _selectorData = TranslationJobItemSelectorData.Create();
        }
        #endregion

        #region Selector methods
        /// <summary>
        /// Finds all the itemIds that use a topic of another jobitem
        /// </summary>
        public void FilterItemsUsingTopicsUsedByOtherItems(out List<long> filteredItemIds, UniqueLongList itemIds, LOVValues itemStatusFilter) {
            // Assigned before the try so the finally block can always read its Count, even when
            // the query throws.
            filteredItemIds = new List<long>();
            TimerToken timer = _logService.TimerBegin();
            try {
                List<long> remainingLogicalIds = new List<long>(itemIds);
                while (remainingLogicalIds.Count > 0) {
                    DataSet set = _selectorData.FilterItemsUsingTopicsUsedByOtherItems(remainingLogicalIds, itemStatusFilter.ToStringList(IshValueType.Rootword, true));
                    filteredItemIds.AddRange(GetItemIds(set));
                }
            } finally {
                _logService.TimerEnd(timer, "filteredItemIds contains " + filteredItemIds.Count + " records");
            }
        }
        #endregion

        #region private methods
        private List<long> GetItemIds(DataSet resultSet) {
            List<long> returnItemIds = new List<long>();
            // Reads only the first table of the result; a DataSet with no tables yields an empty
            // list.
            if (resultSet.Tables.Count > 0) {
                foreach (DataRow readRow in resultSet.Tables[0].Rows) {
                    // Each ITEMID cell is converted to a long, with the column name passed along
                    // to the converter.
                    returnItemIds.Add(IshConverter.ToLong("ITEMID", readRow["ITEMID"]));
                }
            }
            return returnItemIds;
        }
        #endregion
    }
}
