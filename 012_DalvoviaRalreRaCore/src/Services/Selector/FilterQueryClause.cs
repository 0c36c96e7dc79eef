/*
 * Holds one piece of a filter select: its select, from and where text with their parameters, plus
 * the table alias and the card id columns used to link it to other pieces. Combine folds another
 * clause into this one in place, so repeated calls build up a single multi-table query.
 */
using System;
using System.Text;
using Dalvovia.RalreRa.Configuration.Database;

namespace Dalvovia.RalreRa.Core.Services.Selector
{
    public class FilterQueryClause : DatabaseQuery
    {
        // Variables
        private string _cardIdColumnWhereIn;
        private string _cardIdColumnJoinWith;
        private string _tableAlias;

        // Properties
        public string CardIdColumnWhereIn { get { return _cardIdColumnWhereIn; } }
        public string CardIdColumnJoinWith { get { return _cardIdColumnJoinWith; } }
        public string TableAlias { get { return _tableAlias; } }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="databaseParameters"></param>
        /// <param name="selectClause"></param>
        /// <param name="fromClause"></param>
        /// <param name="whereClause"></param>
        /// <param name="tableAlias"></param>
        public FilterQueryClause
        (
            DatabaseParameters databaseParameters
            , StringBuilder selectClause
            , StringBuilder fromClause
            , StringBuilder whereClause
            , string tableAlias
        )
            : base(selectClause, fromClause, whereClause, databaseParameters, string.Empty)
        {
            // This form passes an empty field element to the base and leaves both card id column
            // names empty, so such a clause carries no join column of its own.
            _tableAlias = tableAlias;
            _cardIdColumnJoinWith = string.Empty;
            _cardIdColumnWhereIn = string.Empty;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="databaseParameters"></param>
        /// <param name="fieldElement"></param>
        /// <param name="selectClause"></param>
        /// <param name="fromClause"></param>
        /// <param name="whereClause"></param>
        /// <param name="tableAlias"></param>
        /// <param name="cardIdColumnJoinWith"></param>
        /// <param name="cardIdColumnWhereIn"></param>
        public FilterQueryClause
        (
            DatabaseParameters databaseParameters
            , string fieldElement
            , StringBuilder selectClause
            , StringBuilder fromClause
            , StringBuilder whereClause
            , string tableAlias
            , string cardIdColumnJoinWith
            , string cardIdColumnWhereIn
        )
            : base(selectClause, fromClause, whereClause, databaseParameters, fieldElement)
        {
            _tableAlias = tableAlias;
            _cardIdColumnJoinWith = cardIdColumnJoinWith;
            _cardIdColumnWhereIn = cardIdColumnWhereIn;
        }

        /// <summary>
        /// Combine another FilterQueryClause to the FilterQueryClause. Use fully qualified columnnames to avoid naming collisions.
        /// </summary>
        /// <param name="filterQueryClause"></param>
        /// <param name="currentJoinColumnName"></param>
        /// <param name="newJoinColumnName"></param>
        public void Combine(FilterQueryClause filterQueryClause, string currentJoinColumnName, string newJoinColumnName)
        {
            // From
            From.Append(", " + filterQueryClause.From);
            // From text and from parameters are appended together, so parameter order keeps
            // following text order within the from section.
            From.DatabaseParameters.Append(filterQueryClause.From.DatabaseParameters);

            // Where
            string whereClause = Where.ToString();
            if (whereClause.Length > 0)
            {
                // A line break is written only when the where text does not already end with one.
                // An empty where gets no leading and, so the other clause's condition opens it.
                if (!whereClause.EndsWith(Environment.NewLine))
                    Where.AppendLine();
                Where.Append("and ");
            }
            Where.Append(filterQueryClause.Where.ToString());
            // The join equality always follows the other clause's conditions. For example,
            // t1.LOGICAL_CARD_ID and t2.LOGICAL_CARD_ID as the two column names add and
            // t1.LOGICAL_CARD_ID = t2.LOGICAL_CARD_ID.
            Where.Append("and " + currentJoinColumnName + " = " + newJoinColumnName + " ");
            // Only the other clause's from and where parameters are merged; its select text and
            // parameters are not carried over.
            Where.DatabaseParameters.Append(filterQueryClause.Where.DatabaseParameters);
        }
    }
}
