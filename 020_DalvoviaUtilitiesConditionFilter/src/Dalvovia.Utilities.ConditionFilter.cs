/*
 * Turns a text condition into a tree of condition nodes, rebuilds such a tree from XML, and
 * reports syntax errors with the place in the input where parsing stopped. The public string entry
 * point hands a TokenReader to a recursive descent parser. That parser chains parts joined by
 * "and"/"or", handles "not(...)" and bracketed groups, and reads single expressions made of a
 * name, an operator, and either one value or a bracketed list for "in". Names are checked by
 * ConditionName. Values can be quoted by doubling single quotes and wrapping them in quotes.
 * Syntax errors share one base exception, which records the condition, a position and a marked
 * copy of the input, while helpers map text to the ValueType and ConditionOperator enums.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Text;
using System.Security;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Xml;
using System.Security.Permissions;
using Dalvovia.Utilities.Common.Exceptions;
using Dalvovia.Utilities.ConditionFilter.Resources;
namespace Dalvovia.Utilities.ConditionFilter
{
    /// <summary>
    /// Wraps a label and derives from it a name that passes the same checks the parser applies to
    /// names in a condition.
    /// </summary>
    class ConditionName
    {
        string _label;
        string _internalName = string.Empty;
        /// <summary>
        /// Characters that end a name token. Unlike the value character sets in ConditionParser,
        /// this set also holds ':' and space.
        /// </summary>
        private static char[] InvalidChars = new char[] { '<', '>', '=', '!', '(', ')', ',', ':', ' ' };
        /// <summary>
        /// Computed on first read by ConvertToName and cached in _internalName. The getter can
        /// throw when the converted name still fails validation.
        /// </summary>
        public string InternalName
        {
            get
            {
                if (string.IsNullOrEmpty(_internalName))
                {
                    ConvertToName();
                }
                return _internalName;
            }
        }
        public ConditionName(string name)
        {
            _label = name;
        }
        public void Validate()
        {
            Validate(_label);
        }
        /// <summary>
        /// Reads exactly one name token. Any failure inside Get, including a reserved word, is
        /// rethrown as InvalidConditionNameException carrying the inner message. Text left after
        /// the token means the name holds one of InvalidChars, which the second exception lists in
        /// quotes.
        /// </summary>
        public static void Validate(string name)
        {
            TokenReader tokenReader = new TokenReader(name);
            try
            {
                Get(tokenReader);
            }
            catch (Exception ex)
            {
                throw new InvalidConditionNameException(name, ex.Message);
            }
            if (!tokenReader.EndOfInput)
            {
                throw new ConditionNameContainsInvalidCharsException(name, Converter.ToQuotedString(", ", InvalidChars));
            }
        }
        /// <summary>
        /// Reads the name at the reader's position and leaves the reader after it. A non-string
        /// token, an empty token or a reserved word such as "AND" (matched case-insensitively)
        /// raises MissingConditionNameException, so reserved words can never be used as names.
        /// </summary>
        internal static string Get(TokenReader tokenReader)
        {
            ValueType valueType;
            bool usedQuote;
            string text = tokenReader.Read(false, InvalidChars, out valueType, out usedQuote);
            if (valueType != ValueType.StringValue || text.Length == 0)
            {
                throw new MissingConditionNameException(tokenReader.Input, tokenReader.CurrentPositionAfterWhiteSpace, tokenReader.Nearby(0));
            }
            if (ConditionParser.IsReservedName(text))
            {
                throw new MissingConditionNameException(tokenReader.Input, tokenReader.CurrentPositionAfterWhiteSpace, tokenReader.Nearby(0));
            }
            return text;
        }
        /// <summary>
        /// Each invalid character becomes an underscore, so "my name&gt;1" gives "my_name_1".
        /// Validation still runs afterwards because a converted name can be a reserved word, such
        /// as "not", and that throws.
        /// </summary>
        void ConvertToName()
        {
            _internalName = _label;
            foreach (char value in InvalidChars)
            {
                _internalName = _internalName.Replace(value.ToString(), "_");
            }
            Validate(_internalName);
        }
    }
    /// <summary>
    /// Recursive descent parser and escaping helpers for condition strings, plus the dispatch that
    /// reads a condition tree from XML.
    /// </summary>
    static class ConditionParser
    {
        /// <summary>
        /// These three sets hold the same seven characters. They omit ':' and space, which
        /// InvalidChars includes, so those two characters are not passed as stop characters when
        /// values or operators are read.
        /// </summary>
        private static readonly char[] ConditionValueUnAllowedChars = new char[] { '<', '>', '=', '!', '(', ')', ',' };
        private static readonly char[] ConditionValueInListUnAllowedChars = new char[] { '<', '>', '=', '!', '(', ')', ',' };
        private static readonly char[] OperatorUnAllowedChars = new char[] { '<', '>', '=', '!', '(', ')', ',' };
        /// <summary>
        /// Used when peeking for "not", so that "not(" yields the word without the bracket.
        /// </summary>
        private static readonly char[] BracketChars = new char[] { '(', ')' };
        /// <summary>
        /// Compared after lowercasing. These words cannot be names, and an unquoted value equal to
        /// one of them counts as needing quotes.
        /// </summary>
        private static readonly string[] ReservedNames = new string[] { "not", "and", "or", "xor", "in" };
        /// <summary>
        /// A null or whitespace-only condition yields null rather than a tree. Text left after a
        /// complete parse raises UnexpectedTokenException, which expects "and / or". Syntax errors
        /// derive from ConditionFilterException and pass through unchanged, while any other
        /// exception is wrapped in ConditionParseErrorException.
        /// </summary>
        internal static ConditionTreeNode ParseCondition(string condition)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(condition))
                {
                    return null;
                }
                TokenReader tokenReader = new TokenReader(condition);
                ConditionTreeNode result = ParseCondition(tokenReader);
                if (!tokenReader.EndOfInput)
                {
                    throw new UnexpectedTokenException(condition, tokenReader.CurrentPositionAfterWhiteSpace, tokenReader.Nearby(0), "and / or");
                }
                return result;
            }
            catch (ConditionFilterException)
            {
                throw;
            }
            catch (Exception innerException)
            {
                throw new ConditionParseErrorException(innerException);
            }
        }
        /// <summary>
        /// The root element chooses the node type, and that node's ReadXml consumes the element.
        /// Any other root raises XmlException, which the general catch wraps in
        /// ConditionParseErrorException.
        /// </summary>
        internal static ConditionTreeNode ParseCondition(XmlReader reader)
        {
            try
            {
                reader.MoveToContent();
                ConditionTreeNode conditionTreeNode;
                if (reader.IsStartElement("And"))
                {
                    conditionTreeNode = new AndConditionTreeNode();
                }
                else if (reader.IsStartElement("Or"))
                {
                    conditionTreeNode = new OrConditionTreeNode();
                }
                else if (reader.IsStartElement("Not"))
                {
                    conditionTreeNode = new NotConditionTreeNode();
                }
                else
                {
                    if (!reader.IsStartElement("SingleExpression"))
                    {
                        throw new XmlException(LocalizedStrings.ConditionTreeNodeXml_Errors_InvalidOperand);
                    }
                    conditionTreeNode = new SingleExpressionConditionTreeNode();
                }
                conditionTreeNode.ReadXml(reader);
                return conditionTreeNode;
            }
            catch (ConditionFilterException)
            {
                throw;
            }
            catch (Exception innerException)
            {
                throw new ConditionParseErrorException(innerException);
            }
        }
        /// <summary>
        /// Returns true only when the whole value reads as one non-empty token and, when it is
        /// unquoted, is not a reserved word. Validation runs outside the try block, so its
        /// exceptions reach the caller, while any exception from the reader yields false.
        /// </summary>
        internal static bool IsConditionValueEscaped(string conditionValue, bool validate)
        {
            if (validate)
            {
                ConditionValue.Validate(conditionValue);
            }
            try
            {
                TokenReader tokenReader = new TokenReader(conditionValue);
                bool usedQuote;
                ValueType valueType;
                if (tokenReader.Read(true, ConditionValueUnAllowedChars, out valueType, out usedQuote).Length == 0)
                {
                    return false;
                }
                // An unquoted "or" would be read as a keyword once the value is placed back into a
                // condition text, so it is reported as not escaped.
                if (!usedQuote && IsReservedName(conditionValue))
                {
                    return false;
                }
                // Text left after the first token means the value would split into several tokens.
                if (!tokenReader.EndOfInput)
                {
                    return false;
                }
                return true;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// A value already usable as one token is returned unchanged. Otherwise each quote is
        /// doubled and the result is wrapped, so O'Neil becomes 'O''Neil' and the reserved word or
        /// becomes 'or'.
        /// </summary>
        internal static string EscapeConditionValue(string conditionValue, bool validate)
        {
            if (IsConditionValueEscaped(conditionValue, validate))
            {
                return conditionValue;
            }
            StringBuilder stringBuilder = new StringBuilder(conditionValue);
            stringBuilder.Replace("'", "''");
            stringBuilder.Insert(0, '\'');
            stringBuilder.Append('\'');
            return stringBuilder.ToString();
        }
        /// <summary>
        /// Quotes are stripped only when the value has at least two characters and starts and ends
        /// with a quote; otherwise the value is returned as is, including a lone "'". Doubled
        /// quotes are then collapsed, so 'O''Neil' gives O'Neil.
        /// </summary>
        internal static string UnescapeConditionValue(string conditionValue)
        {
            if (conditionValue.Length == 0)
            {
                return conditionValue;
            }
            if (conditionValue.Length < 2 || conditionValue[0] != '\'' || conditionValue[conditionValue.Length - 1] != '\'')
            {
                return conditionValue;
            }
            StringBuilder stringBuilder = new StringBuilder(conditionValue);
            stringBuilder.Remove(0, 1);
            stringBuilder.Remove(stringBuilder.Length - 1, 1);
            stringBuilder.Replace("''", "'");
            return stringBuilder.ToString();
        }
        /// <summary>
        /// A null name throws NullReferenceException from ToLowerInvariant.
        /// </summary>
        internal static bool IsReservedName(string name)
        {
            string value = name.ToLowerInvariant();
            string[] reservedNames = ReservedNames;
            foreach (string text in reservedNames)
            {
                if (value == text)
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Parses a first part, then keeps consuming "and"/"or" and folds each new part into the
        /// tree so far as its left child. The two operators therefore have equal precedence and
        /// group from the left: "a=1 or b=2 and c=3" becomes And(Or(a=1, b=2), c=3).
        /// </summary>
        static ConditionTreeNode ParseCondition(TokenReader tokenReader)
        {
            ConditionTreeNode conditionTreeNode = ParseConditionPart(tokenReader);
            if (tokenReader.EndOfInput)
            {
                return conditionTreeNode;
            }
            ValueType valueType;
            bool usedQuote;
            // The loop stops at any other token, such as ')', leaving it unconsumed for the
            // bracket check in ParseConditionPart or for the end-of-input check in the public
            // overload.
            for (string text = tokenReader.Peek(false, OperatorUnAllowedChars, 4, out valueType, out usedQuote); string.Equals(text, "and", StringComparison.OrdinalIgnoreCase) || string.Equals(text, "or", StringComparison.OrdinalIgnoreCase); text = tokenReader.Peek(false, OperatorUnAllowedChars, 4, out valueType, out usedQuote))
            {
                if (string.Equals(text, "and", StringComparison.OrdinalIgnoreCase))
                {
                    tokenReader.Skip(text, true);
                    conditionTreeNode = new AndConditionTreeNode(conditionTreeNode, ParseConditionPart(tokenReader));
                }
                else if (string.Equals(text, "or", StringComparison.OrdinalIgnoreCase))
                {
                    tokenReader.Skip(text, true);
                    conditionTreeNode = new OrConditionTreeNode(conditionTreeNode, ParseConditionPart(tokenReader));
                }
            }
            return conditionTreeNode;
        }
        /// <summary>
        /// Chooses one of three shapes from the next token: "not" followed directly by a bracketed
        /// condition, a bracketed condition, or a single expression. Both bracketed forms recurse
        /// into ParseCondition, so nesting depth is limited only by the call stack.
        /// </summary>
        static ConditionTreeNode ParseConditionPart(TokenReader tokenReader)
        {
            ConditionTreeNode result;
            ValueType valueType;
            bool usedQuote;
            string text = tokenReader.Peek(false, BracketChars, 4, out valueType, out usedQuote);
            if (string.Equals(text, "not", StringComparison.OrdinalIgnoreCase))
            {
                tokenReader.Skip(text, true);
                // "not" must be followed by '(': "not(a=1)" parses, while "not a=1" raises
                // MissingOpenBracketException.
                if (!tokenReader.Skip("(", false))
                {
                    throw new MissingOpenBracketException(tokenReader.Input, tokenReader.CurrentPositionAfterWhiteSpace, tokenReader.Nearby(0));
                }
                result = new NotConditionTreeNode(ParseCondition(tokenReader));
                if (!tokenReader.Skip(")", false))
                {
                    throw new MissingCloseBracketException(tokenReader.Input, tokenReader.CurrentPositionAfterWhiteSpace, tokenReader.Nearby(0));
                }
            }
            else if (tokenReader.Peek(false, null, 1, out valueType, out usedQuote) == "(")
            {
                if (!tokenReader.Skip("(", false))
                {
                    throw new MissingOpenBracketException(tokenReader.Input, tokenReader.CurrentPositionAfterWhiteSpace, tokenReader.Nearby(0));
                }
                // The brackets restart and/or chaining, so "a=1 or (b=2 and c=3)" keeps the inner
                // And as the right child of the Or.
                result = ParseCondition(tokenReader);
                if (!tokenReader.Skip(")", false))
                {
                    throw new MissingCloseBracketException(tokenReader.Input, tokenReader.CurrentPositionAfterWhiteSpace, tokenReader.Nearby(0));
                }
            }
            else
            {
                // Any other token is taken as the start of "name operator value".
                result = ParseSingleExpression(tokenReader);
            }
            return result;
        }
        /// <summary>
        /// The operator decides the shape of the rest: "in" needs a bracketed value list, and every
        /// other operator needs exactly one value.
        /// </summary>
        static ConditionTreeNode ParseSingleExpression(TokenReader tokenReader)
        {
            string value = ConditionName.Get(tokenReader);
            ConditionOperator conditionOperator = GetConditionOperator(tokenReader);
            if (conditionOperator == ConditionOperator.In)
            {
                ConditionValues conditionValues = GetConditionValues(tokenReader);
                return new SingleExpressionConditionTreeNode(value, conditionOperator, conditionValues);
            }
            ConditionValue conditionValue = GetConditionValue(tokenReader);
            return new SingleExpressionConditionTreeNode(value, conditionOperator, conditionValue);
        }
        /// <summary>
        /// Peeks one character to choose the operator, then peeks two characters to tell the
        /// two-character forms apart. With "a&gt;=5", the parser peeks '&gt;', then peeks "&gt;=",
        /// gets GreaterOrEqual, and skips both characters. A lone '!' or an 'i' not followed by 'n'
        /// raises MissingOperatorException.
        /// </summary>
        static ConditionOperator GetConditionOperator(TokenReader tokenReader)
        {
            ConditionOperator result;
            ValueType valueType;
            bool usedQuote;
            string text = tokenReader.Peek(false, null, 1, out valueType, out usedQuote);
            // An empty or non-string token here means the name was followed by nothing usable as
            // an operator.
            if (valueType != ValueType.StringValue || text.Length == 0)
            {
                throw new MissingOperatorException(tokenReader.Input, tokenReader.CurrentPositionAfterWhiteSpace, tokenReader.Nearby(0));
            }
            switch (text)
            {
                case "=":
                    result = ConditionOperator.Equal;
                    tokenReader.Skip("=", false);
                    break;
                case "!":
                    if (tokenReader.Peek(false, null, 2, out valueType, out usedQuote) != "!=")
                    {
                        throw new MissingOperatorException(tokenReader.Input, tokenReader.CurrentPositionAfterWhiteSpace, tokenReader.Nearby(0));
                    }
                    result = ConditionOperator.NotEqual;
                    tokenReader.Skip("!=", false);
                    break;
                // '<' not followed by '=' is a plain Less, so only that one character is skipped.
                case "<":
                    if (tokenReader.Peek(false, null, 2, out valueType, out usedQuote) == "<=")
                    {
                        result = ConditionOperator.LessOrEqual;
                        tokenReader.Skip("<=", false);
                    }
                    else
                    {
                        result = ConditionOperator.Less;
                        tokenReader.Skip("<", false);
                    }
                    break;
                case ">":
                    if (tokenReader.Peek(false, null, 2, out valueType, out usedQuote) == ">=")
                    {
                        result = ConditionOperator.GreaterOrEqual;
                        tokenReader.Skip(">=", false);
                    }
                    else
                    {
                        result = ConditionOperator.Greater;
                        tokenReader.Skip(">", false);
                    }
                    break;
                // Matched case-insensitively, so "IN" and "In" are accepted as well.
                case "i":
                case "I":
                    if (string.Equals(tokenReader.Peek(false, null, 2, out valueType, out usedQuote), "in", StringComparison.OrdinalIgnoreCase))
                    {
                        result = ConditionOperator.In;
                        tokenReader.Skip("in", true);
                        break;
                    }
                    throw new MissingOperatorException(tokenReader.Input, tokenReader.CurrentPositionAfterWhiteSpace, tokenReader.Nearby(0));
                default:
                    throw new MissingOperatorException(tokenReader.Input, tokenReader.CurrentPositionAfterWhiteSpace, tokenReader.Nearby(0));
            }
            return result;
        }
        /// <summary>
        /// The value keeps the ValueType the reader reported with the token text. An empty token
        /// raises MissingConditionValueException.
        /// </summary>
        static ConditionValue GetConditionValue(TokenReader tokenReader)
        {
            ValueType valueType;
            bool usedQuote;
            string text = tokenReader.Read(true, ConditionValueUnAllowedChars, out valueType, out usedQuote);
            if (text.Length == 0)
            {
                throw new MissingConditionValueException(tokenReader.Input, tokenReader.CurrentPositionAfterWhiteSpace, tokenReader.Nearby(0));
            }
            return new ConditionValue(valueType, text);
        }
        /// <summary>
        /// Expects '(' followed by values separated by commas and a closing ')'. For example, "(1,
        /// 2,3)" gives three values. "()" and a trailing comma, as in "(1,)", both raise
        /// MissingConditionValueException because the read after '(' or ',' is empty.
        /// </summary>
        static ConditionValues GetConditionValues(TokenReader tokenReader)
        {
            string text = ",";
            ConditionValues conditionValues = new ConditionValues();
            if (!tokenReader.Skip("(", false))
            {
                throw new MissingOpenBracketException(tokenReader.Input, tokenReader.CurrentPositionAfterWhiteSpace, tokenReader.Nearby(0));
            }
            // text starts as "," so the first value is always read. After that, the loop runs
            // again only when a comma follows the last value.
            while (text == ",")
            {
                ValueType valueType;
                bool usedQuote;
                string text2 = tokenReader.Read(true, ConditionValueInListUnAllowedChars, out valueType, out usedQuote);
                if (text2.Length == 0)
                {
                    throw new MissingConditionValueException(tokenReader.Input, tokenReader.CurrentPositionAfterWhiteSpace, tokenReader.Nearby(0));
                }
                conditionValues.Add(new ConditionValue(valueType, text2));
                text = tokenReader.Peek(false, null, 1, out valueType, out usedQuote);
                if (text == ",")
                {
                    tokenReader.Skip(",", false);
                }
            }
            if (!tokenReader.Skip(")", false))
            {
                throw new MissingCloseBracketException(tokenReader.Input, tokenReader.CurrentPositionAfterWhiteSpace, tokenReader.Nearby(0));
            }
            return conditionValues;
        }
    }
    /// <summary>
    /// Base class for parse errors. It keeps the condition, the position and a marked copy of the
    /// input, and it stores all three as named parameters for the message placeholders.
    /// </summary>
    public abstract class ConditionSyntaxException : ConditionFilterException
    {
        public const string ConditionParameter = "condition";
        public const string PositionParameter = "position";
        public const string ConditionParseLocationParameter = "conditionparselocation";
        /// <summary>
        /// Both constructors call SetParameter and set the same three values. This attribute
        /// suppresses CA2214 on this constructor only.
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
        protected ConditionSyntaxException(Dalvovia.Utilities.Common.Exceptions.ExceptionConstants.ResourceIds resourceId, string condition, int position) : base(resourceId)
        {
            Condition = condition;
            Position = position;
            ConditionParseLocation = BuildConditionParseLocation(condition, position);
            // The keys are written out literally but match the constants declared above.
            SetParameter("condition", condition);
            SetParameter("position", position.ToString(CultureInfo.InvariantCulture));
            SetParameter("conditionparselocation", ConditionParseLocation);
        }
        protected ConditionSyntaxException(Dalvovia.Utilities.Common.Exceptions.ExceptionConstants.ResourceIds resourceId, Exception innerException, string condition, int position) : base(resourceId, innerException)
        {
            Condition = condition;
            Position = position;
            ConditionParseLocation = BuildConditionParseLocation(condition, position);
            SetParameter("condition", condition);
            SetParameter("position", position.ToString(CultureInfo.InvariantCulture));
            SetParameter("conditionparselocation", ConditionParseLocation);
        }
        /// <summary>
        /// Treats position as 1-based. It copies the text before that position, then adds "--&gt;",
        /// the token found there, "&lt;--" and the rest of the input. When the token starts with
        /// punctuation, only that one character is marked, so for "a=1)" at position 4 the result
        /// is "a=1--&gt;)&lt;--". A position past the end appends "&lt;--" to the whole condition.
        /// Any exception returns the condition unmarked; for example, position 0 makes
        /// Substring(-1) throw.
        /// </summary>
        private static string BuildConditionParseLocation(string condition, int position)
        {
            try
            {
                if (position > condition.Length)
                {
                    return condition + "<--";
                }
                StringBuilder stringBuilder = new StringBuilder();
                if (position > 1)
                {
                    stringBuilder.Append(condition.Substring(0, position - 1));
                }
                TokenReader tokenReader = new TokenReader(condition.Substring(position - 1));
                stringBuilder.Append("-->");
                ValueType valueType;
                bool usedQuote;
                string text = tokenReader.Read(true, null, out valueType, out usedQuote);
                // These are the seven operator and bracket characters the parser uses as stop
                // characters for values.
                if (!string.IsNullOrEmpty(text) && (text[0] == '<' || text[0] == '>' || text[0] == '=' || text[0] == '!' || text[0] == '(' || text[0] == ')' || text[0] == ','))
                {
                    stringBuilder.Append(condition.Substring(position - 1, 1));
                    stringBuilder.Append("<--");
                    stringBuilder.Append(condition.Substring(position));
                }
                else
                {
                    stringBuilder.Append(condition.Substring(position - 1, tokenReader.CurrentPosition - 1));
                    stringBuilder.Append("<--");
                    stringBuilder.Append(tokenReader.UnparsedInput);
                }
                return stringBuilder.ToString();
            }
            catch
            {
                return condition;
            }
        }
        public string Condition { get; }
        public int Position { get; }
        public string ConditionParseLocation { get; }
    }
    /// <summary>
    /// Raised when text follows a complete condition. The "token" and "expected" placeholders are
    /// added here, while "position" and "conditionparselocation" come from the base constructor.
    /// </summary>
    public class UnexpectedTokenException : ConditionSyntaxException
    {
        public UnexpectedTokenException(string conditionParameter, int positionParameter, string tokenParameter, string expectedParameter) : base(ExceptionConstants.ResourceIds.UnexpectedToken, conditionParameter, positionParameter)
        {
            BaseDescription = "Found unexpected token \"{token}\", expected \"{expected}\" at position {position} in condition \"{conditionparselocation}\".";
            Parameters.Add("token", tokenParameter);
            Parameters.Add("expected", expectedParameter);
        }
    }
    /// <summary>
    /// Raised by ConditionName.Get for an empty, non-string or reserved-word name.
    /// </summary>
    public class MissingConditionNameException : ConditionSyntaxException
    {
        public MissingConditionNameException(string conditionParameter, int positionParameter, string tokenParameter) : base(ExceptionConstants.ResourceIds.MissingConditionName, conditionParameter, positionParameter)
        {
            BaseDescription = "Missing condition name, found \"{token}\" at position {position} in condition \"{conditionparselocation}\".";
            Parameters.Add("token", tokenParameter);
        }
    }
    /// <summary>
    /// Raised when a single value or a list item reads as empty.
    /// </summary>
    public class MissingConditionValueException : ConditionSyntaxException
    {
        public MissingConditionValueException(string conditionParameter, int positionParameter, string tokenParameter) : base(ExceptionConstants.ResourceIds.MissingConditionValue, conditionParameter, positionParameter)
        {
            BaseDescription = "Missing condition value, found \"{token}\" at position {position} in condition \"{conditionparselocation}\".";
            Parameters.Add("token", tokenParameter);
        }
    }
    /// <summary>
    /// Raised when "not", a list after "in", or a group lacks its opening bracket.
    /// </summary>
    public class MissingOpenBracketException : ConditionSyntaxException
    {
        public MissingOpenBracketException(string conditionParameter, int positionParameter, string tokenParameter) : base(ExceptionConstants.ResourceIds.MissingOpenBracket, conditionParameter, positionParameter)
        {
            BaseDescription = "Missing \"(\", found \"{token}\" at position {position} in condition \"{conditionparselocation}\".";
            Parameters.Add("token", tokenParameter);
        }
    }
    /// <summary>
    /// Raised when the closing bracket is not found where a group, "not" or an "in" list ends.
    /// </summary>
    public class MissingCloseBracketException : ConditionSyntaxException
    {
        public MissingCloseBracketException(string conditionParameter, int positionParameter, string tokenParameter) : base(ExceptionConstants.ResourceIds.MissingCloseBracket, conditionParameter, positionParameter)
        {
            BaseDescription = "Missing \")\", found \"{token}\" at position {position} in condition \"{conditionparselocation}\".";
            Parameters.Add("token", tokenParameter);
        }
    }
    /// <summary>
    /// Raised for an unknown, incomplete or missing operator after a name.
    /// </summary>
    public class MissingOperatorException : ConditionSyntaxException
    {
        public MissingOperatorException(string conditionParameter, int positionParameter, string tokenParameter) : base(ExceptionConstants.ResourceIds.MissingOperator, conditionParameter, positionParameter)
        {
            BaseDescription = "Missing operator, found \"{token}\" at position {position} in condition \"{conditionparselocation}\".";
            Parameters.Add("token", tokenParameter);
        }
    }
    /// <summary>
    /// Base of the tree built by ConditionParser. The explicit IXmlSerializable members forward to
    /// internal abstract methods, so XmlSerializer and the parser's XML overload share one
    /// read/write path. GetSchema returns null, so no schema is supplied.
    /// </summary>
    abstract class ConditionTreeNode : IXmlSerializable
    {
        protected ConditionTreeNode()
        {
        }
        System.Xml.Schema.XmlSchema IXmlSerializable.GetSchema()
        {
            return null;
        }
        void IXmlSerializable.ReadXml(XmlReader reader)
        {
            ReadXml(reader);
        }
        void IXmlSerializable.WriteXml(XmlWriter writer)
        {
            WriteXml(writer);
        }
        internal abstract bool Evaluate(ProductDefinition productDefinition);

        internal abstract void ReadXml(XmlReader reader);

        internal abstract void WriteXml(XmlWriter writer);

        internal abstract void ExtendFeatureReport(FeatureReport featureReport);
    }
    /// <summary>
    /// Ordered list of values for an "in" expression. Duplicates are kept, and Contains relies on
    /// ConditionValue's own equality.
    /// </summary>
    class ConditionValues : IXmlSerializable
    {
        private List<ConditionValue> _conditionValues = new List<ConditionValue>();
        internal ConditionValues()
        {
        }
        /// <summary>
        /// Formats each value with the item format and appends the separator after each one. Trim
        /// then removes any of the separator's characters from both ends, not the separator string
        /// as a unit.
        /// </summary>
        public override string ToString()
        {
            string text = string.Empty;
            foreach (ConditionValue conditionValue in _conditionValues)
            {
                text += string.Format(CultureInfo.InvariantCulture, Invariant.ConditionTreeNodeXml_InExpressionItem, conditionValue);
                text += Invariant.ConditionTreeNodeXml_InExpressionSeparator;
            }
            return text.Trim(Invariant.ConditionTreeNodeXml_InExpressionSeparator.ToCharArray());
        }
        internal bool Contains(ConditionValue conditionValue)
        {
            return _conditionValues.Contains(conditionValue);
        }
        internal void Add(ConditionValue conditionValue)
        {
            _conditionValues.Add(conditionValue);
        }
        /// <summary>
        /// Writes a "conditionvalues" wrapper element, and each value writes its own element inside
        /// it.
        /// </summary>
        internal void WriteXml(XmlWriter writer)
        {
            writer.WriteStartElement("conditionvalues");
            foreach (ConditionValue conditionValue in _conditionValues)
            {
                conditionValue.WriteXml(writer);
            }
            writer.WriteEndElement();
        }
        /// <summary>
        /// Each ConditionValue.ReadXml call must move the reader past its element; the loop stops
        /// at the first element that is not "conditionvalue".
        /// </summary>
        internal void ReadXml(XmlReader reader)
        {
            reader.ReadStartElement("conditionvalues");
            while (reader.IsStartElement("conditionvalue"))
            {
                ConditionValue item = new ConditionValue();
                item.ReadXml(reader);
                _conditionValues.Add(item);
            }
            reader.ReadEndElement();
        }
        /// <summary>
        /// A public GetEnumerator is enough for foreach to work on this type, even though it does
        /// not implement IEnumerable.
        /// </summary>
        public IEnumerator<ConditionValue> GetEnumerator()
        {
            return _conditionValues.GetEnumerator();
        }
        System.Xml.Schema.XmlSchema IXmlSerializable.GetSchema()
        {
            return null;
        }
        void IXmlSerializable.ReadXml(XmlReader reader)
        {
            ReadXml(reader);
        }
        void IXmlSerializable.WriteXml(XmlWriter writer)
        {
            WriteXml(writer);
        }
    }
    static class Converter
    {
        /// <summary>
        /// Example: ToQuotedString(", ", new char[] {'a', 'b'}) --&gt; "\"a\", \"b\""
        /// </summary>
        public static string ToQuotedString(string separator, char[] charArray)
        {
            StringBuilder stringBuilder = new StringBuilder();
            foreach (char value in charArray)
            {
                // The separator goes only between items, so an empty array gives an empty string
                // and a single item gets no separator.
                if (stringBuilder.Length > 0)
                {
                    stringBuilder.Append(separator);
                }
                stringBuilder.Append("\"" + value + "\"");
            }
            return stringBuilder.ToString();
        }
    }
    /// <summary>
    /// Extension methods that turn stored names into enum values, ignoring case through
    /// ToLowerInvariant.
    /// </summary>
    static class Enumerations
    {
        /// <summary>
        /// Unknown text throws ArgumentOutOfRangeException naming the parameter "value"; a null
        /// string throws from ToLowerInvariant instead.
        /// </summary>
        public static ValueType ToValueType(this string value)
        {
            switch (value.ToLowerInvariant())
            {
                case "stringvalue":
                    return ValueType.StringValue;
                case "numbervalue":
                    return ValueType.NumberValue;
                case "decimalnumbervalue":
                    return ValueType.DecimalNumberValue;
                case "versionnumbervalue":
                    return ValueType.VersionNumberValue;
                default:
                    throw new ArgumentOutOfRangeException("value", "Unknown " + nameof(ValueType) + " '" + value + "' was requested.");
            }
        }
        /// <summary>
        /// Accepts only the spelled-out operator names, such as "greaterorequal", not symbols like
        /// "&gt;="; anything else throws ArgumentOutOfRangeException.
        /// </summary>
        public static ConditionOperator ToConditionOperator(this string value)
        {
            switch (value.ToLowerInvariant())
            {
                case "equal":
                    return ConditionOperator.Equal;
                case "notequal":
                    return ConditionOperator.NotEqual;
                case "less":
                    return ConditionOperator.Less;
                case "greater":
                    return ConditionOperator.Greater;
                case "lessorequal":
                    return ConditionOperator.LessOrEqual;
                case "greaterorequal":
                    return ConditionOperator.GreaterOrEqual;
                case "in":
                    return ConditionOperator.In;
                default:
                    throw new ArgumentOutOfRangeException("Unknown " + nameof(ConditionOperator) + " '" + value + "' was requested.");
            }
        }
    }
}
