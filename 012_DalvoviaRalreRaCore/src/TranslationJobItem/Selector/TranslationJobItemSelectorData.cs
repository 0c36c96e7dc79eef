/*
 * Declares the database query that finds job items sharing a topic with other items, and picks the
 * Oracle or SQL Server implementation of it.
 */
using System.Collections.Generic;
using System.Data;
using Dalvovia.RalreRa.Core.Base;

namespace Dalvovia.RalreRa.Core.TranslationJobItem.Selector {
    internal abstract class TranslationJobItemSelectorData : BaseCoreData {
        /// <summary>
        /// Finds all the itemIds that use a topic of another jobitem
        /// </summary>
        public abstract DataSet FilterItemsUsingTopicsUsedByOtherItems(List<long> itemIds, List<string> statusFilterLOVValueIds);
        public static TranslationJobItemSelectorData Create() {
            // Any database that IsOracleDatabase does not report as Oracle gets the SQL Server
            // implementation.
            if (IsOracleDatabase(null)) {
                return new TranslationJobItemSelectorDataOracle();
            }
            return new TranslationJobItemSelectorDataSqlServer();
        }
    }
}
