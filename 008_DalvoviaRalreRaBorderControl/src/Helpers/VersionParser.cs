using System;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Core;
using Dalvovia.Utilities.Common;
using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.BorderControl.Helpers
{
	/// <summary>
	/// Class to standardize input strings to ish versions and version keywords.
	/// </summary>
	/// <remarks>Allows the latestafterfilter keyword as 3rd keyword</remarks>
	public class VersionParser: IVersionParser
    {
        /// <summary>
        /// Parses an input value to a version/versionkeyword taking alternative values in mind.
        /// For example for an invalid version name exception, for an invalid versionstatus exception, ...
        /// </summary>
        /// <param name="objectName">Calling method parameter name, for exception purposes</param>
        /// <param name="versionValue">Value to be standardized into an ish version/versionkeyword</param>
        /// <param name="allowEmpty">T/F for allowing empty string, resulting in emptyversion (otherwise empty throws exception)</param>
        /// <param name="allowNew">T/F for allowing new keyword (otherwise throws exception)</param>
        /// <param name="allowLatest">T/F for allowing latest keyword (otherwise throws exception)</param>
        /// <param name="allowLatestAfterFilter">T/F for allowing latestafterfilter keyword (otherwise throws exception)</param>
        public static IshVersion ParseVersion(string objectName, string versionValue, bool allowEmpty, bool allowNew, bool allowLatest, bool allowLatestAfterFilter)
        {
            return ((IVersionParser)new VersionParser()).ParseVersion(objectName, versionValue, allowEmpty, allowNew, allowLatest, allowLatestAfterFilter);
        }
        /// <summary>
        /// Ensures an exact version number as for example used in SaveVersion/UpdateVersion
        /// </summary>
        public static IshVersion ConformExactVersion(string objectName, string versionValue)
        {
            // Empty is never allowed here; keywords such as new or latest are rejected because
            // they are not exact numbers.
            IshVersion ishVersion = new IshVersion(objectName, versionValue, false);
            if (!ishVersion.VersionNumber.IsExactVersionNumber)
            {
                throw new InvalidParameterException(objectName, versionValue, string.Format("Version '{0}' is not an exact version number.", versionValue));
            }
            return ishVersion;
        }
        IshVersion IVersionParser.ParseVersion(string objectName, string versionValue, bool allowEmpty,  bool allowNew, bool allowLatest, bool allowLatestAfterFilter)
        {
            // The IshVersion constructor does the parsing and the empty check; only the keyword
            // permissions are checked afterwards.
            IshVersion returnValue = new IshVersion(objectName, versionValue, allowEmpty);

            if (!returnValue.IsEmpty())
            {
                // Exact version numbers and any other keyword fall through without a check.
                switch (returnValue.VersionNumber.VersionKeyword)
                {
                    case VersionKeyword.New:
                        if (!allowNew)
                        {
                            throw new InvalidParameterException(objectName, versionValue, "The keyword 'new' is not allowed.");
                        }
                        break;
                    case VersionKeyword.Latest:
                        if (!allowLatest)
                        {
                            throw new InvalidParameterException(objectName, versionValue, "The keyword 'latest' is not allowed.");
                        }
                        break;
                    case VersionKeyword.LatestAfterFilter:
                        if (!allowLatestAfterFilter)
                        {
                            throw new InvalidParameterException(objectName, versionValue, "The keyword 'latestafterfilter' is not allowed.");
                        }
                        break;
                }
            }
            return returnValue;
        }

    }
}
