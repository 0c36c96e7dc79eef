using System;

namespace Dalvovia.RalreRa.Configuration.Setup.CardTypeSetup
{
    /// <summary>
    ///     <para>
    /// Each element in the element list refers to another document
    /// that has been defined as a document card type (IM) or non
    /// document card type (NIM).</para>
    /// </summary>
    public class CardType
    {
        /// <summary>
        /// public id
        /// </summary>
        public long Id { get; }

        /// <summary>
        /// public element
        /// </summary>
        public string Element { get; }

        /// <summary>
        /// element name converted to enumeration
        /// </summary>
        public CardTypeElement CardTypeElement { get; }

        /// <summary>
        /// element name converted to enumeration
        /// </summary>
        public ISHType IshType { get; }

        /// <summary>
        /// element name converted to enumeration
        /// </summary>
        public ISHLevel IshLevel { get; }

        /// <summary>
        /// constructor
        /// </summary>
        public CardType(long id, string element)
        {
            this.Id = id;
            this.Element = element;
            // All derived enumerations come from the element string. An element the enumeration
            // does not know becomes CardTypeElement.None.
            this.CardTypeElement = Enumerations.ToCardTypeElement(this.Element);
            // For a None element the conversions are skipped, and the fixed fallbacks
            // ISHNotFound and None are used instead.
            IshType = (this.CardTypeElement == CardTypeElement.None) ? ISHType.ISHNotFound : Enumerations.ToISHType(this.Element);
            IshLevel = (this.CardTypeElement == CardTypeElement.None) ? ISHLevel.None : Enumerations.GetISHLevel(this.CardTypeElement);
        }

        /// <summary>
        /// equals check
        /// </summary>
        public override bool Equals(object obj)
        {
            return Equals(obj as CardType);
        }

        /// <summary>
        /// equals check
        /// </summary>
        public bool Equals(CardType cardType)
        {
            // A null argument, or an object that is not a CardType, is never equal.
            if (cardType == null)
            {
                return false;
            }
            // Equality depends only on the id. Two instances with the same id but different
            // elements are treated as equal.
            return cardType.Id.Equals(this.Id);
        }

        /// <summary>
        /// implicit conversion to hashcode
        /// </summary>
        public override int GetHashCode()
        {
            // The hash comes from the id, which keeps it consistent with Equals when card types
            // are used as keys.
            return this.Id.GetHashCode();
        }

        /// <summary>
        /// ToString implementation
        /// </summary>
        public override string ToString()
        {
            return this.Element;
        }

        /// <summary>Get card type by it's Card Type Element enum value.</summary>
        /// <param name="cardType">The card type.</param>
        public static CardType Get(CardTypeElement cardType)
        {
            // Both static lookups go through the configuration that is currently active, not
            // through any list held by this class.
            return ProjectConfiguration.Current.GetCardType(cardType);
        }

        /// <summary>Get card type by it's Card Type Id.</summary>
        /// <param name="cardTypeId">The card type id.</param>
        public static CardType Get(long cardTypeId)
        {
            return ProjectConfiguration.Current.GetCardType(cardTypeId);
        }
    }
}
