/*
 * The contract shared by all filter result sets: a count, adding rows from a DataSet, keeping only
 * given card ids at a level, and listing the card ids and possible levels.
 */
using System.Collections.Generic;
using System.Data;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.Utilities.Common;

namespace Dalvovia.RalreRa.Core.Interfaces.Services.Selector
{
    public interface IFilterResultSet
    {
        int Count { get; }
        void Add(DataSet resultSet);
        void Keep(IList<long> cardIds, ISHLevel level);
        UniqueLongList GetCardIds(ISHLevel level);
        List<ISHLevel> GetPossibleLevels();
    }
}
