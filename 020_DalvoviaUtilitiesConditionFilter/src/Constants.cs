using System.Xml.XPath;
using Dalvovia.Utilities.ConditionFilter.Resources;

namespace Dalvovia.Utilities.ConditionFilter {
    #region Constants
    /// <summary>
    /// Constants used when filtering conditions.
    /// </summary>
    static class Constants {

        /// <summary>
        /// Separator used to separate major, minor, patch and revision numbers in a version number. Also known as the decimal separator.
        /// </summary>
        internal const char DecimalSeparator = '.';

        /// <summary>
        /// Symbol that marks the separation point between fields in a version number.
        /// </summary>
        internal const char VersionNumberSeparator = '.';
    }
    #endregion
}
