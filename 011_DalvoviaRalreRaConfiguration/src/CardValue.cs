/*
 * Holds one immutable card value (id, element, label, value text and card type id), tagged with a
 * CardValueType that defaults to Other. Equality and hashing use only Id, so two entries with the
 * same id but different text compare equal and act as the same dictionary key. ToString returns
 * one field chosen by IshValueType, falling back to Value.
 */
using System;
using Dalvovia.Utilities.Common;

namespace Dalvovia.RalreRa.Configuration
{
    public class CardValue
    {
        public long Id { get; }

        public string Element { get; }

        public string Label { get; }

        public string Value { get; }

        public long CardTypeId { get; }

        public CardValueType Type { get; }

        /// <summary>
        /// A card value of any other kind of card (CardValueType.Other).
        /// </summary>
        public CardValue(long id, string element, string label, string value, long cardTypeId)
            : this(id, element, label, value, cardTypeId, CardValueType.Other)
        {
        }

        /// <summary>
        /// Stores every argument as given, with no checks, so null strings stay null and show up
        /// later from ToString.
        /// </summary>
        public CardValue(long id, string element, string label, string value, long cardTypeId, CardValueType type)
        {
            Id = id;
            Element = element;
            Label = label;
            Value = value;
            CardTypeId = cardTypeId;
            Type = type;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as CardValue);
        }

        public bool Equals(CardValue cardValue)
        {
            // A null argument, or a non-CardValue object cast to null by the override above, is
            // never equal.
            if (cardValue == null)
            {
                return false;
            }

            return this.Id == cardValue.Id;
        }

        public override int GetHashCode()
        {
            return Id.GetHashCode();
        }

        public override string ToString()
        {
            return ToString(IshValueType.value);
        }

        public string ToString(IshValueType ishValueType)
        {
            switch (ishValueType)
            {
                case IshValueType.id:
                    // The id is the only field that is not already a string, so it goes through
                    // IshConverter.
                    return IshConverter.ToString(this.Id);
                case IshValueType.element:
                    return this.Element;
                case IshValueType.label:
                    return this.Label;
                case IshValueType.none:
                case IshValueType.value:
                default:
                    return this.Value;
            }
        }
    }
}
