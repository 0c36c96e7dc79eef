using System;
using System.Collections;
using System.Collections.Generic;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.Utilities.Common;
using Dalvovia.Utilities.Common.Exceptions;
using Dalvovia.RalreRa.Core.Identity;

namespace Dalvovia.RalreRa.BorderControl.Helpers
{
    /// <summary>
    /// Adds False/0/null checks before delivering requirement conform parameters
    /// </summary>
    public class StringParser : IStringParser
    {
        /// <summary>
        /// Parse the inputted long list into a standardized long list
        /// </summary>
        /// <param name="objectName">The method parameter name for which this value is parsed to give better exception information.</param>
        /// <param name="longList">The list of long that needs to be standardized.</param>
        /// <param name="allowEmptyList">A boolean indicating if an empty list is allowed.</param>
        /// <returns> A list of long that is standardized.</returns>
        public static UniqueLongList ParseLongList(string objectName, IList<long> longList, bool allowEmptyList)
        {
            // The static entry point routes through the explicit interface implementation so
            // static callers and interface callers share one code path.
            return ((IStringParser)new StringParser()).ParseLongList(objectName, longList, allowEmptyList);
        }
        /// <summary>
        /// A null list and an empty list are treated alike: both throw when allowEmptyList is false
        /// and both yield an empty UniqueLongList when it is true.
        /// </summary>
        UniqueLongList IStringParser.ParseLongList(string objectName, IList<long> longList, bool allowEmptyList)
        {
            var retval = new UniqueLongList();

            if (longList == null)
            {
                if (!allowEmptyList)
                {
                    throw new RequiredParameterNotFoundException(objectName, string.Empty);
                }
            }
            else
            {
                if (longList.Count == 0)
                {
                    if (!allowEmptyList)
                    {
                        throw new RequiredParameterNotFoundException(objectName, string.Empty);
                    }
                }
                else
                {
                    foreach (var longValue in longList)
                    {
                        // Values are copied in their original order; any dropping of duplicates is
                        // left to UniqueLongList.
                        retval.Add(longValue);
                    }
                }
            }
            return retval;
        }
        /// <summary>
        /// Parse the inputted string-separated long list into a standardized long list, this is a wrapper to help with webservices and operations changing long list to string
        /// </summary>
        /// <param name="objectName">The method parameter name for which this value is parsed to give better exception information.</param>
        /// <param name="longList">The long distilled into a string.</param>
        /// <param name="allowEmptyList">A boolean indicating if an empty list is allowed.</param>
        /// <returns> A list of long that is standardized.</returns>
        public static UniqueLongList ParseLongList(string objectName, string longList, bool allowEmptyList)
        {
            UniqueLongList retval = new UniqueLongList();

            // A null input becomes an empty string and surrounding whitespace is removed, so " "
            // counts as empty for the check that follows.
            string standardizedString = NormalizeString(longList, true);
            AllowEmptyCheck(objectName, standardizedString, allowEmptyList);

            if (standardizedString != string.Empty)
            {
                // Each piece is trimmed again before conversion, so "1, 2" still yields 1 and 2
                // when the separator is ",".
                foreach (String splitLong in SplitArray(standardizedString))
                {
                    try
                    {
                        retval.Add(IshConverter.ToLong("Value", NormalizeString(splitLong, true)));
                    }
                    catch (Exception ex)
                    {
                        // The exception reports the whole input string, not only the piece that
                        // failed, with the converter's message as the reason.
                        throw new InvalidParameterException(objectName, longList, ex.Message);
                    }
                }
            }

            return retval;
        }

