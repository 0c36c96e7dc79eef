using System;
using System.Collections;
using System.Collections.Generic;
using Dalvovia.Utilities.Logging.Helpers;

namespace Dalvovia.Utilities.Logging.Tokens
{
    /// <summary>
    /// Token which can be passed to log entries for queries against databases.
    /// </summary>
    public class QueryToken
    {
        /// <summary>
        /// The start time is fixed in the constructor, so a duration covers everything from
        /// QueryBegin to QueryEnd.
        /// </summary>
        private readonly long _startTicks;

        internal QueryToken(string comment, string query)
        {
            // Timing uses UtcNow ticks, so daylight-saving changes do not affect the result, but a
            // system clock change during the query does.
            _startTicks = DateTime.UtcNow.Ticks;
            Query = query;
            Comment = comment;
            TokenId = TokenIdGeneratorHelper.GetNextId();
        }

        /// <summary>
        /// Query relayed back.
        /// </summary>
        public string Query { get; }

        /// <summary>
        /// Comment relayed back.
        /// </summary>
        public string Comment { get; }

        /// <summary>
        /// Amount of rows affected by the query.
        /// </summary>
        public int AffectedRows { get; set; }

        /// <summary>
        /// Parameters relayed back.
        /// </summary>
        public IDictionary<string, object> Parameters { get; set; }

        internal short TokenId { get; }

        /// <summary>
        /// End does not stop or reset the token. Each call returns the time elapsed so far,
        /// measured from construction.
        /// </summary>
        internal long End()
        {
            return DateTime.UtcNow.Ticks - _startTicks;
        }
    }
}
