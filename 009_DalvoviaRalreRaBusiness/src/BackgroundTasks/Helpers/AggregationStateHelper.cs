using Dalvovia.RalreRa.Components.Settings.BackgroundTask;
using Dalvovia.RalreRa.Configuration.Factories;
using Dalvovia.Utilities.Common.Exceptions;
using Dalvovia.Utilities.Logging;
using Dalvovia.Utilities.Logging.Helpers;

namespace Dalvovia.RalreRa.Business.BackgroundTasks.Helpers
{
    /// <summary>
    /// Provides the <see cref="AggregationState"/> instances
    /// </summary>
    public class AggregationStateHelper : ContextValueHelper<AggregationState, AggregationStateHelper>
    {
        private AggregationStateHelper() { }

        /// <summary>
        /// A key for context
        /// </summary>
        private const string ContextKey = "AggregationState";

        private static readonly AggregationStateHelper ContextValue = new AggregationStateHelper();

        protected override string Key => ContextKey;

        /// <summary>
        /// Returns the <see cref="AggregationState"/> instance by context key
        /// </summary>
        /// <returns></returns>
        public static AggregationState Get()
        {
            AggregationState aggregationState = ContextValue.GetFromFirstValidContext();
            if (aggregationState == null)
            {
                // Callers must run Set before any aggregation work in this operation.
                throw new ObjectNotInitializedException("object", ContextKey);
            }

            return aggregationState;
        }

        /// <summary>
        /// Sets a new instance of <see cref="AggregationState"/>.
        /// </summary>
        public static void Set()
        {
            AggregationState aggregationState = new AggregationState();
            
            // The handler configuration is copied once into the state, so later configuration
            // changes do not reach an operation already started.
            foreach (HandlerDefinition handlerDefinition in BackgroundTaskConfiguration.Get().XmlConfiguration.HandlerDefinitions)
            {
                // Dictionary.Add throws on a second handler definition with the same event type,
                // so event types must be unique in the configuration.
                aggregationState.AggregatorPerHandler.Add(handlerDefinition.EventType, handlerDefinition.Aggregator);
            }

            ContextValue.SetOnFirstValidContext(aggregationState);
        }

        /// <summary>
        /// Resets the aggregation state on all available contexts
        /// </summary>
        public static void Reset()
        {
            ContextValue.ResetOnAllAvailableContexts();
        }
    }
}
