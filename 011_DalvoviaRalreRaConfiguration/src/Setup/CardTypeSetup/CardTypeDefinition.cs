using Dalvovia.RalreRa.Configuration.Interfaces;

namespace Dalvovia.RalreRa.Configuration.Setup.CardTypeSetup
{
    /// <summary>
    /// Definition object containing cardtype element and all fields.
    /// </summary>
    public class CardTypeDefinition
    {
        /// <summary>
        /// to access the fields
        /// </summary>
        public FieldDefinitions Definitions { get; }

        /// <summary>
        /// cardtype that is being defined
        /// </summary>
        public CardType CardType { get; }
        
        /// <summary>
        /// Public reference to id
        /// </summary>
        public long Id
        {
            get
            {
                return this.CardType.Id;
            }
        }

        /// <summary>
        /// Public reference to element
        /// </summary>
        public string Element
        {
            get
            {
                return this.CardType.Element;
            }
        }

        /// <summary>
        /// Public reference to element enumeration
        /// </summary>
        public CardTypeElement CardTypeElement
        {
            get
            {
                return this.CardType.CardTypeElement;
            }
        }

        /// <summary>
        /// Public reference to element enumeration
        /// </summary>
        public ISHType IshType
        {
            get
            {
                return this.CardType.IshType;
            }
        }

        /// <summary>
        /// Public referfence to element level enumberation
        /// </summary>
        public ISHLevel IshLevel
        {
            get
            {
                return this.CardType.IshLevel;
            }
        }

        /// <summary>
        /// constructor
        /// </summary>
        public CardTypeDefinition(long cardTypeId, string cardTypeElement)
        {
            // Each definition starts with its own empty field collection. Fields are added later
            // through Add.
            this.Definitions = new FieldDefinitions();
            this.CardType = new CardType(cardTypeId, cardTypeElement);
        }

        /// <summary>
        /// alternative constructor
        /// </summary>
        public CardTypeDefinition(CardType cardType)
        {
            this.Definitions = new FieldDefinitions();
            // The given card type instance is shared with the definition, not copied.
            this.CardType = cardType;
        }

        /// <summary>
        /// Add a field definition
        /// </summary>
        public void Add(IFieldDefinition fieldDefinition)
        {
            // If a field with the same element is already present, the new field is ignored
            // silently. The first field added for an element is the one kept.
            if (this.Definitions.Exists(fieldDefinition.Element))
            {
                return;
            }
            this.Definitions.Add(fieldDefinition);
        }
    }
}
