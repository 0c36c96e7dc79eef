using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using Dalvovia.Utilities.Common;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Interfaces;

namespace Dalvovia.RalreRa.Configuration.Setup.CardTypeSetup
{
    /// <summary>
    /// Definition object containing a dictionary of cardtype definitions that are setup based on cardtype, with all fields.
    /// Since everything internally works with internal cardtype Ids, there is often a need to get back the elements.
    /// </summary>
    public class CardTypeDefinitions
    {
        /// <summary>
        /// Pointer to cardIds
        /// </summary>
        private readonly CardTypes _cardTypes;

        /// <summary>
        /// Cardtype definitions by element, compared ordinally (case-sensitive)
        /// </summary>
        private readonly Dictionary<string, CardTypeDefinition> _cardTypeDefinitions;

        /// <summary>Get cardtype definition by it's Id.</summary>
        /// <param name="id">cardtype id</param>
        public CardTypeDefinition this[long id]
        {
            get
            {
                // Any failure here, such as an unknown id or a missing definition, is turned into
                // MissingCardTypeDefinitionException that carries the id.
                try
                {
                    // The lookup maps id to element through _cardTypes, then finds the definition
                    // by that element. Both collections must contain the entry for this to
                    // succeed.
                    return this[_cardTypes[id].Element];
                }
                catch
                {
                    throw new MissingCardTypeDefinitionException("CardTypeDefinitions", id.ToString());
                }
            }
        }

        /// <summary>Get cardtype definition by it's Enum value.</summary>
        /// <param name="cardTypeElement">cardtype enum value</param>
        public CardTypeDefinition this[CardTypeElement cardTypeElement]
        {
            get
            {
                // Any failure is reported as a missing definition, and the message uses the name
                // of the enumeration value.
                try
                {
                    return this[_cardTypes[cardTypeElement].Element];
                }
                catch
                {
                    throw new MissingCardTypeDefinitionException("CardTypeDefinitions", cardTypeElement.ToString());
                }
            }
        }

        /// <summary>Get cardtype definition by it's Element value.</summary>
        /// <param name="element">Cardtype Element</param>
        public CardTypeDefinition this[string element]
        {
            get
            {
                // The match is ordinal and case-sensitive, so "ctmap" will not find "CTMAP". An
                // unknown element throws instead of returning null.
                if (!this._cardTypeDefinitions.TryGetValue(element, out CardTypeDefinition cardTypeDefinition))
                {
                    throw new MissingCardTypeDefinitionException("CardTypeDefinitions", element);
                }
                else
                {
                    return cardTypeDefinition;
                }
            }
        }

        /// <summary>
        /// Default constructor
        /// Ordinal comparison of elements is used in the dictionary lookup
        /// </summary>
        public CardTypeDefinitions()
        {
            this._cardTypes = new CardTypes();
            // Elements are the key of this dictionary. _cardTypes provides the id, enumeration and
            // level keys that lead into it.
            this._cardTypeDefinitions = new Dictionary<string, CardTypeDefinition>(StringComparer.Ordinal);
        }

        /// <summary>
        /// Add a cardtype definition
        /// </summary>
        public void Add(CardTypeDefinition cardTypeDefinition)
        {
            // Duplicates are detected by element only. A second definition with the same element
            // but a different id is dropped, and its id is never registered.
            if (this.ContainsKey(cardTypeDefinition.Element))
            {
                return;
            }
            // The card type is registered first and the definition second, which keeps both
            // collections in step for the lookups by id and by enumeration.
            _cardTypes.Add(cardTypeDefinition.CardType);
            _cardTypeDefinitions.Add(cardTypeDefinition.Element, cardTypeDefinition);
        }

        /// <summary>
        /// wrapper for C# dictionary exists
        /// </summary>
        /// <param name="id">cardtype id</param>
        public bool ContainsKey(long id)
        {
            return _cardTypes.ContainsKey(id);
        }

