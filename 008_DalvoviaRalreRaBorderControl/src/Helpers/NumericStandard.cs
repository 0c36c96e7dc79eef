/*
 * Checks integer values against sign rules and throws InvalidParameterException, naming the
 * offending object and value, when zero or a negative value is not allowed. Each public static
 * method creates a new instance and forwards to the matching explicit INumericStandard
 * implementation, so callers can use either the static calls or the interface. A card id check is
 * Conform with both zero and negatives forbidden. The list variant runs that check on each
 * element, keeps the values that pass and logs the rejected ones as warnings. The only shared
 * state is the static logger.
 */
using System;
using System.Collections.Generic;
using Dalvovia.Utilities.Common;
using Dalvovia.Utilities.Common.Exceptions;
using Dalvovia.Utilities.Logging;

namespace Dalvovia.RalreRa.BorderControl.Helpers
{
    public class NumericStandard : INumericStandard
    {
        /// <summary>
        /// Shared by every instance; only the list overload of ConformCardId writes to it, once for
        /// each rejected id.
        /// </summary>
        static readonly ILogService LogService = Dalvovia.Utilities.Logging.LogService.Create();

        /// <summary>
        /// Explicit interface members can only be called through an interface reference, so each
        /// static wrapper casts a throwaway instance to INumericStandard.
        /// </summary>
        public static Int64 ConformCardId(string objectName, Int64 cardId)
        {
            return ((INumericStandard)new NumericStandard()).ConformCardId(objectName, cardId);
        }

        Int64 INumericStandard.ConformCardId(string objectName, Int64 cardId)
        {
            // Example: 42 returns 42, 0 throws with the zero reason, and -3 throws with the
            // negative reason.
            return Conform(objectName: objectName, numericValue: cardId, allowNegative: false, allowZero: false);
        }

        public static UniqueLongList ConformCardId(string objectName, IEnumerable<long> cardIds)
        {
            return ((INumericStandard)new NumericStandard()).ConformCardId(objectName, cardIds);
        }

        UniqueLongList INumericStandard.ConformCardId(string objectName, IEnumerable<long> cardIds)
        {
            UniqueLongList conformedCardIds = new UniqueLongList();
            foreach (long cardId in cardIds)
            {
                try
                {
                    // Only DalvoviaException is caught, so any other exception from validation
                    // still propagates out of the loop.
                    conformedCardIds.Add(((INumericStandard)this).ConformCardId(objectName: objectName, cardId: cardId));
                }
                catch (DalvoviaException dalvoviaEx)
                {
                    // A rejected id is skipped rather than added. For input [5, 0, -2], the result
                    // holds 5 and two warnings are logged.
                    LogService.Warn($"CardId '{cardId}' is invalid: {dalvoviaEx.ResolveVariables()}");
                }
            }
            return conformedCardIds;
        }

        public static Int64 Conform(string objectName, Int64 numericValue, bool allowNegative, bool allowZero)
        {
            return ((INumericStandard)new NumericStandard()).Conform(objectName, numericValue, allowNegative, allowZero);
        }

        Int64 INumericStandard.Conform(string objectName, Int64 numericValue, bool allowNegative, bool allowZero)
        {
            // The two flags are independent. With allowNegative true and allowZero false, -7 is
            // returned unchanged but 0 still throws.
            if (numericValue == 0 && !allowZero)
            {
                throw new InvalidParameterException(objectParameter: objectName, valueParameter: IshConverter.ToString(numericValue), reasonParameter: "Zero is not allowed as valid value.");
            }
            else if (numericValue < 0 && !allowNegative)
            {
                throw new InvalidParameterException(objectParameter: objectName, valueParameter: IshConverter.ToString(numericValue), reasonParameter: "The value cannot be negative.");
            }
            return numericValue;
        }

        public static int Conform(string objectName, int numericValue, bool allowNegative, bool allowZero)
        {
            return ((INumericStandard)new NumericStandard()).Conform(objectName, numericValue, allowNegative, allowZero);
        }

        /// <summary>
        /// Applies the same rules as the Int64 overload. The only difference is that the value text
        /// in the exception comes from int.ToString instead of IshConverter.
        /// </summary>
        int INumericStandard.Conform(string objectName, int numericValue, bool allowNegative, bool allowZero)
        {
            if (numericValue == 0 && !allowZero)
            {
                throw new InvalidParameterException(objectParameter: objectName, valueParameter: numericValue.ToString(), reasonParameter: "Zero is not allowed as valid value.");
            }
            else if (numericValue < 0 && !allowNegative)
            {
                throw new InvalidParameterException(objectParameter: objectName, valueParameter: numericValue.ToString(), reasonParameter: "The value cannot be negative.");
            }
            return numericValue;
        }
    }
}
