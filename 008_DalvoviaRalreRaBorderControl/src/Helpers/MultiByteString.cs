/*
 * Culture-aware search, equality, split and counting helpers for strings. Every comparison uses
 * the current culture and ignores full-width versus half-width forms and hiragana versus katakana.
 * The search methods slide a window the length of the pattern over the input and compare each
 * substring, so a match always has the same UTF-16 length as the pattern. A null or empty input
 * gives -1, an empty array or 0, while a null or empty pattern throws ArgumentNullException.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Dalvovia.RalreRa.BorderControl.Helpers
{
    internal static class MultiByteString
    {
        /// <summary>
        /// Compares two strings in a multi-byte string cultural setting.
        /// </summary>
        /// <param name="strA">The first string to compare.</param>
        /// <param name="strB">The second string to compare.</param>
        /// <returns>0 if equal.</returns>
        private static int Compare(string strA, string strB)
        {
            // With these options a full-width "Ａ" compares equal to "A", and hiragana equals the
            // matching katakana; the result also depends on the current thread culture.
            return string.Compare(strA, strB, CultureInfo.CurrentCulture, CompareOptions.IgnoreWidth | CompareOptions.IgnoreKanaType);
        }

        internal static Boolean Contains(String str, String find)
        {
            return IndexOf(str, find) != -1;
        }

        internal static Boolean Equals(String strA, String strB)
        {
            return Compare(strA, strB) == 0;
        }

        internal static Int32 IndexOf(String str, String find)
        {
            return IndexOf(str, find, 0);
        }

        internal static Int32 IndexOf(String str, String find, Int32 startIndex)
        {
            if (String.IsNullOrEmpty(str))
            {
                return -1;
            }
            if (String.IsNullOrEmpty(find))
            {
                throw new ArgumentNullException("find");
            }
            var thisLen = find.Length;
            // The window stops at the last position where the pattern fits: a length 5 string with
            // a length 2 pattern checks i = 0 to 3, and a startIndex past that range returns -1.
            for (var i = startIndex; i < str.Length - thisLen + 1; i++)
            {
                if (Compare(str.Substring(i, thisLen), find) == 0)
                {
                    return i;
                }
            }
            return -1;
        }

        internal static String[] Split(String str, String separator, StringSplitOptions splitOptions)
        {
            var matches = new List<String>();
            if (String.IsNullOrEmpty(str))
            {
                return matches.ToArray();
            }
            if (String.IsNullOrEmpty(separator))
            {
                throw new ArgumentNullException("separator");
            }
            var separatorLen = separator.Length;
            var matchStart = 0;
            int index;
            // On a match the index jumps past the separator, so matches never overlap; otherwise
            // it moves by one.
            for (index = 0; index < str.Length - separatorLen + 1;)
            {
                if (Compare(str.Substring(index, separatorLen), separator) == 0)
                {
                    var noSplitString = str.Substring(matchStart, index - matchStart);
                    // For "a,,b" split on ",", this keeps "a", "" and "b", while
                    // RemoveEmptyEntries drops the "".
                    if ((splitOptions != StringSplitOptions.RemoveEmptyEntries) || !String.IsNullOrEmpty(noSplitString))
                    {
                        matches.Add(noSplitString);
                    }
                    index += separatorLen;
                    matchStart = index;
                    continue;
                }
                index++;
            }
            // Left overs
            if (matchStart <= str.Length)
            {
                // The tail after the last separator is added as well, so "a," yields "a" and ""
                // unless empty entries are removed.
                var splitString = str.Substring(matchStart, str.Length - matchStart);
                if ((splitOptions != StringSplitOptions.RemoveEmptyEntries) || !String.IsNullOrEmpty(splitString))
                {
                    matches.Add(splitString);
                }
            }
            return matches.ToArray();
        }

        internal static Int32 NoOfMatchingOccurrences(String str, String find)
        {
            if (String.IsNullOrEmpty(str))
            {
                return 0;
            }
            if (String.IsNullOrEmpty(find))
            {
                throw new ArgumentNullException("find");
            }
            var matchingOccurrences = 0;
            var thisLen = find.Length;
            // The window moves by one even after a match, so overlapping matches count: "aaa" with
            // "aa" gives 2, while Split treats the same text as one separator.
            for (var i = 0; i < str.Length - thisLen + 1; i++)
            {
                if (Compare(str.Substring(i, thisLen), find) == 0)
                {
                    matchingOccurrences++;
                }
            }
            return matchingOccurrences;
        }
    }
}
