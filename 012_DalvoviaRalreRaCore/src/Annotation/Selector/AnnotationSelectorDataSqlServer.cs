/*
 * Supplies the SQL Server forms of the annotation queries: view and table names are prefixed with
 * the schema, and single lookups bind the id as a named parameter. Both Get methods add the
 * security part after their id condition and return the raw DataSet for AnnotationSelector to
 * wrap.
 */
using System.Data;
using System.Data.Common;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Database;
using Dalvovia.RalreRa.Configuration.Helpers;
using Dalvovia.RalreRa.Configuration.Interfaces;
using Dalvovia.RalreRa.Core.Base;
using Dalvovia.RalreRa.Core.FieldValueObjects;
using Dalvovia.RalreRa.Core.FilterFieldValueObjects;
using Dalvovia.RalreRa.Core.Interfaces.Annotation;
using Dalvovia.RalreRa.Core.Services.Selector.FilterFieldValueQuery;
using Dalvovia.Utilities.Common;
using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Core.Annotation.Selector
{
    internal class AnnotationSelectorDataSqlServer : AnnotationSelectorData
    {
        public AnnotationSelectorDataSqlServer(ISHLevel requestedLevel, ISHLevel filterLevel) : base(requestedLevel, filterLevel)
        {
            // Ends with a dot so the base class can write it straight in front of the view name.
            this.DatabaseSchemaPrefix = DatabaseCommand.SchemaName + ".";
        }

        public override DataSet Get(string annotationId)
        {
            DatabaseQuery query = InitializeDatabaseStartQuery();
            query.Where.Append($"{AnnotationColumnNameAnnotationId} = @AnnotationId");
            // The id is bound as @AnnotationId rather than written into the text.
            query.Where.DatabaseParameters.Add(DatabaseCommand.CreateParameter("@AnnotationId", annotationId));
            AppendSecurityPart(query);

            DataSet dataSet = new DataSet();
            DatabaseCommand.ExecuteQuery(query, dataSet, DatabaseCommentHelper.Generate());

            return dataSet;
        }

        public override DataSet Get(long replyRef)
        {
            DatabaseQuery query = InitializeDatabaseStartQuery();
            query.Where.Append($"{AnnotationColumnNameReplyCardId} = @ReplyCardId");
            query.Where.DatabaseParameters.Add(DatabaseCommand.CreateParameter("@ReplyCardId", replyRef));
            AppendSecurityPart(query);

            DataSet dataSet = new DataSet();
            DatabaseCommand.ExecuteQuery(query, dataSet, DatabaseCommentHelper.Generate());

            return dataSet;
        }

        #region Overrides of AnnotationSelectorData

        protected override DatabaseQuery InitializeStartQueryForLogicalIds(IFieldDefinition contentLogicalIdField)
        {
            DatabaseQuery query = InitializeDatabaseStartQuery();
            // Joined with a read committed table hint, like the other SQL Server queries here.
            query.From.Append($", {DatabaseCommand.SchemaName}.string_values sv with(readcommitted)");
            // The field id is written into the text; the join keeps only string values of that
            // field on the annotation card, and Execute later limits sv.rootword to the requested
            // ids.
            query.Where.Append($"sv.field_id = {contentLogicalIdField.Id} and sv.card_id = {AnnotationColumnNameAnnotationCardId} ");
            AppendSecurityPart(query);
            return query;
        }
        #endregion
    }
}
