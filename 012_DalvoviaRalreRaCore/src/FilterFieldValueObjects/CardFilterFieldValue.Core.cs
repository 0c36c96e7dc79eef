/*
 * Holds one filter condition on a card-type field and turns its filter strings into `CardValues`
 * by looking them up in the field's possible members. How the strings are read depends on whether
 * they are ids, elements or labels. There are three constructors: raw strings with lookup,
 * ready-made `CardValues`, or a copy of another instance with a different operator. `IsEmpty` and
 * the operator check both work on the resolved values, and `FilterValueIds` is built from them
 * only when first read.
 */
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Interfaces;
using Dalvovia.RalreRa.Core.Management;
using Dalvovia.Utilities.Common;
using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Core.FilterFieldValueObjects
{
    /// <summary>
    /// FilterFieldValue with a CardType related value
    /// </summary>
    public class CardFilterFieldValue : FilterFieldValue
    {
        #region Private members
        /// <summary>
        /// Resolved card values. The string constructor sets this through `InitializeCardValues`;
        /// the other two constructors take it from their arguments.
        /// </summary>
        private CardValues _cardValues;

        /// <summary>
        /// Cache for `FilterValueIds`. It stays null until the property is first read, then holds
        /// the ids of `_cardValues` as they were at that moment.
        /// </summary>
        private UniqueLongList _filterValueIds;
        #endregion

        #region Public properties
        internal CardValues CardValues => _cardValues;

        /// <summary>
        /// A list of FilterValueIds
        /// </summary>
        public UniqueLongList FilterValueIds
        {
            get
            {
                // Built on first access. Later changes to `_cardValues` are not reflected, because
                // nothing in this class clears the cache.
                if (_filterValueIds == null)
                {
                    _filterValueIds = new UniqueLongList();
                    foreach (CardValue cardValue in _cardValues)
                    {
                        _filterValueIds.Add(cardValue.Id);
                    }
                }

                return _filterValueIds;
            }
        }
        #endregion

        #region Constructors
        internal CardFilterFieldValue(IFieldDefinition fieldDefinition, ISHLevel ishLevel, FilterFieldValueOperator filterFieldValueOperator, UniqueStringList filterValues, IshValueType ishValueType)
            : base(fieldDefinition, ishLevel, filterFieldValueOperator, filterValues, ishValueType)
        {
            // This runs after the base constructor, so `FieldDefinition`, `FilterValues` and
            // `IshValueType` are already set for the lookup to use.
            InitializeCardValues();
        }

        /// <summary>
        /// The values are already resolved. The base class receives their string form, tagged as
        /// `IshValueType.value`, and no lookup is done.
        /// </summary>
        internal CardFilterFieldValue(IFieldDefinition fieldDefinition, ISHLevel ishLevel, FilterFieldValueOperator filterFieldValueOperator, CardValues cardValues)
            : base(fieldDefinition, ishLevel, filterFieldValueOperator, cardValues.ToStringList(), IshValueType.value)
        {
            _cardValues = cardValues;
        }

        internal CardFilterFieldValue(CardFilterFieldValue filterFieldValue, FilterFieldValueOperator filterFieldValueOperator)
            : base(filterFieldValue, filterFieldValueOperator)
        {
            // Copies the reference, so both filter values share one `CardValues` collection and
            // differ only in the operator.
            _cardValues = filterFieldValue.CardValues;
        }
        #endregion

        #region Public methods
        /// <summary>
        /// Indicates whether there is a value for the FilterFieldValue.
        /// There is none if the FilterValues.Count is 0, if there are no CardValues, or if the CardValues.Count is 1 and the only value is null.
        /// </summary>
        /// <returns>False if there is a value</returns>
        public override bool IsEmpty()
        {
            // Checked first, so no filter strings means empty even if card values were supplied.
            if (FilterValues.Count <= 0)
            {
                return true;
            }

            if (_cardValues == null)
            {
                return true;
            }

            int cardValueCount = _cardValues.Count;
            if (cardValueCount <= 0)
            {
                return true;
            }

            // Only a single null entry counts as empty. For example, [null] gives true, while
            // [null, card] or [card] gives false.
            return cardValueCount == 1 && _cardValues[0] == null;
        }

        /// <summary>
        /// Validates if a combination of FilterFieldValueOperator and FieldType is valid
        /// </summary>
        protected override void ValidateFieldOperatorCombination()
        {
            // Card fields accept only equality, membership and emptiness operators. Any other
            // operator throws with the field's name, id, element and type.
            switch (IshOperator)
            {
                case FilterFieldValueOperator.Equal:
                case FilterFieldValueOperator.NotEqual:
                case FilterFieldValueOperator.In:
                case FilterFieldValueOperator.NotIn:
                case FilterFieldValueOperator.Empty:
                case FilterFieldValueOperator.NotEmpty:
                    break;
                default:
                    throw new InvalidOperatorForFieldTypeException(IshOperator.ToString().ToLower(), FieldDefinition.Name, string.Empty, FieldDefinition.Id.ToString(), FieldDefinition.Element, FieldDefinition.Type.ToString());
            }
        }
        #endregion

        #region Initialization methods
        private void InitializeCardValues()
        {
            // The lookup helper is built over the field's possible members, which limits
            // resolution to values the field allows.
            CardValueManagement cardValueManagement = CardValueManagement.Create(FieldDefinition.PossibleMembers);
            if (FilterValues.Count > 0)
            {
                // Id mode: each string is parsed as a long and resolved one at a time. A
                // non-numeric string makes `IshConverter.ToLong` fail, reporting the name
                // "FilterValue".
                if (IshValueType == IshValueType.id)
                {
                    _cardValues = new CardValues(false);
                    foreach (string filterValue in FilterValues)
                    {
                        _cardValues.Add(cardValueManagement.GetCardValue(IshConverter.ToLong("FilterValue", filterValue), false));
                    }
                }
                else if (IshValueType == IshValueType.element)
                {
                    // Element mode resolves every filter string in one call, using the strings as
                    // element names.
                    _cardValues = cardValueManagement.GetCardValues(FilterValues);
                }
                else //Full label
                {
                    // Any other value type is treated as full labels and matched against the
                    // field's possible members.
                    _cardValues = cardValueManagement.GetCardValues(FilterValues, FieldDefinition.PossibleMembers, false);
                }
            }
            else
            {
                // With no filter strings, an empty collection is stored instead of null, so
                // `FilterValueIds` can enumerate it without a null check.
                _cardValues = new CardValues(false);
            }
        }
        #endregion
    }
}
