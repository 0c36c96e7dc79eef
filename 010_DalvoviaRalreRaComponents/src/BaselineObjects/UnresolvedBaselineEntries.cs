/*
 * Collection of unresolved entries that mirrors every entry into a typed dictionary next to the
 * base one. TryGetValue and foreach therefore give UnresolvedBaselineEntry results.
 */
using System.Collections;
using System.Collections.Generic;
using Dalvovia.Utilities.Common;

namespace Dalvovia.RalreRa.Components.BaselineObjects
{
    #region Class

    public class UnresolvedBaselineEntries : BaselineProcessedEntries
    {
        #region Private Attributes

        private Dictionary<string, UnresolvedBaselineEntry> _baselineEntries;

        #endregion Private Attributes

        #region Constructors

        public UnresolvedBaselineEntries()
        {
            _baselineEntries = new Dictionary<string, UnresolvedBaselineEntry>(System.StringComparer.Ordinal);
        }

        #endregion Constructors

        #region Public Methods

        public void Add(UnresolvedBaselineEntry baselineEntry)
        {
            // Adding to the base first means a duplicate id throws before the typed dictionary is
            // touched.
            base.Add(baselineEntry);
            _baselineEntries.Add(baselineEntry.LogicalId, baselineEntry);
        }

        public override void Remove(BaselineProcessedEntry baselineEntry)
        {
            Remove(baselineEntry.LogicalId);
        }

        public override void Remove(string logicalId)
        {
            // Removal is driven by the typed dictionary: an id it does not hold is left alone, and
            // an id it holds is removed from both dictionaries.
            if (_baselineEntries.ContainsKey(logicalId))
            {
                _baselineEntries.Remove(logicalId);
                base.Remove(logicalId);
            }
        }

        public bool TryGetValue(string logicalId, out UnresolvedBaselineEntry baselineEntry)
        {
            return _baselineEntries.TryGetValue(logicalId, out baselineEntry);
        }

        /// <summary>
        /// Hides the base enumerator, so only a variable of this type enumerates typed entries.
        /// </summary>
        public new IEnumerator<UnresolvedBaselineEntry> GetEnumerator()
        {
            return new DictionaryEnumerator<string, UnresolvedBaselineEntry>(_baselineEntries);
        }

        #endregion Public Methods
    }

    #endregion Class
}
