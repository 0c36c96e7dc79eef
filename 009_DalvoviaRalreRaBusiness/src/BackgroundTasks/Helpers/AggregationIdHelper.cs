using System;
using Dalvovia.RalreRa.Configuration.Factories;
using Dalvovia.Utilities.Common.Exceptions;
using Dalvovia.Utilities.Logging;
using Dalvovia.Utilities.Logging.Helpers;

namespace Dalvovia.RalreRa.Business.BackgroundTasks.Helpers
{
    internal class AggregationIdHelper : ContextValueHelper<string, AggregationIdHelper>
    {
        private readonly static ILogService Log = LogService.Create();
        private AggregationIdHelper() { }

        private const string AggregationIdContextKey = "AggregationId";

        private static readonly AggregationIdHelper ContextValue = new AggregationIdHelper();

        protected override string Key => AggregationIdContextKey;

        /// <summary>
        /// Returns bool on whether an aggregation id is set
        /// </summary>
        /// <returns>bool</returns>
        public static bool IsSet()
        {
            // An empty id counts as not set, matching the check in Get.
            return !string.IsNullOrEmpty(ContextValue.GetFromFirstValidContext());
        }

        /// <summary>
        /// Gets the aggregation id that was previously set on the context.
        /// </summary>
        /// <returns></returns>
        public static string Get()
        {
            string aggregationId = ContextValue.GetFromFirstValidContext();
            if (string.IsNullOrEmpty(aggregationId))
            {
                // Aggregation helpers need Set to have run earlier in this operation.
                throw new ObjectNotInitializedException("object", AggregationIdContextKey);
            }

            return aggregationId;
        }

        /// <summary>
        /// Creates a new aggregation id and sets it on the context.
        /// </summary>
        public static void Set()
        {
            // The "N" format gives 32 hex digits with no hyphens.
            string id = Guid.NewGuid().ToString("N");
            Log.DebugVariables("aggregationId", id);
            // Only the first valid context receives the id, while Reset clears every available
            // context.
            ContextValue.SetOnFirstValidContext(id);
        }

        /// <summary>
        /// Resets the aggregation id on all available contexts.
        /// </summary>
        public static void Reset()
        {
            ContextValue.ResetOnAllAvailableContexts();
        }
    }
}
