using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Dalvovia.RalreRa.API.ClientModels.Serialization;

namespace Dalvovia.RalreRa.API.ClientModels
{
    #region IshType converters
    /// <summary>
    /// Converts between the string and ISHType enum representation.
    /// </summary>
    public class IshTypeConverter : ValueConverterBase
    {
        /// <summary>
        /// Converts the string representation to the ISHType enum. Returns true when the conversion succeed, false otherwise.
        /// </summary>
        public override bool TryConvert(string value, out object convertedValue)
        {
            // On failure the out value is the boxed integer 0, not an ISHType, so callers must
            // check the return value before using it.
            convertedValue = 0;

            // Unlike the other enum converters this parse is case-sensitive, so "ishmodule" fails
            // where "ISHModule" succeeds; Enum.TryParse also accepts numeric strings such as "3",
            // even when they match no named member.
            if (Enum.TryParse(value, out ISHType enumValue))
            {
                convertedValue = enumValue;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Converts the ISHType enum value to the string representation. Returns true when the conversion succeed, false otherwise.
        /// </summary>
        public override bool TryConvertBack(object value, out string convertedValue)
        {
            convertedValue = String.Empty;

            if (value is ISHType)
            {
                // Writes the enum member name as is, so the round trip with TryConvert keeps the
                // exact casing.
                convertedValue = value.ToString();
                return true;
            }

            return false;
        }
    }
    #endregion

    #region IshValueType converters
    /// <summary>
    /// Converts between the string and IshValueType enum representation.
    /// </summary>
    public class IshValueTypeConverter : ValueConverterBase
    {
        /// <summary>
        /// Converts the string representation to the IshValueType enum. Returns true when the conversion succeed, false otherwise.
        /// </summary>
        public override bool TryConvert(string value, out object convertedValue)
        {
            convertedValue = 0;

            // Case-insensitive parse, so "string" and "STRING" both map to the same member;
            // numeric strings are accepted as well.
            if (Enum.TryParse(value, true, out IshValueType enumValue))
            {
                convertedValue = enumValue;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Converts the IshValueType enum value to the string representation. Returns true when the conversion succeed, false otherwise.
        /// </summary>
        public override bool TryConvertBack(object value, out string convertedValue)
        {
            convertedValue = String.Empty;

            if (value is IshValueType)
            {
                var valueType = (IshValueType)value;
                // Writes the member name in its declared casing, which may differ from the casing
                // read in.
                convertedValue = valueType.ToString();
                return true;
            }

            return false;
        }
    }
    #endregion

    #region IshLevel converters
    /// <summary>
    /// Converts between the string and IshLevel enum representation.
    /// </summary>
    public class IshLevelConverter : ValueConverterBase
    {
        /// <summary>
        /// Converts the string representation to the IshLevel enum. Returns true when the conversion succeed, false otherwise.
        /// </summary>
        public override bool TryConvert(string value, out object convertedValue)
        {
            convertedValue = 0;

            // Case-insensitive, matching the reader for IshValueType.
            if (Enum.TryParse(value, true, out IshLevel enumValue))
            {
                convertedValue = enumValue;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Converts the IshLevel enum value to the string representation. Returns true when the conversion succeed, false otherwise.
        /// </summary>
        public override bool TryConvertBack(object value, out string convertedValue)
        {
            convertedValue = String.Empty;

            if (value is IshLevel)
            {
                var valueType = (IshLevel)value;
                convertedValue = valueType.ToString();
                return true;
            }

            return false;
        }
    }
    #endregion

    #region IshOperator converters
    /// <summary>
    /// Converts between the string and IshOperator enum representation.
    /// </summary>
    public class IshOperatorConverter : ValueConverterBase
    {
        /// <summary>
        /// Converts the string representation to the IshOperator enum. Returns true when the conversion succeed, false otherwise.
        /// </summary>
        public override bool TryConvert(string value, out object convertedValue)
        {
            convertedValue = 0;

            // Case-insensitive, so the lower-case names written by TryConvertBack parse back to
            // the same member.
            if (Enum.TryParse(value, true, out IshOperator enumValue))
            {
                convertedValue = enumValue;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Converts the IshOperator enum value to the string representation. Returns true when the conversion succeed, false otherwise.
        /// </summary>
        public override bool TryConvertBack(object value, out string convertedValue)
        {
            convertedValue = String.Empty;

            if (value is IshOperator)
            {
                // Operators are written in lower case, unlike the other enum converters; for a
                // member named "Equal" this gives "equal".
                convertedValue = value.ToString().ToLowerInvariant();
                return true;
            }

            return false;
        }
    }
    #endregion

    #region Boolean (True/False) converters
    /// <summary>
    /// Converts between an upper case string of "TRUE" or "FALSE" and the non-nullable .NET Boolean type.
    /// </summary>
    public class BooleanConverter : ValueConverterBase
    {
        /// <summary>
        /// Converts the string representation to the Boolean enum. Returns true when the conversion succeed, false otherwise.
        /// </summary>
        public override bool TryConvert(string value, out object convertedValue)
        {
            // Exact match only: "True", "true" or " TRUE" fail and leave false as the out value.
            switch (value)
            {
                case "TRUE":
                    convertedValue = true;
                    return true;
                case "FALSE":
                    convertedValue = false;
                    return true;
                default:
                    convertedValue = false;
                    return false;
            }
        }


        /// <summary>
        /// Converts the Boolean enum value to the string representation. Returns true when the conversion succeed, false otherwise.
        /// </summary>
        public override bool TryConvertBack(object value, out string convertedValue)
        {
            convertedValue = "";
            // A null value throws here rather than returning false; a boxed bool passes.
            if (value.GetType() != typeof(Boolean))
            {
                return false;
            }
            bool valueBool = (bool)value;
            if (valueBool == true)
            {
                convertedValue = "TRUE";
                return true;
            }
            else
            {
                convertedValue = "FALSE";
                return true;
            }
        }
    }
    #endregion
    #region Lower Case Boolean (true/false) converters
    /// <summary>
    /// Converts between lower case "true" or "false" values and the non-nullable .NET Boolean type.
    /// </summary>
    public class LowerCaseBooleanConverter : ValueConverterBase
    {
        /// <summary>
        /// Converts the string representation to the Boolean value. Returns true when the conversion succeed, false otherwise.
        /// </summary>
        public override bool TryConvert(string value, out object convertedValue)
        {
            // Exact match only, the lower-case counterpart of BooleanConverter; "TRUE" fails here.
            switch (value)
            {
                case "true":
                    convertedValue = true;
                    return true;
                case "false":
                    convertedValue = false;
                    return true;
                default:
                    convertedValue = false;
                    return false;
            }
        }


        /// <summary>
        /// Converts the Boolean value value to the string representation. Returns true when the conversion succeed, false otherwise.
        /// </summary>
        public override bool TryConvertBack(object value, out string convertedValue)
        {
            convertedValue = "";
            // A null value throws here rather than returning false.
            if (value.GetType() != typeof(Boolean))
            {
                return false;
            }
            bool valueBool = (bool)value;
            if (valueBool == true)
            {
                convertedValue = "true";
                return true;
            }
            else
            {
                convertedValue = "false";
                return true;
            }
        }
    }
    #endregion
    #region Multiple (comma separate) value string converters
    /// <summary>
    /// Converts between the string and string array.
    /// </summary>
    public class MultiValueStringConverter : ValueConverterBase
    {
        /// <summary>
        /// Converts the string representation to the string array. Returns true when the conversion succeed, false otherwise.
        /// </summary>
        public override bool TryConvert(string value, out object convertedValue)
        {
            // A null value throws; an empty string gives a one-item list holding "". The result is
            // a List of string, not an array, which is the IList of string that TryConvertBack
            // expects.
            var values = value.Split(',');
            for (int i = 0; i < values.Length; i++)
            {
                // Trimming undoes the ", " separator that TryConvertBack writes, so "a, b" reads
                // back as "a" and "b".
                values[i] = values[i].Trim();
            }
            // Always succeeds; no item is checked or dropped, so "a,,b" yields an empty middle
            // entry.
            convertedValue = values.ToList();
            return true;
        }

        /// <summary>
        /// Converts the string array to the string representation. Returns true when the conversion succeed, false otherwise.
        /// </summary>
        public override bool TryConvertBack(object value, out string convertedValue)
        {
            convertedValue = "";

            if (value is IList<string> valueList)
            {
                // Items are joined with ", "; for ["a","b"] this builds "a, b, " and then removes
                // the trailing two characters.
                var sb = new System.Text.StringBuilder();
                for (int i = 0; i < valueList.Count; i++)
                {
                    sb.Append(valueList[i]);
                    sb.Append(", ");
                }
                // Also true when the list is empty, but then nothing is appended and the length
                // stays 0; a single empty item leaves "" before removing two characters, so the
                // guard prevents a negative length.
                if (sb.Length > 0)
                {
                    sb.Length = sb.Length - 2;
                }
                convertedValue = sb.ToString();
                return true;
            }

            return false;
        }
    }
    /// <summary>
    /// Converts between the string and number array.
    /// </summary>
    public class MultiValueNumberConverter : ValueConverterBase
    {
        /// <summary>
        /// Converts the string representation to the number array. Returns true when the conversion succeed, false otherwise.
        /// </summary>
        public override bool TryConvert(string value, out object convertedValue)
        {
            // On failure callers get an empty long array rather than a partial result.
            convertedValue = new long[0];
            var results = new List<long>();

            // Each piece is parsed untrimmed, and long.TryParse allows surrounding whitespace by
            // default, so "1, 2" parses. An empty string or a trailing comma gives an empty piece
            // and the whole conversion fails.
            foreach (var v in value.Split(','))
            {
                // One bad item fails the whole value; values outside the long range also fail.
                if (!long.TryParse(v, out long valueAsInt))
                {
                    return false;
                }

                results.Add(valueAsInt);
            }

            convertedValue = results.ToArray();
            return true;
        }

        /// <summary>
        /// Converts the number array to the string representation. Returns true when the conversion succeed, false otherwise.
        /// </summary>
        public override bool TryConvertBack(object value, out string convertedValue)
        {
            convertedValue = "";
            // The exact type must be long[]; a List of long or int[] is rejected, and null throws.
            if (value.GetType() != typeof(long[]))
            {
                return false;
            }

            if (value is long[] valueArray)
            {
                var sb = new System.Text.StringBuilder();
                for (int i = 0; i < valueArray.Length; i++)
                {
                    // Numbers use the current culture's ToString; for [1, 2] the result is "1, 2".
                    sb.Append(valueArray[i].ToString());
                    sb.Append(", ");
                }
                if (sb.Length > 0)
                {
                    sb.Length = sb.Length - 2;
                }
                convertedValue = sb.ToString();
            }

            // Returns true for any long[], including an empty one, which yields "".
            return true;
        }
    }
    #endregion
}
