using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Text;

namespace Dalvovia.Utilities.Connect.SolrLucene
{
    /// <summary>
    /// Collects the result fields, filters, nested AND/OR search groups and sort of one query, and
    /// writes them as the form-encoded parameters of the select page (q, fq, fl, sort, start, rows, wt).
    /// </summary>
    public class QueryBuilder
    {
        private const string AndOperator = "AND";
        private const string OrOperator = "OR";

        private readonly long _maxHitsToReturn;
        private readonly List<string> _languages;
        private readonly List<string> _resultFields = new List<string>();
        private readonly List<string> _filterQueries = new List<string>();
        private readonly List<string> _sortFields = new List<string>();
        private readonly QueryGroup _rootGroup = new QueryGroup(AndOperator);
        private readonly Stack<QueryGroup> _openGroups = new Stack<QueryGroup>();

        /// <summary>
        /// maxHitsToReturn becomes the rows parameter; the languages pick the language variants of
        /// the anywhere fields that contains searches run on.
        /// </summary>
        public QueryBuilder(long maxHitsToReturn, List<string> languages)
        {
            _maxHitsToReturn = maxHitsToReturn;
            _languages = languages ?? new List<string>();
        }

        public void AddResultField(SolrLuceneField solrLuceneField)
        {
            string resultField = solrLuceneField.ResultField;
            if (!_resultFields.Contains(resultField))
                _resultFields.Add(resultField);
        }

        /// <summary>
        /// An order starting with "d" (desc, Descending) sorts descending, anything else ascending.
        /// </summary>
        public void AddSortField(SolrLuceneField solrLuceneField, string sortOrder)
        {
            bool descending = sortOrder.StartsWith("d", StringComparison.InvariantCultureIgnoreCase);
            _sortFields.Add(solrLuceneField.SortField + (descending ? " desc" : " asc"));
        }

        public void StartAnd()
        {
            _openGroups.Push(new QueryGroup(AndOperator));
        }

        public void EndAnd()
        {
            CloseGroup();
        }

        public void StartOr()
        {
            _openGroups.Push(new QueryGroup(OrOperator));
        }

        public void EndOr()
        {
            CloseGroup();
        }

        /// <summary>
        /// Each call becomes one filter query on exact values, e.g. READ-ACCESS:(ISRALL OR ISR12);
        /// valueOperator (AND, OR) joins the values. Filters do not take part in the AND/OR groups.
        /// </summary>
        public void AddFilterField(SolrLuceneField solrLuceneField, string valueOperator, List<string> values)
        {
            string joinOperator = " " + valueOperator.ToUpperInvariant() + " ";
            _filterQueries.Add(solrLuceneField.FilterField(SearchOperator.equal) + ":(" + string.Join(joinOperator, values.Select(Escape)) + ")");
        }

        /// <summary>
        /// Adds one condition to the open group; several values match when any of them matches
        /// (for notequal and notcontains: when none of them matches).
        /// </summary>
        public void AddField(SolrLuceneField solrLuceneField, string searchOperator, List<string> values)
        {
            SearchOperator op = (SearchOperator)Enum.Parse(typeof(SearchOperator), searchOperator, true);
            string fieldName = solrLuceneField.QueryField(op);
            List<string> fieldNames = new List<string> { fieldName };
            // The anywhere fields are analysed per language, so a text search runs on the variant
            // of every requested language, e.g. ISHANYWHERE_EN.
            if ((op == SearchOperator.contains || op == SearchOperator.notcontains) && (fieldName == "ISHANYWHERE" || fieldName == "ISHANYWHEREINCONTENT") && _languages.Count > 0)
                fieldNames = _languages.Select(language => fieldName + "_" + language).ToList();

            List<string> clauses = new List<string>();
            foreach (string value in values)
            {
                string term = CreateTerm(op, value);
                if (term == null)
                    continue;
                List<string> fieldClauses = fieldNames.Select(name => name + ":" + term).ToList();
                clauses.Add(fieldClauses.Count == 1 ? fieldClauses[0] : "(" + string.Join(" OR ", fieldClauses) + ")");
            }
            if (clauses.Count == 0)
                return;

            string condition;
            if (op == SearchOperator.notequal || op == SearchOperator.notcontains)
                condition = "(*:* " + string.Join(" ", clauses.Select(clause => "-" + clause)) + ")";
            else
                condition = clauses.Count == 1 ? clauses[0] : "(" + string.Join(" OR ", clauses) + ")";
            CurrentGroup.Parts.Add(condition);
        }

