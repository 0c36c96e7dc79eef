using System.Collections.Generic;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Setup.CardTypeSetup;
using Dalvovia.RalreRa.Core.FieldValueObjects;
using Dalvovia.RalreRa.Core.Helpers.Diagnostics;
using Dalvovia.RalreRa.Core.Interfaces;
using Dalvovia.Utilities.Common;
using Dalvovia.Utilities.Common.Exceptions;
using Dalvovia.Utilities.Logging;
using Dalvovia.RalreRa.Core.Factories;
using Dalvovia.RalreRa.Core.FieldValueObjects.Base;

namespace Dalvovia.RalreRa.Core
{
    /// <summary>
    /// Planned change for a level card, as opposed to its current status below.
    /// </summary>
    public enum LevelCardAction { NoAction, Create, Update, Delete };
    /// <summary>
    /// Unlike document cards, level cards have an UpdatePending state between Update and the stored
    /// result.
    /// </summary>
    public enum LevelCardStatus { Read, Create, Update, UpdatePending, FlaggedForDeletion, Deleted, CheckedOut };

    /// <summary>
    /// Controls a card of one of the object levels (logical, version, language, ...) or of no level,
    /// its action and data.
    /// </summary>
    public abstract class LevelCard : ILevelCard
    {
        /// <summary>
        /// Gets the CardId of the card; a new card holds a placeholder until it is created.
        /// </summary>
        public long CardId { get; private set; }

        /// <summary>
        /// Gets the card type of the card
        /// </summary>
        public Configuration.Setup.CardTypeSetup.CardType CardType { get; }

        public CardTypeElement CardTypeElement => CardType.CardTypeElement;

        public ISHType IshType => CardType.IshType;

        public ISHLevel IshLevel => CardType.IshLevel;

        /// <summary>
        /// Gets the element of the card
        /// </summary>
        public string Element { get; private set; }

        /// <summary>
        /// Gets the name of the object for messages.
        /// </summary>
        public string ObjectName => GetObjectName();

        /// <summary>
        /// The card as a card value (id, element and name).
        /// </summary>
        public CardValue CardValue => new CardValue(CardId, Element, ObjectName, ObjectName, CardType.Id, CardValueType.Other);

        /// <summary>
        /// Collection of the loaded field values of the card
        /// </summary>
        public FieldValues FieldValues { get; }

        /// <summary>
        /// Reflects the current status of the card, after a commit the card status will be set to read
        /// </summary>
        public LevelCardStatus LevelCardStatus { get; private set; }

        /// <summary>
        /// Gets the valid state of this card, set once the card was found or stored in the database.
        /// </summary>
        public bool Validated { get; private set; }

        /// <summary>
        /// The configuration the card was made with.
        /// </summary>
        public Configuration.Interfaces.IProjectConfiguration Configuration { get; }

        /// <summary>
        /// Gets the boolean value if references to this card should be deleted when this card gets deleted.
        /// </summary>
        public bool CascadeDeleteReferences => Configuration.CascadeDeleteReferences(CardType.Element);

        /// <summary>
        /// The user groups of the card (field FUSERGROUP).
        /// </summary>
        public MultiCardFieldValue UserGroup => (MultiCardFieldValue)FieldValues["FUSERGROUP"];

        /// <summary>
        /// The read access of the card (field READ-ACCESS).
        /// </summary>
        public MultiLOVFieldValue ReadAccess => (MultiLOVFieldValue)FieldValues["READ-ACCESS"];

        /// <summary>
        /// The fields of this card that point to the card above it, such as FANCESTOR; they can
        /// only be set once that card has an id.
        /// </summary>
        protected List<string> RelationFields { get; } = new List<string>();

        protected ILogService LogService => _logService;

        private static readonly ILogService _logService = Dalvovia.Utilities.Logging.LogService.Create();

