/*
 * Gathers the card types a field may point to. They come either as CardType objects added directly
 * or as one element given at construction and resolved later. Reading List resolves pending
 * elements through the given configuration or ProjectConfiguration.Current, moves them into
 * _cardTypes, and returns the distinct ids. Contains answers for pending elements without
 * resolving them.
 */
using System.Collections.Generic;
using Dalvovia.RalreRa.Configuration.Setup.CardTypeSetup;
using Dalvovia.RalreRa.Configuration.Interfaces;
using Dalvovia.Utilities.Common;

namespace Dalvovia.RalreRa.Configuration
{
    /// <summary>
    /// The card types a card field may point to. The ids of a card type given by element are
    /// looked up in the project configuration when they are first needed.
    /// </summary>
    public class FieldPossibleMembers
    {
        private readonly List<CardType> _cardTypes = new List<CardType>();
        /// <summary>
        /// Elements not yet turned into card types; each is removed once resolved.
        /// </summary>
        private readonly List<CardTypeElement> _pendingElements = new List<CardTypeElement>();
        /// <summary>
        /// When this is null, ProjectConfiguration.Current is read at resolution time, not at
        /// construction.
        /// </summary>
        private readonly IProjectConfiguration _projectConfiguration;

        public FieldPossibleMembers()
        {
        }

        public FieldPossibleMembers(CardTypeElement cardTypeElement)
            : this(cardTypeElement, null)
        {
        }

        public FieldPossibleMembers(CardTypeElement cardTypeElement, IProjectConfiguration projectConfiguration)
        {
            _projectConfiguration = projectConfiguration;
            _pendingElements.Add(cardTypeElement);
        }

        /// <summary>
        /// The ids of the possible card types.
        /// </summary>
        public UniqueLongList List
        {
            get
            {
                ResolvePendingElements();
                UniqueLongList result = new UniqueLongList();
                foreach (CardType cardType in _cardTypes)
                {
                    // Distinct CardType objects that share an Id contribute that id only once.
                    if (!result.Contains(cardType.Id))
                    {
                        result.Add(cardType.Id);
                    }
                }
                return result;
            }
        }


        public void Add(CardType cardType)
        {
            // Duplicates are detected with CardType's Equals, which is separate from the id check
            // in List.
            if (!_cardTypes.Contains(cardType))
            {
                _cardTypes.Add(cardType);
            }
        }

        public bool Contains(CardTypeElement cardTypeElement)
        {
            if (_pendingElements.Contains(cardTypeElement))
            {
                return true;
            }
            // Compared with CardTypeElement's == operator.
            return _cardTypes.Exists(cardType => cardType.CardTypeElement == cardTypeElement);
        }



        private void ResolvePendingElements()
        {
            if (_pendingElements.Count == 0)
            {
                return;
            }
            IProjectConfiguration projectConfiguration = _projectConfiguration ?? ProjectConfiguration.Current;
            // The loop iterates a copy because it removes from the list. If GetCardType throws,
            // that element stays pending and is retried on the next read, while elements before it
            // are already moved.
            foreach (CardTypeElement element in _pendingElements.ToArray())
            {
                Add(projectConfiguration.GetCardType(element));
                _pendingElements.Remove(element);
            }
        }
    }
}
