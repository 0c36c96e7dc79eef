/*
 * Holds level cards keyed by card id, one card per id. Adding a second card with an id already
 * present throws from the dictionary, so callers such as InformationSet check ContainsKey first.
 * Removing a card whose id is absent does nothing.
 */
using System.Collections.Generic;
using Dalvovia.Utilities.Common;
using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Core
{
    /// <summary>
    /// Level cards by card id.
    /// </summary>
    public class LevelCards
    {
        private Dictionary<long, LevelCard> _levelCards;

        public int Count => _levelCards.Count;

        public LevelCard this[long cardId]
        {
            get
            {
                try
                {
                    return _levelCards[cardId];
                }
                catch
                {
                    // Any failure of the lookup, such as an unknown id, is reported as an
                    // InvalidObjectException that carries the card id.
                    throw new InvalidObjectException("card", cardId.ToString(), "c", cardId.ToString());
                }
            }
        }

        public LevelCards()
        {
            this._levelCards = new Dictionary<long, LevelCard>();
        }

        public bool ContainsKey(long cardId)
        {
            return _levelCards.ContainsKey(cardId);
        }
        public bool TryGetValue(long cardId, out LevelCard levelCard)
        {
            return _levelCards.TryGetValue(cardId, out levelCard);
        }

        public void Add(LevelCard levelCard)
        {
            this._levelCards.Add(levelCard.CardId, levelCard);
        }
        public void Remove(LevelCard levelCard)
        {
            this._levelCards.Remove(levelCard.CardId);
        }
        /// <summary>
        /// The card ids of the cards.
        /// </summary>
        public List<long> GetCardIds()
        {
            // The ids are copied, so a caller can add or remove cards while it walks the returned
            // list.
            return new List<long>(this._levelCards.Keys);
        }
        public IEnumerator<LevelCard> GetEnumerator()
        {
            return new DictionaryEnumerator<long, LevelCard>(this._levelCards);
        }
    }
}