        /// <summary>
        /// Sub cards per multi-card field, added to that field by UpdateRelationFields once they
        /// have a card id.
        /// </summary>
        private readonly Dictionary<string, List<LevelCard>> _subCards = new Dictionary<string, List<LevelCard>>();

        #region Constructors

        /// <summary>
        /// Constructs an existing card of the given type and level.
        /// </summary>
        protected LevelCard(long cardId, ISHType ishType, ISHLevel ishLevel)
            : this(cardId, ishType, ishLevel, null)
        {
        }

        protected LevelCard(long cardId, ISHType ishType, ISHLevel ishLevel, Configuration.Interfaces.IProjectConfiguration configuration)
            : this(cardId, Dalvovia.RalreRa.Configuration.Enumerations.ToCardTypeElement(ishType, ishLevel), configuration)
        {
        }

        protected LevelCard(long cardId, CardTypeElement cardTypeElement)
            : this(cardId, cardTypeElement, null)
        {
        }

        protected LevelCard(long cardId, CardTypeElement cardTypeElement, Configuration.Interfaces.IProjectConfiguration configuration)
            : this(cardId, (configuration ?? ProjectConfiguration.Current).GetCardType(cardTypeElement), configuration)
        {
        }

        /// <summary>
        /// Constructs an existing card; its field values are loaded later by the populator.
        /// </summary>
        protected LevelCard(long cardId, Configuration.Setup.CardTypeSetup.CardType cardType, Configuration.Interfaces.IProjectConfiguration configuration)
        {
            Configuration = configuration ?? ProjectConfiguration.Current;
            CardId = cardId;
            CardType = cardType;
            Element = string.Empty;
            FieldValues = new FieldValues();
            LevelCardStatus = LevelCardStatus.Read;
            Validated = false;
        }

        /// <summary>
        /// Constructs a card on the same data as the given card.
        /// </summary>
        protected LevelCard(LevelCard levelCard)
        {
            Configuration = levelCard.Configuration;
            CardId = levelCard.CardId;
            CardType = levelCard.CardType;
            Element = levelCard.Element;
            FieldValues = levelCard.FieldValues;
            LevelCardStatus = levelCard.LevelCardStatus;
            Validated = levelCard.Validated;
        }

        /// <summary>
        /// Construct a 'new' card with all its (empty) fields; it only becomes valid once it is created in the database.
        /// </summary>
        protected LevelCard(string element, ISHType ishType, ISHLevel ishLevel)
            : this(element, Dalvovia.RalreRa.Configuration.Enumerations.ToCardTypeElement(ishType, ishLevel))
        {
        }

        protected LevelCard(string element, CardTypeElement cardTypeElement)
            : this(element, cardTypeElement, null)
        {
        }

        protected LevelCard(string element, CardTypeElement cardTypeElement, Configuration.Interfaces.IProjectConfiguration configuration)
        {
            Configuration = configuration ?? ProjectConfiguration.Current;
            CardId = -91919300;
            CardType = Configuration.GetCardType(cardTypeElement);
            Element = element;
            LevelCardStatus = LevelCardStatus.Create;
            Validated = false;
            FieldValueFactory fieldValueFactory = new FieldValueFactory(null);
            FieldValues = new FieldValues();
            foreach (var fieldDefinition in Configuration.GetFieldDefinitions(CardType.Element))
            {
                if (fieldDefinition.Type == FieldType.Derived) continue;
                FieldValues.Add(fieldDefinition, fieldValueFactory.CreateFieldValue(fieldDefinition));
            }
        }

        #endregion

        /// <summary>
        /// Write access on the card; a card that is read-only cannot be changed.
        /// </summary>
        public virtual bool ReadOnly()
        {
            return false;
        }

        /// <summary>
        /// The element of the field holding the name of the card.
        /// </summary>
        public virtual string GetNameField()
        {
            return "NAME";
        }

        /// <summary>
        /// The name of the object for messages: the name field when loaded, else the element.
        /// </summary>
        protected virtual string GetObjectName()
        {
            if (FieldValues.TryGetValue(GetNameField(), out FieldValue nameFieldValue) && !nameFieldValue.IsEmpty())
            {
                return nameFieldValue.ToString();
            }
            return Element;
        }