        /// <summary>
        /// Parse the inputted translated string-separated StringList list into an ish standardized StringList
        /// </summary>
        /// <param name="objectName">The method parameter name for which this value is parsed to give better exception information.</param>
        /// <param name="stringList">The list of strings that needs to be standardized.</param>
        /// <param name="allowEmptyList">A boolean indicating if an empty list is allowed.</param>
        /// <param name="trimValue">True to set the StringList trim.</param>
        /// <returns> An ish standardized StringList.</returns>
        public static UniqueStringList ParseStringList(string objectName, string stringList, bool allowEmptyList, bool trimValue = true)
        {
            UniqueStringList retval = new UniqueStringList();

            // With trimValue false, a value of only spaces is not empty and passes the empty
            // check.
            string standardStringList = NormalizeString(stringList, trimValue);
            AllowEmptyCheck(objectName, standardStringList, allowEmptyList);

            if (standardStringList != string.Empty)
            {
                foreach (String splitString in SplitArray(standardStringList))
                {
                    // Empty pieces between two separators are kept as empty strings; with
                    // separator "," the input "a,,b" adds "a", "" and "b".
                    retval.Add(NormalizeString(splitString, trimValue));
                }
            }
            return retval;
        }
        /// <summary>
        /// Parse the inputted StringList into a standardized string list
        /// </summary>
        /// <param name="objectName">The method parameter name for which this value is parsed to give better exception information.</param>
        /// <param name="stringList">The list of string that needs to be standardized.</param>
        /// <param name="allowEmptyList">A boolean indicating if an empty list is allowed.</param>
        /// <param name="trimValue">True to set the StringList trim.</param>
        /// <returns> A list of string that is standardized.</returns>
        public static UniqueStringList ParseStringList(string objectName, IList<string> stringList, bool allowEmptyList,
            bool trimValue = true)
        {
            return ((IStringParser)new StringParser()).ParseStringList(objectName, stringList, allowEmptyList, trimValue);
        }
        UniqueStringList IStringParser.ParseStringList(string objectName, IList<string> stringList,
            bool allowEmptyList, bool trimValue)
        {
            var retval = new UniqueStringList();

            if (stringList == null)
            {
                if (!allowEmptyList)
                {
                    throw new RequiredParameterNotFoundException(objectName, string.Empty);
                }
            }
            else
            {
                // An empty list throws only when allowEmptyList is false; otherwise the result is
                // empty.
                if (stringList.Count == 0)
                {
                    if (!allowEmptyList)
                    {
                        throw new RequiredParameterNotFoundException(objectName, string.Empty);
                    }
                }
                else if (stringList.Count == 1)
                {
                    retval.Add(ParseString(objectName, stringList[0], allowEmptyList, trimValue));
                }
                else
                {
                    // With two or more items every item must be non-empty, whatever allowEmptyList
                    // says.
                    foreach (string StringValue in stringList)
                    {
                        retval.Add(ParseString(objectName, StringValue, false, trimValue));
                    }
                }
            }
            return retval;
        }

        /// <summary>
        /// Parse a string-separated ISH type list to a list of normalized IshTypes.
        /// </summary>
        /// <param name="objectName">The parameter name in which ishTypeList was provided</param>
        /// <param name="ishTypeList">An .Net list of strings representing each a to be interpreted IshType</param>
        /// <param name="allowEmptyList">Flag to allow or not allow empty ishtype lists.</param>
        public static UniqueList<IshType> ParseIshTypeList(string objectName, string ishTypeList, bool allowEmptyList)
        {
            // Splitting and trimming happen first, so each IshType receives an already trimmed
            // string.
            var ishTypeStringList = ParseStringList(objectName, ishTypeList, allowEmptyList, true);
            return ParseIshTypeList(objectName, ishTypeStringList);
        }
        /// <summary>
        /// Parse a string list to a list of normalized IshTypes.
        /// </summary>
        /// <param name="objectName">The parameter name in which ishTypeList was provided</param>
        /// <param name="ishTypeList">An .Net list of strings representing each a to be interpreted IshType</param>
        /// <param name="allowEmptyList">Flag to allow or not allow empty ishtype lists.</param>
        public static UniqueList<IshType> ParseIshTypeList(string objectName, List<string> ishTypeList, bool allowEmptyList)
        {
            var ishTypeStringList = ParseStringList(objectName, ishTypeList, allowEmptyList, true);
            return ParseIshTypeList(objectName, ishTypeStringList);
        }
        /// <summary>
        /// Turn a UniqueStringList of ishtypestring to a typed and hence translated IshTypeList.
        /// </summary>
        /// <param name="objectName">The argument name from which the parsing occurs, noise in exceptions.</param>
        /// <param name="ishTypeList">The special UniqueStringList that mimic an element of Ish field of a feature map.</param>
        /// <remarks>No projectFeatureMap available.</remarks>
        private static UniqueList<IshType> ParseIshTypeList(string objectName, UniqueStringList ishTypeList)
        {
            UniqueList<IshType> retval = new UniqueList<IshType>();
            foreach (string ishTypeString in ishTypeList)
            {
                // Each string is handed to the IshType constructor, which receives objectName for
                // its errors; no project feature map is passed.
                retval.Add(new IshType(objectName, ishTypeString, false, null));
            }
            return retval;
        }

