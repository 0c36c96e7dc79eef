using System.Linq;
using Dalvovia.RalreRa.BorderControl;
using Dalvovia.RalreRa.Business.Factories;
using Dalvovia.RalreRa.Business.Helpers.Base;
using Dalvovia.RalreRa.Components;
using Dalvovia.RalreRa.Components.ComponentObjects;
using Dalvovia.RalreRa.Components.ComponentObjects.Base;
using Dalvovia.RalreRa.Components.Factories;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Setup.CardTypeSetup;
using Dalvovia.RalreRa.Core;
using Dalvovia.RalreRa.Core.FilterFieldValueObjects;
using Dalvovia.RalreRa.Core.Factories;
using Dalvovia.RalreRa.Core.Services.Selector;
using Dalvovia.RalreRa.Core.Services.Selector.FilterResultSet;
using Dalvovia.Utilities.Common;
using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Business.Helpers.DocumentObject
{
    /// <summary>Helper around document objects version number business logic</summary>
    internal sealed class DocumentObjectVersionHelper : VersionHelper
    {
        /// <summary>Constructor with logical id</summary>
        /// <param name="logicalId"></param>
        /// <param name="ishVersion"></param>
        public DocumentObjectVersionHelper(string logicalId, IshVersion ishVersion) : base(GetCardType(logicalId), logicalId, ishVersion) { }

        /// <summary>Constructure with ishType and version, and choose to not include logical object existence check.</summary>
        /// <param name="ishType">Logical cardtype business object definition.</param>
        /// <param name="logicalId"></param>
        /// <param name="ishVersion">Version config from core and borderconctrol</param>
        public DocumentObjectVersionHelper(IshType ishType, string logicalId, IshVersion ishVersion) : base(ishType.CardType, logicalId, ishVersion) { }

        /// <summary>Abstract method implementation responsible for validating wether specific version is active within context restrictions but also has a filterable valid unique state</summary>
        /// <param name="versionNumber"></param>
        /// <returns>Boolean if LogicalUri+VersionNumber is a valid version</returns>
        protected override bool TryGetVersion(VersionNumber versionNumber)
        {
            // The out value is discarded; callers of this override only need to know whether the
            // version exists in the current context.
            ComponentVersionObject componentVersionObject;
            return TryGetVersion(versionNumber, out componentVersionObject);
        }

        /// <summary>Abstract method implementation responsible for getting latest version number, per branch from the latest version object if exist, within all context restrictions.</summary>
        /// <param name="branchNumber"></param>
        /// <param name="version"></param>
        /// <returns>Boolean wether latest version object was found, with label/status restrictions in context.</returns>
        protected override bool TryGetLatestVersion(string branchNumber, out string version)
        {
            ComponentVersionObject componentVersionObject;
            bool success = TryGetLatestVersion(VersionKeyword.Latest, branchNumber, out componentVersionObject);
            // Null is returned alongside false so callers never read a version string from a
            // failed lookup.
            version = success ? componentVersionObject.VersionNumber.ToString() : null;
            return success;
        }

        /// <summary>Method helps to get Latest version object from database, considering label/status restrictions in context.</summary>
        /// <param name="versionKeyword">Getting latest version can either mean current minor version (Label:=LATEST) or released (Label:=LATEST&amp;StatusType:=RELEASED) version. <seealso cref="VersionKeyword" /></param>
        /// <param name="branchNumber">Latest version can be branch specific, or global with empty/null value <seealso cref="IshValueType.Naming" /></param>
        /// <param name="componentVersionObject">ComponentVersionObject becomes version data, even if success is false</param>
        /// <returns>Boolean indicating wether latest version could be found in current context.</returns>
        internal bool TryGetLatestVersion(VersionKeyword versionKeyword, string branchNumber, out ComponentVersionObject componentVersionObject)
        {
            // Out values are cleared first so a false return never carries data from an earlier
            // call.
            componentVersionObject = null;
            // An empty logical id cannot match any object, so the query is skipped instead of
            // running unfiltered.
            if (string.IsNullOrEmpty(LogicalId)) return false;

            // Decide whether to query Label:=LATEST or Label:=LATESTRELEASED
            DocumentObjectSelectorService service = new DocumentObjectSelectorService(ISHLevel.Version);
            // The keyword decides whether the filter is on the latest label alone or also on
            // released status; a null or empty branch number means the latest version across all
            // branches.
            service.FilterLatestVersion(out ObjectFilterResultSet filterResultSet, LogicalId, CardTypes, versionKeyword, branchNumber);
            // The information set is discarded here; only the version object is handed back.
            return TryGetLatestVersion(filterResultSet, LogicalId, out componentVersionObject, out ComponentInformationSet informationSet);
        }

        /// <summary>Method helps to get specific version object from database, considering label/status restrictions in context.</summary>
        /// <param name="versionNumber">Version number with branch encoded within</param>
        /// <param name="componentVersionObject">ComponentVersionObject becomes version data, even if success is false</param>
        /// <returns>Boolean indicating wether specific version could be found in current context.</returns>
        internal bool TryGetVersion(VersionNumber versionNumber, out ComponentVersionObject componentVersionObject)
        {
            componentVersionObject = null;
            if (string.IsNullOrEmpty(LogicalId)) return false;

            // Both the full version string and its branch number are filtered, so a version number
            // that exists on another branch does not match.
            StringFilterFieldValue versionNumberFieldValue = (StringFilterFieldValue)FilterFieldValueFactory.Generate("VERSION", ISHLevel.Version, versionNumber.ToString());
            StringFilterFieldValue versionNumberBranchFieldValue = (StringFilterFieldValue)FilterFieldValueFactory.Generate("FISHBRANCHNR", ISHLevel.Version, versionNumber.BranchNumber);
            DocumentObjectSelectorService service = new DocumentObjectSelectorService(ISHLevel.Version);
            service.Filter(out ObjectFilterResultSet filterResultSet, new UniqueStringList(LogicalId), CardTypes, versionNumberFieldValue, versionNumberBranchFieldValue);
            return TryGetVersion(filterResultSet, LogicalId, versionNumber.ToString(), out componentVersionObject, out ComponentInformationSet informationSet);
        }

        /// <summary>Get latest version is context, but without any labels, iShellId used by design app to identify latest version object, while multiple object can have "Label:=LATEST"</summary>
        internal static bool TryGetLatestVersion(CardTypes cardTypes, string logicalId, IshVersionNumber ishVersionNumber, out ComponentVersionObject componentVersionObject, out ComponentInformationSet informationSet)
        {
            componentVersionObject = null;
            informationSet = null;
            // Same early exit as the instance overloads; this static form takes its card types
            // from the caller instead of the helper's base state.
            if (string.IsNullOrEmpty(logicalId)) return false;

            DocumentObjectSelectorService service = new DocumentObjectSelectorService(ISHLevel.Version);
            // This overload selects by the version number object, not by label, so it can pick one
            // object even when several carry the latest label.
            service.FilterLatestVersion(out ObjectFilterResultSet filterResultSet, logicalId, cardTypes, ishVersionNumber);
            return TryGetLatestVersion(filterResultSet, logicalId, out componentVersionObject, out informationSet);
        }
        
        /// <summary>Get version in context, direct version, but without any labels, used by iSHConnect or foward</summary>
        internal static bool TryGetVersion(CardTypes cardTypes, string logicalId, IshVersion ishVersion, out ComponentVersionObject componentVersionObject, out ComponentInformationSet informationSet)
        {
            componentVersionObject = null;
            informationSet = null;
            if (string.IsNullOrEmpty(logicalId)) return false;

            // Filter values come from the core factory here, while the instance overload builds
            // them by field name; both filter on version and branch.
            StringFilterFieldValue versionFilterFieldValue = Factories.CoreFilterFieldValueFactory.GenerateVersionFilterFieldValue(ishVersion);
            StringFilterFieldValue branchNumberFieldValue = Factories.CoreFilterFieldValueFactory.GenerateBranchNumberFilterFieldValue(ishVersion);
            DocumentObjectSelectorService service = new DocumentObjectSelectorService(ISHLevel.Version);
            service.Filter(out ObjectFilterResultSet filterResultSet, new UniqueStringList(logicalId), cardTypes, versionFilterFieldValue, branchNumberFieldValue);
            return TryGetVersion(filterResultSet, logicalId, ishVersion.ToString(), out componentVersionObject, out informationSet);
        }

        /// <summary>First check to determine type of logicalId, which is then used to make the query filter unique and more performant</summary>
        /// <param name="logicalId"></param>
        /// <returns>First found CardType for logical object, corresponds with CharmsStructure.FSCardType in decendent structure chamrs_9.x-*.xml files.</returns>
        private static CardType GetCardType(string logicalId)
        {
            // Selecting version objects requires searching for logical object first based on logicalId, suitibale to verify existence
            ComponentLogical componentLogical = ComponentLogical.Get(logicalId, Business.DocumentObject.GetCardTypes(false), out ComponentInformationSet informationSet);
            // A read-only logical object stops construction, so no helper is ever built for an
            // object that cannot be changed.
            if (componentLogical.ReadOnly()) throw new ObjectIsReadOnlyException("logical object", logicalId, string.Empty, IshConverter.ToString(componentLogical.CardId), componentLogical.Element, componentLogical.CardType.Element);
            // The card type found here narrows all later version queries for this helper.
            return componentLogical.CardType;
        }

        /// <summary>Expects filtering result to only return 0 or 1 valid logical object, because logical object should be unique</summary>
        private static bool TryGetLatestVersion(ObjectFilterResultSet filterResultSet, string logicalId, out ComponentVersionObject componentVersionObject, out ComponentInformationSet informationSet)
        {
            componentVersionObject = null;
            informationSet = null;

            // The count is nullable; a null count passes both checks below and falls through to
            // building the information set.
            int? resultCount = filterResultSet.Count;
            if (resultCount == 0) return false;
            // More than one match breaks the uniqueness the lookup relies on, so this is treated
            // as a system failure rather than picking one.
            if (resultCount > 1) throw new SystemFailureException($"There should be only one latest version object with LogicalId '{logicalId}'");

            informationSet = InformationSetFactory.GenerateComponentInformationSet(filterResultSet);
            // Can still return false if the filtered object is not present in the generated set
            // under this logical id.
            return informationSet.ComponentVersionObjects.TryGetValue(logicalId, out componentVersionObject);
        }

        /// <summary>Expects filtering result to only return 0 or 1 valid version object, because version objects should be unique</summary>
        internal static bool TryGetVersion(ObjectFilterResultSet filterResultSet, string logicalId, string versionNumber, out ComponentVersionObject componentVersionObject, out ComponentInformationSet informationSet)
        {
            componentVersionObject = null;
            informationSet = null;

            int? resultCount = filterResultSet.Count;
            if (resultCount == 0) return false;
            // Two objects with the same logical id, branch and version number must not exist;
            // failing here keeps a random pick from being returned.
            if (resultCount > 1) throw new SystemFailureException($"There should be only one version object with LogicalId '{logicalId}' and version number '{versionNumber}'");

            informationSet = InformationSetFactory.GenerateComponentInformationSet(filterResultSet);
            // The lookup is keyed on logical id and version number together, so the version string
            // must match the format used when the set was built.
            return informationSet.ComponentVersionObjects.TryGetValue(logicalId, versionNumber, out componentVersionObject);
        }
    }
}
