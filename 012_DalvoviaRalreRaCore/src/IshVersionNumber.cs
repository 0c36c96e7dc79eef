using System;
using System.Linq;
using System.Text;
using Dalvovia.Utilities.Common;
using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Core
{
    /// <summary>
    /// IshVersion Number implements the RalreRa specific versions.
    /// </summary>
    public class IshVersionNumber : VersionNumber
    {
        private VersionKeyword _versionKeyword;
        private string         _sortVersion = String.Empty;

        /// <summary>
        /// Gets the version keyword. For example the version keyword can be "Latest", "InProgress" or "Any" or "None" if not initialized by a version keyword. If
        /// the version keyword is not initialized then the exact major and minor number is coming from the VersionNumber class.
        /// </summary>
        /// <value>
        /// The version keyword.
        /// </value>
        public VersionKeyword VersionKeyword
        {
            get { return _versionKeyword; }
        }

        /// <summary>
        /// Determines whether version number is the exact version number or determined by the version keyword. For examples
        /// if the version keyword is "Any" or "Latest" then the version number is determined by the system based on the current user rights and the
        /// linked table of contents version number. The rights can define which of the two returns a specific version.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is exact version number; otherwise, <c>false</c>.
        /// </value>
        public bool IsExactVersionNumber
        {
            get 
            {
                if (_versionKeyword == VersionKeyword.None)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Sorting based on version works if the version number is an exact version number. But the score can be exact lower then latest version when searching in version history.
        /// </summary>
        public string SortVersion
        {
            get
            {
                // The value is computed once and then cached; an empty string marks it as not yet
                // computed.
                if (_sortVersion == String.Empty)
                {
                    if (this.IsExactVersionNumber)
                    {
                        // An exact version is weighted from its own number, for example "1.12.13"
                        // becomes "000001.000012.000013".
                        _sortVersion = CalculateSortVersion(base.ToString());
                    }
                    else if (this.BranchNumber == "0")
                    {
                        // A keyword without a branch sorts as "000000".
                        _sortVersion = CalculateSortVersion(String.Empty); 
                    }
                    else
                    {
                        // A keyword with a branch sorts by the branch number alone, for example
                        // branch "3" becomes "000003".
                        _sortVersion = CalculateSortVersion(this.BranchNumber); // Latest branch..
                    }
                }
                return (_sortVersion);
            }
        }

        /// <summary>
        /// Constructor which initializes the current version number with the (friendly) version number and set the version keyword to None.
        /// </summary>
        /// <param name="versionNumber">Friendly version number, or "" for no version number. For example a valid version number is "1.12.13".</param>
        public IshVersionNumber(string versionNumber)
              : base(versionNumber)
        {
            _versionKeyword = VersionKeyword.None;
        }

        /// <summary>
        /// Constructor which initializes the current version number with a version keyword. If the version number is not 
        /// "latest" an exact version number then the actual version number is determined by the version keyword.
        /// </summary>
        /// <param name="versionKeyword">Version keyword. For example "Latest", "InProgress" or "Any"</param>
        public IshVersionNumber(VersionKeyword versionKeyword)
             : base(String.Empty)
        {
            _versionKeyword = versionKeyword;
        }

        /// <summary>
        /// Constructor which initializes the current version number with a version keyword and branch number. If the version number is not 
        /// "latest" an exact version number then the actual version number is determined by the version keyword.
        /// </summary>
        /// <param name="versionKeyword">Version keyword. For example "Latest", "InProgress" or "Any"</param>
        /// <param name="branchNumber">The user requested branch number to reason on the latest version number.</param>
        public IshVersionNumber(VersionKeyword versionKeyword, string branchNumber)
             : base(String.Empty)
        {
            _versionKeyword = versionKeyword;
            this.BranchNumber = branchNumber;
        }

        /// <summary>
        /// Formats the version number to string.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            if (String.IsNullOrEmpty(base.ToString()))
            {
                // A keyword version prints as its lowercase name plus the branch when the branch
                // is not "0", for example "latest 2".
                return _versionKeyword.ToString().ToLower() + (this.BranchNumber == "0" ? "" : " " + this.BranchNumber);
            }
            else
            {
                return base.ToString();
            }
        }


        /// <summary>
        /// This method will calculate the weight of the given version number, padding each part to six digits.
        /// </summary>
        /// <param name="versionNumber"></param>
        /// <returns></returns>
        private string CalculateSortVersion(string versionNumber)
        {
            string weight="000000";
            if (versionNumber == String.Empty)
            {
                return weight;
            }

            StringBuilder result = new StringBuilder();

            string version = versionNumber; // For example "12.34.56.78"
            int posDot = version.IndexOf(".");
            // posDot > 0 stops at a leading dot as well, so ".5" stays one part.
            while (posDot > 0)
            {
                weight = "000000" + version.Substring(0, posDot);
                // Each part is left-padded to six digits so the weights compare correctly as text;
                // parts longer than six characters keep only their last six, so "1234567" becomes
                // "234567".
                result.Append(weight.Substring(weight.Length - 6) + ".");
                version = version.Substring(posDot + 1);
                posDot = version.IndexOf(".");
            }
            weight = "000000" + version;
            result.Append(weight.Substring(weight.Length - 6));
            return result.ToString();
        }
    }
}
