using System.Collections.Generic;
using System.Text;

using Dalvovia.RalreRa.Configuration.Common;
using Dalvovia.RalreRa.Configuration.Database;
using Dalvovia.RalreRa.Configuration.Helpers;
using Dalvovia.RalreRa.Configuration.Interfaces;

using Dalvovia.Utilities.Common;

namespace Dalvovia.RalreRa.Configuration.Setup.CardTypeSetup
{
    /// <summary>
    /// CardTypes is a collection of CardType. The cardTypes can be retrieved with cardTypeElement (CardTypeElement enum), cardTypeId (long) or cardTypeElement (string)
    /// </summary>
    public class CardTypes
    {
        /// <summary>
        /// The id, element-string and id-list structures hold every added card type; this
        /// dictionary and the by-level lists skip CardTypeElement.None.
        /// </summary>
        private readonly Dictionary<CardTypeElement, CardType> _cardTypes;
        private readonly Dictionary<long, CardType> _cardTypeByIds; //same as elements
        private readonly Dictionary<string, CardType> _cardTypeByElements; //same as ids
        private readonly Dictionary<ISHLevel, List<CardType>> _cardTypesByISHLevel;
        /// <summary>
        /// Insertion order drives the int indexer, so index 0 is the first card type added.
        /// </summary>
        private readonly List<long> _cardTypeIds; //order-preserving list of id's

        /// <summary>
        /// Findes the card-type with the CardTypeElement as its key.
        /// </summary>
        public CardType this[CardTypeElement cardTypeElement]
        {
            get
            {
                if (!this._cardTypes.TryGetValue(cardTypeElement, out CardType foundCardType))
                {
                    throw new MissingCardTypeDefinitionException(
                        nameof(CardTypes),
                        cardTypeElement.ToString());
                }
                return foundCardType;
            }
        }

        /// <summary>
        /// Finds the card-type by its index. This is utilised in the CardType.Aggregate method, as it has to do its actions on the first
        /// card-type/card-types (the object and the element cardtype)
        /// </summary>
        public CardType this[int index]
        {
            get
            {
                // First lookup CardId, then lookup CardType
                long cardTypeId = this._cardTypeIds[index];
                return this._cardTypeByIds[cardTypeId];
            }
        }

        /// <summary>
        /// Counts only known card types, so it can be lower than the number reachable by id or
        /// element string, and the int indexer can go past Count.
        /// </summary>
        public long Count => this._cardTypes.Count;

        /// <summary>
        /// Finds the card-type with the CardTypeId as its key.
        /// </summary>
        public CardType this[long id]
        {
            get
            {
                if (!this._cardTypeByIds.TryGetValue(id, out CardType foundCardType))
                {
                    throw new MissingCardTypeDefinitionException(
                        nameof(CardTypes),
                        id.ToString());
                }
                return foundCardType;
            }
        }

        /// <summary>
        /// Finds the card-type with the CardTypeElement as its key.
        /// </summary>
        public CardType this[string element]
        {
            get
            {
                if (!this._cardTypeByElements.TryGetValue(element, out CardType foundCardType))
                {
                    throw new MissingCardTypeDefinitionException(
                        nameof(CardTypes),
                        element);
                }
                return foundCardType;
            }
        }

