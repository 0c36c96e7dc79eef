using System.Data;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Database;
using Dalvovia.RalreRa.Configuration.Helpers;
using Dalvovia.RalreRa.Configuration.Interfaces;

namespace Dalvovia.RalreRa.Core.Annotation.Selector
{
    internal class AnnotationSelectorDataOracle : AnnotationSelectorData
    {
        #region Constructors

        public AnnotationSelectorDataOracle(ISHLevel requestedLevel, ISHLevel filterLevel) : base(requestedLevel, filterLevel)
        {
        }
        #endregion

        #region GetAnnotation overloads
        public override DataSet Get(string annotationId)
        {
            DatabaseQuery databaseQuery = InitializeDatabaseStartQuery();
            // The ":AnnotationId" placeholder must match the parameter name passed to
            // CreateParameter.
            databaseQuery.Where.Append("a.ANNOTATIONID=:AnnotationId");
            databaseQuery.Where.DatabaseParameters.Add(base.DatabaseCommand.CreateParameter("AnnotationId", annotationId));
            AppendSecurityPart(databaseQuery);
            DataSet dataSet = new DataSet();
            base.DatabaseCommand.ExecuteQuery(databaseQuery, dataSet, DatabaseCommentHelper.Generate());
            return dataSet;
        }

        /// <summary>
        /// Matches on REPLYCARDID, so the result may hold several rows or none.
        /// </summary>
        public override DataSet Get(long replyRef)
        {
            DatabaseQuery databaseQuery = InitializeDatabaseStartQuery();
            databaseQuery.Where.Append("a.REPLYCARDID=:ReplyCardId");
            databaseQuery.Where.DatabaseParameters.Add(base.DatabaseCommand.CreateParameter("ReplyCardId", replyRef));
            AppendSecurityPart(databaseQuery);
            DataSet dataSet = new DataSet();
            base.DatabaseCommand.ExecuteQuery(databaseQuery, dataSet, DatabaseCommentHelper.Generate());
            return dataSet;
        }
        #endregion

        protected override DatabaseQuery InitializeStartQueryForLogicalIds(IFieldDefinition contentLogicalIdField)
        {
            DatabaseQuery databaseQuery = InitializeDatabaseStartQuery();
            databaseQuery.From.Append(", string_values sv");
            // The text is the first condition in Where; the security part is appended after it,
            // as in the Get overloads. The card id side is a column name rather than a value,
            // which is why it is formatted into the SQL as a join instead of bound.
            databaseQuery.Where.Append(string.Format("sv.field_id = {0} and sv.card_id = {1} ", contentLogicalIdField.Id, AnnotationColumnNameAnnotationCardId));
            AppendSecurityPart(databaseQuery);
            return databaseQuery;
        }
    }
}