        /// <summary>
        /// Parse the inputted string into an ish standardized string
        /// </summary>
        /// <param name="objectName">The method parameter name for which this value is parsed to give better exception information.</param>
        /// <param name="stringValue">The string that needs to be standardized.</param>
        /// <param name="allowEmpty">A boolean indicating if an empty string is allowed.</param>
        /// <param name="trimValue">True to set the string trim.</param>
        /// <returns> A string that is ish standardized.</returns>
        public static string ParseString(string objectName, string stringValue, bool allowEmpty, bool trimValue = true)
        {
            string retval = NormalizeString(stringValue, trimValue);
            AllowEmptyCheck(objectName, retval, allowEmpty);
            return retval;
        }

        /// <summary>
        /// Parse the inputted long into an ish standardized long
        /// </summary>
        /// <param name="objectName">The method parameter name for which this value is parsed to give better exception information.</param>
        /// <param name="numericValue">The long that needs to be standardized.</param>
        /// <param name="allowEmpty">A boolean indicating if an empty string is allowed.</param>
        /// <returns> A long that is ish standardized.</returns>
        public static long ParseLong(string objectName, string numericValue, bool allowEmpty)
        {
            string standard = NormalizeString(numericValue, true);
            AllowEmptyCheck(objectName, standard, allowEmpty);

            // An allowed empty value comes back as 0, so callers cannot tell it apart from an
            // explicit "0".
            if (standard == string.Empty)
            {
                return 0;
            }
            try
            {
                return IshConverter.ToLong("Value", standard);
            }
            catch (Exception ex)
            {
                // The exception carries the raw input, not the trimmed one.
                throw new InvalidParameterException(objectName, numericValue, ex.Message);
            }
        }

        /// <summary>
        /// Parse the inputted string into an ish standardized DateTime
        /// </summary>
        /// <param name="objectName">The method parameter name for which this value is parsed to give better exception information.</param>
        /// <param name="dateTimeValue">The string that needs to be converted to a nullable DateTime.</param>
        /// <param name="allowEmpty">A boolean indicating if an empty string is allowed.</param>
        /// <returns> A nullable DateTime that is ish standardized.</returns>
        public static DateTime? ParseDateTime(string objectName, string dateTimeValue, bool allowEmpty = false)
        {
            string standard = NormalizeString(dateTimeValue, true);
            AllowEmptyCheck(objectName, standard, allowEmpty);

            if (standard == string.Empty)
            {
                // An allowed empty value returns null instead of a default date.
                return null;
            }
            try
            {
                return ConvertToDateTime(standard);
            }
            catch (Exception ex)
            {
                throw new InvalidParameterException(objectName, dateTimeValue, ex.Message);
            }
        }

        /// <summary>
        /// Parse the inputted string into an ish standardized list of DateTime
        /// </summary>
        /// <param name="objectName">The method parameter name for which this value is parsed to give better exception information.</param>
        /// <param name="dateTimeList">The string that needs to be converted to a list of DateTime.</param>
        /// <param name="allowEmptyList">A boolean indicating if an empty string is allowed.</param>
        /// <returns> A list of DateTime that is ish standardized.</returns>
        public static List<DateTime> ParseDateTimeList(string objectName, string dateTimeList, bool allowEmptyList)
        {
            string standard = NormalizeString(dateTimeList, true);
            AllowEmptyCheck(objectName, standard, allowEmptyList);
            var dateTimes = new List<DateTime>();
            if (standard != string.Empty)
            {
                foreach (string splitString in SplitArray(standard))
                {
                    try
                    {
                        // ConvertToDateTime trims each piece itself, so no trimming is needed
                        // here.
                        dateTimes.Add(ConvertToDateTime(splitString));
                    }
                    catch (Exception ex)
                    {
                        throw new InvalidParameterException(objectName, dateTimeList, ex.Message);
                    }
                }
            }
            return dateTimes;
        }

