/*
 * Holds a table alias and the name of a revision id column, and turns a card level into that
 * table's qualified card id column.
 */
using System;
using System.Text;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Database;
using Dalvovia.Utilities.Logging;

namespace Dalvovia.RalreRa.Core.Services.Selector
{
    internal class FilterRevisionObjectQuery : DatabaseQuery
    {
        // Variables
        private string _tableAlias;
        protected static ILogService _logService = LogService.Create(null);

        public string RevisionIdFilterColumnName { get; private set; }

        // Methods
        public FilterRevisionObjectQuery(string tableAlias, string revisionIdFilterColumnName)
        {
            _tableAlias = tableAlias;
            RevisionIdFilterColumnName = revisionIdFilterColumnName;
        }

        /// <summary>
        /// Example: with alias r and ISHLevel.Language the result is r.LNG_CARD_ID. Only Logical,
        /// Version and Language are mapped here; None and every other level throw
        /// NotImplementedException.
        /// </summary>
        public string GetFilterColumnName(ISHLevel level)
        {
            StringBuilder filterColumnName = new StringBuilder();
            filterColumnName.Append(_tableAlias + ".");
            switch (level)
            {
                case ISHLevel.Logical:
                    filterColumnName.Append("LOGICAL_CARD_ID");
                    break;
                case ISHLevel.Version:
                    filterColumnName.Append("VERSION_CARD_ID");
                    break;
                case ISHLevel.Language:
                    filterColumnName.Append("LNG_CARD_ID");
                    break;
                default:
                    throw new NotImplementedException("Unknown ISHLevel");
            }
            return filterColumnName.ToString();
        }
    }
}
