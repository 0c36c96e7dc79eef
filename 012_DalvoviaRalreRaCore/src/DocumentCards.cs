using System.Collections;
using System.Collections.Generic;
using Dalvovia.Utilities.Common;
using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Core
{
    /// <summary>
    /// Dictionary containing all documentcard's of a RepositorySession.
    /// </summary>
    public class DocumentCards
    {
        /// <summary>
        /// Cards are indexed by id, and a second map from element to id supports lookup by name.
        /// Both maps must be updated together.
        /// </summary>
        private Dictionary<long, DocumentCard> _documentCards;
        /// <summary>
        /// Element lookup is ordinal, so names that differ only in case are different cards.
        /// </summary>
        private Dictionary<string, long> _elements;

        /// <summary>
        /// Gets the count of documentcards in the List.
        /// </summary>
        public int Count => _documentCards.Count;

        ///<summary>
        /// Get the DocumentCard by element.
        ///</summary>
        ///<param name="element">the element of the card</param>
        public DocumentCard this[string element]
        {
            get
            {
                try
                {
                    return _documentCards[_elements[element]];
                }
                catch
                {
                    // Every lookup failure, including a null element, is reported as an invalid
                    // object error.
                    throw new InvalidObjectException("card", element, "ce", element);
                }
            }
        }
        ///<summary>
        /// Get the DocumentCard by cardid.
        ///</summary>
        ///<param name="cardId">the CardId of the card</param>
        public DocumentCard this[long cardId]
        {
            get
            {
                try
                {
                    return _documentCards[cardId];
                }
                catch
                {
                    throw new InvalidObjectException("card", cardId.ToString(), "c", cardId.ToString());
                }
            }
        }

        #region Constructor/Initialization
        ///<summary>
        /// Construct class to default values.
        ///</summary>
        public DocumentCards()
        {
            this._documentCards = new Dictionary<long, DocumentCard>();
            this._elements = new Dictionary<string, long>(System.StringComparer.Ordinal);
        }
        #endregion

        #region Public Functions
        /// <summary>
        /// Check if the DocumentCard is known.
        /// </summary>
        /// <param name="cardId">The unique cardId of the card</param>
        /// <returns>True if the card exists in the collection.</returns>
        public bool ContainsKey(long cardId)
        {
            return _documentCards.ContainsKey(cardId);
        }
        /// <summary>
        /// Try to get the DocumentCard based on the CardId.
        /// </summary>
        /// <param name="cardId">The unique CardId of the card</param>
        /// <param name="documentCard">the DocumentCard object found.</param>
        /// <returns>True if the card exists in the collection, else the documentCard is assigned the 'null' object</returns>
        public bool TryGetValue(long cardId, out DocumentCard documentCard)
        {
            return _documentCards.TryGetValue(cardId, out documentCard);
        }

        /// <summary>
        /// Check if the DocumentCard is known.
        /// </summary>
        /// <param name="element">The unique element of the card</param>
        /// <returns></returns>
        public bool ContainsKey(string element)
        {
            if (!_elements.TryGetValue(element, out long cardId))
            {
                return false;
            }
            return _documentCards.ContainsKey(cardId);
        }
        /// <summary>
        /// Try to get the DocumentCard based on the element.
        /// </summary>
        /// <param name="element">the element of the card</param>
        /// <param name="documentCard">the DocumentCard object found.</param>
        /// <returns>True if the card exists in the collection, else the documentCard is assigned the 'null' object</returns>
        public bool TryGetValue(string element, out DocumentCard documentCard)
        {
            if (!_elements.TryGetValue(element, out long cardId))
            {
                documentCard = null;
                return false;
            }
            return _documentCards.TryGetValue(cardId, out documentCard);
        }

        /// <summary>
        /// Removes the DocumentCard from the collection.
        /// </summary>
        /// <param name="documentCard">The card to remove.</param>
        public void Remove(DocumentCard documentCard)
        {
            try
            {
                long cardId;
                // Removal is keyed by the card's current element. If the element changed after the
                // card was added, for example by Rename, this lookup misses it and nothing is
                // removed.
                if (this._elements.TryGetValue(documentCard.Element, out cardId))
                {
                    this._elements.Remove(documentCard.Element);
                    // This removes the id mapped from the element, which could be a different card
                    // than the one passed in if the ids diverged.
                    this._documentCards.Remove(cardId);
                }
            }
            catch
            {
                throw new InvalidObjectException(nameof(DocumentCard), documentCard.CardId.ToString(), "c", documentCard.CardId.ToString());
            }
        }
        ///<summary>
        /// Add a DocumentCard to the collection.
        ///</summary>
        ///<param name="documentCard">the DocumentCard to add.</param>
        public void Add(DocumentCard documentCard)
        {
            // Adding a duplicate element or id throws ArgumentException. When only the id is a
            // duplicate, the element entry is already added, leaving the two maps out of step.
            this._elements.Add(documentCard.Element, documentCard.CardId);
            // A new card still carries the placeholder id, so two uninitialized cards cannot both
            // be added.
            this._documentCards.Add(documentCard.CardId, documentCard);
        }
        /// <summary>
        ///  Returns an enumerator over the document cards.
        /// </summary>
        /// <returns>Enumerator of the current collection.</returns>
        public IEnumerator<DocumentCard> GetEnumerator()
        {
            // The enumeration order follows the dictionary and is not guaranteed.
            return new DictionaryEnumerator<long, DocumentCard>(this._documentCards);
        }
        #endregion
    }
}
