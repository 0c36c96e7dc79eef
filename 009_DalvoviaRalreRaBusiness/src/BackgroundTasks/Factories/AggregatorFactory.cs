/*
 * Maps an aggregator name, matched without regard to case, to a new aggregator instance.
 */
using Dalvovia.RalreRa.Business.BackgroundTasks.Aggregators;
using Dalvovia.RalreRa.Business.BackgroundTasks.Interfaces;
using System;

namespace Dalvovia.RalreRa.Business.BackgroundTasks.Factories
{
    public static class AggregatorFactory
    {
        public static IAggregator Create(string aggregatorName)
        {
            // A null name throws NullReferenceException at ToUpper, and any name outside the two
            // cases throws NotImplementedException.
            switch (aggregatorName.ToUpper())
            {
                case "STATUSTRANSITIONAGGREGATOR":
                    return new StatusTransitionAggregator();
                case "TRANSLATIONMANAGEMENTAGGREGATOR":
                    return new TranslationManagementAggregator();
                default:
                    throw new NotImplementedException("Unknown aggregator name '" + aggregatorName.ToString() + "'.");
            }
        }
    }
}
