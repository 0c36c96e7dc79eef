using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Interfaces;

namespace Dalvovia.RalreRa.Core
{
    /// <summary>
    /// The card of the logical level.
    /// </summary>
    public class LogicalCard : LevelCard
    {
        public LogicalCard(long cardId, ISHType ishType)
            : base(cardId, ishType, ISHLevel.Logical)
        {
        }

        public LogicalCard(long cardId, ISHType ishType, IProjectConfiguration configuration)
            : base(cardId, ishType, ISHLevel.Logical, configuration)
        {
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