        /// <summary>
        /// Check on a value set in the name field.
        /// </summary>
        protected virtual void CheckNameField(FieldValue fieldValue)
        {
        }

        /// <summary>
        /// Relation fields that follow from other fields are brought up to date here.
        /// </summary>
        public virtual void UpdateRelationFields()
        {
            foreach (KeyValuePair<string, List<LevelCard>> subCards in _subCards)
            {
                List<LevelCard> created = subCards.Value.FindAll(subCard => subCard.CardId > 0);
                if (created.Count == 0)
                {
                    continue;
                }
                CardValues cardValues = FieldValues.TryGetValue(subCards.Key, out FieldValue current) && current is MultiCardFieldValue multiCardFieldValue && multiCardFieldValue.Value != null
                    ? new CardValues(multiCardFieldValue.Value, false)
                    : new CardValues(false);
                foreach (LevelCard subCard in created)
                {
                    if (!cardValues.ContainsKey(subCard.CardId))
                    {
                        cardValues.Add(subCard.CardValue);
                    }
                }
                SetFieldValue(new FieldValueFactory(null).CreateFieldValue(subCards.Key, cardValues));
                subCards.Value.RemoveAll(subCard => subCard.CardId > 0);
            }
        }

        /// <summary>
        /// Adds a (new) card to a multi-card field of this card. The field gets the card's value in
        /// UpdateRelationFields, once the sub card has a card id.
        /// </summary>
        protected void AppendSubCard(string fieldElement, LevelCard subCard)
        {
            if (!_subCards.TryGetValue(fieldElement, out List<LevelCard> subCards))
            {
                subCards = new List<LevelCard>();
                _subCards.Add(fieldElement, subCards);
            }
            subCards.Add(subCard);
            FlagForUpdatePending();
        }

        /// <summary>
        /// The status of the field value: Updated when it was changed since it was read.
        /// </summary>
        protected FieldValueStatus CheckFieldValueStatus(FieldValue fieldValue)
        {
            return fieldValue.Status;
        }

        /// <summary>
        /// Based on the way a card is modified the correct update action will be executed in the database after a commit.
        /// </summary>
        public LevelCardAction Action()
        {
            switch (LevelCardStatus)
            {
                case LevelCardStatus.Deleted:
                    throw new SystemFailureException("You cannot ask an action on a deleted card.");
                case LevelCardStatus.Read:
                    return LevelCardAction.NoAction;
                case LevelCardStatus.FlaggedForDeletion:
                    return LevelCardAction.Delete;
                default:
                    return CalculateLevelCardAction();
            }
        }

        /// <summary>
        /// Update a field in the card
        /// </summary>
        /// <exception cref="ObjectIsReadOnlyException">The attempted update is on a readonly card.</exception>
        /// <exception cref="SystemFailureException">Updating a card while 'Deleted/FlaggedForDeletion'.</exception>
        public virtual void SetFieldValue(FieldValue fieldValue)
        {
            if (LevelCardStatus != LevelCardStatus.Create && ReadOnly())
            {
                throw new ObjectIsReadOnlyException("object", ObjectName, string.Empty, CardId.ToString(), Element, CardType.Element);
            }
            if (LevelCardStatus == LevelCardStatus.Deleted || LevelCardStatus == LevelCardStatus.FlaggedForDeletion)
            {
                throw new SystemFailureException("You are not allowed to update a deleted card.");
            }
            if (fieldValue.FieldDefinition.Element == GetNameField())
            {
                CheckNameField(fieldValue);
            }
            if (!FieldValues.TryGetValue(fieldValue.FieldDefinition.Element, out FieldValue current))
            {
                current = new FieldValueFactory(null).CreateFieldValue(fieldValue.FieldDefinition);
                FieldValues.Add(fieldValue.FieldDefinition, current);
            }
            if (current.Update(fieldValue) != FieldValueStatus.Valid && LevelCardStatus == LevelCardStatus.Read)
            {
                LevelCardStatus = LevelCardStatus.Update;
            }
        }

