/*
 * Reconciles requested insertions, updates and deletions for one baseline against the entries the
 * baseline already holds. The constructor reads the current entries through BaselineSelector and
 * rebuilds the three public lists. A request for an id that already exists is kept as a deletion
 * or turned into an update. A request for an absent id becomes an insertion, and deletions of
 * absent ids are dropped. HasBaselineItems then tells whether anything is left to apply.
 */
using Dalvovia.RalreRa.Core.Baseline.Selector;
using Dalvovia.Utilities.Common;

namespace Dalvovia.RalreRa.Components.BaselineObjects
{
    #region Classes

    public class BaselineModifications
    {
        #region Public Properties

        public BaselineContentEntries ToBeInserted { get; private set; }
        public BaselineContentEntries ToBeUpdated { get; private set; }
        public BaselineContentEntries ToBeDeleted { get; private set; }

        #endregion Public Properties

        #region Private Fields

        private readonly Baseline _baseline;

        #endregion Private Fields

        #region Constructor

        public BaselineModifications(Baseline baseline, BaselineContentEntries toBeInserted, BaselineContentEntries toBeUpdated, BaselineContentEntries toBeDeleted)
        {
            _baseline = baseline;
            Initialize(toBeInserted, toBeUpdated, toBeDeleted);
        }

        #endregion Constructor

        #region Public Methods

        /// <summary>
        /// Returns true as soon as any of the three lists holds at least one entry.
        /// </summary>
        public bool HasBaselineItems()
        {
            if (ToBeInserted != null && ToBeInserted.Count > 0)
                return true;

            if (ToBeUpdated != null && ToBeUpdated.Count > 0)
                return true;

            if (ToBeDeleted != null && ToBeDeleted.Count > 0)
                return true;

            return false;
        }

        #endregion Public Methods

        #region Private Methods

        /// <summary>
        /// The caller's three collections are consumed: each id found in the baseline is removed
        /// from all of them, so only absent ids remain for the insertion pass. For an id in the
        /// baseline, deletion wins over insertion and insertion over update. Example: the baseline
        /// holds A and B, toBeInserted is {A, C}, toBeUpdated is {B, D} and toBeDeleted is {E}. A
        /// and B become updates, C and D become insertions, and E is dropped. toBeInserted and
        /// toBeUpdated are read after the loop in every case.
        /// </summary>
        private void Initialize(BaselineContentEntries toBeInserted, BaselineContentEntries toBeUpdated, BaselineContentEntries toBeDeleted)
        {
            ToBeInserted = new BaselineContentEntries();
            ToBeUpdated = new BaselineContentEntries();
            ToBeDeleted = new BaselineContentEntries();

            BaselineResultSet baselineResultSet;
            new BaselineSelector().RetrieveBaselineEntries(out baselineResultSet, _baseline.CardId);

            foreach (BaselineResultSetEntry baselineResultSetEntry in baselineResultSet)
            {
                BaselineContentEntry baselineContentEntry;

                if (toBeDeleted.TryGetValue(baselineResultSetEntry.LogicalId, out baselineContentEntry))
                {
                    ToBeDeleted.Add(baselineContentEntry);
                    RemoveBaselineEntry(baselineResultSetEntry.LogicalId, toBeInserted, toBeUpdated, toBeDeleted);
                }
                else if (toBeInserted.TryGetValue(baselineResultSetEntry.LogicalId, out baselineContentEntry))
                {
                    // An insertion of an id the baseline already has is applied as an update.
                    ToBeUpdated.Add(baselineContentEntry);
                    RemoveBaselineEntry(baselineResultSetEntry.LogicalId, toBeInserted, toBeUpdated, toBeDeleted);
                }
                else if (toBeUpdated.TryGetValue(baselineResultSetEntry.LogicalId, out baselineContentEntry))
                {
                    ToBeUpdated.Add(baselineContentEntry);
                    RemoveBaselineEntry(baselineResultSetEntry.LogicalId, toBeInserted, toBeUpdated, toBeDeleted);
                }
            }

            if (toBeInserted.Count > 0)
            {
                foreach (BaselineContentEntry baselineContentEntry in toBeInserted)
                {
                    ToBeInserted.Add(baselineContentEntry);
                }
            }

            if (toBeUpdated.Count > 0)
            {
                foreach (BaselineContentEntry baselineContentEntry in toBeUpdated)
                {
                    // An id that is both inserted and updated but absent from the baseline is
                    // inserted once, using the entry from toBeInserted.
                    if (!(ToBeInserted.ContainsKey(baselineContentEntry.LogicalId)))
                    {
                        ToBeInserted.Add(baselineContentEntry);
                    }
                }
            }
        }

        private void RemoveBaselineEntry(string logicalId, BaselineContentEntries toBeInserted, BaselineContentEntries toBeUpdated, BaselineContentEntries toBeDeleted)
        {
            toBeInserted.Remove(logicalId);
            toBeUpdated.Remove(logicalId);
            toBeDeleted.Remove(logicalId);
        }

        #endregion Private Methods
    }

    #endregion Classes
}
