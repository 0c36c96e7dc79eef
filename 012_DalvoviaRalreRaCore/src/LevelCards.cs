using System.Collections.Generic;
using Dalvovia.Utilities.Common;
using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Core
{
    /// <summary>
    /// Level cards by card id, also found by element.
    /// </summary>
    public class LevelCards
    {
        private Dictionary<long, LevelCard> _levelCards;
        private Dictionary<string, long> _elements;

        public int Count => _levelCards.Count;

        public LevelCard this[string element]
        {
            get
            {
                try
                {
                    return _levelCards[_elements[element]];
                }
                catch
                {
                    throw new InvalidObjectException("card", element, "ce", element);
                }
            }
        }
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
                    throw new InvalidObjectException("card", cardId.ToString(), "c", cardId.ToString());
                }
            }
        }

        public LevelCards()
        {
            this._levelCards = new Dictionary<long, LevelCard>();
            this._elements = new Dictionary<string, long>(System.StringComparer.Ordinal);
        }

        public bool ContainsKey(long cardId)
        {
            return _levelCards.ContainsKey(cardId);
        }
        public bool TryGetValue(long cardId, out LevelCard levelCard)
        {
            return _levelCards.TryGetValue(cardId, out levelCard);
        }
        public bool ContainsKey(string element)
        {
            return _elements.TryGetValue(element, out long cardId) && _levelCards.ContainsKey(cardId);
        }

        public void Add(LevelCard levelCard)
        {
            this._levelCards.Add(levelCard.CardId, levelCard);
            if (!string.IsNullOrEmpty(levelCard.Element))
            {
                this._elements[levelCard.Element] = levelCard.CardId;
            }
        }
        public void Remove(LevelCard levelCard)
        {
            this._levelCards.Remove(levelCard.CardId);
            if (!string.IsNullOrEmpty(levelCard.Element))
            {
                this._elements.Remove(levelCard.Element);
            }
        }
        /// <summary>
        /// The card ids of the cards.
        /// </summary>
        public List<long> GetCardIds()
        {
            return new List<long>(this._levelCards.Keys);
        }
        public IEnumerator<LevelCard> GetEnumerator()
        {
            return new DictionaryEnumerator<long, LevelCard>(this._levelCards);
        }
    }
}