        /// <summary>
        /// Marks a read card as changed outside its fields, so it is stored on the next flush.
        /// </summary>
        public void FlagForUpdatePending()
        {
            if (LevelCardStatus == LevelCardStatus.Read || LevelCardStatus == LevelCardStatus.Update)
            {
                LevelCardStatus = LevelCardStatus.UpdatePending;
            }
        }

        /// <summary>
        /// Flags the card for deletion.
        /// </summary>
        public virtual void FlagForDeletion()
        {
            if (ReadOnly())
            {
                throw new ObjectIsReadOnlyException("object", ObjectName, string.Empty, CardId.ToString(), Element, CardType.Element);
            }
            switch (LevelCardStatus)
            {
                case LevelCardStatus.Create:
                    throw new SystemFailureException("You cannot delete a card, that card was not yet created.");
                case LevelCardStatus.Deleted:
                    throw new SystemFailureException("The card was already deleted.");
                default:
                    LevelCardStatus = LevelCardStatus.FlaggedForDeletion;
                    return;
            }
        }

        /// <summary>
        /// Sets the database id of a created card.
        /// </summary>
        internal void InitializeCard(long cardId)
        {
            if (LevelCardStatus != LevelCardStatus.Create)
            {
                throw new SystemFailureException("You are only allowed to set the CardId when the status is 'Create'");
            }
            if (CardId > 0)
            {
                throw new SystemFailureException("You are only allowed to set the CardId when it is empty.");
            }
            CardId = cardId;
        }

        /// <summary>
        /// Marks the card as found in the database with its element.
        /// </summary>
        public virtual void Validate(string element)
        {
            Element = element;
            Validated = true;
        }

        /// <summary>
        /// Commit the current state of the card.
        /// </summary>
        public virtual void Commit()
        {
            if (LevelCardStatus == LevelCardStatus.FlaggedForDeletion)
            {
                LevelCardStatus = LevelCardStatus.Deleted;
                Validated = false;
            }
            else if (LevelCardStatus == LevelCardStatus.Create || LevelCardStatus == LevelCardStatus.Update || LevelCardStatus == LevelCardStatus.UpdatePending)
            {
                if (CardId <= 0)
                {
                    throw new ObjectNotInitializedException("card", Element);
                }
                foreach (FieldValue fieldValue in FieldValues)
                {
                    if (fieldValue.Status == FieldValueStatus.Updated)
                    {
                        throw new SystemFailureException("Before committing the LevelCard all FieldValues should be committed and valid.");
                    }
                }
                LevelCardStatus = LevelCardStatus.Read;
                Validated = true;
            }
        }

        private LevelCardAction CalculateLevelCardAction()
        {
            var action = LevelCardStatus == LevelCardStatus.UpdatePending ? LevelCardAction.Update : LevelCardAction.NoAction;
            foreach (FieldValue fieldValue in FieldValues)
            {
                switch (fieldValue.Status)
                {
                    case FieldValueStatus.Updated:
                        action = LevelCardStatus == LevelCardStatus.Create ? LevelCardAction.Create : LevelCardAction.Update;
                        break;
                    case FieldValueStatus.InvalidValue:
                        throw new FieldValueException(ExceptionConstants.ResourceIds.InvalidValueLevelCard, this, fieldValue);
                    case FieldValueStatus.NotEnoughValues:
                        throw new FieldValueException(ExceptionConstants.ResourceIds.NotEnoughValuesLevelCard, this, fieldValue);
                    case FieldValueStatus.TooManyValues:
                        throw new FieldValueException(ExceptionConstants.ResourceIds.TooManyValuesLevelCard, this, fieldValue);
                }
            }
            return action;
        }
    }
}
