/*
 * Loads the version objects of one baseline when the object is built and answers later queries
 * from that in-memory copy. Initialize runs from the constructor. It asks BaselineSelector for the
 * baseline's version objects and sorts each one into a valid or an invalid collection by its
 * version card id. LookUp resolves requested logical ids against the two collections. Get returns
 * every entry not excluded and splits the valid ones into illustrations and the rest.
 */
using System;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Core;
using Dalvovia.RalreRa.Core.Baseline.Selector;
using Dalvovia.RalreRa.Core.Helpers;
using Dalvovia.Utilities.Common;
using Dalvovia.Utilities.Logging;

namespace Dalvovia.RalreRa.Components.BaselineObjects
{
    #region Class

    public class BaselineContributionByRetrievedBaseline : BaselineContribution
    {
        #region Private Attributes

        private ValidBaselineEntries _validBaselineEntries;
        private InvalidBaselineEntries _invalidBaselineEntries;
        private Baseline _baseline;

        #endregion Private Attributes

        #region Constructors

        /// <summary>
        /// Initialize runs inside the constructor, so a failed retrieval makes construction throw
        /// and no object is returned.
        /// </summary>
        public BaselineContributionByRetrievedBaseline(Baseline baseline, BaselineEntrySource baselineEntrySource) : base(baselineEntrySource)
        {
            _baseline = baseline;
            Initialize();
        }

        #endregion Constructors

        #region Public Methods

        /// <summary>
        /// Each requested id gets one of three outcomes. A valid match is added to the caller's
        /// valid collection; otherwise an invalid match goes to the caller's invalid collection;
        /// otherwise the id goes to missingLogicalIds. The ref collections are added to, not
        /// replaced, and their Add throws if the caller already holds that logical id.
        /// </summary>
        public override void LookUp(UniqueStringList logicalIds, ref ValidBaselineEntries validBaselineEntries, ref InvalidBaselineEntries invalidBaselineEntries, out UniqueStringList missingLogicalIds)
        {
            missingLogicalIds = new UniqueStringList();
            foreach (string logicalId in logicalIds)
            {
                ValidBaselineEntry validBaselineEntry;
                if (_validBaselineEntries.TryGetValue(logicalId, out validBaselineEntry))
                {
                    validBaselineEntries.Add(validBaselineEntry);
                    continue;
                }

                InvalidBaselineEntry invalidBaselineEntry;
                if (_invalidBaselineEntries.TryGetValue(logicalId, out invalidBaselineEntry))
                {
                    invalidBaselineEntries.Add(invalidBaselineEntry);
                    continue;
                }

                missingLogicalIds.Add(logicalId);
            }
        }

        /// <summary>
        /// Returns fresh collections with every retrieved entry whose logical id is not a key of
        /// excludeBaselineEntries, whatever kind of entry that key holds. Valid entries of type
        /// ISHIllustration go to validIllustrationLogicalIds and all other valid entries to
        /// validNonIllustrationLogicalIds. Invalid entries are not split.
        /// </summary>
        public void Get(BaselineProcessedEntries excludeBaselineEntries, out ValidBaselineEntries validNonIllustrationLogicalIds, out ValidBaselineEntries validIllustrationLogicalIds, out InvalidBaselineEntries invalidLogicalIds)
        {
            validNonIllustrationLogicalIds  = new ValidBaselineEntries();
            validIllustrationLogicalIds     = new ValidBaselineEntries();
            invalidLogicalIds               = new InvalidBaselineEntries();

            foreach(InvalidBaselineEntry invalidBaselineEntry in _invalidBaselineEntries)
            {
                BaselineProcessedEntry ebe;
                if(!excludeBaselineEntries.TryGetValue(invalidBaselineEntry.LogicalId, out ebe))
                {
                    invalidLogicalIds.Add(invalidBaselineEntry);
                }
            }

            foreach(ValidBaselineEntry validBaselineEntry in _validBaselineEntries)
            {
                BaselineProcessedEntry ebe;
                if(!excludeBaselineEntries.TryGetValue(validBaselineEntry.LogicalId, out ebe))
                {
                    if(validBaselineEntry.IshType == ISHType.ISHIllustration)
                    {
                        validIllustrationLogicalIds.Add(validBaselineEntry);
                    }
                    else
                    {
                        validNonIllustrationLogicalIds.Add(validBaselineEntry);
                    }
                }
            }
        }

        #endregion Public Methods

        #region Private Methods

        private void Initialize()
        {
            try
            {
                BaselineResultSet baselineResultSet;

                // The result set is fetched before the collections are created, so a failing
                // retrieval leaves both fields unset and the exception ends construction.
                new BaselineSelector().RetrieveVersionObjects(out baselineResultSet, _baseline.CardId);

                _validBaselineEntries = new ValidBaselineEntries();
                _invalidBaselineEntries = new InvalidBaselineEntries();
                foreach(BaselineResultSetEntry baselineResultSetEntry in baselineResultSet)
                {
                    // A version card id above zero makes the entry valid. Zero or a negative value
                    // makes it invalid, so a row with VersionCardId 0 lands in
                    // _invalidBaselineEntries.
                    if(baselineResultSetEntry.VersionCardId > 0)
                    {
                        _validBaselineEntries.Add(new ValidBaselineEntry(baselineResultSetEntry));
                    }
                    else
                    {
                        _invalidBaselineEntries.Add(new InvalidBaselineEntry(baselineResultSetEntry));
                    }
                }
            }
            catch (Exception ex)
            {
                // The full exception text is logged and then rethrown with throw, which keeps the
                // original stack trace for the caller.
                LogService.Error(ex.ToString());
                throw;
            }
        }

        #endregion Private Methods
    }

    #endregion Class
}
