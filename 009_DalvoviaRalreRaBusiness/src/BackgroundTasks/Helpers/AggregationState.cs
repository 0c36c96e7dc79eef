using System;
using System.Collections.Generic;

namespace Dalvovia.RalreRa.Business.BackgroundTasks.Helpers
{
    /// <summary>
    /// A class for holding the information about aggregations state
    /// </summary>
    public class AggregationState
    {
        /// <summary>
        /// Initializes the aggregation state
        /// </summary>
        public AggregationState()
        {
            // Keys are event type names and values are aggregator names, with an empty name
            // meaning no aggregation.
            AggregatorPerHandler = new Dictionary<string, string>();
            // A set, so adding the same event type twice keeps one entry.
            UsedEventTypes = new HashSet<string>();
        }

        /// <summary>
        /// Stores the aggregators for all handlers.
        /// </summary>
        public Dictionary<string, string> AggregatorPerHandler { get; private set; }

        /// <summary>
        /// Stores used event types
        /// </summary>
        public HashSet<string> UsedEventTypes { get; private set; }

        /// <summary>
        /// Returns true if aggregation is supported for event type
        /// </summary>
        /// <param name="eventType">The type of event, cann't be null</param>
        /// <returns>True it the event type supports aggregation</returns>
        public bool SupportsAggregation(string eventType)
        {
            // Event types without a handler definition throw instead of returning false.
            if (!AggregatorPerHandler.ContainsKey(eventType))
            {
                throw new ArgumentException($"{nameof(eventType)}");
            }

            // Only an empty aggregator name means unsupported; a null name is treated as
            // supported.
            return (AggregatorPerHandler[eventType] != string.Empty);
        }

        /// <summary>
        /// Returns the aggregator name for the event type
        /// </summary>
        /// <param name="eventType">The type of event, cann't be null</param>
        /// <returns>The of name of aggregator</returns>
        public string GetAggregator(string eventType)
        {
            // An unknown event type throws ArgumentException instead of returning null.
            if (!AggregatorPerHandler.ContainsKey(eventType))
            {
                throw new ArgumentException($"{nameof(eventType)}");
            }

            // The name may be empty for handlers without aggregation.
            return AggregatorPerHandler[eventType];
        }
    }
}
