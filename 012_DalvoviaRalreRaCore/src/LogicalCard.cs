using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Interfaces;
using Dalvovia.RalreRa.Configuration.Setup.CardTypeSetup;
using Dalvovia.RalreRa.Core.Services.Selector;
using Dalvovia.RalreRa.Core.Services.Selector.FilterResultSet;

namespace Dalvovia.RalreRa.Core
{
    /// <summary>
    /// The card of the logical level.
    /// </summary>
    public class LogicalCard : LevelCard
    {
        /// <summary>
        /// The logical id of the object, which is the element of its logical card.
        /// </summary>
        public string Id => Element;

        public LogicalCard(long cardId, ISHType ishType)
            : base(cardId, ishType, ISHLevel.Logical)
        {
        }

        public LogicalCard(long cardId, ISHType ishType, IProjectConfiguration configuration)
            : base(cardId, ishType, ISHLevel.Logical, configuration)
        {
        }

        /// <summary>
        /// Finds the logical card with this logical id among the card types. On success the card
        /// is validated in a new information set.
        /// </summary>
        public static bool TryGetLogicalCard(string logicalId, CardTypes cardTypes, out InformationSet informationSet, out LogicalCard logicalCard)
        {
            informationSet = new InformationSet();
            logicalCard = null;
            new SelectorService(ISHLevel.Logical).Filter(out ObjectFilterResultSet objectFilterResultSet, logicalId, cardTypes);
            if (objectFilterResultSet.Count == 0)
            {
                return false;
            }
            ObjectFilterResultSetEntry entry = objectFilterResultSet[0];
            logicalCard = new LogicalCard(entry.LogicalCardId, entry.IshType);
            informationSet.Add(logicalCard);
            informationSet.Validate();
            return true;
        }

        /// <summary>
        /// Builds a card in memory for a new logical object. It is not read from the database.
        /// </summary>
        public LogicalCard(string element, ISHType ishType)
            : base(element, ishType, ISHLevel.Logical)
        {
        }
    }
}
