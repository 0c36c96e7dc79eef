/*
 * Base for the database backends that read card values. Create chooses a concrete class from the
 * CardValueType and from whether the database is Oracle. The shared helpers give every subclass
 * the same select list, security switch and single-row test, while subclasses supply the FROM and
 * WHERE clauses and run the queries.
 */
using System.Collections.Generic;
using System.Data;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Database;
using Dalvovia.RalreRa.Configuration.Helpers;
using Dalvovia.RalreRa.Core.Base;
using Dalvovia.RalreRa.Core.Identity;

namespace Dalvovia.RalreRa.Core.Management
{
    internal abstract class CardValueManagementData : BaseCoreData
    {
        private readonly bool _checkSecurity;
        public abstract DataSet GetCardValue(long cardId, bool includeFlaggedForDeletion);
        public abstract DataSet GetCardValue(string element);
        public abstract DataSet GetCardValue(string value, Utilities.Common.UniqueLongList possibleMembers);
        public abstract DataSet GetCardValues(List<long> cardIds);

        /// <summary>
        /// User and LogicalObject get their own query families; every other type, including
        /// IntellisenseCache and Other, falls to the general one. Each family has an Oracle and a
        /// SQL Server class.
        /// </summary>
        public static CardValueManagementData Create(bool checkSecurity, CardValueType type)
        {
            switch (type)
            {
                case CardValueType.User:
                    if (!IsOracleDatabase())
                    {
                        return new UserCardValueManagementDataSqlServer(checkSecurity);
                    }
                    return new UserCardValueManagementDataOracle(checkSecurity);
                case CardValueType.LogicalObject:
                    if (!IsOracleDatabase())
                    {
                        return new LogicalCardValueManagementDataSqlServer(checkSecurity);
                    }
                    return new LogicalCardValueManagementDataOracle(checkSecurity);
                default:
                    if (!IsOracleDatabase())
                    {
                        return new CardValueManagementDataSqlServer(checkSecurity);
                    }
                    return new CardValueManagementDataOracle(checkSecurity);
            }
        }

        protected CardValueManagementData(bool checkSecurity)
        {
            _checkSecurity = checkSecurity;
        }

        /// <summary>
        /// Security applies only when this instance was created with checkSecurity and the current
        /// authorization also asks for it.
        /// </summary>
        protected bool CheckSecurity()
        {
            if (_checkSecurity)
            {
                return Authorization.Current.CheckSecurity;
            }
            return false;
        }

        /// <summary>
        /// The aliases ID, ELEMENT, VALUE, LABEL and CARDTYPEID are the column names
        /// CardValueManagement validates and reads, so renaming one breaks row conversion there.
        /// </summary>
        protected DatabaseQuery InitializeRetrieveQuery()
        {
            DatabaseQuery databaseQuery = new DatabaseQuery();
            databaseQuery.Select.Append("c.card_id ID, ");
            databaseQuery.Select.Append("c.is_name ELEMENT, ");
            databaseQuery.Select.Append("mv.value VALUE, ");
            databaseQuery.Select.Append("t_label.value LABEL, ");
            databaseQuery.Select.Append("c.type_Card_id CARDTYPEID ");
            return databaseQuery;
        }

        /// <summary>
        /// True only for exactly one row in the first table. Zero rows and several rows both count
        /// as no match, which drives the fallback order of the label search.
        /// </summary>
        protected bool ExactlyOneResult(DataSet dataSet)
        {
            if (dataSet.Tables.Count == 0)
            {
                return false;
            }
            return dataSet.Tables[0].Rows.Count == 1;
        }
    }
}