        public List<CardType> this[ISHLevel ishLevel]
        {
            // Throws KeyNotFoundException for a level with no known card type, unlike the other
            // indexers, which throw MissingCardTypeDefinitionException.
            get { return this._cardTypesByISHLevel[ishLevel]; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CardTypes" /> class.
        /// </summary>
        public CardTypes()
        {
            this._cardTypeIds = new List<long>();
            this._cardTypes = new Dictionary<CardTypeElement, CardType>();
            this._cardTypeByIds = new Dictionary<long, CardType>();
            this._cardTypeByElements = new Dictionary<string, CardType>();
            this._cardTypesByISHLevel = new Dictionary<ISHLevel, List<CardType>>();
        }

        /// <summary>
        /// Adds the card type to the internal data structure.
        /// </summary>
        /// <param name="cardType">CardType to add to this structure</param>
        public void Add(CardType cardType)
        {
            // Adding an id that already exists is silently ignored, so the first card type added
            // with that id wins.
            if (this._cardTypeByIds.ContainsKey(cardType.Id))
            {
                return;
            }

            this._cardTypeIds.Add(cardType.Id);
            this._cardTypeByIds.Add(cardType.Id, cardType);
            // A second card type with a different id but the same element string throws here,
            // after its id has already been recorded, which leaves the lookups out of step.
            this._cardTypeByElements.Add(cardType.Element, cardType);

            // If the card type is unknown to us (a programmer), don't add it to the dictionary based on the element
            if (cardType.CardTypeElement == CardTypeElement.None)
            {
                // Unknown card types stay reachable by id, element string and index, but not by
                // CardTypeElement or ISHLevel.
                return;
            }

            // Two known card types mapping to the same CardTypeElement throw ArgumentException
            // here.
            this._cardTypes.Add(cardType.CardTypeElement, cardType);

            // Add by_isHandles object type indexed dictionary
            List<CardType> cardTypesByObjectType = new List<CardType>();
            // On the first known card type, the new list is registered directly; in later calls,
            // the existing list for that level is reused.
            if (this._cardTypesByISHLevel.Count == 0)
            {
                cardTypesByObjectType.Add(cardType);
                this._cardTypesByISHLevel.Add(cardType.IshLevel, cardTypesByObjectType);
            }
            else
            {
                if (this._cardTypesByISHLevel.TryGetValue(cardType.IshLevel, out cardTypesByObjectType))
                {
                    cardTypesByObjectType.Add(cardType);
                }
                else
                {
                    cardTypesByObjectType = new List<CardType>() {cardType};
                    this._cardTypesByISHLevel.Add(cardType.IshLevel, cardTypesByObjectType);
                }
            }
        }

        /// <summary>
        /// Bool whether the CardTypeElement collection contains a CardType as its key.
        /// </summary>
        public bool ContainsKey(CardTypeElement cardTypeElement)
        {
            return this._cardTypes.ContainsKey(cardTypeElement);
        }

        /// <summary>
        /// Bool whether the CardTypeId collection contains a CardType as its key.
        /// </summary>
        public bool ContainsKey(long id)
        {
            return this._cardTypeByIds.ContainsKey(id);
        }

        /// <summary>
        /// Bool whether the CardTypeElement collectiond contains a CardType as its key.
        /// </summary>
        public bool ContainsKey(string element)
        {
            return this._cardTypeByElements.ContainsKey(element);
        }

        /// <summary>
        /// Bool whether the IshType collection contains a CardType as its key.
        /// </summary>
        public bool ContainsKey(ISHLevel ishLevel)
        {
            return this._cardTypesByISHLevel.ContainsKey(ishLevel);
        }

        /// <summary>
        /// Retrieve card type by element.
        /// </summary>
        public bool TryGetValue(CardTypeElement cardTypeElement, out CardType cardType)
        {
            return this._cardTypes.TryGetValue(cardTypeElement, out cardType);
        }


        /// <summary>
        /// Retrieve card type by id.
        /// </summary>
        public bool TryGetValue(long id, out CardType cardType)
        {
            return this._cardTypeByIds.TryGetValue(id, out cardType);
        }

        /// <summary>
        /// Retrieve card type by element.
        /// </summary>
        public bool TryGetValue(string element, out CardType cardType)
        {
            return this._cardTypeByElements.TryGetValue(element, out cardType);
        }

        /// <summary>
        /// Provides an enumerator for the cardTypes dictionary, in order to use foreach loops on the elements.
        /// </summary>
        public IEnumerator<CardType> GetEnumerator()
        {
            // Enumerates every card type, including Unknown ones, following the element-string
            // dictionary's enumeration order.
            return new DictionaryEnumerator<string, CardType>(this._cardTypeByElements);
        }

        public string ToString(string valueSeparator)
        {
            StringBuilder sb = new StringBuilder();

            // Lists every element string, including those of Unknown card types; an empty
            // collection gives an empty string.
            foreach (string element in this._cardTypeByElements.Keys)
            {
                if (sb.Length > 0)
                    sb.Append(valueSeparator);

                sb.Append(element);
            }

            return sb.ToString();
        }

        public override string ToString()
        {
            return this.ToString(", ");
        }

        public static CardTypes Get(CardTypeElement cardType)
        {
            return Get(ProjectConfiguration.Current.GetCardType(cardType));
        }

        /// <summary>
        /// Builds a collection holding just this card type; for an Unknown card type, the element
        /// and level lookups stay empty.
        /// </summary>
        public static CardTypes Get(CardType cardType)
        {
            CardTypes cardTypes = new CardTypes();
            cardTypes.Add(cardType);
            return cardTypes;
        }
    }
}
