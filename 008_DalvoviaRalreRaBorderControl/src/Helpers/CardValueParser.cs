/*
 * Converts external strings and numeric ids into CardValue or CardValues objects. The static
 * wrappers either create a fresh parser and forward to its explicitly implemented ICardValueParser
 * methods, or parse lists themselves. String input is first normalized by StringParser and then
 * resolved by a CardValueManagement created for the given possible members. A DalvoviaException
 * from that lookup is rethrown as an InvalidParameterException that carries the object name.
 * Numeric ids pass through NumericStandard.ConformCardId and are resolved with a management object
 * of CardValueType.Other.
 */
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Core.Management;
using Dalvovia.Utilities.Common;
using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.BorderControl.Helpers
{
    /// <summary> Easy parser to match external values with relevant card values. </summary>
    public class CardValueParser : ICardValueParser
    {
        #region Static method wrappers
        public static CardValue ParseCardValue(string objectName, long cardId)
        {
            // The cast is required because the interface members are implemented explicitly, so
            // they can't be called through the class type.
            return ((ICardValueParser)new CardValueParser()).ParseCardValue(objectName, cardId);
        }
        public static CardValue ParseCardValue(string objectName, string stringCardValue, FieldPossibleMembers possibleMembers, bool isElement, bool allowEmpty) 
        {
            return ((ICardValueParser)new CardValueParser()).ParseCardValue(objectName, stringCardValue, possibleMembers, isElement, allowEmpty);
        }

        /// <summary>
        /// Fixes allowDuplicates to false, so the resulting CardValues is built with duplicates
        /// disallowed.
        /// </summary>
        internal static CardValues ParseCardValueList(string objectName, string stringList, FieldPossibleMembers possibleMembers, bool isElement, bool allowEmptyList)
        {
            return ParseCardValueList(objectName, stringList, possibleMembers, isElement, allowEmptyList, false);
        }
        internal static CardValues ParseCardValueList(string objectName, string stringList, FieldPossibleMembers possibleMembers, bool isElement, bool allowEmptyList, bool allowDuplicates)
        {
            // The raw text is split and normalized by StringParser, which also applies
            // allowEmptyList; the list overload then resolves each item.
            UniqueStringList uniqueStringList = StringParser.ParseStringList(objectName, stringList, allowEmptyList, false);
            return ParseCardValueList(objectName, uniqueStringList, possibleMembers, isElement, allowEmptyList, allowDuplicates);
        }

        internal static CardValues ParseCardValueLongList(string objectName, string stringList, bool allowEmptyList)
        {
            return ParseCardValueLongList(StringParser.ParseLongList(objectName, stringList, allowEmptyList));
        }

        public static CardValues ParseCardValueList(string objectName, UniqueStringList list, FieldPossibleMembers possibleMembers, bool isElement, bool allowEmptyList, bool allowDuplicates)
        {
            // Whether duplicates are accepted is fixed here, when the collection is built, and
            // applies to every Add below.
            CardValues values = new CardValues(allowDuplicates);
            // A null list and an empty list are handled the same way: an empty CardValues is
            // returned, or RequiredParameterNotFoundException is thrown when allowEmptyList is
            // false.
            if (list != null  && list.Count > 0)
            {
                // One management object serves every item of the list.
                CardValueManagement mgmt = CardValueManagement.Create(possibleMembers);
                foreach (string stringValue in list)
                {
                    try
                    {
                        values.Add(mgmt.GetCardValue(stringValue, possibleMembers, isElement));
                    }
                    catch (DalvoviaException e)
                    {
                        // One bad item aborts the whole list, and values already parsed are
                        // discarded; the message holds the whole list's text, not just the failing
                        // item, plus the inner error's resolved text.
                        throw new InvalidParameterException(objectName, list.ToString(), e.ResolveVariables());
                    }
                }
            }
            else if (!allowEmptyList)
            {
                throw new RequiredParameterNotFoundException(objectName);
            }

            return values;
        }

        public static CardValues ParseCardValueLongList(UniqueLongList list)
        {
            // The ids are handed over unchanged, without the ConformCardId step that
            // ParseCardValues applies.
            return CardValueManagement.Create(CardValueType.Other).GetCardValues(list);
        }
        #endregion

        #region ICardValueParser methods
        CardValue ICardValueParser.ParseCardValue(string objectName, string stringCardValue, FieldPossibleMembers possibleMembers, bool isElement, bool allowEmpty)
        {
            CardValueManagement mgmt = CardValueManagement.Create(possibleMembers);
            // StringParser enforces allowEmpty before any lookup, so a disallowed empty value
            // fails here, not in CardValueManagement.
            string sValue = StringParser.ParseString(objectName, stringCardValue, allowEmpty, false);

            if (sValue == string.Empty)
            {
                // An allowed empty value yields null instead of a CardValue, so callers must
                // handle null.
                return null;
            }
            try
            {
                return mgmt.GetCardValue(sValue, possibleMembers, isElement);
            }
            catch (DalvoviaException e)
            {
                // The error reports the original, unnormalized input rather than sValue.
                throw new InvalidParameterException(objectName, stringCardValue, e.ResolveVariables());
            }
        }

        CardValue ICardValueParser.ParseCardValue(string objectName, long cardId)
        {
            CardValueManagement mgmt = CardValueManagement.Create(CardValueType.Other);
            // There is no try/catch here, so errors from ConformCardId or the lookup propagate
            // unwrapped.
            return mgmt.GetCardValue(NumericStandard.ConformCardId(objectName, cardId), false);
        }

        CardValues ICardValueParser.ParseCardValues(string objectName, UniqueLongList cardIds)
        {
            CardValueManagement mgmt = CardValueManagement.Create(CardValueType.Other);
            return mgmt.GetCardValues(NumericStandard.ConformCardId(objectName, cardIds));
        }
        #endregion
    }
}
