/*
 * Works out the next version number or the next branch number of a logical object from the
 * IshVersion it was given. Subclasses supply two lookups: whether a version exists, and what the
 * latest version of a branch is. A branch is started only from a version that exists, and its
 * number is one past the highest branch already taken from that version. A new version is one past
 * the latest version of its branch, or the branch's first version when the logical or the branch
 * has none yet. Each result is computed once and cached in a field.
 */
using System;
using Dalvovia.RalreRa.BorderControl;
using Dalvovia.RalreRa.Configuration.Setup.CardTypeSetup;
using Dalvovia.Utilities.Common;
using Dalvovia.Utilities.Common.Exceptions;
using Dalvovia.RalreRa.Core;

namespace Dalvovia.RalreRa.Business.Helpers.Base {
    /// <summary>
    /// Versioning logic, should be shared for standard logical, hyper/mega, branching creation.
    /// Does contain some hardcoded N.y values, because this base properly can only be moved to depends BL on metadata metamodel definition
    /// </summary>
    internal abstract class VersionHelper {
        /// <summary>
        /// Store local variable for GetNextVersionNumber
        /// </summary>
        private IshVersion _ishNextVersionNumber = null;
        /// <summary>
        /// Store local variable for GetNextBranchNumber
        /// </summary>
        private IshVersion _ishNextBranchNumber = null;

        protected abstract bool TryGetVersion(VersionNumber versionNumber);
        protected abstract bool TryGetLatestVersion(string branchNumber, out string version);

        protected CardType CardType { get; }
        protected CardTypes CardTypes { get; }
        protected string LogicalId { get; }
        private IshVersion IshVersion { get; set; }

        protected VersionHelper(CardType cardType, string logicalId, IshVersion ishVersion) {
            CardType = cardType;
            LogicalId = logicalId;
            IshVersion = ishVersion;
            CardTypes = CardTypes.Get(CardType);
        }

        /// <summary>
        /// The first call computes the value and stores it; later calls return the same object
        /// without repeating the lookups.
        /// </summary>
        public IshVersion GetNextVersionNumber() {
            return _ishNextVersionNumber ?? (_ishNextVersionNumber = CalculateNextVersionNumber());
        }

        public IshVersion GetNextBranchNumber() {
            return _ishNextBranchNumber ?? (_ishNextBranchNumber = CalculateNextBranchNumber());
        }

        /// <summary>
        /// Branch "0" yields "1", and any other branch yields that branch with ".1" appended, so
        /// "2.1" gives "2.1.1".
        /// </summary>
        private static string GenerateFirstVersionNumber(string branchNumber) {
            return branchNumber == "0" ? "1" : FormattableString.Invariant($"{branchNumber}.1");
        }

        /// <summary>
        /// Without a latest version, the first branch is numbered: current version "3" gives
        /// "3.1.1".
        /// </summary>
        private static string GenerateBranchNumber(string currentVersion, string latestVersion = null) {
            if (latestVersion == null) {
                return FormattableString.Invariant($"{currentVersion}.1.1");
            } else {
                VersionNumber vn = new VersionNumber(latestVersion);
                // Climbs through StartingVersion values until it reaches the one taken directly
                // from currentVersion, or the root "0".
                while (vn.StartingVersion != currentVersion && vn.StartingVersion != "0") {
                    vn = new VersionNumber(vn.StartingVersion);
                }

                // The last segment after the final dot is the branch index, and LastIndexOf
                // returns -1 when there is no dot, so the whole string is used. For example, a
                // BranchNumber of "3.2" with current version "3" yields "3.3.1".
                int startPos = vn.BranchNumber.LastIndexOf(".", StringComparison.Ordinal);
                long brCount = IshConverter.ToLong("BranchNumber", vn.BranchNumber.Substring(startPos + 1));

                return FormattableString.Invariant($"{currentVersion}.{brCount + 1}.1");
            }
        }

        private IshVersion CalculateNextBranchNumber() {
            // A missing IshVersion, or one that the lookup cannot find, throws
            // InvalidVersionNrException before any numbering is done.
            if ((IshVersion == null) || (!TryGetVersion(IshVersion.VersionNumber))) {
                throw new InvalidVersionNrException(IshVersion?.ToString(),
                    FormattableString.Invariant($"The version {IshVersion} to start the next branch from was not found."));
            }

            string version = IshVersion.ToString();
            // The boolean result is ignored; if latestVersion comes back null,
            // GenerateBranchNumber falls back to the ".1.1" form.
            TryGetLatestVersion(FormattableString.Invariant($"{version}.%"), out string latestVersion);
            string branchNumber = GenerateBranchNumber(version, latestVersion);

            return new IshVersion(IshVersion.ObjectName, branchNumber, false);
        }

        private IshVersion CalculateNextVersionNumber() {
            if (IshVersion != null) {
                if (!TryGetVersion(IshVersion.VersionNumber)) {
                    throw new InvalidVersionNrException(IshVersion.ToString(),
                        FormattableString.Invariant($"The version {IshVersion} to start the next version from was not found."));
                }
            } else {
                // Without a given version, a placeholder IshVersion is created, and its branch
                // number drives the calculation.
                IshVersion = new IshVersion("version", "new", false);
            }

            return CalculateNextVersionNumber(IshVersion.VersionNumber.BranchNumber);
        }

        /// <summary>
        /// Calculates the next version number for a given branch number.
        /// </summary>
        internal IshVersion CalculateNextVersionNumber(string branchNumber) {
            string version = null;

            // An empty LogicalId means the logical is new, so no lookup is done and the branch's
            // first version is used.
            if (string.IsNullOrEmpty(LogicalId)) {
                // Create the first version
                version = GenerateFirstVersionNumber(branchNumber);
            } else {
                // Create a subsequent version
                if (TryGetLatestVersion(branchNumber, out string latestVersion)) {
                    version = new VersionNumber(latestVersion).GetNextVersionNumber();
                }

                // Covers both a failed lookup and an empty next number, falling back to the
                // branch's first version.
                if (string.IsNullOrEmpty(version)) {
                    // Create the first version of the branch
                    version = GenerateFirstVersionNumber(branchNumber);
                }
            }

            // Reuses the object name of the current IshVersion, so this method relies on
            // IshVersion having been set.
            return new IshVersion(IshVersion.ObjectName, version, false);
        }
    }
}
