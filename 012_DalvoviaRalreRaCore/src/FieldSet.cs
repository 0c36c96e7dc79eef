/*
 * Collects, per card type, the field definitions to read or write. Every Add overload ends in
 * Add(CardType, string, bool): it looks the field up among the card type's field definitions from
 * the project configuration, then creates the card type's CardTypeDefinition on its first accepted
 * field and adds the field to it. RemoveMinimalFields later rebuilds the whole collection without
 * each card type's minimal fields.
 */
using System.Collections;
using System.Collections.Generic;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Interfaces;
using Dalvovia.RalreRa.Configuration.Setup.CardTypeSetup;
using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Core
{
    /// <summary>
    /// The fields to read (or write) per card type, as one <see cref="CardTypeDefinition"/> per card type.
    /// </summary>
    public class FieldSet : IEnumerable<CardTypeDefinition>
    {
        /// <summary>
        /// Not readonly because RemoveMinimalFields swaps in a rebuilt collection.
        /// </summary>
        private CardTypeDefinitions _cardTypeDefinitions = new CardTypeDefinitions();
        private readonly IProjectConfiguration _projectConfiguration;

        public FieldSet()
            : this(null)
        {
        }

        public FieldSet(IProjectConfiguration projectConfiguration)
        {
            // A null configuration, as from the parameterless constructor, falls back to
            // ProjectConfiguration.Current. That reference is taken once, here, and used by every
            // later call.
            _projectConfiguration = projectConfiguration ?? ProjectConfiguration.Current;
        }

        /// <summary>
        /// Adds the field to the card type. A field the card type does not have throws when
        /// throwOnUnlinkedField is set, and is skipped otherwise.
        /// </summary>
        public void Add(CardTypeElement cardTypeElement, string fieldElement, bool throwOnUnlinkedField = true)
        {
            Add(_projectConfiguration.GetCardType(cardTypeElement), fieldElement, throwOnUnlinkedField);
        }

        public void Add(CardTypeElement cardTypeElement, IFieldDefinition fieldDefinition, bool throwOnUnlinkedField = true)
        {
            Add(_projectConfiguration.GetCardType(cardTypeElement), fieldDefinition.Element, throwOnUnlinkedField);
        }

        public void Add(CardType cardType, string fieldElement, bool throwOnUnlinkedField = true)
        {
            FieldDefinitions cardTypeFields = _projectConfiguration.GetFieldDefinitions(cardType.Element);
            // Fields are matched by element among this card type's own field definitions, so a
            // field that is not linked to the card type stops here.
            if (!cardTypeFields.TryGetValue(fieldElement, out IFieldDefinition fieldDefinition))
            {
                if (throwOnUnlinkedField)
                {
                    throw new InvalidFieldForTypeException(fieldElement, cardType.Element);
                }
                return;
            }
            // The definition is created only when its first field is accepted, so a card type with
            // no accepted field never shows up in the enumeration.
            if (!_cardTypeDefinitions.TryGetValue(cardType.Element, out CardTypeDefinition cardTypeDefinition))
            {
                cardTypeDefinition = new CardTypeDefinition(cardType);
                _cardTypeDefinitions.Add(cardTypeDefinition);
            }
            cardTypeDefinition.Add(fieldDefinition);
        }

        /// <summary>
        /// With throwOnUnlinkedField, the first card type that lacks the field throws, and fields
        /// already added to earlier card types stay in the set.
        /// </summary>
        public void Add(CardTypes cardTypes, string fieldElement, bool throwOnUnlinkedField = true)
        {
            foreach (CardType cardType in cardTypes)
            {
                Add(cardType, fieldElement, throwOnUnlinkedField);
            }
        }

        public void Add(CardTypes cardTypes, IFieldDefinition fieldDefinition, bool throwOnUnlinkedField = true)
        {
            Add(cardTypes, fieldDefinition.Element, throwOnUnlinkedField);
        }

        public bool TryGetValue(CardTypeElement cardTypeElement, out CardTypeDefinition cardTypeDefinition)
        {
            return _cardTypeDefinitions.TryGetValue(cardTypeElement, out cardTypeDefinition);
        }

        /// <summary>
        /// Takes out the minimal fields of each card type: those are always read with the card itself.
        /// </summary>
        public void RemoveMinimalFields()
        {
            // A new collection is built instead of removing in place, because _cardTypeDefinitions
            // is being enumerated. A card type whose fields are all minimal stays in with an empty
            // definition.
            CardTypeDefinitions remaining = new CardTypeDefinitions();
            foreach (CardTypeDefinition cardTypeDefinition in _cardTypeDefinitions)
            {
                MinimalFields minimalFields = _projectConfiguration.GetMinimalFieldDefinitions(cardTypeDefinition.Element);
                CardTypeDefinition reduced = new CardTypeDefinition(cardTypeDefinition.CardType);
                foreach (IFieldDefinition fieldDefinition in cardTypeDefinition.Definitions)
                {
                    // The minimal fields are matched by field element.
                    if (!minimalFields.Exists(fieldDefinition.Element))
                    {
                        reduced.Add(fieldDefinition);
                    }
                }
                remaining.Add(reduced);
            }
            _cardTypeDefinitions = remaining;
        }

        public IEnumerator<CardTypeDefinition> GetEnumerator()
        {
            return _cardTypeDefinitions.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
