/*
 * Looks up publication output versions for one logical id at language level and answers whether a
 * given, latest or previous version exists. Each lookup runs a PublicationOutputSelectorService
 * filter, turns the result rows into a publication information set, and then reads the publication
 * object for LogicalId from that set. The two protected overrides fill in the base VersionHelper's
 * version checks by calling the internal lookups. Every lookup returns false with null outputs
 * when LogicalId is null or empty.
 */
using Dalvovia.RalreRa.BorderControl;
using Dalvovia.RalreRa.Business.Helpers.Base;
using Dalvovia.RalreRa.Components.Factories;
using Dalvovia.RalreRa.Components.PublicationObjects;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Core;
using Dalvovia.RalreRa.Core.Factories;
using Dalvovia.RalreRa.Core.FilterFieldValueObjects;
using Dalvovia.RalreRa.Core.Services.Selector;
using Dalvovia.RalreRa.Core.Services.Selector.FilterResultSet;
using Dalvovia.Utilities.Common;

namespace Dalvovia.RalreRa.Business.Helpers.PublicationOutput
{
    internal sealed class PublicationOutputVersionHelper : VersionHelper
    {
        /// <summary>
        /// Passes the publication output card type from the current project configuration to the
        /// base helper, together with the logical id and version.
        /// </summary>
        public PublicationOutputVersionHelper(string logicalId, IshVersion ishVersion) 
            : base(ProjectConfiguration.Current.GetCardType(CardTypeElement.CTPUBLICATIONOUTPUT), logicalId, ishVersion)
        {
        }

        /// <summary>
        /// Reports only whether the version exists and discards the found object.
        /// </summary>
        protected override bool TryGetVersion(VersionNumber versionNumber)
        {
            PublicationObject contentObject;
            return TryGetVersion(versionNumber, out contentObject);
        }

        /// <summary>
        /// Gives back the version number of the latest object on the branch as a string, or null
        /// when none is found.
        /// </summary>
        protected override bool TryGetLatestVersion(string branchNumber, out string version)
        {
            PublicationObject publicationObject;
            bool success = TryGetLatestVersion(VersionKeyword.Latest, branchNumber, out publicationObject);
            if (success)
            {
                version = publicationObject.VersionNumber.ToString();
            }
            else
            {
                version = null;
            }
            return success;
        }
        
        /// <summary>
        /// Returns true only when the filter yields at least one row and the resulting information
        /// set holds an entry keyed by LogicalId.
        /// </summary>
        internal bool TryGetLatestVersion(VersionKeyword versionKeyword, string branchNumber, out PublicationObject publicationObject)
        {
            publicationObject = null;
            if (string.IsNullOrEmpty(LogicalId))
            {
                return false;
            }
            PublicationOutputSelectorService selector = new PublicationOutputSelectorService(ISHLevel.Language);
            ObjectFilterResultSet latestObjectResultSet;
            selector.FilterLatestVersion(out latestObjectResultSet, LogicalId, versionKeyword, branchNumber);
            if (latestObjectResultSet.Count > 0)
            {
                var resultSet = InformationSetFactory.GeneratePublicationInformationSet(latestObjectResultSet);
                if (resultSet.PublicationObjects.TryGetValue(LogicalId, out publicationObject))
                {
                    return true;
                }
            }
            // Sets the output to null again so that every false return leaves it null, whatever
            // the lookup wrote into it.
            publicationObject = null;
            return false;
        }

        /// <summary>
        /// Works like TryGetLatestVersion but builds an IshVersionNumber from the keyword and
        /// branch, and also hands back the whole information set for the caller to use.
        /// </summary>
        internal bool TryGetPreviousVersion(VersionKeyword versionKeyword, string branchNumber, out PublicationObject publicationObject, out PublicationInformationSet informationSet)
        {
            publicationObject = null;
            informationSet = null;
            if (string.IsNullOrEmpty(LogicalId))
            {
                return false;
            }
            PublicationOutputSelectorService selector = new PublicationOutputSelectorService(ISHLevel.Language);
            IshVersionNumber latestVersionNumber = new IshVersionNumber(versionKeyword, branchNumber);
            ObjectFilterResultSet latestObjectResultSet;
            selector.FilterLatestVersion(out latestObjectResultSet, LogicalId, latestVersionNumber);
            if (latestObjectResultSet.Count > 0)
            {
                informationSet = InformationSetFactory.GeneratePublicationInformationSet(latestObjectResultSet);
                if (informationSet.PublicationObjects.TryGetValue(LogicalId, out publicationObject))
                {
                    return true;
                }
            }
            publicationObject = null;
            // Both outputs are cleared together, so a caller never gets an information set without
            // its object.
            informationSet = null;
            return false;
        }

        internal bool TryGetVersion(VersionNumber versionNumber, out PublicationObject publicationObject)
        {
            publicationObject = null;
            if (string.IsNullOrEmpty(LogicalId))
            {
                return false;
            }
            // Both filters work at language level, so a version string that matches on another
            // branch is still excluded.
            StringFilterFieldValue versionFilter = (StringFilterFieldValue)FilterFieldValueFactory.Generate("VERSION", ISHLevel.Language, versionNumber.ToString());
            StringFilterFieldValue branchFilter = (StringFilterFieldValue)FilterFieldValueFactory.Generate("FISHBRANCHNR", ISHLevel.Language, versionNumber.BranchNumber);
            PublicationOutputSelectorService selectorService = new PublicationOutputSelectorService(ISHLevel.Language);
            ObjectFilterResultSet resultSet;
            // The logical id is wrapped in a one-item list so that the filter covers just this
            // object.
            selectorService.Filter(out resultSet, new UniqueStringList(LogicalId), versionFilter, branchFilter, null, null, null, null);
            // Unlike the other lookups, this one matches on the version string as well as the
            // logical id.
            return InformationSetFactory.GeneratePublicationInformationSet(resultSet).PublicationObjects.TryGetValue(this.LogicalId, versionNumber.ToString(), out publicationObject);
        }
    }
}
