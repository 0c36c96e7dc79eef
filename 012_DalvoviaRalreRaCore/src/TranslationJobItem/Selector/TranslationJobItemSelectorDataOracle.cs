/*
 * Builds and runs the Oracle query that returns, from the given item ids, each ITEMID in
 * ISH_TRANSJOBITEM for which another row with the same LOGICALID, VERSIONNUMBER and TARGETLNG
 * exists under a card whose status is ' '. Resolutions must be equal, unless the item's own
 * RESOLUTION is null, in which case it matches any.
 */
using System.Collections.Generic;
using System.Data;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Database;
using Dalvovia.RalreRa.Configuration.Helpers;

namespace Dalvovia.RalreRa.Core.TranslationJobItem.Selector {
    internal class TranslationJobItemSelectorDataOracle : TranslationJobItemSelectorData {

        /// <summary>
        /// Finds all the itemIds that use a topic of another jobitem
        /// </summary>
        public override DataSet FilterItemsUsingTopicsUsedByOtherItems(List<long> itemIds, List<string> statusFilterLOVValueIds) {
            DatabaseQuery query = new DatabaseQuery();
            query.Select.Append($"ITEMID");
            query.From.Append($"ISH_TRANSJOBITEM i");
            query.Where.Append($"exists (select 'Y' from ISH_TRANSJOBITEM r, card c where i.LOGICALID = r.LOGICALID and i.VERSIONNUMBER = r.VERSIONNUMBER and i.TARGETLNG = r.TARGETLNG and (i.RESOLUTION = r.RESOLUTION or i.RESOLUTION is null) and i.ITEMID <> r.ITEMID and c.card_id = r.CARD_ID and c.status = ' ' ");
            // The ids are written into the SQL text as given, so each must already be a valid
            // IN-list entry; an empty filter leaves r.STATUS unrestricted.
            if (statusFilterLOVValueIds.Count > 0) {
                query.Where.Append($"and r.STATUS in (" + string.Join(",", statusFilterLOVValueIds) + ") ");
            }
            // Closes the exists subquery, so it must follow the optional status clause.
            query.Where.Append(")");
            // Restricts i.ITEMID to the list that FillListParameters binds from itemIds.
            DatabaseCommand.AppendListToNumberTable(query, "i.ITEMID", "nt");
            DatabaseCommand.FillListParameters(query, itemIds, out var returnTableParameters);
            DataSet resultSet = new DataSet();
            DatabaseCommand.ExecuteQuery(query, resultSet, DatabaseCommentHelper.Generate());
            return resultSet;
        }
    }
}
