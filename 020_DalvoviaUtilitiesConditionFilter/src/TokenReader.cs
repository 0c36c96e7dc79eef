using System;
using System.Globalization;

namespace Dalvovia.Utilities.ConditionFilter
{
    /// <summary>
    /// Reads a condition text token by token. Positions are 1-based, so the first character of
    /// the input is at position 1. White space only separates tokens and is never part of an
    /// unquoted token.
    /// </summary>
    internal class TokenReader
    {
        #region Private constants

        private const char Quote = '\'';

        #endregion

        #region Private fields

        private readonly string _input;
        private int _index;

        #endregion

        #region Constructors and destructor

        /// <summary>
        /// A null input is read as an empty one.
        /// </summary>
        internal TokenReader(string input)
        {
            _input = input ?? string.Empty;
            _index = 0;
        }

        #endregion

        #region Properties

        /// <summary>
        /// The whole text given to the reader.
        /// </summary>
        internal string Input
        {
            get { return _input; }
        }

        /// <summary>
        /// Position of the next character to read. After reading n characters it is n + 1.
        /// </summary>
        internal int CurrentPosition
        {
            get { return _index + 1; }
        }

        /// <summary>
        /// Position of the next character that is not white space, without moving the reader.
        /// At the end of the input it is the length of the input plus one.
        /// </summary>
        internal int CurrentPositionAfterWhiteSpace
        {
            get { return SkipWhiteSpace(_index) + 1; }
        }

        /// <summary>
        /// The part of the input that has not been read yet.
        /// </summary>
        internal string UnparsedInput
        {
            get { return _input.Substring(_index); }
        }

