// Stand-in for the search server (not the real one): one in-memory core. Takes the XML update
// messages (add/delete by id/commit; changes become visible at commit, the unique key is ID), answers
// select with numFound and the stored fields of the matching documents, and ping. The score is the
// stand-in's own plain count (see SolrQuery.Score), not the real server's relevance.
// Field types follow the field name as the index schema names them: *_CARD_ID long, *_DOUBLE(MV)
// double, *_DATE(MV) date, score float, everything else str; several values are written as arr.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using System.Security;
using System.Text;
using System.Xml.Linq;

namespace SolrStub
{
    public class SolrCore
    {
        public const string UniqueKey = "ID";

        private readonly object _lock = new object();
        // Committed documents by unique key; each document keeps its fields in posted order.
        private readonly Dictionary<string, SolrDocument> _documents = new Dictionary<string, SolrDocument>(StringComparer.Ordinal);
        private readonly List<Action> _pending = new List<Action>();

        public string Update(string xml)
        {
            XElement root;
            try
            {
                root = XElement.Parse(xml);
            }
            catch (Exception ex)
            {
                throw new SolrStubException(400, "Invalid XML: " + ex.Message);
            }
            lock (_lock)
                Apply(root);
            return OkXml();
        }

        /// <summary>
        /// Always answers status OK. A Solr ping handler instead runs its configured health-check
        /// query and can report a failure.
        /// </summary>
        public string Ping()
        {
            return "<?xml version=\"1.0\" encoding=\"UTF-8\"?>\n<response>\n<lst name=\"responseHeader\"><int name=\"status\">0</int><int name=\"QTime\">0</int></lst>\n<str name=\"status\">OK</str>\n</response>";
        }

        public static string OkXml()
        {
            return "<?xml version=\"1.0\" encoding=\"UTF-8\"?>\n<response>\n<lst name=\"responseHeader\"><int name=\"status\">0</int><int name=\"QTime\">0</int></lst>\n</response>";
        }

        /// <summary>Parameters q (default *:*), fq (any number), fl (default all; score only when named), sort, start, rows (default 10).</summary>
        public string Select(NameValueCollection parameters)
        {
            SolrQuery query = SolrQuery.Parse(string.IsNullOrEmpty(parameters["q"]) ? "*:*" : parameters["q"]);
            List<SolrQuery> filters = (parameters.GetValues("fq") ?? new string[0]).Where(fq => !string.IsNullOrWhiteSpace(fq)).Select(SolrQuery.Parse).ToList();
            int start = ParseInt(parameters["start"], 0, "start");
            long rows = ParseLong(parameters["rows"], 10, "rows");
            // Only the exact name * selects all fields here. Solr also accepts glob patterns such
            // as *_DATE in fl, which this stub compares as literal field names, so they match
            // nothing.
            List<string> fieldList = (parameters["fl"] ?? "*").Split(new[] { ',', ' ' }, StringSplitOptions.RemoveEmptyEntries).ToList();
            bool allFields = fieldList.Count == 0 || fieldList.Contains("*");

            List<SolrDocument> hits;
            lock (_lock)
            {
                hits = _documents.Values.Where(document => query.Matches(document) && filters.All(filter => filter.Matches(document))).ToList();
            }
            // Only q scores; the filters just select.
            Dictionary<SolrDocument, int> scores = hits.ToDictionary(document => document, query.Score);
            hits = Sort(hits, parameters["sort"], scores);

            StringBuilder xml = new StringBuilder();
            xml.Append("<?xml version=\"1.0\" encoding=\"UTF-8\"?>\n<response>\n<lst name=\"responseHeader\"><int name=\"status\">0</int><int name=\"QTime\">0</int></lst>\n");
            xml.Append("<result name=\"response\" numFound=\"").Append(hits.Count).Append("\" start=\"").Append(start).Append("\">\n");
            foreach (SolrDocument document in hits.Skip(start).Take((int)Math.Min(rows, int.MaxValue)))
            {
                xml.Append("<doc>");
                foreach (KeyValuePair<string, List<string>> field in document.Fields)
                {
                    if (allFields || fieldList.Contains(field.Key))
                        AppendField(xml, field.Key, field.Value);
                }
                if (fieldList.Contains("score"))
                    xml.Append("<float name=\"score\">").Append(scores[document].ToString("0.0", CultureInfo.InvariantCulture)).Append("</float>");
                xml.Append("</doc>\n");
            }
            xml.Append("</result>\n</response>");
            return xml.ToString();
        }

        #region field types (by name)
        public static bool IsLong(string field) => field.EndsWith("_CARD_ID", StringComparison.Ordinal);
        public static bool IsDouble(string field) => field.EndsWith("_DOUBLE", StringComparison.Ordinal) || field.EndsWith("_DOUBLEMV", StringComparison.Ordinal);
        public static bool IsDate(string field) => field.EndsWith("_DATE", StringComparison.Ordinal) || field.EndsWith("_DATEMV", StringComparison.Ordinal);
        public static bool IsNumeric(string field) => IsLong(field) || IsDouble(field);
        /// <summary>Tokenized, case-insensitive fields: the *_TEXT_* copies and the anywhere fields.</summary>
        public static bool IsText(string field) => field.Contains("_TEXT") || field.StartsWith("ISHANYWHERE", StringComparison.Ordinal);
        #endregion

