using System.Collections.Generic;
using Dalvovia.Utilities.Common;

namespace Dalvovia.RalreRa.BorderControl.Helpers {
    /// <summary>
    /// Checks numeric values and card ids against the numeric rules, throwing ArgumentExceptions on
    /// failure.
    /// </summary>
    public interface INumericStandard {
        #region Conform

        /// <summary>
        /// With both flags false only positive values pass; allowZero and allowNegative widen the
        /// accepted range one step at a time.
        /// </summary>
        int Conform(string objectName, int numericValue, bool allowNegative, bool allowZero);

        long Conform(string objectName, long numericValue, bool allowNegative, bool allowZero);

        /// <summary>
        /// Checks the cardId for conformance, throws ArgumentExceptions if fail, returns cardId if ok.
        /// </summary>
        /// <param name="objectName">Optional name of the thing being conforms, to be passed along on exceptions</param>
        /// <param name="cardId">CardId of an CardComponent servicecomponent</param>
        long ConformCardId(string objectName, long cardId);
        /// <summary>
        /// Checks the cardIds for conformance, throws ArgumentExceptions if fail.
        /// </summary>
        /// <param name="objectName">Optional name of the thing being conforms, to be passed along on exceptions</param>
        /// <param name="cardIds">cardIds of an CardComponent servicecomponent</param>
        /// <returns>list</returns>
        UniqueLongList ConformCardId(string objectName, IEnumerable<long> cardIds);
        #endregion

    }
}
