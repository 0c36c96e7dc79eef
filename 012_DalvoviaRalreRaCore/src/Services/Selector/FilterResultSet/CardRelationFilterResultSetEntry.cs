using System.Data;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Core.Services.Selector.FilterResultSet.Base;
using Dalvovia.Utilities.Common;

namespace Dalvovia.RalreRa.Core.Services.Selector.FilterResultSet
{
    /// <summary>
    /// As we use a list of filterResults we need to be able to enumerate a single filtervalue; offering access to values as .CardId, .FilteredValue and .IshType
    /// </summary>
    public class CardRelationFilterResultSetEntry : FilterResultSetEntry
    {
        public long CardId { get; }
        public long FilteredValue { get; }

        public CardRelationFilterResultSetEntry(DataRow resultSetEntry) : base(resultSetEntry)
        {
            // ISHTYPE holds a numeric card type that is resolved through the current
            // configuration.
            IshType = ProjectConfiguration.Current.GetCardType(IshConverter.ToLong("ISHTYPE", ResultSetEntry["ISHTYPE"])).IshType;
            CardId = IshConverter.ToLong("CARDID", ResultSetEntry["CARDID"]);
            FilteredValue = IshConverter.ToLong("FILTEREDVALUE", ResultSetEntry["FILTEREDVALUE"]);
        }
    }
}
