/*
 * SQL Server form of the job-item query. It returns, from the given ids, each ITEMID that has
 * another ISH_TRANSJOBITEM row with the same LOGICALID, VERSIONNUMBER and TARGETLNG under a card
 * with status ' '. A null RESOLUTION on the item matches any resolution. Apart from the schema
 * prefix and the readcommitted table hints, the SQL matches the Oracle form.
 */
using System.Collections.Generic;
using System.Data;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Database;
using Dalvovia.RalreRa.Configuration.Helpers;

namespace Dalvovia.RalreRa.Core.TranslationJobItem.Selector {
    internal class TranslationJobItemSelectorDataSqlServer : TranslationJobItemSelectorData {

        /// <summary>
        /// Finds all the itemIds that use a topic of another jobitem
        /// </summary>
        public override DataSet FilterItemsUsingTopicsUsedByOtherItems(List<long> itemIds, List<string> statusFilterLOVValueIds) {
            DatabaseQuery query = new DatabaseQuery();
            query.Select.Append($"ITEMID");
            query.From.Append(DatabaseCommand.SchemaName + $".ISH_TRANSJOBITEM i with (readcommitted) ");
            // Example: items 10 and 11 share logical id, version and target language, item 10 has
            // a null resolution, and item 11's card has status ' '. Item 10 is then returned,
            // provided it is in itemIds.
            query.Where.Append($"exists (select 'Y' from " + DatabaseCommand.SchemaName + $".ISH_TRANSJOBITEM r with (readcommitted), " + DatabaseCommand.SchemaName + $".card c with (readcommitted) where i.LOGICALID = r.LOGICALID and i.VERSIONNUMBER = r.VERSIONNUMBER and i.TARGETLNG = r.TARGETLNG and (i.RESOLUTION = r.RESOLUTION or i.RESOLUTION is null) and i.ITEMID <> r.ITEMID and c.card_id = r.CARD_ID and c.status = ' ' ");
            if (statusFilterLOVValueIds.Count > 0) {
                // Status ids go into the SQL text as given; with none, any status of r qualifies.
                query.Where.Append($"and r.STATUS in (" + string.Join(",", statusFilterLOVValueIds) + ") ");
            }
            // Closes the exists clause opened above.
            query.Where.Append(")");
            DatabaseCommand.AppendListToNumberTable(query, "i.ITEMID", "nt");
            DatabaseCommand.FillListParameters(query, itemIds, out var returnTableParameters);
            DataSet resultSet = new DataSet();
            DatabaseCommand.ExecuteQuery(query, resultSet, DatabaseCommentHelper.Generate());
            return resultSet;
        }

    }
}
