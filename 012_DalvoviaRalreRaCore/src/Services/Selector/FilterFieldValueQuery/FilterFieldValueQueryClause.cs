using System.Text;
using Dalvovia.RalreRa.Configuration.Database;
using Dalvovia.RalreRa.Configuration.Interfaces;
using Dalvovia.RalreRa.Core.FilterFieldValueObjects;

namespace Dalvovia.RalreRa.Core.Services.Selector.FilterFieldValueQuery
{
    /// <summary>
    ///     Represents the result of a <see cref="FilterFieldValueQueryGenerator" />, a selectable <see cref="FilterQueryClause" />.
    /// </summary>
    /// <remarks>
    ///     Inherit from the <see cref="FilterQueryClause" /> so that these can be chained in a query, however it will always generate a CARD_ID column.
    /// </remarks>
    public class FilterFieldValueQueryClause : FilterQueryClause
    {
        /// <summary>
        /// The filter this clause was built from, kept so a not-exists wrapper can be built around
        /// it later.
        /// </summary>
        public FilterFieldValue FilterFieldValue { get; }
        public IFieldDefinition FieldDefinition => FilterFieldValue.FieldDefinition;                   

        /// <summary>
        /// The same clause serves as the join column and the where-in column; the base class is
        /// built with the field's element.
        /// </summary>
        public FilterFieldValueQueryClause(
            FilterFieldValue filterFieldValue,
            DatabaseParameters databaseParameters, 
            StringBuilder selectClause, StringBuilder fromClause, StringBuilder whereClause,                                        
            string tableAlias, string cardIdColumnJoinWith, string cardIdColumnWhereIn) : 
            base(databaseParameters, filterFieldValue.FieldDefinition.Element,
                  selectClause, fromClause, whereClause, 
                  tableAlias, 
                  cardIdColumnJoinWith, cardIdColumnWhereIn)
        {
            FilterFieldValue = filterFieldValue;
        }
    }
}
