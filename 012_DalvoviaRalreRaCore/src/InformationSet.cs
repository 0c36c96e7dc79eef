using System;
using System.Collections.Generic;
using System.Data;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Interfaces;
using Dalvovia.RalreRa.Configuration.Setup.CardTypeSetup;
using Dalvovia.RalreRa.Core.Services.Populator;
using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Core
{
    /// <summary>
    /// The cards one operation works on. Existing cards are added by id and only become part of
    /// <see cref="LevelCards"/>/<see cref="DocumentCards"/> after <see cref="Validate"/> found them in the
    /// database; new cards wait in the 'ToBeCreated' sets until the depositor created them.
    /// </summary>
    public class InformationSet
    {
        private readonly LevelCards _levelCardsToValidate = new LevelCards();
        private readonly Dictionary<long, DocumentCard> _documentCardsToValidate = new Dictionary<long, DocumentCard>();
        private readonly LevelCards _invalidLevelCards = new LevelCards();

        /// <summary>
        /// The validated level cards, by card id.
        /// </summary>
        public LevelCards LevelCards { get; } = new LevelCards();

        /// <summary>
        /// The validated document cards.
        /// </summary>
        public DocumentCards DocumentCards { get; } = new DocumentCards();

        /// <summary>
        /// New level cards by element, created in the database on the next flush.
        /// </summary>
        public Dictionary<string, LevelCard> LevelCardsToBeCreated { get; } = new Dictionary<string, LevelCard>();

        /// <summary>
        /// New document cards by element, created in the database on the next flush.
        /// </summary>
        public Dictionary<string, DocumentCard> DocumentCardsToBeCreated { get; } = new Dictionary<string, DocumentCard>();

        /// <summary>
        /// Level cards added but not yet validated.
        /// </summary>
        public LevelCards LevelCardsToValidate => _levelCardsToValidate;

        /// <summary>
        /// Level cards that were not found (or not readable) when validating.
        /// </summary>
        public LevelCards InvalidLevelCards => _invalidLevelCards;

        public InformationSet()
        {
        }

        /// <summary>
        /// Adds a level card; a card that is already part of the set is not added again.
        /// </summary>
        public virtual void Add(LevelCard levelCard)
        {
            if (levelCard.LevelCardStatus == LevelCardStatus.Create)
            {
                if (!LevelCardsToBeCreated.ContainsKey(levelCard.Element))
                {
                    LevelCardsToBeCreated.Add(levelCard.Element, levelCard);
                }
                return;
            }
            if (LevelCards.ContainsKey(levelCard.CardId) || _levelCardsToValidate.ContainsKey(levelCard.CardId))
            {
                return;
            }
            if (levelCard.Validated)
            {
                LevelCards.Add(levelCard);
            }
            else
            {
                _levelCardsToValidate.Add(levelCard);
            }
        }

        /// <summary>
        /// Adds a document card; a card that is already part of the set is not added again.
        /// </summary>
        public virtual void Add(DocumentCard documentCard)
        {
            if (documentCard.Status == DocumentCardStatus.Create)
            {
                if (!DocumentCardsToBeCreated.ContainsKey(documentCard.Element))
                {
                    DocumentCardsToBeCreated.Add(documentCard.Element, documentCard);
                }
                return;
            }
            if (DocumentCards.ContainsKey(documentCard.CardId) || _documentCardsToValidate.ContainsKey(documentCard.CardId))
            {
                return;
            }
            if (documentCard.Validated)
            {
                DocumentCards.Add(documentCard);
            }
            else
            {
                _documentCardsToValidate.Add(documentCard.CardId, documentCard);
            }
        }

        /// <summary>
        /// Takes the level card with this card id out of the set, validated or not.
        /// </summary>
        public virtual void Remove(long cardId)
        {
            if (LevelCards.TryGetValue(cardId, out LevelCard levelCard))
            {
                LevelCards.Remove(levelCard);
            }
            if (_levelCardsToValidate.TryGetValue(cardId, out levelCard))
            {
                _levelCardsToValidate.Remove(levelCard);
            }
        }

        /// <summary>
        /// Takes over the cards of the other set.
        /// </summary>
        public void Merge(InformationSet informationSet)
        {
            foreach (LevelCard levelCard in informationSet.LevelCards)
            {
                if (!LevelCards.ContainsKey(levelCard.CardId))
                {
                    if (_levelCardsToValidate.ContainsKey(levelCard.CardId))
                    {
                        _levelCardsToValidate.Remove(_levelCardsToValidate[levelCard.CardId]);
                    }
                    LevelCards.Add(levelCard);
                }
            }
            foreach (LevelCard levelCard in informationSet._levelCardsToValidate)
            {
                Add(levelCard);
            }
            foreach (LevelCard levelCard in informationSet.LevelCardsToBeCreated.Values)
            {
                Add(levelCard);
            }
            foreach (DocumentCard documentCard in informationSet.DocumentCards)
            {
                if (!DocumentCards.ContainsKey(documentCard.CardId))
                {
                    _documentCardsToValidate.Remove(documentCard.CardId);
                    DocumentCards.Add(documentCard);
                }
            }
            foreach (DocumentCard documentCard in informationSet._documentCardsToValidate.Values)
            {
                Add(documentCard);
            }
            foreach (DocumentCard documentCard in informationSet.DocumentCardsToBeCreated.Values)
            {
                Add(documentCard);
            }
        }

        /// <summary>
        /// True when the set holds no cards at all.
        /// </summary>
        public bool IsEmpty()
        {
            return LevelCards.Count == 0 && _levelCardsToValidate.Count == 0 && LevelCardsToBeCreated.Count == 0
                && DocumentCards.Count == 0 && _documentCardsToValidate.Count == 0 && DocumentCardsToBeCreated.Count == 0;
        }

        /// <summary>
        /// Validates the set and tells whether the card was found.
        /// </summary>
        public bool IsValid(long cardId)
        {
            Validate();
            return LevelCards.ContainsKey(cardId);
        }

        public bool IsValid(LevelCard levelCard)
        {
            return IsValid(levelCard.CardId);
        }

        /// <summary>
        /// Looks the added cards up in the database: found cards move to <see cref="LevelCards"/>, the
        /// others to <see cref="InvalidLevelCards"/>, and found cards are read with their card type's minimal
        /// fields. Read security follows <see cref="PopulatorService"/>.
        /// </summary>
        public virtual void Validate()
        {
            if (_levelCardsToValidate.Count > 0)
            {
                InformationSetData informationSetData = InformationSetData.Create();
                PopulatorService populatorService = new PopulatorService();
                LevelCards validatedLevelCards = new LevelCards();
                List<long> cardIds = new List<long>();
                foreach (LevelCard levelCard in _levelCardsToValidate)
                {
                    cardIds.Add(levelCard.CardId);
                }
                bool addReadSecurity = populatorService.AddReadSecurityPath(_levelCardsToValidate);
                // The data layer takes the ids it asks for out of cardIds (questionSet).
                while (cardIds.Count > 0)
                {
                    informationSetData.Validate(cardIds, addReadSecurity, out List<long> questionSet, out DataSet resultSet);
                    HashSet<long> found = new HashSet<long>();
                    if (resultSet.Tables.Count > 0)
                    {
                        foreach (DataRow row in resultSet.Tables[0].Rows)
                        {
                            long cardId = Convert.ToInt64(row["CARDID"]);
                            if (_levelCardsToValidate.TryGetValue(cardId, out LevelCard levelCard) && found.Add(cardId))
                            {
                                levelCard.Validate(Convert.ToString(row["CARDELEMENT"]));
                            }
                        }
                    }
                    foreach (long cardId in questionSet)
                    {
                        if (!_levelCardsToValidate.TryGetValue(cardId, out LevelCard levelCard))
                        {
                            continue;
                        }
                        _levelCardsToValidate.Remove(levelCard);
                        if (found.Contains(cardId))
                        {
                            LevelCards.Add(levelCard);
                            validatedLevelCards.Add(levelCard);
                        }
                        else
                        {
                            _invalidLevelCards.Add(levelCard);
                        }
                    }
                }
                // The validated cards are read with the minimal fields of their card types.
                FieldSet minimalFieldSet = new FieldSet();
                foreach (LevelCard levelCard in validatedLevelCards)
                {
                    foreach (IFieldDefinition fieldDefinition in ProjectConfiguration.Current.GetMinimalFieldDefinitions(levelCard.CardType.Element))
                    {
                        minimalFieldSet.Add(levelCard.CardType, fieldDefinition.Element);
                    }
                }
                populatorService.Fill(validatedLevelCards, minimalFieldSet);
            }
            if (_documentCardsToValidate.Count > 0)
            {
                InformationSetData informationSetData = InformationSetData.Create();
                List<long> cardIds = new List<long>(_documentCardsToValidate.Keys);
                while (cardIds.Count > 0)
                {
                    informationSetData.ValidateDocumentCards(cardIds, out List<long> questionSet, out DataSet resultSet);
                    if (resultSet.Tables.Count > 0)
                    {
                        foreach (DataRow row in resultSet.Tables[0].Rows)
                        {
                            long cardId = Convert.ToInt64(row["REVISION_CARD_ID"]);
                            if (_documentCardsToValidate.TryGetValue(cardId, out DocumentCard documentCard) && !documentCard.Validated)
                            {
                                documentCard.Validate(Convert.ToInt64(row["PAGE_ID"]), Convert.ToInt64(row["PAGE_LENGTH"]), Convert.ToInt64(row["EDT_CARD_ID"]));
                            }
                        }
                    }
                    foreach (long cardId in questionSet)
                    {
                        if (_documentCardsToValidate.TryGetValue(cardId, out DocumentCard documentCard))
                        {
                            _documentCardsToValidate.Remove(cardId);
                            if (documentCard.Validated)
                            {
                                DocumentCards.Add(documentCard);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Validates the set and locks all its cards in the current transaction.
        /// </summary>
        public void Lock()
        {
            Validate();
            SortedList<long, long> cardIds = new SortedList<long, long>();
            foreach (LevelCard levelCard in LevelCards)
            {
                cardIds[levelCard.CardId] = levelCard.CardId;
            }
            foreach (DocumentCard documentCard in DocumentCards)
            {
                cardIds[documentCard.CardId] = documentCard.CardId;
            }
            if (cardIds.Count > 0)
            {
                InformationSetData.Create().Lock(cardIds, ProjectConfiguration.Current.ObjectLockRetries);
            }
        }

        /// <summary>
        /// Card types of the validated level cards.
        /// </summary>
        public CardTypes GetCardTypes()
        {
            Validate();
            CardTypes cardTypes = new CardTypes();
            foreach (LevelCard levelCard in LevelCards)
            {
                cardTypes.Add(levelCard.CardType);
            }
            return cardTypes;
        }

        /// <summary>
        /// Card types of the validated level cards of the given level.
        /// </summary>
        public CardTypes GetCardTypes(ISHLevel ishLevel)
        {
            Validate();
            CardTypes cardTypes = new CardTypes();
            foreach (LevelCard levelCard in LevelCards)
            {
                if (levelCard.IshLevel == ishLevel)
                {
                    cardTypes.Add(levelCard.CardType);
                }
            }
            return cardTypes;
        }

        /// <summary>
        /// After the depositor stored the set, created cards become part of the validated cards and
        /// deleted cards leave the set.
        /// </summary>
        public void Commit()
        {
            foreach (LevelCard levelCard in LevelCardsToBeCreated.Values)
            {
                if (levelCard.LevelCardStatus == LevelCardStatus.Read)
                {
                    LevelCards.Add(levelCard);
                }
            }
            LevelCardsToBeCreated.Clear();
            foreach (DocumentCard documentCard in DocumentCardsToBeCreated.Values)
            {
                if (documentCard.Status == DocumentCardStatus.Read)
                {
                    DocumentCards.Add(documentCard);
                }
            }
            DocumentCardsToBeCreated.Clear();
            List<LevelCard> deletedLevelCards = new List<LevelCard>();
            foreach (LevelCard levelCard in LevelCards)
            {
                if (levelCard.LevelCardStatus == LevelCardStatus.Deleted)
                {
                    deletedLevelCards.Add(levelCard);
                }
            }
            deletedLevelCards.ForEach(LevelCards.Remove);
            List<DocumentCard> deletedDocumentCards = new List<DocumentCard>();
            foreach (DocumentCard documentCard in DocumentCards)
            {
                if (documentCard.Status == DocumentCardStatus.Deleted)
                {
                    deletedDocumentCards.Add(documentCard);
                }
            }
            deletedDocumentCards.ForEach(DocumentCards.Remove);
        }

        /// <summary>
        /// Enumerates the validated level cards.
        /// </summary>
        public IEnumerator<LevelCard> GetEnumerator()
        {
            return LevelCards.GetEnumerator();
        }
    }
}