        /// <summary>
        /// True when nothing but white space is left, so trailing blanks do not count as input.
        /// </summary>
        internal bool EndOfInput
        {
            get { return SkipWhiteSpace(_index) >= _input.Length; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Reads the next token and moves past it.
        /// </summary>
        /// <param name="allowQuote">When true, a token that starts with a single quote is read up to its closing quote, "''" standing for one quote; the quotes are not part of the result; a quote that is not closed throws a FormatException. An unquoted token then also ends before a quote.</param>
        /// <param name="unAllowedChars">Characters that end an unquoted token, besides white space. Null means only white space ends it.</param>
        /// <param name="valueType">The kind of value the token holds. A quoted token is always a string.</param>
        /// <param name="usedQuote">True when the token was quoted.</param>
        /// <returns>The token, or an empty string when the next character cannot start one.</returns>
        internal string Read(bool allowQuote, char[] unAllowedChars, out ValueType valueType, out bool usedQuote)
        {
            int end;
            string token = ReadToken(_index, allowQuote, unAllowedChars, int.MaxValue, out end, out valueType, out usedQuote);
            _index = end;
            return token;
        }

        /// <summary>
        /// Reads the next token like Read, but at most maximumLength characters of it, and leaves
        /// the reader where it is.
        /// </summary>
        internal string Peek(bool allowQuote, char[] unAllowedChars, int maximumLength, out ValueType valueType, out bool usedQuote)
        {
            int end;
            return ReadToken(_index, allowQuote, unAllowedChars, maximumLength, out end, out valueType, out usedQuote);
        }

        /// <summary>
        /// Moves past the white space and the given text when the input continues with that text.
        /// Otherwise the reader does not move and false is returned.
        /// </summary>
        internal bool Skip(string text, bool ignoreCase)
        {
            int start = SkipWhiteSpace(_index);
            if (string.IsNullOrEmpty(text) || start + text.Length > _input.Length)
            {
                return false;
            }
            StringComparison comparison = ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal;
            if (string.Compare(_input, start, text, 0, text.Length, comparison) != 0)
            {
                return false;
            }
            _index = start + text.Length;
            return true;
        }

        /// <summary>
        /// The token near the current position, for error messages, without moving the reader.
        /// Offset 0 gives the token that starts at the next character that is not white space;
        /// a bracket, comma or operator character is given on its own. At the end of the input
        /// the result is empty.
        /// </summary>
        internal string Nearby(int offset)
        {
            int start = SkipWhiteSpace(_index) + offset;
            if (start < 0 || start >= _input.Length)
            {
                return string.Empty;
            }
            if (IsSpecialChar(_input[start]))
            {
                return _input.Substring(start, 1);
            }
            int end = start;
            while (end < _input.Length && !char.IsWhiteSpace(_input[end]) && !IsSpecialChar(_input[end]))
            {
                end++;
            }
            return _input.Substring(start, end - start);
        }

        /// <summary>
        /// The kind of value a text holds: digits only give a number, digits with one dot a
        /// decimal number, digits with two or more dots a version number, anything else a string.
        /// </summary>
        internal static ValueType ToValueType(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return ValueType.StringValue;
            }
            int separators = 0;
            bool lastWasDigit = false;
            foreach (char character in text)
            {
                if (character >= '0' && character <= '9')
                {
                    lastWasDigit = true;
                }
                else if (character == Constants.VersionNumberSeparator && lastWasDigit)
                {
                    separators++;
                    lastWasDigit = false;
                }
                else
                {
                    return ValueType.StringValue;
                }
            }
            if (!lastWasDigit)
            {
                return ValueType.StringValue;
            }
            switch (separators)
            {
                case 0:
                    long number;
                    return long.TryParse(text, NumberStyles.None, CultureInfo.InvariantCulture, out number) ? ValueType.NumberValue : ValueType.StringValue;
                case 1:
                    return ValueType.DecimalNumberValue;
                default:
                    return ValueType.VersionNumberValue;
            }
        }

        #endregion

        #region Private methods

        private string ReadToken(int index, bool allowQuote, char[] unAllowedChars, int maximumLength, out int end, out ValueType valueType, out bool usedQuote)
        {
            int start = SkipWhiteSpace(index);
            valueType = ValueType.StringValue;
            usedQuote = false;
            end = start;
            if (start >= _input.Length || maximumLength <= 0)
            {
                return string.Empty;
            }

            if (allowQuote && _input[start] == Quote)
            {
                // A quoted token runs to the first single quote that is not doubled.
                usedQuote = true;
                System.Text.StringBuilder value = new System.Text.StringBuilder();
                int position = start + 1;
                while (true)
                {
                    if (position >= _input.Length)
                    {
                        throw new FormatException("The quote at position " + (start + 1).ToString(CultureInfo.InvariantCulture) + " is not closed in condition \"" + _input + "\".");
                    }
                    if (_input[position] == Quote)
                    {
                        if (position + 1 < _input.Length && _input[position + 1] == Quote)
                        {
                            value.Append(Quote);
                            position += 2;
                            continue;
                        }
                        position++;
                        break;
                    }
                    value.Append(_input[position]);
                    position++;
                }
                end = position;
                string quoted = value.ToString();
                return quoted.Length > maximumLength ? quoted.Substring(0, maximumLength) : quoted;
            }

            int current = start;
            while (current < _input.Length && current - start < maximumLength)
            {
                char character = _input[current];
                if (char.IsWhiteSpace(character) || (allowQuote && character == Quote) || (unAllowedChars != null && Array.IndexOf(unAllowedChars, character) >= 0))
                {
                    break;
                }
                current++;
            }
            end = current;
            string token = _input.Substring(start, current - start);
            valueType = ToValueType(token);
            return token;
        }

        private int SkipWhiteSpace(int index)
        {
            while (index < _input.Length && char.IsWhiteSpace(_input[index]))
            {
                index++;
            }
            return index;
        }

        private static bool IsSpecialChar(char character)
        {
            return character == '<' || character == '>' || character == '=' || character == '!' || character == '(' || character == ')' || character == ',';
        }

        #endregion
    }
}
