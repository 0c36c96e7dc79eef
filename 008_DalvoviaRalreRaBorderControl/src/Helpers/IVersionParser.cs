using System;

namespace Dalvovia.RalreRa.BorderControl.Helpers {
    /// <summary>
    /// Turns a raw version string into an IshVersion, accepting the special notations only when
    /// their flags are set.
    /// </summary>
    public interface IVersionParser {
        /// <summary>
        /// Parses the raw version and makes sure that it is cleaned up properly
        /// </summary>
        /// <param name="objectName">Optional name to be added to exceptions</param>
        /// <param name="versionValue">raw version</param>
        /// <param name="allowEmpty">Allow empty</param>
        /// <param name="allowNew">Allow 'new' notation</param>
        /// <param name="allowLatest">Allow 'latest' notation</param>
        /// <param name="allowLatestAfterFilter">Allow 'latest-after-filter' notation</param>
        /// <returns>Version object</returns>
        IshVersion ParseVersion(string objectName, string versionValue, bool allowEmpty, bool allowNew, bool allowLatest, bool allowLatestAfterFilter);
    }
}
