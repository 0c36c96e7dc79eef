using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Dalvovia.Utilities.ChangeTracker
{
    /// <summary>
    /// A sequence of entries to compare. Two sequences compared with each other share one hash
    /// table, so equal texts get the same hash index on both sides.
    /// </summary>
    class DiffData
    {
        protected List<DiffLine> _diffLines;
        protected Hashtable _hashTable;
        protected TextCompareOptions _textCompareOptions;

        public DiffData(int capacity, Hashtable hashTable, TextCompareOptions textCompareOptions)
        {
            _diffLines = new List<DiffLine>(capacity > 0 ? capacity : 0);
            _hashTable = hashTable;
            _textCompareOptions = textCompareOptions;
        }

        public int Count
        {
            get { return _diffLines.Count; }
        }

        public DiffLine this[int index]
        {
            get { return _diffLines[index]; }
        }

        /// <summary>
        /// Adds an entry. The compare options shape only the text that is hashed; the entry keeps
        /// its text as given.
        /// </summary>
        public void Add(DiffLine diffLine)
        {
            string compareData = diffLine.data ?? string.Empty;
            if (TextCompareOptions.TrimSpace == (_textCompareOptions & TextCompareOptions.TrimSpace))
                compareData = compareData.Trim();
            if (TextCompareOptions.IgnoreSpace == (_textCompareOptions & TextCompareOptions.IgnoreSpace))
                compareData = Regex.Replace(compareData, @"\s+", " ");
            if (TextCompareOptions.IgnoreCase == (_textCompareOptions & TextCompareOptions.IgnoreCase))
                compareData = compareData.ToLower();

            object match = _hashTable[compareData];
            if (match == null)
            {
                int nHash = _hashTable.Count + 1;
                _hashTable[compareData] = nHash;
                diffLine.hashIndex = nHash;
            }
            else
                diffLine.hashIndex = (int)match;

            _diffLines.Add(diffLine);
        }
    }
}
