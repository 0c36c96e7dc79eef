using System.Collections.Generic;
using Dalvovia.Utilities.Common;

namespace Dalvovia.RalreRa.BorderControl.Helpers {
    /*
     * Unique purpose of the IStringParser is to be a translation layer between User input and DataAccess layer (internal or external processes)
     * Use IStringStandard and INumericStandard for conforming the other values.
    */
    public interface IStringParser {
        #region ParseString
        /// <summary>
        /// Returns a UniqueStringList, so duplicate entries do not remain; trimValue controls
        /// whether whitespace is stripped before comparison.
        /// </summary>
        UniqueStringList ParseStringList(string objectName, IList<string> stringList, bool allowEmptyList, bool trimValue);
        /// <summary>
        /// allowEmptyList controls whether an empty input list is accepted instead of rejected.
        /// </summary>
        UniqueLongList ParseLongList(string objectName, IList<long> longList, bool allowEmptyList);
        #endregion
    }
}