        /// <summary>
        /// wrapper for C# dictionary exists
        /// </summary>
        /// <param name="cardTypeElement">cardtype cardTypeElement</param>
        public bool ContainsKey(CardTypeElement cardTypeElement)
        {
            return _cardTypes.ContainsKey(cardTypeElement);
        }

        /// <summary>
        /// wrapper for C# dictionary exists
        /// </summary>
        /// <param name="element">cardtype element</param>
        public bool ContainsKey(string element)
        {
            // Only this overload checks the definitions dictionary directly. The others check
            // _cardTypes.
            return _cardTypeDefinitions.ContainsKey(element);
        }

        /// <summary>
        /// delegated method to check existence of CardTypeDefinition based on ISHLevel
        /// </summary>
        public bool ContainsKey(ISHLevel ishLevel)
        {
            return _cardTypes.ContainsKey(ishLevel);
        }

        /// <summary>
        /// wrapper for C# dictionary TryGetValue with element key
        /// </summary>
        /// <param name="id">cardtype Id</param>
        /// <param name="cardTypeDefinition">returned definition</param>
        public bool TryGetValue(long id, out CardTypeDefinition cardTypeDefinition)
        {
            if (_cardTypes.TryGetValue(id, out CardType cardType))
            {
                // A card type that is known by id can still return false if no definition is
                // stored under its element.
                return _cardTypeDefinitions.TryGetValue(cardType.Element, out cardTypeDefinition);
            }
            else
            {
                cardTypeDefinition = null;
                return false;
            }
        }

        /// <summary>
        /// wrapper for C# dictionary TryGetValue with element key
        /// </summary>
        /// <param name="cardTypeElement">cardtype enum value</param>
        /// <param name="cardTypeDefinition">returned definition</param>
        public bool TryGetValue(CardTypeElement cardTypeElement, out CardTypeDefinition cardTypeDefinition)
        {
            if (_cardTypes.TryGetValue(cardTypeElement, out CardType cardType))
            {
                return _cardTypeDefinitions.TryGetValue(cardType.Element, out cardTypeDefinition);
            }
            else
            {
                cardTypeDefinition = null;
                return false;
            }
        }

        /// <summary>
        /// wrapper for C# dictionary TryGetValue with element key
        /// </summary>
        /// <param name="element">cardtype element</param>
        /// <param name="cardTypeDefinition">returned definition</param>
        public bool TryGetValue(string element, out CardTypeDefinition cardTypeDefinition)
        {
            return _cardTypeDefinitions.TryGetValue(element, out cardTypeDefinition);
        }

        /// <summary>
        /// Get an enumerator
        /// </summary>
        public IEnumerator<CardTypeDefinition> GetEnumerator()
        {
            // Enumeration order follows the dictionary, which is not guaranteed to be the order
            // the definitions were added in.
            return new DictionaryEnumerator<string, CardTypeDefinition>(this._cardTypeDefinitions);
        }

        /// <summary>
        /// ToString implementation
        /// </summary>
        public string ToString(string valueSeparator)
        {
            System.Text.StringBuilder value = new System.Text.StringBuilder();
            foreach (string cardTypeElement in this._cardTypeDefinitions.Keys)
            {
                if (value.Length > 0)
                {
                    value.Append(valueSeparator);
                }
                // Each element is wrapped in single quotes and separated by the given separator.
                // For example, the separator ", " gives 'CTMAP', 'CTIMG'. An empty collection
                // gives an empty string.
                value.Append("'" + cardTypeElement + "'");
            }
            return value.ToString();
        }

        /// <summary>
        /// Null ToString implementation
        /// </summary>
        public override string ToString()
        {
            // The parameterless overload always throws, so string interpolation or the debugger
            // must not depend on it.
            throw new NotImplementedException("The method ToString() is not implemented. Use ToString(valueSeparator).");
        }
    }
}