        private void Apply(XElement command)
        {
            switch (command.Name.LocalName)
            {
                case "add":
                    foreach (XElement doc in command.Elements("doc"))
                    {
                        SolrDocument document = new SolrDocument();
                        foreach (XElement field in doc.Elements("field"))
                        {
                            string name = (string)field.Attribute("name");
                            if (string.IsNullOrEmpty(name))
                                throw new SolrStubException(400, "field without name");
                            CheckValue(name, field.Value);
                            document.Add(name, field.Value);
                        }
                        string id = document.First(UniqueKey);
                        if (id == null)
                            throw new SolrStubException(400, "Document is missing mandatory uniqueKey field: " + UniqueKey);
                        _pending.Add(() => _documents[id] = document);
                    }
                    break;
                case "delete":
                    foreach (XElement id in command.Elements())
                    {
                        // Solr also deletes by a query element. This stub rejects every child
                        // other than id with a 400.
                        if (id.Name.LocalName != "id")
                            throw new SolrStubException(400, "The stand-in deletes by id only, not by '" + id.Name.LocalName + "'");
                        string key = id.Value;
                        _pending.Add(() => _documents.Remove(key));
                    }
                    break;
                case "commit":
                    foreach (Action action in _pending)
                        action();
                    _pending.Clear();
                    break;
                // Other update commands that Solr accepts, such as optimize and rollback, end here
                // with a 400.
                default:
                    throw new SolrStubException(400, "Unknown command '" + command.Name.LocalName + "'");
            }
        }

        private static void CheckValue(string field, string value)
        {
            bool ok = true;
            if (IsLong(field))
                ok = long.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out _);
            else if (IsDouble(field))
                ok = double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out _);
            else if (IsDate(field))
                ok = SolrQuery.TryParseDate(value, out _);
            if (!ok)
                throw new SolrStubException(400, "Error adding field '" + field + "'='" + value + "'");
        }

        private static void AppendField(StringBuilder xml, string name, List<string> values)
        {
            string tag = IsLong(name) ? "long" : IsDouble(name) ? "double" : IsDate(name) ? "date" : "str";
            bool multi = values.Count > 1 || name.EndsWith("MV", StringComparison.Ordinal);
            string attribute = " name=\"" + SecurityElement.Escape(name) + "\"";
            if (multi)
                xml.Append("<arr").Append(attribute).Append('>');
            foreach (string value in values)
            {
                string text = value;
                if (tag == "date" && SolrQuery.TryParseDate(value, out DateTime date))
                    text = date.ToString("yyyy-MM-dd'T'HH:mm:ss'Z'", CultureInfo.InvariantCulture);
                xml.Append('<').Append(tag).Append(multi ? string.Empty : attribute).Append('>')
                   .Append(SecurityElement.Escape(text)).Append("</").Append(tag).Append('>');
            }
            if (multi)
                xml.Append("</arr>");
        }

        /// <summary>sort=FIELD asc|desc[,...]; the first value of each field is compared by its type, score by the computed scores.</summary>
        private static List<SolrDocument> Sort(List<SolrDocument> hits, string sort, Dictionary<SolrDocument, int> scores)
        {
            // With no sort parameter, hits are returned in dictionary order, not by descending
            // score as Solr orders them when no sort is given.
            if (string.IsNullOrWhiteSpace(sort))
                return hits;
            IOrderedEnumerable<SolrDocument> ordered = null;
            foreach (string part in sort.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] words = part.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                if (words.Length != 2 || (words[1] != "asc" && words[1] != "desc"))
                    throw new SolrStubException(400, "Can't determine a Sort Order (asc or desc) in sort spec '" + part + "'");
                string field = words[0];
                bool descending = words[1] == "desc";
                // Solr refuses to sort on a multivalued field, whereas this stub sorts such a
                // field by its first value.
                Func<SolrDocument, string> key = document => field == "score" ? scores[document].ToString(CultureInfo.InvariantCulture) : document.First(field);
                IComparer<string> comparer = Comparer<string>.Create((a, b) => SolrQuery.Compare(field, a, b));
                if (ordered == null)
                    ordered = descending ? hits.OrderByDescending(key, comparer) : hits.OrderBy(key, comparer);
                else
                    ordered = descending ? ordered.ThenByDescending(key, comparer) : ordered.ThenBy(key, comparer);
            }
            return ordered == null ? hits : ordered.ToList();
        }

        private static int ParseInt(string value, int fallback, string name)
        {
            if (string.IsNullOrEmpty(value))
                return fallback;
            if (!int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out int result) || result < 0)
                throw new SolrStubException(400, "Invalid " + name + ": " + value);
            return result;
        }

        private static long ParseLong(string value, long fallback, string name)
        {
            if (string.IsNullOrEmpty(value))
                return fallback;
            if (!long.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out long result) || result < 0)
                throw new SolrStubException(400, "Invalid " + name + ": " + value);
            return result;
        }
    }

    /// <summary>One stored document: field name to its values, in posted order.</summary>
    public class SolrDocument
    {
        private readonly List<KeyValuePair<string, List<string>>> _fields = new List<KeyValuePair<string, List<string>>>();

        public IEnumerable<KeyValuePair<string, List<string>>> Fields => _fields;

        public void Add(string name, string value)
        {
            List<string> values = Values(name);
            if (values.Count == 0)
                _fields.Add(new KeyValuePair<string, List<string>>(name, values));
            values.Add(value);
        }

        public List<string> Values(string name)
        {
            foreach (KeyValuePair<string, List<string>> field in _fields)
                if (field.Key == name)
                    return field.Value;
            return new List<string>();
        }

        public string First(string name)
        {
            List<string> values = Values(name);
            return values.Count > 0 ? values[0] : null;
        }
    }
}
