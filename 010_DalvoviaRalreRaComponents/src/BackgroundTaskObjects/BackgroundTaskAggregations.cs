using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Interfaces;
using Dalvovia.RalreRa.Configuration.Setup.Table;
using Dalvovia.RalreRa.Core;
using Dalvovia.RalreRa.Core.Table;
using Dalvovia.RalreRa.Core.Table.FieldValues;
using Dalvovia.RalreRa.Core.Table.FilterFieldValues;
using Dalvovia.RalreRa.Core.Table.Selector;
using Dalvovia.Utilities.Common;
using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Components.BackgroundTaskObjects
{
    /// <summary>
    /// A list of <see cref="BackgroundTaskAggregation" />.
    /// </summary>
    public class BackgroundTaskAggregations : List<BackgroundTaskAggregation>
    {
        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="BackgroundTaskAggregations"/> class.
        /// </summary>
        /// <param name="resultSet">The result set.</param>
        public BackgroundTaskAggregations(DataSet resultSet)
        {
            // An empty data set, or one whose first table has no rows, gives an empty list instead
            // of building a result set.
            if (0 < resultSet.Tables.Count && 0 < resultSet.Tables[0].Rows.Count)
                this.Initialize(new FilterResultSet(BackgroundTaskAggregation.BackgroundTaskAggregationTableDefinition, resultSet));
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BackgroundTaskAggregations"/> class.
        /// </summary>
        /// <param name="resultSet">The result set.</param>
        public BackgroundTaskAggregations(FilterResultSet resultSet)
        {
            this.Initialize(resultSet);
        }

        /// <summary>
        /// Initializes the specified result set.
        /// </summary>
        /// <param name="resultSet">The result set.</param>
        private void Initialize(FilterResultSet resultSet)
        {
            foreach (FilterResultSetEntry filterResultSetEntry in resultSet)
            {
                BackgroundTaskAggregation backgroundTaskAggregation = new BackgroundTaskAggregation(filterResultSetEntry);
                Add(backgroundTaskAggregation);
            }
        }
        #endregion

        /// <summary>Gets the specified event type.</summary>
        /// <param name="eventType">Type of the event.</param>
        /// <param name="aggregationId">The aggregation identifier.</param>
        /// <param name="requestedValues">The requested values.</param>
        public static BackgroundTaskAggregations Get(LOVValue eventType, string aggregationId, TableFieldValues requestedValues)
        {
            TableDefinition backgroundTaskAggregationTableDefinition = BackgroundTaskAggregation.BackgroundTaskAggregationTableDefinition;

            FilterTableFieldValues filterTableFieldValues = new FilterTableFieldValues();
            // Both filters must match: the event type by its numeric identifier, and the
            // aggregation identifier by exact string match.
            filterTableFieldValues.Add(new NumberFilterTableFieldValue(backgroundTaskAggregationTableDefinition["EVENTTYPE"], new UniqueStringList(eventType.Id.ToString()), FilterFieldValueOperator.Equal));
            filterTableFieldValues.Add(new StringFilterTableFieldValue(backgroundTaskAggregationTableDefinition["AGGREGATIONID"], new UniqueStringList(aggregationId), FilterFieldValueOperator.Equal));

            FilterResultSet resultSet = new TableSelector().Retrieve(backgroundTaskAggregationTableDefinition,
                filterTableFieldValues, requestedValues);

            // An empty result is reported as an error, so callers never get an empty list from
            // this method.
            if (resultSet.Count == 0)
                throw new InvalidObjectException("background task aggregation", aggregationId.ToString(), "aggregationId", aggregationId.ToString());

            return new BackgroundTaskAggregations(resultSet);
        }
    }
}
