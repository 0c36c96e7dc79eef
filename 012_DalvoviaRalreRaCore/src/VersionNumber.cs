using System;
using System.Collections.Generic;
using System.Globalization;
using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Core
{
    /// <summary>
    /// A (friendly) version number like "3" or "3.1.4": the last part numbers the version within its
    /// branch, the parts before it are the branch number ("0" for the main line), and the branch number
    /// without its last part is the version the branch started from.
    /// </summary>
    public class VersionNumber
    {
        private readonly string _versionNumber;

        /// <summary>
        /// The branch of the version, for example "3.1" for "3.1.4" and "0" for "4".
        /// </summary>
        public string BranchNumber { get; protected set; }

        /// <summary>
        /// The version the branch started from, for example "3" for "3.1.4" and "0" on the main line.
        /// </summary>
        public string StartingVersion
        {
            get
            {
                int posDot = BranchNumber.LastIndexOf(".", StringComparison.Ordinal);
                return posDot < 0 ? "0" : BranchNumber.Substring(0, posDot);
            }
        }

        /// <summary>
        /// The branch of the version followed by the branches it grew from, down to the main line "0";
        /// for example "3.1", "0" for "3.1.4".
        /// </summary>
        public List<string> AncestorBranchNumbers
        {
            get
            {
                List<string> branchNumbers = new List<string> { BranchNumber };
                VersionNumber versionNumber = this;
                while (versionNumber.BranchNumber != "0")
                {
                    versionNumber = new VersionNumber(versionNumber.StartingVersion);
                    branchNumbers.Add(versionNumber.BranchNumber);
                }
                return branchNumbers;
            }
        }

        /// <summary>
        /// The number of the version within its branch, for example 4 for "3.1.4"; 0 without a version number.
        /// </summary>
        public int VersionNumberWithinBranch { get; }

        /// <summary>
        /// Initializes the version number; "" means no version number.
        /// </summary>
        public VersionNumber(string versionNumber)
        {
            _versionNumber = (versionNumber ?? string.Empty).Trim();
            BranchNumber = "0";
            if (_versionNumber.Length == 0)
            {
                return;
            }
            string[] parts = _versionNumber.Split('.');
            if (parts.Length % 2 == 0)
            {
                throw new InvalidParameterException("versionNumber", _versionNumber, "Version '" + _versionNumber + "' is not a valid version number.");
            }
            foreach (string part in parts)
            {
                if (part.Length == 0 || !int.TryParse(part, NumberStyles.None, CultureInfo.InvariantCulture, out _))
                {
                    throw new InvalidParameterException("versionNumber", _versionNumber, "Version '" + _versionNumber + "' is not a valid version number.");
                }
            }
            VersionNumberWithinBranch = int.Parse(parts[parts.Length - 1], CultureInfo.InvariantCulture);
            if (parts.Length > 1)
            {
                BranchNumber = _versionNumber.Substring(0, _versionNumber.LastIndexOf(".", StringComparison.Ordinal));
            }
        }

        /// <summary>
        /// The next version within the same branch, for example "3.1.5" after "3.1.4" and "5" after "4".
        /// </summary>
        public string GetNextVersionNumber()
        {
            string next = (VersionNumberWithinBranch + 1).ToString(CultureInfo.InvariantCulture);
            return BranchNumber == "0" ? next : BranchNumber + "." + next;
        }

        public override string ToString()
        {
            return _versionNumber;
        }

        /// <summary>
        /// Compares the dot-separated numbers one by one; where one version is the start of the
        /// other, the shorter one is the lower ("1.2" &lt; "1.2.1.1").
        /// </summary>
        private static int Compare(VersionNumber left, VersionNumber right)
        {
            string[] leftParts = left._versionNumber.Length == 0 ? new string[0] : left._versionNumber.Split('.');
            string[] rightParts = right._versionNumber.Length == 0 ? new string[0] : right._versionNumber.Split('.');
            for (int i = 0; i < leftParts.Length && i < rightParts.Length; i++)
            {
                int comparison = int.Parse(leftParts[i], CultureInfo.InvariantCulture).CompareTo(int.Parse(rightParts[i], CultureInfo.InvariantCulture));
                if (comparison != 0)
                {
                    return comparison;
                }
            }
            return leftParts.Length.CompareTo(rightParts.Length);
        }

        public static bool operator <(VersionNumber left, VersionNumber right)
        {
            return Compare(left, right) < 0;
        }

        public static bool operator >(VersionNumber left, VersionNumber right)
        {
            return Compare(left, right) > 0;
        }
    }
}
