/*
 * Holds processed baseline entries of any kind, keyed by logical id with ordinal, case-sensitive
 * comparison, so ids that differ only in case are distinct. Entries go in through Add and come out
 * through Remove, TryGetValue, the indexer or enumeration. LookUp splits a list of ids into
 * present and absent ones. The typed subclasses keep their own dictionary next to this one and
 * override Remove to update both.
 */
using System.Collections;
using System.Collections.Generic;
using Dalvovia.Utilities.Common;

namespace Dalvovia.RalreRa.Components.BaselineObjects
{
    #region Class

    public class BaselineProcessedEntries
    {
        #region Private Attributes

        private Dictionary<string, BaselineProcessedEntry> _baselineEntries;

        #endregion Private Attributes

        #region Public Properties

        /// <summary>
        /// Throws KeyNotFoundException for an unknown id; use TryGetValue when the id may be
        /// absent.
        /// </summary>
        public BaselineProcessedEntry this[string logicalId]
        {
            get { return _baselineEntries[logicalId]; }
        }

        public int Count
        {
            get { return _baselineEntries.Count; }
        }

        #endregion Public Properties

        #region Constructors

        public BaselineProcessedEntries()
        {
            _baselineEntries = new Dictionary<string, BaselineProcessedEntry>(System.StringComparer.Ordinal);
        }

        #endregion Constructors

        #region Public Methods

        /// <summary>
        /// Only presence is checked, and the found ids are returned rather than their entries. Each
        /// id lands in exactly one of the two output lists.
        /// </summary>
        public void LookUp(UniqueStringList logicalIds, out UniqueStringList foundLogicalIds, out UniqueStringList missingLogicalIds)
        {
            foundLogicalIds = new UniqueStringList();
            missingLogicalIds = new UniqueStringList();

            foreach (string logicalId in logicalIds)
            {
                if (_baselineEntries.ContainsKey(logicalId))
                {
                    foundLogicalIds.Add(logicalId);
                    continue;
                }

                missingLogicalIds.Add(logicalId);
            }
        }

        public void Add(BaselineProcessedEntry baselineEntry)
        {
            // Dictionary.Add throws ArgumentException on a duplicate logical id, so each id is
            // held at most once.
            _baselineEntries.Add(baselineEntry.LogicalId, baselineEntry);
        }

        public void Add(BaselineProcessedEntries baselineEntryList)
        {
            // Entries are added one at a time, so a duplicate id throws part-way through and the
            // entries before it stay added.
            if (baselineEntryList.Count > 0)
            {
                foreach (BaselineProcessedEntry baselineEntry in baselineEntryList)
                {
                    Add(baselineEntry);
                }
            }
        }

        public virtual void Remove(BaselineProcessedEntry baselineEntry)
        {
            Remove(baselineEntry.LogicalId);
        }

        public virtual void Remove(string logicalId)
        {
            // Removing an absent id does nothing.
            if (_baselineEntries.ContainsKey(logicalId))
            {
                _baselineEntries.Remove(logicalId);
            }
        }

        public bool TryGetValue(string logicalId, out BaselineProcessedEntry baselineEntry)
        {
            return _baselineEntries.TryGetValue(logicalId, out baselineEntry);
        }

        public IEnumerator<BaselineProcessedEntry> GetEnumerator() 
        { 
            return new DictionaryEnumerator<string, BaselineProcessedEntry>(_baselineEntries); 
        }

        #endregion Public Methods
    }

    #endregion Class
}
