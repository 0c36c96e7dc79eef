/*
 * Picks a data layer for the configured database and runs a field-value filter query over a list
 * of card ids, returning the matching rows in a DataSet. Create returns the Oracle subclass when
 * the configuration reports Oracle and the SQL Server subclass for anything else.
 */
using System.Collections.Generic;
using System.Data;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Database;
using Dalvovia.RalreRa.Configuration.Helpers;
using Dalvovia.RalreRa.Configuration.Interfaces;
using Dalvovia.RalreRa.Core.Base;
using Dalvovia.RalreRa.Core.Services.Selector.FilterFieldValueQuery;
using Dalvovia.Utilities.Common;
using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Core.Services.Selector
{
    internal abstract class SelectorServiceData : BaseCoreData
    {
        protected SelectorServiceData(IProjectConfiguration projectConfiguration)
            : base(projectConfiguration)
        {
        }

        public static SelectorServiceData Create(IProjectConfiguration projectConfiguration)
        {
            if (IsOracleDatabase(projectConfiguration))
                return new SelectorServiceDataOracle(projectConfiguration);
            else
            {
                return new SelectorServiceDataSqlServer(projectConfiguration);
            }
        }

        public DataSet Refine(FilterFieldValueQueryClause filterFieldValueQueryClause, List<long> cardListToFilter)
        {
            DataSet dataSetResults = new DataSet();
            // An empty id list runs no query and returns an empty DataSet with no tables.
            if (cardListToFilter.Count > 0)
            {
                DatabaseQuery dbQuery = filterFieldValueQueryClause.GenerateCopy();
                // Limits the query's card id column to the ids held in a number table aliased
                // "nt", then binds the ids as list parameters before the query runs.
                DatabaseCommand.AppendListToNumberTable(dbQuery, filterFieldValueQueryClause.CardIdColumnWhereIn, "nt");
                DatabaseCommand.FillListParameters(dbQuery, cardListToFilter, out List<long> cardIdXmlFeedList);
                DatabaseCommand.ExecuteQuery(dbQuery, dataSetResults, DatabaseCommentHelper.Generate());
            }
            return dataSetResults;
        }
    }
}
