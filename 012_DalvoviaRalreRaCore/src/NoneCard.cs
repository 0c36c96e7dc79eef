using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Interfaces;

namespace Dalvovia.RalreRa.Core
{
    /// <summary>
    /// The card of an object without levels (user, folder, baseline, settings, ...).
    /// </summary>
    public class NoneCard : LevelCard
    {
        /// <summary>
        /// Set by the cards of system objects (users, user groups, ...).
        /// </summary>
        public bool SystemCardType { get; protected set; }

        public NoneCard(long cardId, ISHType ishType)
            : base(cardId, ishType, ISHLevel.None)
        {
        }

        public NoneCard(long cardId, CardTypeElement cardType)
            : base(cardId, cardType)
        {
        }

        public NoneCard(long cardId, CardTypeElement cardType, IProjectConfiguration projectConfiguration)
            : base(cardId, cardType, projectConfiguration)
        {
        }

        /// <summary>
        /// Builds a new card in memory with the given element; it is not read from the database.
        /// </summary>
        protected NoneCard(string element, CardTypeElement cardType)
            : base(element, cardType)
        {
        }

        /// <summary>
        /// Builds a new card in memory with the given element; it is not read from the database.
        /// </summary>
        protected NoneCard(string element, CardTypeElement cardType, IProjectConfiguration projectConfiguration)
            : base(element, cardType, projectConfiguration)
        {
        }

        protected NoneCard(NoneCard noneCard)
            : base(noneCard)
        {
            SystemCardType = noneCard.SystemCardType;
        }
    }
}