        /// <summary>
        /// Numbers are written with a point as decimal separator.
        /// </summary>
        public void AddField(SolrLuceneField solrLuceneField, string searchOperator, List<decimal> values)
        {
            AddField(solrLuceneField, searchOperator, values.Select(value => value.ToString(CultureInfo.InvariantCulture)).ToList());
        }

        /// <summary>
        /// Dates are written as UTC, e.g. 2024-05-01T10:00:00Z.
        /// </summary>
        public void AddField(SolrLuceneField solrLuceneField, string searchOperator, List<DateTime> values)
        {
            AddField(solrLuceneField, searchOperator, values.Select(value => value.ToUniversalTime().ToString("yyyy-MM-dd'T'HH:mm:ss'Z'", CultureInfo.InvariantCulture)).ToList());
        }

        /// <summary>
        /// The form-encoded parameters for the select page; without any condition all documents
        /// (*:*) are asked for.
        /// </summary>
        public override string ToString()
        {
            string query = _rootGroup.Render();
            List<KeyValuePair<string, string>> parameters = new List<KeyValuePair<string, string>>();
            parameters.Add(new KeyValuePair<string, string>("q", string.IsNullOrEmpty(query) ? "*:*" : query));
            foreach (string filterQuery in _filterQueries)
                parameters.Add(new KeyValuePair<string, string>("fq", filterQuery));
            if (_resultFields.Count > 0)
                parameters.Add(new KeyValuePair<string, string>("fl", string.Join(",", _resultFields)));
            if (_sortFields.Count > 0)
                parameters.Add(new KeyValuePair<string, string>("sort", string.Join(",", _sortFields)));
            parameters.Add(new KeyValuePair<string, string>("start", "0"));
            parameters.Add(new KeyValuePair<string, string>("rows", _maxHitsToReturn.ToString(CultureInfo.InvariantCulture)));
            parameters.Add(new KeyValuePair<string, string>("wt", "xml"));

            StringBuilder result = new StringBuilder();
            foreach (KeyValuePair<string, string> parameter in parameters)
            {
                if (result.Length > 0)
                    result.Append('&');
                result.Append(parameter.Key).Append('=').Append(WebUtility.UrlEncode(parameter.Value));
            }
            return result.ToString();
        }

        #region helper methods
        private QueryGroup CurrentGroup => _openGroups.Count > 0 ? _openGroups.Peek() : _rootGroup;

        private void CloseGroup()
        {
            QueryGroup closedGroup = _openGroups.Pop();
            string rendered = closedGroup.Render();
            // A group without conditions (e.g. the one around the filters) leaves nothing behind.
            if (!string.IsNullOrEmpty(rendered))
                CurrentGroup.Parts.Add("(" + rendered + ")");
        }

        /// <summary>
        /// contains needs every word of the value; the comparisons become open or closed ranges.
        /// </summary>
        private static string CreateTerm(SearchOperator searchOperator, string value)
        {
            switch (searchOperator)
            {
                case SearchOperator.contains:
                case SearchOperator.notcontains:
                    string[] words = value.Split(new[] { ' ', '\t', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
                    if (words.Length == 0)
                        return null;
                    return "(" + string.Join(" AND ", words.Select(Escape)) + ")";
                case SearchOperator.greaterthan:
                    return "{" + Escape(value) + " TO *]";
                case SearchOperator.lessthan:
                    return "[* TO " + Escape(value) + "}";
                case SearchOperator.greaterthanorequal:
                    return "[" + Escape(value) + " TO *]";
                case SearchOperator.lessthanorequal:
                    return "[* TO " + Escape(value) + "]";
                default:
                    return Escape(value);
            }
        }

        /// <summary>
        /// Escapes the query syntax characters and white space with a backslash; * and ? stay
        /// wildcards, e.g. "*=EN=*".
        /// </summary>
        private static string Escape(string value)
        {
            StringBuilder escaped = new StringBuilder();
            foreach (char c in value)
            {
                if ("\\+-!():^[]\"{}~/&|".IndexOf(c) >= 0 || char.IsWhiteSpace(c))
                    escaped.Append('\\');
                escaped.Append(c);
            }
            return escaped.ToString();
        }
        #endregion

        /// <summary>
        /// One AND or OR group; its parts are conditions or rendered inner groups.
        /// </summary>
        private class QueryGroup
        {
            public string Operator { get; }
            public List<string> Parts { get; } = new List<string>();

            public QueryGroup(string op)
            {
                Operator = op;
            }

            public string Render()
            {
                return string.Join(" " + Operator + " ", Parts);
            }
        }
    }
}
