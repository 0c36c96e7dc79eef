/*
 * Holds the rows an annotation query returns, one per annotation or per annotation reply, in a
 * single table whose two Int64 columns ANNOTATION_CARD_ID and REPLY_CARD_ID match the aliases
 * AnnotationSelectorData puts in its select. The set acts as its own typed enumerator:
 * GetEnumerator resets it and returns the instance, and Current and the indexer wrap a row in a
 * new AnnotationFilterResultSetEntry. The requested level fixes which level columns may be asked
 * for.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Core.Base;
using Dalvovia.RalreRa.Core.Interfaces.Annotation;
using Dalvovia.RalreRa.Core.Services.Selector.FilterResultSet.Base;
using Dalvovia.Utilities.Common;
using Dalvovia.Utilities.Common.Exceptions;
using Dalvovia.Utilities.Logging;
using Dalvovia.Utilities.Logging.Tokens;

namespace Dalvovia.RalreRa.Core.Annotation.Selector
{
    public class AnnotationFilterResultSet : FilterResultSet, IAnnotationFilterResultSet
    {
        /// <summary>
        /// Reads the row at index from the first table and builds a fresh entry on every access.
        /// </summary>
        public IAnnotationFilterResultSetEntry this[int index] => new AnnotationFilterResultSetEntry(ResultSet.Tables[0].Rows[index]);
        internal AnnotationFilterResultSet(ISHLevel requestedLevel):base(requestedLevel)
        {
        }

        public override List<ISHLevel> GetPossibleLevels()
        {
            List<ISHLevel> result = new List<ISHLevel> {ISHLevel.Annotation};
            // Annotation is always allowed; Reply is added only when replies were requested, so
            // for a set created at Annotation level CheckLevel rejects Reply with an
            // InvalidParameterException.
            if (this.RequestedLevel == ISHLevel.Reply)
                result.Add(ISHLevel.Reply);
            return result;
        }
        public IEnumerator<IAnnotationFilterResultSetEntry> GetEnumerator()
        {
            // Returns the instance itself after Reset, so all foreach loops over one set share a
            // single position.
            Reset();
            return this;
        }

        #region Overrides of FilterResultSet
        protected override string GetColumnName(ISHLevel level)
        {
            CheckLevel(level);
            switch (level)
            {
                case ISHLevel.Annotation:
                    return "ANNOTATION_CARD_ID";
                case ISHLevel.Reply:
                    return "REPLY_CARD_ID";
                default:
                    throw new Utilities.Common.Exceptions.NotImplementedException($"Unsupported ISHLevel '{level}'");
            }
        }

        private void CheckLevel(ISHLevel level)
        {
            if (!GetPossibleLevels().Contains(level))
                throw new InvalidParameterException("ISHLevel", level.ToString(), $"The level conflicts with the requested level '{RequestedLevel}'");
        }

        protected override void InitializeDataSet()
        {
            DataTable table = new DataTable();
            table.Columns.Add(CreateColumn("ANNOTATION_CARD_ID", "System.Int64"));
            table.Columns.Add(CreateColumn("REPLY_CARD_ID", "System.Int64"));

            this.ResultSet = new DataSet();
            this.ResultSet.Tables.Add(table);
        }
        #endregion

        public IAnnotationFilterResultSetEntry Current => new AnnotationFilterResultSetEntry((DataRow)FilterResultSetEnumerator.Current);

        public void Dispose()
        {
        }

        /// <summary>
        /// The non-generic Current throws; readers must go through the typed Current.
        /// </summary>
        object IEnumerator.Current => throw new Utilities.Common.Exceptions.NotImplementedException("Use the 'Current' property returning AnnotationFilterResultSetEntry");
    }
}
