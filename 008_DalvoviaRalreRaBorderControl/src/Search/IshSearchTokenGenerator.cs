/*
 * Turns a field name, level, operator and search text into an IshSearchToken tree for metadata
 * searches. For contains and notcontains, text with reserved characters or words is parsed.
 * Separators become spaces, and InFixTokens scans the characters into words, excluded words, AND,
 * OR and brackets. A shunting-yard pass makes postfix with AND binding tighter than OR, a stack
 * pass makes prefix, and ConvertToSearchToken builds nested AND/OR nodes over field values from
 * IshSearchFieldFactory. Normalize then flattens the tree and merges adjacent same-field values.
 * Other operators only split on the separator, and the string overloads let DalvoviaException
 * through but report other failures as InvalidSearchSyntaxException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Dalvovia.RalreRa.BorderControl.Factories;
using Dalvovia.RalreRa.BorderControl.Helpers;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Interfaces;
using Dalvovia.RalreRa.Core;
using Dalvovia.Utilities.Common.Exceptions;
using Dalvovia.Utilities.Logging;

namespace Dalvovia.RalreRa.BorderControl.Search
{
    /// <summary>
    /// Generates an IshSearchToken based on a search value.
    /// </summary>
    public static class IshSearchTokenGenerator
    {
        /// <summary>
        /// Shared logger for the whole static class; the parse path writes the infix tokens, the
        /// built tree and the normalized tree to it at debug level.
        /// </summary>
        private static Dalvovia.Utilities.Logging.ILogService _logService = Dalvovia.Utilities.Logging.LogService.Create();
        /// <summary>
        /// Characters and words the scanner treats as syntax. A backslash can escape a following
        /// double quote. The symbol forms act as operators only at the start of a word, while AND,
        /// OR and NOT count only as a whole word followed by a space, in any letter case.
        /// </summary>
        private const string EscapeCharacter = "\\";

        private const string WordBreaker = " ";

        private const string OperatorAND = "AND";

        private const string OperatorANDSingleCharacter = "&";

        /// <summary>
        /// Read exactly like '&amp;': marks an AND.
        /// </summary>
        private const string OperatorRequired = "+";

        private const string OperatorOR = "OR";

        private const string OperatorORSingleCharacter = "|";

        private const string OperatorNOT = "NOT";

        private const string OperatorNOTSingleCharacter = "!";

        /// <summary>
        /// Read exactly like '!': starts a NOT, so '-paris' excludes paris.
        /// </summary>
        private const string OperatorProhibit = "-";

        private const string BracketOpen = "(";

        private const string BracketClose = ")";

        private const string DoubleQuote = "\"";

        /// <summary>
        /// Generates an IshSearchToken.
        /// </summary>
        /// <param name="fieldName">The metadatafield name.</param>
        /// <param name="ishLevel">The level on which the search must be based.</param>
        /// <param name="ishOperator">The type of the search.</param>
        /// <param name="searchValues">Multiple search values which are inclusive: (searchValue01 OR searchValue02 OR searchValue03).</param>
        /// <param name="ishValueType">Is the value a pure value or a search in the database?</param>
        /// <returns>An IshSearchToken which can be used to perform searches.</returns>
        public static IshSearchToken Generate(string fieldName, ISHLevel ishLevel, IshSearchOperator ishOperator, List<string> searchValues, IshValueType ishValueType)
        {
            // A single value goes through the string overload, so for contains and notcontains its
            // text is still parsed for operators, quotes and brackets.
            if (searchValues.Count == 1)
            {
                return Generate(fieldName, ishLevel, ishOperator, searchValues.SingleOrDefault(), ishValueType);
            }
            // Several contains/notcontains values each get their own parsed token and are joined
            // by OR; e.g. ['a b', 'c'] gives OR(OR(a, b), c), and this outer OR is not normalized.
            // An empty list gives an OR with no children.
            if (ishOperator == IshSearchOperator.contains || ishOperator == IshSearchOperator.notcontains)
            {
                IshSearchOperatorOR orOperator = new IshSearchOperatorOR();
                foreach (var searchValue in searchValues)
                {
                    orOperator.Add(Generate(fieldName, ishLevel, ishOperator, searchValue, ishValueType));
                }
                return orOperator;
            }
            // Other operators hand the whole list to the factory unparsed, as do those operators
            // with an empty list.
            return IshSearchFieldFactory.GenerateIshSearchFieldValue(fieldName, ishLevel, ishOperator, searchValues, ishValueType);
        }
        
        /// <summary>
        /// Generates an IshSearchToken.
        /// </summary>
        /// <param name="fieldName">The metadatafield name.</param>
        /// <param name="ishLevel">The level on which the search must be based.</param>
        /// <param name="ishOperator">The type of the search.</param>
        /// <param name="searchValues">Multiple search values which are inclusive: (searchValue01 OR searchValue02 OR searchValue03).</param>
        /// <returns>An IshSearchToken which can be used to perform searches.</returns>
        public static IshSearchToken Generate(string fieldName, ISHLevel ishLevel, IshSearchOperator ishOperator, List<DateTime> searchValues)
        {
            // Dates skip all text parsing: the field definition is looked up in the current
            // project configuration and the values are wrapped as given. No exception wrapping
            // happens here.
            return new IshSearchDateFieldValue(ProjectConfiguration.Current.GetFieldDefinition(fieldName), ishLevel, ishOperator, searchValues);
        }

        /// <summary>
        /// Generates an IshSearchToken.
        /// </summary>
        /// <param name="fieldName">The metadatafield name.</param>
        /// <param name="ishLevel">The level on which the search must be based.</param>
        /// <param name="ishOperator">The type of the search.</param>
        /// <param name="searchValues">Multiple search values which are inclusive: ("1" OR "2" OR "3").</param>
        /// <returns>An IshSearchToken which can be used to perform searches.</returns>
        public static IshSearchToken Generate(string fieldName, ISHLevel ishLevel, IshSearchOperator ishOperator, List<decimal> searchValues)
        {
            // Numbers skip text parsing in the same way as dates.
            return new IshSearchNumberFieldValue(ProjectConfiguration.Current.GetFieldDefinition(fieldName), ishLevel, ishOperator, searchValues);
        }

        /// <summary>
        /// Generates an IshSearchToken.
        /// </summary>
        /// <param name="fieldName">The metadatafield name.</param>
        /// <param name="ishLevel">The level on which the search must be based.</param>
        /// <param name="ishOperator">The type of the search.</param>
        /// <param name="searchValue">The metadatafield search text, this can also include the operators AND or OR or logical parentheses '(' and ')' if the ishOperator is set to contains or notcontains.</param>
        /// <param name="ishValueType">Is the value a pure value or a search in the database?</param>
        /// <returns>An IshSearchToken which can be used to perform searches.</returns>
        public static IshSearchToken Generate(string fieldName, ISHLevel ishLevel, IshSearchOperator ishOperator, string searchValue, IshValueType ishValueType)
        {
            // Uses the current project configuration; the next overload takes it as a parameter.
            return Generate(fieldName, ishLevel, ishOperator, searchValue, ishValueType, ProjectConfiguration.Current);
        }

        /// <summary>
        /// Generates an IshSearchToken.
        /// </summary>
        /// <param name="fieldName">The metadatafield name.</param>
        /// <param name="ishLevel">The level on which the search must be based.</param>
        /// <param name="ishOperator">The type of the search.</param>
        /// <param name="searchValue">The metadatafield search text, this can also include the operators AND or OR or logical parentheses '(' and ')' if the ishOperator is set to contains or notcontains.</param>
        /// <param name="ishValueType">Is the value a pure value or a search in the database?</param>
        /// <param name="configuration">A configured project configuration.</param>
        /// <returns>An IshSearchToken which can be used to perform searches.</returns>
        public static IshSearchToken Generate(string fieldName, ISHLevel ishLevel, IshSearchOperator ishOperator, string searchValue, IshValueType ishValueType, IProjectConfiguration configuration)
        {
            try
            {
                // Only contains and notcontains accept search syntax; for any other operator the
                // text is a literal value, apart from the multi-value split below.
                if (ishOperator == IshSearchOperator.contains || ishOperator == IshSearchOperator.notcontains)
                {
                    // Text with none of the reserved characters or words is a single term and goes
                    // straight to the factory without the parser.
                    if (HasPreservedKeywords(searchValue))
                    {
                        // The stages must run in this order, each consuming the previous output.
                        // Separators become spaces first so the scanner reads them as word breaks,
                        // which gives implicit ORs.
                        IshTokens inFixTokens = ConvertToInFixTokens(ConvertMultipleValueSeparator(searchValue));
                        _logService.Debug("fieldName[" + fieldName + "] ishLevel[" + ishLevel.ToString() + "] ishOperator[" + ishOperator.ToString() + "] inFixTokens[" + inFixTokens.ToString() + "]");
                        // Postfix resolves precedence and brackets; prefix puts each operator
                        // before its two operands, which is the order ConvertToSearchToken builds
                        // the tree in.
                        IshTokens preFixTokens = ConvertPostFixToPreFix(ConvertInFixToPostFix(inFixTokens));
                        IshSearchToken ishSearchToken = ConvertToSearchToken(fieldName, ishLevel, ishOperator, ishValueType, preFixTokens, configuration);
                        _logService.Debug("fieldName[" + fieldName + "] ishLevel[" + ishLevel.ToString() + "] ishOperator[" + ishOperator.ToString() + "] ishSearchToken[" + ishSearchToken.ToString() + "]");
                        // Flattens nested operators of the same kind and merges adjacent
                        // same-field equal/notequal values; a lone field value comes back
                        // unchanged.
                        IshSearchToken normalizeSearchToken = Normalize(ishSearchToken);
                        _logService.Debug("fieldName[" + fieldName + "] ishLevel[" + ishLevel.ToString() + "] ishOperator[" + ishOperator.ToString() + "] normalizeSearchToken[" + normalizeSearchToken.ToString() + "]");
                        return normalizeSearchToken;
                    }
                    return IshSearchFieldFactory.GenerateIshSearchFieldValue(fieldName, ishLevel, ishOperator, searchValue, ishValueType, configuration);
                }

                // The separator is read from the current call context. A null searchValue throws
                // here and is wrapped below as InvalidSearchSyntaxException.
                if (searchValue.Contains(CallContext.RepositoryContext.FormatSettings.MultiValueSeparator))
                {
                    List<string> splitValues = new List<string>();
                    // SplitValue keeps a quoted phrase that contains the separator in one piece;
                    // each part becomes one entry of the value list.
                    foreach (string searchPart in SplitValue(searchValue))
                    {
                        splitValues.Add(searchPart);
                    }
                    return IshSearchFieldFactory.GenerateIshSearchFieldValue(fieldName, ishLevel, ishOperator, splitValues, ishValueType, configuration);
                }
                return IshSearchFieldFactory.GenerateIshSearchFieldValue(fieldName, ishLevel, ishOperator, searchValue, ishValueType, configuration);
            }
            catch(DalvoviaException)
            {
                // A DalvoviaException keeps its own type. Any other exception is wrapped below as
                // InvalidSearchSyntaxException, with the original as the inner exception.
                throw;
            }
            catch (Exception ex)
            {
                throw new InvalidSearchSyntaxException(ex, ex.Message);
            }
        }

        /// <summary>
        /// Generates an IshSearchToken.
        /// </summary>
        /// <param name="fieldName">The metadatafield name.</param>
        /// <param name="level">The level on which the search must be based.</param>
        /// <param name="ishOperator">The type of the search.</param>
        /// <param name="searchValue">The metadatafield search text, this can also include the operators AND or OR or logical parentheses '(' and ')' if the ishOperator is set to contains or notcontains.</param>
        /// <param name="ishValueType">Is the value a pure value or a search in the database?</param>
        /// <returns>An IshSearchToken which can be used to perform searches.</returns>
        public static IshSearchToken Generate(string fieldName, string level, string ishOperator, string searchValue, string ishValueType)
        {
            try
            {
                ISHLevel ishLevel;
                // Only an exact empty string means no level; null or whitespace text is passed to
                // the converter.
                if (level == String.Empty)
                {
                    ishLevel = ISHLevel.None;
                }
                else
                {
                    ishLevel = RalreRa.Configuration.Enumerations.ConvertToISHLevel(level);
                }

                IshSearchOperator ishSearchOperator;
                // An empty operator defaults to contains, which switches on search syntax parsing
                // for the value.
                if (ishOperator == String.Empty)
                {
                    ishSearchOperator = IshSearchOperator.contains;
                }
                else
                {
                    // A bad operator or value type becomes InvalidParameterException naming the
                    // parameter and the rejected text; a bad level instead reaches the general
                    // catch at the end.
                    try
                    {
                        ishSearchOperator = Enumerations.ToIshSearchOperator(ishOperator);
                    }
                    catch (Exception ex)
                    {
                        throw new InvalidParameterException("ishoperator", ishOperator, ex.Message);
                    }
                }

                IshValueType ishValueTypeType;
                // Unlike level and operator, null, empty and whitespace-only text all default to a
                // plain value.
                if (string.IsNullOrWhiteSpace(ishValueType))
                {
                    ishValueTypeType = IshValueType.value;
                }
                else
                {
                    try
                    {
                        ishValueTypeType = RalreRa.Configuration.Enumerations.ToIshValueType(ishValueType);
                    }
                    catch (Exception ex)
                    {
                        throw new InvalidParameterException("ishvaluetype", ishValueType, ex.Message);
                    }
                }

                return Generate(fieldName, ishLevel, ishSearchOperator, searchValue, ishValueTypeType);
            }
            catch (DalvoviaException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new InvalidSearchSyntaxException(ex, ex.Message);
            }
        }

        #region IshTokens

        /// <summary>
        /// Kinds of token the scanner emits. There is no NOT token: a word standing under a NOT is
        /// emitted as TextExclude and carries the negation itself.
        /// </summary>
        private enum TokenType
        {
            And,
            Or,
            Text,
            TextExclude,
            BracketOpen,
            BracketClose
        }

        /// <summary>
        /// Base of the scanner tokens; the type is fixed at construction and drives every switch
        /// below. The ToString overrides feed debug logs and error messages.
        /// </summary>
        private abstract class IshToken
        {
            public TokenType Type { get; private set; }

            protected IshToken(TokenType type)
            {
                Type = type;
            }
        }

        private class IshOperatorAnd : IshToken
        {
            public IshOperatorAnd()
                : base(TokenType.And)
            { }

            public override string ToString()
            {
                return IshSearchTokenGenerator.OperatorAND;
            }
        }

        private class IshOperatorOR : IshToken
        {
            public IshOperatorOR()
                : base(TokenType.Or)
            { }

            public override string ToString()
            {
                return IshSearchTokenGenerator.OperatorOR;
            }
        }

        private class IshBracketOpen : IshToken
        {
            public IshBracketOpen()
                : base(TokenType.BracketOpen)
            { }

            public override string ToString()
            {
                return IshSearchTokenGenerator.BracketOpen;
            }
        }

        private class IshBracketClose : IshToken
        {
            public IshBracketClose()
                : base(TokenType.BracketClose)
            { }

            public override string ToString()
            {
                return IshSearchTokenGenerator.BracketClose;
            }
        }

        /// <summary>
        /// A trimmed word or quoted phrase; a phrase keeps its surrounding double quotes and any
        /// backslashes typed in it.
        /// </summary>
        private class IshText : IshToken
        {
            public string Text { get; private set; }

            public IshText(string text)
                : base(TokenType.Text)
            {
                Text = text;
            }

            public override string ToString()
            {
                return Text;
            }
        }

        private class IshTextExclude : IshToken
        {
            public string Text { get; private set; }

            public IshTextExclude(string text)
                : base(TokenType.TextExclude)
            {
                Text = text;
            }

            public override string ToString()
            {
                // This form appears only in logs and messages; GenerateIshSearchFieldValue reads
                // Text and inverts the search operator instead.
                return IshSearchTokenGenerator.OperatorNOT + " " + Text;
            }
        }

        /// <summary>
        /// Token list that remembers the most recently added token, which the scanner uses to
        /// decide whether an implicit operator is needed.
        /// </summary>
        private class IshTokens : List<IshToken>
        {
            public IshToken LastToken { get; private set; }

            public IshTokens()
            { }

            public IshTokens(IshToken ishToken)
            {
                Add(ishToken);
            }

            public IshTokens(IshTokens ishTokens)
            {
                Add(ishTokens);
            }

            /// <summary>
            /// Hides List.Add so LastToken stays current; a call made through a plain
            /// List&lt;IshToken&gt; reference would not update it.
            /// </summary>
            public new void Add(IshToken ishToken)
            {
                base.Add(ishToken);
                LastToken = ishToken;
            }

            /// <summary>
            /// Appends another list token by token, so LastToken ends as that list's last token;
            /// ConvertPostFixToPreFix uses it to splice operands together.
            /// </summary>
            public void Add(IshTokens ishTokens)
            {
                foreach (var ishToken in ishTokens)
                {
                    Add(ishToken);
                }
            }

            /// <summary>
            /// Each token is preceded by a space, so the text starts with one, e.g. ' a OR b'.
            /// </summary>
            public override string ToString()
            {
                StringBuilder returnValue = new StringBuilder();
                foreach (var ishToken in this)
                {
                    returnValue.Append(" ");
                    returnValue.Append(ishToken.ToString());
                }
                return returnValue.ToString();
            }
        }

        /// <summary>
        /// Scanner state for ConvertToInFixTokens: the word being built, whether a quoted phrase is
        /// open, whether a NOT is in force, and the open brackets. Its methods move buffered text
        /// into the token list and insert implicit operators between neighbours.
        /// </summary>
        private class InFixTokens : IshTokens
        {
            /// <summary>
            /// Number of consecutive backslashes last appended through AppendText; any other
            /// appended character sets it back to zero.
            /// </summary>
            private long _numberOfEscapeCharacters;

            /// <summary>
            /// True between an opening and a closing unescaped double quote; meanwhile spaces,
            /// brackets and operator symbols are plain text.
            /// </summary>
            public bool BetweenQuotes { get; private set; }

            /// <summary>
            /// Characters of the word being read; emptied by FlushText and CleanText.
            /// </summary>
            public StringBuilder TemporaryString { get; private set; } = new StringBuilder();

            /// <summary>
            /// True from a NOT until the next word break outside any bracket opened after it; words
            /// flushed meanwhile become TextExclude.
            /// </summary>
            private bool _notOperator;

            /// <summary>
            /// One entry per unmatched open bracket, so surplus closing brackets are ignored and
            /// Close can balance the rest.
            /// </summary>
            private Stack<string> _brackets = new Stack<string>();

            /// <summary>
            /// Brackets opened while a NOT is in force; the NOT ends when the last of them closes,
            /// so '-(a b)' gives (NOT a OR NOT b) with each word excluded on its own.
            /// </summary>
            private Stack<string> _bracketsAfterNotOperator = new Stack<string>();

            public InFixTokens()
            { }

            /// <summary>
            /// An odd run of backslashes escapes the next quote, an even run does not: one
            /// backslash before a quote escapes it, two do not, three do.
            /// </summary>
            public bool IsPreviousEscapeCharacter()
            {
                if (_numberOfEscapeCharacters > 0)
                {
                    if (_numberOfEscapeCharacters % 2 == 0)
                    {
                        return false;
                    }
                    return true;
                }
                return false;
            }

            /// <summary>
            /// Ignored at the start and right after another AND or OR, so 'AND a' drops the AND and
            /// 'a AND OR b' keeps only the AND.
            /// </summary>
            public void AddOperatorAnd()
            {
                if (Count == 0 || IsOperator(LastToken))
                {
                    return;
                }
                Add(new IshOperatorAnd());
            }

            /// <summary>
            /// Same guards as AddOperatorAnd.
            /// </summary>
            public void AddOperatorOr()
            {
                if (Count == 0 || IsOperator(LastToken))
                {
                    return;
                }
                Add(new IshOperatorOR());
            }

            /// <summary>
            /// A bracket right after a word or closing bracket gets an implicit OR, so 'a (b c)'
            /// reads as a OR (b OR c). While a NOT is in force the bracket is also recorded against
            /// that NOT.
            /// </summary>
            public void AddBracketOpen()
            {
                AppendMissingOperator(TokenType.Or);
                if (_notOperator)
                {
                    _bracketsAfterNotOperator.Push(IshSearchTokenGenerator.BracketOpen);
                }
                _brackets.Push(IshSearchTokenGenerator.BracketOpen);
                Add(new IshBracketOpen());
            }

            /// <summary>
            /// A closing bracket with no open partner is dropped without error. Closing the last
            /// bracket opened after a NOT ends that NOT.
            /// </summary>
            public void AddBracketClose()
            {
                if (_brackets.Count > 0)
                {
                    if (_notOperator)
                    {
                        _bracketsAfterNotOperator.Pop();
                        if (_bracketsAfterNotOperator.Count == 0)
                        {
                            _notOperator = false;
                        }                        
                    }
                    _brackets.Pop();
                    Add(new IshBracketClose());
                }
            }

            /// <summary>
            /// A second NOT before the first ends throws InvalidSearchSyntaxException, so 'NOT NOT
            /// a' and '-(a -b)' are rejected. A NOT after a word or bracket gets an implicit AND,
            /// so 'a -b' reads as a AND NOT b.
            /// </summary>
            public void StartNotOperator()
            {
                if (_notOperator)
                {
                    throw new Utilities.Common.Exceptions.InvalidSearchSyntaxException("You cannot use a NOT operator within another NOT operator. Check that your search syntax doesn't contains the following construction: NOT(LONDON AND NOT(PARIS or AMSTERDAM)) ");
                }
                _notOperator = true;
                _bracketsAfterNotOperator = new Stack<string>();
                AppendMissingOperator(TokenType.And);
            }

            /// <summary>
            /// The quote characters stay in the word, so a phrase reaches the factory with its
            /// quotes around it.
            /// </summary>
            public void StartDoubleQuote()
            {
                BetweenQuotes = true;
                AppendText(IshSearchTokenGenerator.DoubleQuote);
            }

            public void CloseDoubleQuote()
            {
                BetweenQuotes = false;
                AppendText(IshSearchTokenGenerator.DoubleQuote);
            }

            /// <summary>
            /// Ends the current word. A NOT outside any bracket opened after it covers just that
            /// one word, so it ends here.
            /// </summary>
            public void ProcessWordBreaker()
            {
                FlushText();
                if (!_notOperator)
                {
                    return;
                }
                if (_bracketsAfterNotOperator.Count == 0)
                {
                    _notOperator = false;
                }
            }

            /// <summary>
            /// Tracks the backslash run that IsPreviousEscapeCharacter checks; backslashes
            /// themselves stay in the text.
            /// </summary>
            public void AppendText(string character)
            {
                if (character == EscapeCharacter)
                {
                    _numberOfEscapeCharacters++;
                }
                else
                {
                    _numberOfEscapeCharacters = 0;
                }
                TemporaryString.Append(character);
            }

            /// <summary>
            /// Trims the buffer, and blank content adds no token. Two words in a row get an
            /// implicit OR, so 'a b' gives a OR b.
            /// </summary>
            public void FlushText()
            {
                string textContent = TemporaryString.ToString().Trim();
                if (textContent.Length > 0)
                {
                    AppendMissingOperator(TokenType.Or);
                    if (_notOperator)
                    {
                        Add(new IshTextExclude(textContent));
                    }
                    else
                    {
                        Add(new IshText(textContent));
                    }
                }
                CleanText();
            }

            public void CleanText()
            {
                TemporaryString = new StringBuilder();
            }

            /// <summary>
            /// Resets the per-parse state; the token list and the backslash count are left as they
            /// are.
            /// </summary>
            public void Initialize()
            {
                CleanText();
                _brackets = new Stack<string>();
                _bracketsAfterNotOperator = new Stack<string>();
                BetweenQuotes = false;
                _notOperator = false;
            }

            /// <summary>
            /// Runs once at the end of input: the last word is flushed and every still open bracket
            /// is closed, so '(a b' reads as (a OR b).
            /// </summary>
            public void Close()
            {
                FlushText();
                while (_brackets.Count > 0)
                {
                    AddBracketClose();
                }
            }

            /// <summary>
            /// Only AND and OR count as operators here; brackets and words do not.
            /// </summary>
            private bool IsOperator(IshToken ishToken)
            {
                if (ishToken == null)
                {
                    return false;
                }
                switch (ishToken.Type)
                {
                    case TokenType.And:
                        return true;
                    case TokenType.Or:
                        return true;
                }
                return false;
            }

            /// <summary>
            /// Inserts the given operator only when the previous token is a word, an excluded word
            /// or a closing bracket; at the start, after an operator or after '(' nothing is added.
            /// </summary>
            private void AppendMissingOperator(TokenType missingOperator)
            {
                if (LastToken == null)
                {
                    return;
                }

                switch (LastToken.Type)
                {
                    case TokenType.And:
                    case TokenType.Or:
                    case TokenType.BracketOpen:
                        return;
                    default:
                        switch (missingOperator)
                        {
                            case TokenType.And:
                                AddOperatorAnd();
                                break;
                            default:
                                AddOperatorOr();
                                break;
                        }
                        break;
                }
            }
        }
        #endregion

        /// <summary>
        /// True if any reserved character, operator word or the multi-value separator occurs in the
        /// value. The array is rebuilt on each call because the separator comes from the current
        /// call context.
        /// </summary>
        private static bool HasPreservedKeywords(string searchValue)
        {
            string[] preservedKeywords = new string[]
            {
                CallContext.RepositoryContext.FormatSettings.MultiValueSeparator,
                WordBreaker,
                DoubleQuote,
                BracketOpen,
                BracketClose,
                OperatorAND,
                OperatorANDSingleCharacter,
                OperatorNOT,
                OperatorNOTSingleCharacter,
                OperatorOR,
                OperatorORSingleCharacter,
                OperatorProhibit,
                OperatorRequired
            };
            foreach (string preservedKeyword in preservedKeywords)
            {
                if (MultiByteString.Contains(searchValue, preservedKeyword))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// With the separator present, the parts from SplitValue are joined with single spaces so
        /// the scanner ORs them; with a separator of ',' the text 'a,b' would become 'a b'. Without
        /// it the text is returned unchanged.
        /// </summary>
        private static string ConvertMultipleValueSeparator(string queryExpression)
        {
            if (MultiByteString.Contains(queryExpression, CallContext.RepositoryContext.FormatSettings.MultiValueSeparator))
            {
                StringBuilder builder = new StringBuilder();
                foreach (var item in SplitValue(queryExpression))
                {
                    if (builder.Length > 0)
                    {
                        builder.Append(WordBreaker);
                    }
                    builder.Append(item);
                }
                return builder.ToString();
            }
            else
            {
                return queryExpression;
            }
        }

        /// <summary>
        /// Splits on the multi-value separator from the call context without breaking a quoted
        /// phrase that contains it. The plain split without quotes drops empty parts but does not
        /// trim them; text without a separator is the only item.
        /// </summary>
        private static List<string> SplitValue(string queryExpression)
        {
            List<string> returnValues = new List<string>();

            bool containsDoubleQuotes = MultiByteString.Contains(queryExpression, DoubleQuote);
            bool containsMultipleValueSeparator = MultiByteString.Contains(queryExpression, CallContext.RepositoryContext.FormatSettings.MultiValueSeparator);

            // Quote-aware walk: each round takes text up to the next separator, or up to the quote
            // that closes a phrase the separator falls inside.
            if (containsDoubleQuotes && containsMultipleValueSeparator)
            {
                string multiValueSeparator = CallContext.RepositoryContext.FormatSettings.MultiValueSeparator;
                int multiValueSeparatorLength = multiValueSeparator.Length;
                string searchRemainder = queryExpression;  
                while (searchRemainder.Length > 0)
                {
                    string valueSplit;
                    int multipleValueIndex = MultiByteString.IndexOf(searchRemainder, multiValueSeparator);
                    if (multipleValueIndex > 0)
                    {
                        valueSplit = searchRemainder.Substring(0, multipleValueIndex);
                        // An even number of quotes before the separator, zero included, means the
                        // separator lies outside any phrase, so the trimmed part is taken and the
                        // separator skipped; empty parts are dropped.
                        int noOfDoubleQuotesValueSplit = MultiByteString.NoOfMatchingOccurrences(valueSplit, DoubleQuote);
                        if (noOfDoubleQuotesValueSplit == 0)
                        {
                            valueSplit = valueSplit.Trim();
                            if (valueSplit.Length > 0)
                            {
                                returnValues.Add(valueSplit);
                            }
                            searchRemainder = searchRemainder.Substring(multipleValueIndex + multiValueSeparatorLength);
                        }
                        else if (noOfDoubleQuotesValueSplit % 2 == 0)
                        {
                            valueSplit = valueSplit.Trim();
                            if (valueSplit.Length > 0)
                            {
                                returnValues.Add(valueSplit);
                            }
                            searchRemainder = searchRemainder.Substring(multipleValueIndex + multiValueSeparatorLength);
                        }
                        else
                        {
                            // An odd count means the separator is inside an open phrase, so the
                            // part runs to the next quote after it, inclusive. With ',' as
                            // separator, '"a,b",c' first yields '"a,b"'.
                            int multipleValueIndexAfterDoubleQuotes = MultiByteString.IndexOf(searchRemainder, DoubleQuote, multipleValueIndex + multiValueSeparatorLength);
                            if (multipleValueIndexAfterDoubleQuotes > 0)
                            {
                                valueSplit = searchRemainder.Substring(0, multipleValueIndexAfterDoubleQuotes + 1).Trim();
                                if (valueSplit.Length > 0)
                                {
                                    returnValues.Add(valueSplit);
                                }
                                searchRemainder = searchRemainder.Substring(multipleValueIndexAfterDoubleQuotes + 1);
                            }
                            else
                            {
                                // No closing quote follows, so the trimmed rest becomes the last
                                // item.
                                searchRemainder = searchRemainder.Trim();
                                if (searchRemainder.Length > 0)
                                {
                                    returnValues.Add(searchRemainder);
                                }
                                searchRemainder = string.Empty;
                                break;
                            }
                        }
                    }
                    else
                    {
                        // A separator at position 0, or none left, ends the walk with the whole
                        // remainder, untrimmed, as the last item.
                        returnValues.Add(searchRemainder);
                        searchRemainder = string.Empty;
                        break;
                    }
                }
            }
            else if (containsMultipleValueSeparator)
            {
                // No quotes to protect, so a plain split is enough.
                foreach (string searchPart in MultiByteString.Split(queryExpression , CallContext.RepositoryContext.FormatSettings.MultiValueSeparator, StringSplitOptions.RemoveEmptyEntries))
                {
                    returnValues.Add(searchPart);
                }
            }
            else
            {
                // No separator, so the whole text is the only item.
                returnValues.Add(queryExpression);
            }
            return returnValues;
        }

        /// <summary>
        /// Scans one UTF-16 character at a time, feeding InFixTokens, which builds the infix list
        /// with implicit operators and NOT marks.
        /// </summary>
        private static IshTokens ConvertToInFixTokens(string queryExpression)
        {
            InFixTokens inFixTokens = new InFixTokens();
            inFixTokens.Initialize();
            
            int length = queryExpression.Length;
            for (int i = 0; i < length; i++)
            {
                string currentCharacter = queryExpression[i].ToString();
                // Inside a phrase only an unescaped quote matters; everything else, spaces and
                // operator symbols included, is text.
                if (inFixTokens.BetweenQuotes)
                {
                    if (MultiByteString.Equals(currentCharacter, DoubleQuote))
                    {
                        if (inFixTokens.IsPreviousEscapeCharacter())
                        {
                            inFixTokens.AppendText(currentCharacter);
                        }
                        else
                        {
                            inFixTokens.CloseDoubleQuote();
                        }
                    }
                    else
                    {
                        inFixTokens.AppendText(currentCharacter);
                    }
                }
                else if (MultiByteString.Equals(currentCharacter, DoubleQuote))
                {
                    if (inFixTokens.IsPreviousEscapeCharacter())
                    {
                        inFixTokens.AppendText(currentCharacter);
                    }
                    else
                    {
                        inFixTokens.StartDoubleQuote();
                    }
                }
                else if (MultiByteString.Equals(currentCharacter, OperatorANDSingleCharacter) || MultiByteString.Equals(currentCharacter, OperatorRequired))
                {
                    // A symbol inside a word is text, so 'a+b' is one word; only at the start of a
                    // word does '&' or '+' act as AND.
                    if (inFixTokens.TemporaryString.Length > 0)
                    {
                        inFixTokens.AppendText(currentCharacter);
                    }
                    else
                    {
                        inFixTokens.AddOperatorAnd();
                    }
                }
                else if (MultiByteString.Equals(currentCharacter, OperatorORSingleCharacter))
                {
                    // Same rule for '|': inside a word it is text, at the start it is OR.
                    if (inFixTokens.TemporaryString.Length > 0)
                    {
                        inFixTokens.AppendText(currentCharacter);
                    }
                    else
                    {
                        inFixTokens.AddOperatorOr();
                    }
                }
                else if (MultiByteString.Equals(currentCharacter, OperatorNOTSingleCharacter) || MultiByteString.Equals(currentCharacter, OperatorProhibit))
                {
                    // Likewise 'co-op' stays one word, while '-op' excludes op.
                    if (inFixTokens.TemporaryString.Length > 0)
                    {
                        inFixTokens.AppendText(currentCharacter);
                    }
                    else
                    {
                        inFixTokens.StartNotOperator();
                    }
                }
                else if (MultiByteString.Equals(currentCharacter, BracketOpen))
                {
                    // A bracket always ends the current word, even with no space before it.
                    inFixTokens.FlushText();
                    inFixTokens.AddBracketOpen();
                }
                else if (MultiByteString.Equals(currentCharacter, BracketClose))
                {
                    // The word before ')' is flushed and a NOT that covers only that word ends
                    // first, so '(a -b)' works; otherwise AddBracketClose would pop an empty
                    // NOT-bracket stack.
                    inFixTokens.ProcessWordBreaker();
                    inFixTokens.AddBracketClose();
                }
                else if (MultiByteString.Equals(currentCharacter, WordBreaker))
                {
                    // Runs of spaces do nothing. A word becomes an operator only here, when a
                    // space follows it, so a final 'AND', 'AND(' and a quoted "AND" are all text.
                    if (inFixTokens.TemporaryString.Length > 0)
                    {
                        // Upper-cased before comparing, so 'and', 'Or' and 'not' are operators
                        // too.
                        string temporaryStringContent = inFixTokens.TemporaryString.ToString().ToUpper();
                        if (MultiByteString.Equals(temporaryStringContent, OperatorAND))
                        {
                            inFixTokens.AddOperatorAnd();
                            inFixTokens.CleanText();
                        }
                        else if (MultiByteString.Equals(temporaryStringContent, OperatorOR))
                        {
                            inFixTokens.AddOperatorOr();
                            inFixTokens.CleanText();
                        }
                        else if (MultiByteString.Equals(temporaryStringContent, OperatorNOT))
                        {
                            inFixTokens.StartNotOperator();
                            inFixTokens.CleanText();
                        }
                        else
                        {
                            inFixTokens.ProcessWordBreaker();
                        }
                    }
                }
                else
                {
                    // Any other character, backslash included, extends the current word.
                    inFixTokens.AppendText(currentCharacter);
                }
            }
            // Flushes the last word and closes any open brackets, so the list ends balanced.
            inFixTokens.Close();
            return inFixTokens;
        }

        /// <summary>
        /// Shunting-yard: words go straight to the output while operators wait on a stack. An AND
        /// pops only waiting ANDs and an OR pops both, so AND binds tighter and equal operators
        /// group left to right; 'a OR b AND c' gives a b c AND OR.
        /// </summary>
        private static IshTokens ConvertInFixToPostFix(IshTokens inFixTokens)
        {
            IshTokens postFixTokens = new IshTokens();
            Stack<IshToken> stack = new Stack<IshToken>();

            int count = 0;
            IshToken ishToken;
            foreach (IshToken ishTokenInFix in inFixTokens)
            {
                switch (ishTokenInFix.Type)
                {
                    case TokenType.And:
                        count = stack.Count;
                        while (count > 0)
                        {
                            ishToken = stack.Peek();
                            if (ishToken.Type == TokenType.And)
                            {
                                ishToken = stack.Pop();
                                postFixTokens.Add(ishToken);
                                count = stack.Count;
                            }
                            else
                            {
                                count = 0;
                            }
                        }
                        stack.Push(ishTokenInFix);
                        break;
                    case TokenType.Or:
                        count = stack.Count;
                        while (count > 0)
                        {
                            ishToken = stack.Peek();
                            if (ishToken.Type == TokenType.And || ishToken.Type == TokenType.Or)
                            {
                                ishToken = stack.Pop();
                                postFixTokens.Add(ishToken);
                                count = stack.Count;
                            }
                            else
                            {
                                count = 0;
                            }
                        }
                        stack.Push(ishTokenInFix);
                        break;
                    // Opening brackets stop the popping loops above, which keeps operators inside
                    // a bracket apart from those outside it.
                    case TokenType.BracketOpen:
                        stack.Push(ishTokenInFix);
                        break;
                    // Moves operators to the output back to the matching '(' and discards that
                    // bracket; if there is none, the whole stack is emptied.
                    case TokenType.BracketClose:
                        count = stack.Count;
                        while (count > 0)
                        {
                            ishToken = stack.Pop();
                            if (ishToken.Type != TokenType.BracketOpen)
                            {
                                postFixTokens.Add(ishToken);
                                count = stack.Count;
                            }
                            else
                            {
                                count = 0;
                            }
                        }
                        break;
                    default:
                        postFixTokens.Add(ishTokenInFix);
                        break;
                }
            }

            // Remaining operators are emitted top first; leftover brackets are dropped.
            count = stack.Count;
            while (count > 0)
            {
                ishToken = stack.Pop();
                switch (ishToken.Type)
                {
                    case TokenType.And:
                    case TokenType.Or:
                        postFixTokens.Add(ishToken);
                        break;
                }
                count = stack.Count;
            }
            return postFixTokens;
        }

        /// <summary>
        /// Rebuilds postfix as prefix with a stack of token sequences: a word is pushed as a
        /// one-token sequence, and an operator pops two and pushes operator, left, right. a b c AND
        /// OR gives [AND b c], then [OR a AND b c].
        /// </summary>
        private static IshTokens ConvertPostFixToPreFix(IshTokens postFixTokens)
        {
            Stack<IshTokens> stack = new Stack<IshTokens>();

            foreach (IshToken ishTokenPostFix in postFixTokens)
            {
                switch (ishTokenPostFix.Type)
                {
                    case TokenType.And:
                    case TokenType.Or:
                        // An operator with fewer than two operands, e.g. from 'a AND (', raises
                        // InvalidSearchSyntaxException.
                        if (stack.Count < 2)
                        {
                            string message = String.Empty;
                            // Building the message is guarded so a failing ToString still leaves
                            // the generic text; stack.ToArray()[0] is the top of the stack.
                            try
                            {
                                string operatorType = ishTokenPostFix.ToString();
                                if (stack.Count == 0)
                                {
                                    message = "The operator '" + operatorType + "' acts on no operands. ";
                                }
                                else
                                {
                                    message = "The operator '" + operatorType + "' only acts on one operand: " + stack.ToArray()[0].ToString() + ". ";
                                }
                            }
                            catch
                            { }

                            throw new Utilities.Common.Exceptions.InvalidSearchSyntaxException(message + "Each operator should act on 2 operands.");
                        }

                        // The first pop is the right operand and the second the left, so the
                        // prefix keeps the input order.
                        IshTokens operand01 = stack.Pop();
                        IshTokens operand02 = stack.Pop();
                        IshTokens tokenResult = new IshTokens(ishTokenPostFix);
                        tokenResult.Add(operand02);
                        tokenResult.Add(operand01);
                        stack.Push(tokenResult);
                        break;
                    default:
                        stack.Push(new IshTokens(ishTokenPostFix));
                        break;
                }
            }

            // Two or more sequences left means some operand has no operator joining it.
            if (stack.Count > 1)
            {
                string message;
                try
                {
                    message = "Missing an operator in the postfix query: " + postFixTokens.ToString();
                }
                catch
                {
                    message = "Missing an operator in the postfix query";
                }
                throw new Utilities.Common.Exceptions.InvalidSearchSyntaxException(message);
            }
            // With no tokens at all, e.g. from text of only spaces, Pop throws
            // InvalidOperationException, which Generate wraps as InvalidSearchSyntaxException.
            return stack.Pop();

        }

        /// <summary>
        /// Builds the search tree from the prefix list. Each operator token makes an
        /// IshSearchOperatorAND or OR node, added as a child of the nearest operator still short of
        /// two children; each word becomes a field value added the same way.
        /// </summary>
        private static IshSearchToken ConvertToSearchToken(string fieldName, ISHLevel ishLevel, IshSearchOperator ishOperator, IshValueType ishValueType, IshTokens preFixTokens, IProjectConfiguration configuration)
        {
            // A single word needs no operator node.
            if (preFixTokens.Count == 1)
            {
                return GenerateIshSearchFieldValue(fieldName, ishLevel, ishOperator, ishValueType, preFixTokens[0], configuration);
            }

            Stack<SearchOperator> stackSearchOperator = new Stack<SearchOperator>();
            SearchOperator currentSearchOperator = null;
            foreach (IshToken preFixToken in preFixTokens)
            {                
                // Climbs past operators that already hold both operands, so the next token
                // attaches to the innermost open one. For OR a AND b c: a fills the OR's first
                // slot, AND its second, then b and c go under AND, giving OR(a, AND(b, c)).
                if (currentSearchOperator != null)
                {
                    while (currentSearchOperator.Count == 2)
                    {
                        stackSearchOperator.Pop();
                        currentSearchOperator = stackSearchOperator.Peek();
                    }
                }

                switch (preFixToken.Type)
                {
                    // The new node is added under the current operator first, then becomes current
                    // itself; the first operator has no parent and becomes the root.
                    case TokenType.And:
                        IshSearchOperatorAND ishSearchOperatorAND = new IshSearchOperatorAND();
                        currentSearchOperator?.Add(ishSearchOperatorAND);
                        currentSearchOperator = new SearchOperator(ishSearchOperatorAND);
                        stackSearchOperator.Push(currentSearchOperator);
                        break;
                    case TokenType.Or:
                        IshSearchOperatorOR ishSearchOperatorOR = new IshSearchOperatorOR();
                        currentSearchOperator?.Add(ishSearchOperatorOR);
                        currentSearchOperator = new SearchOperator(ishSearchOperatorOR);
                        stackSearchOperator.Push(currentSearchOperator);
                        break;
                    default:
                        if (currentSearchOperator == null)
                        {
                            currentSearchOperator = new SearchOperator(new IshSearchOperatorAND());
                        }
                        currentSearchOperator.Add(GenerateIshSearchFieldValue(fieldName, ishLevel, ishOperator, ishValueType, preFixToken, configuration));
                        break;
                }
            }

            // The bottom of the stack is the first operator of the prefix list, the root of the
            // tree.
            while (stackSearchOperator.Count > 0)
            {
                currentSearchOperator = stackSearchOperator.Pop();
            }

            return currentSearchOperator?.IshSearchToken;
        }

        /// <summary>
        /// Turns one word token into a field value through the factory; an excluded word keeps its
        /// text but gets the opposite operator.
        /// </summary>
        private static IshSearchFieldValue GenerateIshSearchFieldValue(string fieldName, ISHLevel ishLevel, IshSearchOperator ishOperator, IshValueType ishValueType, IshToken ishToken, IProjectConfiguration configuration)
        {
            IshSearchOperator ishSearchOperator = ishOperator;
            string searchValue;
            // Only word tokens reach here, because ConvertToSearchToken handles AND and OR itself.
            if (ishToken.Type == TokenType.TextExclude)
            {
                searchValue = ((IshTextExclude)ishToken).Text;
                ishSearchOperator = ConvertToNOTSearchOperator(fieldName, ishLevel, ishOperator, searchValue);
            }
            else
            {
                searchValue = ((IshText)ishToken).Text;
            }

            return IshSearchFieldFactory.GenerateIshSearchFieldValue(fieldName, ishLevel, ishSearchOperator, searchValue, ishValueType, configuration);
        }
        
        /// <summary>
        /// Inverts the operator for a NOT word, so a notcontains search with '-b' searches contains
        /// b. Operators other than contains, notcontains, equal and notequal throw
        /// InvalidParameterCombinationException.
        /// </summary>
        private static IshSearchOperator ConvertToNOTSearchOperator(string fieldName, ISHLevel level, IshSearchOperator ishOperator, string value)
        {
            switch (ishOperator)
            {
                case IshSearchOperator.contains:
                    return IshSearchOperator.notcontains;
                case IshSearchOperator.notcontains:
                    return IshSearchOperator.contains;
                case IshSearchOperator.equal:
                    return IshSearchOperator.notequal;
                case IshSearchOperator.notequal:
                    return IshSearchOperator.equal;
                default:
                    throw new Utilities.Common.Exceptions.InvalidParameterCombinationException(fieldName, ishOperator.ToString(), value, "The NOT operator cannot be combined with '" + ishOperator.ToString() + "'");
            }
        }

        /// <summary>
        /// Wraps an operator node while the tree is built and counts only the children added
        /// through it; ConvertToSearchToken uses that count to see when both operands are in place.
        /// </summary>
        private class SearchOperator
        {
            public IshSearchToken IshSearchToken { get; }

            public List<IshSearchToken> IshSearchTokens { get; } = new List<IshSearchToken>();
            public int Count => IshSearchTokens.Count;

            public SearchOperator(IshSearchToken ishSearchToken)
            {
                IshSearchToken = ishSearchToken;
            }

            /// <summary>
            /// Adds to the real node and to the mirror list, so Count follows the node's children.
            /// </summary>
            public void Add(IshSearchToken ishSearchToken)
            {
                IshSearchToken.Add(ishSearchToken);
                IshSearchTokens.Add(ishSearchToken);
            }
        }

        #region Normalize

        /// <summary>
        /// Internal, so other code in the assembly can call it too. Flattens first, then groups;
        /// field values and empty operators are returned as given.
        /// </summary>
        internal static IshSearchToken Normalize(IshSearchToken ishSearchToken)
        {
            if (ishSearchToken.Type == IshSearchTokenType.ishfield)
            {
                return ishSearchToken;
            }
            if (ishSearchToken.Count == 0)
            {
                return ishSearchToken;
            }
            return GroupIshSearchFieldValues(RemoveDuplicateOperators(ishSearchToken));
        }

        /// <summary>
        /// Makes a new empty operator of the same kind; anything that is not an OR gets an AND. No
        /// children are carried over.
        /// </summary>
        private static IshSearchToken CopySearchToken(IshSearchToken ishSearchToken)
        {
            if (ishSearchToken.Type == IshSearchTokenType.or)
            {
                return new IshSearchOperatorOR();
            }
            return new IshSearchOperatorAND();
        }

        /// <summary>
        /// Rebuilds the root: field values are copied over as they are, nested operators are folded
        /// in by the recursive helper, and empty nested operators are dropped.
        /// </summary>
        private static IshSearchToken RemoveDuplicateOperators(IshSearchToken currentSearchToken)
        {
            IshSearchToken normalizedSearchToken = CopySearchToken(currentSearchToken);
            foreach (var currentSearchTokenChild in currentSearchToken)
            {
                switch (currentSearchTokenChild.Type)
                {
                    case IshSearchTokenType.and:
                    case IshSearchTokenType.or:
                        if (currentSearchTokenChild.Count > 0)
                        {
                            RemoveDuplicateOperatorsRecursive(ref normalizedSearchToken, currentSearchTokenChild);
                        }
                        break;
                    default:
                        normalizedSearchToken.Add(currentSearchTokenChild);
                        break;
                }
            }
            // If one child remains and it is an operator, that child replaces the root, so
            // AND(OR(a, b)) becomes OR(a, b).
            if (normalizedSearchToken.Count == 1 && normalizedSearchToken[0].Type != IshSearchTokenType.ishfield)
            {
                return normalizedSearchToken[0];
            }
            return normalizedSearchToken;
        }

        /// <summary>
        /// Adds the children of currentSearchToken under parentSearchToken. A child operator of the
        /// parent's kind dissolves into it, and so does one with a single child: AND(a, AND(b, c))
        /// gives AND(a, b, c), OR(x, AND(b)) gives OR(x, b). Otherwise a fresh copy is attached and
        /// filled recursively.
        /// </summary>
        private static void RemoveDuplicateOperatorsRecursive(ref IshSearchToken parentSearchToken, IshSearchToken currentSearchToken)
        {
            if (currentSearchToken.Count == 0)
            {
                return;
            }
            IshSearchToken normalizedSearchToken;
            if (currentSearchToken.Type == parentSearchToken.Type)
            {
                normalizedSearchToken = parentSearchToken;
            }
            else if (currentSearchToken.Count == 1)
            {
                normalizedSearchToken = parentSearchToken;
            }
            else
            {
                // The copy is attached before it is filled, so its place among the siblings
                // follows the input order.
                normalizedSearchToken = CopySearchToken(currentSearchToken);
                parentSearchToken.Add(normalizedSearchToken);
            }
            foreach (var currentSearchTokenChild in currentSearchToken)
            {
                switch (currentSearchTokenChild.Type)
                {
                    case IshSearchTokenType.and:
                    case IshSearchTokenType.or:
                        if (currentSearchToken.Count > 0)
                        {
                            RemoveDuplicateOperatorsRecursive(ref normalizedSearchToken, currentSearchTokenChild);
                        }
                        break;
                    default:
                        normalizedSearchToken.Add(currentSearchTokenChild);
                        break;
                }
            }
        }

        /// <summary>
        /// Copies the tree, and inside OR nodes only it merges a field value into the one just
        /// before it when both share the same FieldElement and both are equal or both notequal.
        /// OR(f equal a, f equal b) keeps one value that Merge has combined with b; under AND every
        /// value stays separate.
        /// </summary>
        private static IshSearchToken GroupIshSearchFieldValues(IshSearchToken currentSearchToken)
        {
            IshSearchToken groupedSearchToken = CopySearchToken(currentSearchToken);
            IshSearchToken searchToken;
            IshSearchFieldValue previousIshSearchFieldValue = null;
            foreach (var currentIshSearchToken in currentSearchToken)
            {
                switch (currentIshSearchToken.Type)
                {
                    case IshSearchTokenType.and:
                    case IshSearchTokenType.or:
                        // A nested operator breaks the run, so only directly adjacent values
                        // merge.
                        previousIshSearchFieldValue = null;          
                        searchToken = GroupIshSearchFieldValues(currentIshSearchToken);
                        // A nested group left with a single child is replaced by that child.
                        if (searchToken.Count > 1)
                        {
                            groupedSearchToken.Add(searchToken);
                        }
                        else
                        {
                            groupedSearchToken.Add(searchToken[0]);
                        }
                        break;
                    default:
                        IshSearchFieldValue currentIshSearchFieldValue = (IshSearchFieldValue)currentIshSearchToken;
                        if (groupedSearchToken.Type == IshSearchTokenType.or)
                        {
                            if (previousIshSearchFieldValue == null)
                            {
                                groupedSearchToken.Add(currentIshSearchFieldValue);
                                previousIshSearchFieldValue = currentIshSearchFieldValue;
                            }
                            else
                            {
                                // Values on different fields, or with mixed operators, start a new
                                // run.
                                if (previousIshSearchFieldValue.FieldElement == currentIshSearchFieldValue.FieldElement)
                                {
                                    if (previousIshSearchFieldValue.IshSearchOperator == IshSearchOperator.equal && currentIshSearchFieldValue.IshSearchOperator == IshSearchOperator.equal)
                                    {
                                        previousIshSearchFieldValue.Merge(currentIshSearchFieldValue);
                                    }
                                    else if (previousIshSearchFieldValue.IshSearchOperator == IshSearchOperator.notequal && currentIshSearchFieldValue.IshSearchOperator == IshSearchOperator.notequal)
                                    {
                                        previousIshSearchFieldValue.Merge(currentIshSearchFieldValue);
                                    }
                                    else
                                    {
                                        groupedSearchToken.Add(currentIshSearchFieldValue);
                                        previousIshSearchFieldValue = currentIshSearchFieldValue;
                                    }
                                }
                                else
                                {
                                    groupedSearchToken.Add(currentIshSearchFieldValue);
                                    previousIshSearchFieldValue = currentIshSearchFieldValue;
                                }
                            }
                        }
                        else
                        {
                            groupedSearchToken.Add(currentIshSearchFieldValue);
                            previousIshSearchFieldValue = currentIshSearchFieldValue;
                        }
                        break;
                }
            }
            return groupedSearchToken;
        }
        #endregion
    }
}
