/*
 * Represents a SQL select statement as separate select, from, where and order-by parts, plus an
 * optional prefix and a comment, and assembles them into text each time Query is read. Parameters
 * live on the individual parts and are merged on request by GetDatabaseParameters. GenerateCopy
 * produces a copy with independent text that reuses the same parameter objects.
 */
using System.Text;

namespace Dalvovia.RalreRa.Configuration.Database
{
    public class DatabaseQuery
    {
        /// <summary>
        /// The StringBuilders passed in are kept by reference, so later edits by the caller change
        /// this query's text.
        /// </summary>
        public DatabaseQuery(StringBuilder selectClause, StringBuilder fromClause, StringBuilder whereClause, StringBuilder orderByClause, DatabaseParameters databaseParameters, string comment)
        {
            this.Comment = comment;
            this.Select = new SelectQueryPart(selectClause);
            this.From = new FromQueryPart(fromClause);
            this.Where = new WhereQueryPart(whereClause, databaseParameters);
            this.OrderBy = new OrderByQueryPart(orderByClause);
        }

        public DatabaseQuery(StringBuilder selectClause, StringBuilder fromClause, StringBuilder whereClause, DatabaseParameters databaseParameters, string comment)
        {
            this.Comment = comment;
            this.Select = new SelectQueryPart(selectClause);
            this.From = new FromQueryPart(fromClause);
            this.Where = new WhereQueryPart(whereClause, databaseParameters);
            this.OrderBy = new OrderByQueryPart();
        }

        /// <summary>
        /// Without a DatabaseParameters argument, the where part gets its own empty collection.
        /// </summary>
        public DatabaseQuery(StringBuilder selectClause, StringBuilder fromClause, StringBuilder whereClause, string comment)
        {
            this.Comment = comment;
            this.Select = new SelectQueryPart(selectClause);
            this.From = new FromQueryPart(fromClause);
            this.Where = new WhereQueryPart(whereClause);
            this.OrderBy = new OrderByQueryPart();
        }

        public DatabaseQuery()
        {
            this.Comment = string.Empty;
            this.Select = new SelectQueryPart();
            this.From = new FromQueryPart();
            this.Where = new WhereQueryPart();
            this.OrderBy = new OrderByQueryPart();
        }

        public SelectQueryPart Select { get; }
        public FromQueryPart From { get; }
        public WhereQueryPart Where { get; }
        /// <summary>
        /// Typed as the base part, but every constructor creates an OrderByQueryPart, so Query
        /// dispatches to that class's override.
        /// </summary>
        public DatabaseQueryPart OrderBy { get; }

        public string PrefixQuery { get; set; } = string.Empty;

        public string Query
        {
            get
            {
                StringBuilder query = new StringBuilder();
                // AppendLine is used even when PrefixQuery is empty, so the text then starts with
                // a blank line; the select and from parts each end with a newline too.
                query.AppendLine(this.PrefixQuery);
                query.AppendLine(this.Select.Query);
                query.AppendLine(this.From.Query);
                // Length checks the raw text, not the rendered Query. A non-empty where part is
                // appended without a trailing newline, and order-by then starts on a new line.
                if (this.Where.Length > 0)
                {
                    query.Append(this.Where.Query);
                }

                if (this.OrderBy.Length > 0)
                {
                    query.AppendLine();
                    query.Append(this.OrderBy.Query);
                }

                return query.ToString();
            }
        }

        public string Comment { get; }

        public override string ToString()
        {
            return this.Query;
        }

        /// <summary>
        /// Merges select, from and where parameters in that order; a name already present keeps its
        /// first parameter, and order-by parameters are not included.
        /// </summary>
        public DatabaseParameters GetDatabaseParameters()
        {
            DatabaseParameters result = new DatabaseParameters();
            result.Append(this.Select.DatabaseParameters);
            result.Append(this.From.DatabaseParameters);
            result.Append(this.Where.DatabaseParameters);
            return result;
        }

        public virtual DatabaseQuery GenerateCopy()
        {
            // Text is copied into fresh StringBuilders, so edits to the copy leave this query
            // untouched. The DatabaseParameter objects themselves are shared, and the copy's
            // Comment is empty because the parameterless constructor sets it that way.
            DatabaseQuery result = new DatabaseQuery();
            result.Select.Append(this.Select);
            result.From.Append(this.From);
            result.Where.Append(this.Where);
            result.OrderBy.Append(this.OrderBy);

            result.Select.DatabaseParameters.Append(this.Select.DatabaseParameters);
            result.From.DatabaseParameters.Append(this.From.DatabaseParameters);
            result.Where.DatabaseParameters.Append(this.Where.DatabaseParameters);
            result.PrefixQuery = this.PrefixQuery;
            return result;
        }

        public string AppendComment(string comment)
        {
            // For example, with Comment "LoadCards", AppendComment("Query") returns
            // "Query[LoadCards]"; an empty Comment returns the argument unchanged.
            if (this.Comment != string.Empty)
            {
                return comment + "[" + this.Comment + "]";
            }
            else
            {
                return comment;
            }
        }
    }
}
