// Stand-in for the search server (not the real one): the part of the standard query syntax the
// client's QueryBuilder writes: *:*, FIELD:term (backslash escapes, * and ? wildcards),
// FIELD:(a OR b), FIELD:[a TO b] / {a TO b} with * as open end, ( ) groups, AND, OR, leading - and +.
// Text fields (see SolrCore.IsText) match word by word ignoring case, other fields match whole values.
// Score: a plain count of the stand-in's own, not the real server's relevance. A text term scores the
// words of the field that are its words (or fit its wildcards), any other matching term, range or *:*
// scores 1, a group the sum of its matching clauses that are not prohibited; no match scores 0.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace SolrStub
{
    public abstract class SolrQuery
    {
        public abstract bool Matches(SolrDocument document);

        public virtual int Score(SolrDocument document) => Matches(document) ? 1 : 0;

        public static SolrQuery Parse(string text)
        {
            Parser parser = new Parser(text);
            BooleanQuery query = parser.ParseGroup(null);
            if (!parser.AtEnd)
                throw new SolrStubException(400, "SyntaxError: Cannot parse '" + text + "' at position " + parser.Position);
            query.TopLevel = true;
            return query;
        }

        public static bool TryParseDate(string value, out DateTime date)
        {
            // Any format DateTime.TryParse accepts is taken here, and NOW or date math is not
            // understood; the server wants full ISO 8601 dates ending in Z and does evaluate NOW
            // and date math.
            return DateTime.TryParse(value, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out date);
        }

        /// <summary>Compares two values of a field by the field's type; null sorts first.</summary>
        public static int Compare(string field, string a, string b)
        {
            if (a == null || b == null)
                return a == null ? (b == null ? 0 : -1) : 1;
            // A value that is not a number or date where the field needs one falls back to ordinal
            // comparison here, so a malformed term or range end merely fails to match, where the
            // server rejects it with a 400 error.
            if ((field == "score" || SolrCore.IsNumeric(field)) && double.TryParse(a, NumberStyles.Float, CultureInfo.InvariantCulture, out double x) && double.TryParse(b, NumberStyles.Float, CultureInfo.InvariantCulture, out double y))
                return x.CompareTo(y);
            if (SolrCore.IsDate(field) && TryParseDate(a, out DateTime d) && TryParseDate(b, out DateTime e))
                return d.CompareTo(e);
            return string.CompareOrdinal(a, b);
        }

        private enum Occur { Should, Must, MustNot }

        private class BooleanQuery : SolrQuery
        {
            public readonly List<KeyValuePair<Occur, SolrQuery>> Clauses = new List<KeyValuePair<Occur, SolrQuery>>();
            public bool TopLevel;

            public override bool Matches(SolrDocument document)
            {
                bool anyMust = false, anyShould = false, shouldMatched = false;
                foreach (KeyValuePair<Occur, SolrQuery> clause in Clauses)
                {
                    bool match = clause.Value.Matches(document);
                    switch (clause.Key)
                    {
                        case Occur.Must:
                            anyMust = true;
                            if (!match) return false;
                            break;
                        case Occur.MustNot:
                            if (match) return false;
                            break;
                        default:
                            anyShould = true;
                            shouldMatched |= match;
                            break;
                    }
                }
                if (anyMust) return true;
                if (anyShould) return shouldMatched;
                // Only prohibited clauses: matches nothing, except at the top (as the server does).
                return TopLevel;
            }

            public override int Score(SolrDocument document)
            {
                if (!Matches(document))
                    return 0;
                return Clauses.Where(clause => clause.Key != Occur.MustNot).Sum(clause => clause.Value.Score(document));
            }
        }

        private class AllQuery : SolrQuery
        {
            public override bool Matches(SolrDocument document) => true;
        }

        private class TermQuery : SolrQuery
        {
            private readonly string _field;
            private readonly string _value;      // unescaped
            private readonly Regex _pattern;     // wildcards applied
            private readonly bool _wildcard;

            public TermQuery(string field, string value, string pattern, bool wildcard)
            {
                _field = field;
                _value = value;
                _wildcard = wildcard;
                bool text = SolrCore.IsText(field);
                _pattern = new Regex("^(?:" + pattern + ")$", RegexOptions.Singleline | (text ? RegexOptions.IgnoreCase : RegexOptions.None));
            }

            public override bool Matches(SolrDocument document)
            {
                if (_field == "*" && _value == "*" && _wildcard)
                    return true;
                foreach (string stored in document.Values(_field))
                {
                    if (SolrCore.IsText(_field))
                    {
                        // the term may be several words itself (escaped space): all must be present
                        string[] words = Regex.Split(stored, @"[^\p{L}\p{N}]+").Where(w => w.Length > 0).ToArray();
                        // Words are split on anything that is not a letter or digit and compared
                        // ignoring case; the server instead runs the field type's analyzer, which
                        // may also stem, drop stop words or split differently.
                        if (_wildcard ? words.Any(w => _pattern.IsMatch(w)) : WordsOf(_value).All(t => words.Any(w => string.Equals(w, t, StringComparison.OrdinalIgnoreCase))) && WordsOf(_value).Length > 0)
                            return true;
                    }
                    else if (!_wildcard && (SolrCore.IsNumeric(_field) || SolrCore.IsDate(_field)))
                    {
                        if (Compare(_field, stored, _value) == 0)
                            return true;
                    }
                    else if (_pattern.IsMatch(stored))
                    {
                        return true;
                    }
                }
                return false;
            }

            public override int Score(SolrDocument document)
            {
                if (!Matches(document))
                    return 0;
                if (!SolrCore.IsText(_field))
                    return 1;
                string[] terms = WordsOf(_value);
                return document.Values(_field).SelectMany(WordsOf)
                    .Count(word => _wildcard ? _pattern.IsMatch(word) : terms.Contains(word, StringComparer.OrdinalIgnoreCase));
            }

            private static string[] WordsOf(string value) => Regex.Split(value, @"[^\p{L}\p{N}]+").Where(w => w.Length > 0).ToArray();
        }

        private class RangeQuery : SolrQuery
        {
            private readonly string _field, _lower, _upper;
            private readonly bool _includeLower, _includeUpper;

            public RangeQuery(string field, string lower, bool includeLower, string upper, bool includeUpper)
            {
                _field = field;
                _lower = lower;
                _upper = upper;
                _includeLower = includeLower;
                _includeUpper = includeUpper;
            }

            public override bool Matches(SolrDocument document)
            {
                foreach (string stored in document.Values(_field))
                {
                    bool aboveLower = _lower == null || (_includeLower ? Compare(_field, stored, _lower) >= 0 : Compare(_field, stored, _lower) > 0);
                    bool belowUpper = _upper == null || (_includeUpper ? Compare(_field, stored, _upper) <= 0 : Compare(_field, stored, _upper) < 0);
                    if (aboveLower && belowUpper)
                        return true;
                }
                return false;
            }
        }

        private class Parser
        {
            private readonly string _text;
            private int _position;

            public Parser(string text)
            {
                _text = text ?? string.Empty;
            }

            public int Position => _position;
            public bool AtEnd
            {
                get { SkipWhiteSpace(); return _position >= _text.Length; }
            }

            /// <summary>Clauses up to ')' or the end; bare terms go to defaultField.</summary>
            public BooleanQuery ParseGroup(string defaultField)
            {
                BooleanQuery group = new BooleanQuery();
                string conjunction = null;
                while (true)
                {
                    SkipWhiteSpace();
                    if (_position >= _text.Length || _text[_position] == ')')
                        break;
                    // Only AND and OR are operators in this stub; NOT, && and ||, which the
                    // server's standard parser accepts, are read as ordinary terms.
                    if (IsKeyword("AND") || IsKeyword("OR"))
                    {
                        conjunction = _text[_position] == 'A' ? "AND" : "OR";
                        _position += conjunction.Length;
                        continue;
                    }
                    Occur occur = Occur.Should;
                    if (_text[_position] == '-' || _text[_position] == '+')
                    {
                        occur = _text[_position] == '-' ? Occur.MustNot : Occur.Must;
                        _position++;
                    }
                    SolrQuery clause = ParseClause(defaultField);
                    if (conjunction == "AND")
                    {
                        int last = group.Clauses.Count - 1;
                        if (last >= 0 && group.Clauses[last].Key == Occur.Should)
                            group.Clauses[last] = new KeyValuePair<Occur, SolrQuery>(Occur.Must, group.Clauses[last].Value);
                        if (occur == Occur.Should)
                            occur = Occur.Must;
                    }
                    group.Clauses.Add(new KeyValuePair<Occur, SolrQuery>(occur, clause));
                    conjunction = null;
                }
                return group;
            }

            private SolrQuery ParseClause(string defaultField)
            {
                SkipWhiteSpace();
                if (_position < _text.Length && _text[_position] == '(')
                {
                    _position++;
                    BooleanQuery inner = ParseGroup(defaultField);
                    Expect(')');
                    return inner;
                }
                Token token = ReadToken();
                if (_position < _text.Length && _text[_position] == ':' && token.Raw.Length > 0)
                {
                    _position++;
                    string field = token.Value;
                    if (_position < _text.Length && _text[_position] == '(')
                    {
                        _position++;
                        BooleanQuery inner = ParseGroup(field);
                        Expect(')');
                        return inner;
                    }
                    if (_position < _text.Length && (_text[_position] == '[' || _text[_position] == '{'))
                        return ParseRange(field);
                    token = ReadToken();
                    return token.ToQuery(field);
                }
                if (defaultField == null)
                    throw Error("no field name for term '" + token.Raw + "'");
                return token.ToQuery(defaultField);
            }

            private SolrQuery ParseRange(string field)
            {
                bool includeLower = _text[_position++] == '[';
                SkipWhiteSpace();
                Token lower = ReadToken();
                SkipWhiteSpace();
                if (!IsKeyword("TO"))
                    throw Error("expected TO");
                _position += 2;
                SkipWhiteSpace();
                Token upper = ReadToken();
                if (_position >= _text.Length || (_text[_position] != ']' && _text[_position] != '}'))
                    throw Error("expected ] or }");
                bool includeUpper = _text[_position++] == ']';
                return new RangeQuery(field, lower.Raw == "*" ? null : lower.Value, includeLower, upper.Raw == "*" ? null : upper.Value, includeUpper);
            }

            /// <summary>Reads up to unescaped white space, ( ) : ] } or the end.</summary>
            private Token ReadToken()
            {
                // Quotes, ^ and ~ are ordinary characters here, so phrase queries, boosts and
                // fuzzy or proximity searches that the server supports become plain terms.
                StringBuilder raw = new StringBuilder(), value = new StringBuilder(), pattern = new StringBuilder();
                bool wildcard = false;
                while (_position < _text.Length)
                {
                    char c = _text[_position];
                    if (c == '\\' && _position + 1 < _text.Length)
                    {
                        char escaped = _text[_position + 1];
                        raw.Append(c).Append(escaped);
                        value.Append(escaped);
                        pattern.Append(Regex.Escape(escaped.ToString()));
                        _position += 2;
                        continue;
                    }
                    if (char.IsWhiteSpace(c) || "():]}".IndexOf(c) >= 0)
                        break;
                    raw.Append(c);
                    value.Append(c);
                    if (c == '*') { pattern.Append(".*"); wildcard = true; }
                    else if (c == '?') { pattern.Append('.'); wildcard = true; }
                    else pattern.Append(Regex.Escape(c.ToString()));
                    _position++;
                }
                if (raw.Length == 0)
                    throw Error("term expected");
                return new Token { Raw = raw.ToString(), Value = value.ToString(), Pattern = pattern.ToString(), Wildcard = wildcard };
            }

            private bool IsKeyword(string keyword)
            {
                if (string.CompareOrdinal(_text, _position, keyword, 0, keyword.Length) != 0)
                    return false;
                int after = _position + keyword.Length;
                return after < _text.Length && (char.IsWhiteSpace(_text[after]) || _text[after] == '(');
            }

            private void Expect(char c)
            {
                SkipWhiteSpace();
                if (_position >= _text.Length || _text[_position] != c)
                    throw Error("expected '" + c + "'");
                _position++;
            }

            private void SkipWhiteSpace()
            {
                while (_position < _text.Length && char.IsWhiteSpace(_text[_position]))
                    _position++;
            }

            private SolrStubException Error(string message)
            {
                return new SolrStubException(400, "SyntaxError: Cannot parse '" + _text + "': " + message + " at position " + _position);
            }
        }

        private class Token
        {
            public string Raw, Value, Pattern;
            public bool Wildcard;

            public SolrQuery ToQuery(string field)
            {
                if (field == "*" && Raw == "*")
                    return new AllQuery();
                return new TermQuery(field, Value, Pattern, Wildcard);
            }
        }
    }
}