        /// <summary>
        /// Parse the inputted string into an ish standardized decimal
        /// </summary>
        /// <param name="objectName">The method parameter name for which this value is parsed to give better exception information.</param>
        /// <param name="decimalValue">The string that needs to be converted to a nullable decimal.</param>
        /// <param name="allowEmpty">A boolean indicating if an empty string is allowed.</param>
        /// <returns> A nullable decimal that is ish standardized.</returns>
        public static decimal? ParseDecimal(string objectName, string decimalValue, bool allowEmpty = false)
        {
            string standard = NormalizeString(decimalValue, true);
            AllowEmptyCheck(objectName, standard, allowEmpty);

            if (standard == string.Empty)
            {
                return null;
            }
            try
            {
                // Separators come from the current Authorization, so "1.234,5" is read as 1234.5
                // only when the decimal separator is "," and the group separator is ".".
                return IshConverter.ToDecimal(standard, Authorization.Current.NumberDecimalSeparator, Authorization.Current.NumberGroupSeparator);
            }
            catch (Exception ex)
            {
                throw new InvalidParameterException(objectName, decimalValue, ex.Message);
            }
        }

        /// <summary>
        /// Parse the inputted string into an ish standardized list of decimal
        /// </summary>
        /// <param name="objectName">The method parameter name for which this value is parsed to give better exception information.</param>
        /// <param name="decimalList">The string that needs to be converted to a list of decimal.</param>
        /// <param name="allowEmptyList">A boolean indicating if an empty string is allowed.</param>
        /// <returns> A list of decimal that is ish standardized.</returns>
        public static List<decimal> ParseDecimalList(string objectName, string decimalList, bool allowEmptyList)
        {
            string standard = NormalizeString(decimalList, true);
            AllowEmptyCheck(objectName, standard, allowEmptyList);

            var decimals = new List<decimal>();
            if (standard != string.Empty)
            {
                foreach (string splitString in SplitArray(standard))
                {
                    try
                    {
                        decimals.Add(IshConverter.ToDecimal(NormalizeString(splitString, true), Authorization.Current.NumberDecimalSeparator, Authorization.Current.NumberGroupSeparator));
                    }
                    catch (Exception ex)
                    {
                        throw new InvalidParameterException(objectName, decimalList, ex.Message);
                    }
                }
            }
            return decimals;
        }

        private static string[] SplitArray(string list)
        {
            // The separator is read from Authorization.Current on every call.
            string separator = Authorization.Current.MultiValueSeparator;

            // When the separator is absent the whole string is a single element; Split with
            // StringSplitOptions.None keeps empty entries.
            if (list.Contains(separator))
            {
                return list.Split(new[] { separator }, StringSplitOptions.None);
            }
            else
            {
                return new[] { list };
            }
        }

        /// <summary>
        /// Null always becomes an empty string, so callers after this point never see null.
        /// </summary>
        private static string NormalizeString(string value, bool trimValue)
        {
            string retval = value;

            if (retval == null)
            {
                retval = string.Empty;
            }

            if (trimValue)
            {
                return retval.Trim();
            }

            return retval;
        }

        private static void AllowEmptyCheck(string objectName, string value, bool allowEmpty)
        {
            // Uses ordinal equality with the empty string; whitespace only counts as empty when
            // the value was trimmed first.
            if (value == string.Empty && !allowEmpty)
            {
                throw new RequiredParameterNotFoundException(objectName, string.Empty);
            }
        }

        private static DateTime ConvertToDateTime(string dateTimeValue)
        {
            // Both the full date-time format and the short date format of the current
            // Authorization are passed to the converter.
            return IshConverter.ToDateTime(NormalizeString(dateTimeValue, true), Authorization.Current.InputDateTimeFormat, Authorization.Current.InputShortDateFormat);
        }
    }
}
