namespace Dalvovia.Utilities.ChangeTracker
{
    /// <summary>
    /// One entry of a compared sequence: its text, the number standing for that text in the
    /// shared hash table, and whether the comparison found it changed.
    /// </summary>
    class DiffLine
    {
        /// <summary>
        /// The text written to the output for this entry.
        /// </summary>
        public string data;
        /// <summary>
        /// Entries with the same hash index are equal for the comparison.
        /// </summary>
        public int hashIndex;
        /// <summary>
        /// Set by <see cref="Diff.DiffText"/> when the entry is not part of the common subsequence.
        /// </summary>
        public bool modified;

        internal DiffLine(string s)
        {
            this.data = s;
            this.hashIndex = 0;
            this.modified = false;
        }

        internal DiffLine(DiffLine diffLine)
        {
            this.data = diffLine.data;
            this.hashIndex = diffLine.hashIndex;
            this.modified = diffLine.modified;
        }
    }
}
