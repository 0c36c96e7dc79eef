using System;

namespace Dalvovia.RalreRa.Core
{
    /// <summary>
    ///     This object <see cref="BlockTimeStamp"/> offers 1 timestamp that stays the same over a small series of database updates.<br/>
    ///     Values that were updated in that scope share the same timestamp, so when comparing them they have a stable base.
    /// </summary>
    public class BlockTimeStamp
    {
        /// <summary>
        ///     The timestamp that will persist to be the same over a small series of database operations.
        /// </summary>
        public DateTime? Value { get; internal set; }
        /// <summary>
        ///     The name of the block timestamp scope.<br/>
        ///     After a reset, Name is empty.
        /// </summary>
        /// <remarks>Can be used by developers for debugging purposes.</remarks>
        public string Name { get; internal set; }

        /// <summary>
        ///     Reset all timestamp data.
        /// </summary>
        public void Reset()
        {
            // Clearing Value makes the next caller start a fresh timestamp, so updates after a
            // reset never share a stamp with updates before it.
            this.Value = null;
            // Name becomes an empty string rather than null, so debug output can read it without a
            // null check.
            this.Name = string.Empty;
        }
    }
}
