using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.Utilities.Common {

   /// <summary>
   /// Provides methods to convert to and from string representation of ProSuite data entities.
   /// </summary>
   /// <remarks>
   /// Some specialized conversion helpers depend on default roundtrip conversion methods.
   /// </remarks>
   /// <example>
   /// string value -> <see cref="Convert.ToDecimal(object)"/> => <see cref="IshConverter.ToDecimal"/>
   /// string/object value -> <see cref="Convert.ToInt32(object)"/> => <see cref="IshConverter.ToInteger(string, object)"/>
   /// string/object value -> <see cref="Convert.ToInt64(object)"/> => <see cref="IshConverter.ToLong(string, object)"/>
   /// </example>
   public static class IshConverter {
      /// <summary>
      /// Culture-independent format for the integer and cardinal conversions. Strings such as
      /// "12345" parse the same under any current culture, and ToString(Int64) gives plain digits
      /// such as "1234567".
      /// </summary>
      private static readonly NumberFormatInfo DefaultNumberFormatInfo = new NumberFormatInfo {
         NumberDecimalSeparator = ".",
         NumberGroupSeparator = "",
         NumberDecimalDigits = 0
      };

      #region Additional Converter Methods

      /// <summary>
      /// Returns real version number.
      /// </summary>
      /// <param name="versionNumber">Version Number string</param>
      /// <returns>Version Number</returns>
      /// <exception cref="InvalidValueException">Invalid version number</exception>
      public static int ToNumericVersion(string versionNumber) {
         // Any string containing the version separator yields -1, e.g. "2.1". A null argument
         // throws here, before parsing.
         if (versionNumber.Contains(Constants.VersionNumberSeparator.ToString()))
            return -1;

         int retVersion;
         // int.TryParse uses the current culture with integer style, so " 3 " and "-3" parse.
         // "abc" or values past Int32 throw InvalidValueException.
         bool isInteger = int.TryParse(versionNumber, out retVersion);
         if (isInteger) {
            return retVersion;
         }
         throw new InvalidValueException(versionNumber, "Invalid version number");
      }

      #region ToDateTime / ToTimestamp for General Purpose
      /// <summary>
      /// Returns current date and time
      /// </summary>
      /// <returns></returns>
      public static DateTime GetCurrentDateTime() {
         DateTime dateTime = DateTime.Now;
         // Rebuilt from its parts to drop sub-second ticks, e.g. 10:15:30.742 becomes 10:15:30.
         // The result has Kind Unspecified, not Local.
         return new DateTime(dateTime.Year, dateTime.Month, dateTime.Day, dateTime.Hour, dateTime.Minute, dateTime.Second);
      }

      /// <summary>
      /// Returns a timestamp that is formatted YYMMDDHHMMSSMMM 
      /// Time stamp as in SimpleDateFormat("yyMMddHHmmssSSS");
      /// </summary>
      /// <returns></returns>
      public static long GetTimestamp() {
         // Based on UTC, so the stamp differs from local wall time by the UTC offset.
         return ToTimestamp(DateTime.UtcNow);
      }

      /// <summary>
      /// Returns a timestamp that is formatted YYMMDDHHMMSSMMM
      /// </summary>
      // Format Example 130102032258833 (13 = 2013, 01 = Jan, 02 = 2nd, 03 = Hout, 22 = minute, 58 = second, 833 = milisecond)
      /// Time stamp as in SimpleDateFormat("yyMMddHHmmssSSS");
      public static long ToTimestamp(DateTime dateTime) {
         // yyMMddHHmmssfff gives 15 digits, e.g. 2013-01-02 03:22:58.833 -> 130102032258833, well
         // inside Int64. Later times within a century give larger numbers. Years 2000-2009 start
         // with "0", so the parsed long has 14 digits, and the year 2100 would print "00".
         var stringBuilder = new StringBuilder();
         // 13
         stringBuilder.Append(dateTime.ToString("yy"));
         // 01
         stringBuilder.Append(dateTime.ToString("MM"));
         // 02
         stringBuilder.Append(dateTime.ToString("dd"));
         // 03
         stringBuilder.Append(dateTime.ToString("HH"));
         // 22
         stringBuilder.Append(dateTime.ToString("mm"));
         // 58
         stringBuilder.Append(dateTime.ToString("ss"));
         // 833
         stringBuilder.Append(dateTime.ToString("fff"));
         //(130102032258833)
         return ToLong("TimeStamp", stringBuilder.ToString());
      }

      /// <summary>
      /// Converts to UTC date and time.
      /// </summary>
      /// <param name="obj">The obj.</param>
      /// <returns></returns>
      public static DateTime ToUtcDateTime(object obj) {
         return ToDateTime(obj, DateTimeKind.Utc);
      }

      /// <summary>
      /// Converts to local date and time.
      /// </summary>
      /// <param name="obj">The obj.</param>
      /// <returns></returns>
      public static DateTime ToLocalDateTime(object obj) {
         return ToDateTime(obj, DateTimeKind.Local);
      }

      /// <summary>
      /// Converts to the required kind.
      /// </summary>
      /// <param name="obj">The obj.</param>
      /// <param name="kind">The kind.</param>
      /// <returns></returns>
      public static DateTime ToDateTime(object obj, DateTimeKind kind) {
         // For a string, Convert.ToDateTime uses the current culture. A null object yields
         // DateTime.MinValue.
         DateTime dateTime = Convert.ToDateTime(obj);

         // sql server only keeps track of date time currently (check dateTime.Kind)
         // all the other conversions (SYS_RETENTION_EXPIRATION_DATE, SYS_MODIFIED_ON -> Max, )
         // are doing this using SYSUTCDATETIME() and SQL server returns a unspecified kind
         // which once converted to DateTime in .NET gets kind 'Unspecified'
         if (dateTime.Kind != kind) {
            // retro compatibility only (same as before was => DateTime.SpecifyKind(dateTime, kind))

            // desktop
            if (dateTime.Kind == DateTimeKind.Unspecified) {
               // The value is relabelled, not shifted: 10:00 Unspecified asked as Utc stays 10:00,
               // now Kind Utc.
               dateTime = DateTime.SpecifyKind(dateTime, kind);
            }
            //
            // desktop, and backend (SQL server uses DATETIME which doesn't support local conversions, but .NET DateTime does => but because at the database it was already UTCDATETIME)
            // SYS_RETENTION_EXPIRATION_DATE, SYS_MODIFIED_ON -> Max,  still in use by otim
            //
            else if (dateTime.Kind == DateTimeKind.Utc) {
               // The value is shifted to local time, e.g. 10:00Z at UTC+2 becomes 12:00. The
               // result is Local even when Unspecified was requested.
               dateTime = dateTime.ToLocalTime();
            }
            // desktop, and presumably never executed on backend (the column data was UTC, and the conversion from backend value is unspecified, so we need to convert it to utc)
            // if we continue converting CardAttributes it will still work, because UTC -> Utc, and Ut -> Uspecified -> Utc
            else //it's a local then
            {
               // A Local value is shifted to UTC, e.g. 12:00 at UTC+2 becomes 10:00Z. This also
               // happens when Unspecified was requested.
               dateTime = dateTime.ToUniversalTime();
            }
         }
         return dateTime;
      }

      /// <summary>
      /// Converts to DateTime.
      /// </summary>
      /// <remarks>
      /// For all DateTimes coming from OTIM please use<c>IshConverter.ToUtcDateTime()</c>
      /// </remarks>
      /// <param name="stringValue">The value.</param>
      /// <returns></returns>
      /// <exception cref="InvalidValueException"></exception>
      public static DateTime ToDateTime(string stringValue) {
         // Only '/' is normalized, so "2013/01/02" matches "yyyy-MM-dd" while "2013.01.02" does
         // not. A null argument throws here, outside the try block.
         string normalizedDateTimeFormat = stringValue.Replace("/", "-");

         // Both ':' and '.' time separators are accepted, with or without a fraction. The fraction
         // must have exactly seven digits, so "...:58.833Z" fails. A bare date gives midnight.
         var dateTimeFormatList = new List<string> {
            "yyyy-MM-ddTHH:mm:ss.fffffffZ",      // NET2
            "yyyy-MM-ddTHH.mm.ss.fffffffZ",      // NET2
            "yyyy-MM-ddTHH:mm:ssZ",      // NET2
            "yyyy-MM-ddTHH.mm.ssZ",      // NET2
            "yyyy-MM-dd"                 // NET2
         };
         try {
            // AssumeUniversal reads a date-only value as UTC midnight. Without AdjustToUniversal,
            // the returned value is that instant expressed in local time.
            return DateTime.ParseExact(normalizedDateTimeFormat, dateTimeFormatList.ToArray(), CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal);
         } catch {
            // Every parse failure reports only the primary format, although five formats are
            // accepted.
            throw new InvalidValueException(stringValue, "Supplied date must be of the format: 'yyyy-MM-ddTHH:mm:ssZ'. ");
         }
      }
      /// <summary>
      /// Converts to DateTime.
      /// </summary>
      /// <remarks>
      /// For all DateTimes coming from OTIM please use<c>IshConverter.ToUtcDateTime()</c>
      /// </remarks>
      /// <param name="stringValue">The value.</param>
      /// <param name="dateTimeFormat">The date time format.</param>
      /// <param name="shortDateFormat">The short date format.</param>
      /// <returns></returns>
      /// <exception cref="InvalidValueException"></exception>
      public static DateTime ToDateTime(string stringValue, string dateTimeFormat, string shortDateFormat) {
         // Any string containing 'T' and ending in 'Z' takes the fixed ISO path, and the caller's
         // formats are ignored for it.
         if (stringValue.Contains("T") && stringValue.EndsWith("Z")) {
            return ToDateTime(stringValue);
         }
         var dateTimeFormatList = new List<string> { dateTimeFormat, shortDateFormat };
         try {
            // Values without zone information are taken as local time, and extra spaces are
            // tolerated. A null or empty format makes ParseExact fail, which surfaces as the same
            // InvalidValueException.
            return DateTime.ParseExact(stringValue, dateTimeFormatList.ToArray(), CultureInfo.InvariantCulture, DateTimeStyles.AllowWhiteSpaces | DateTimeStyles.AssumeLocal);
         } catch {
            throw new InvalidValueException(stringValue, "Supplied date must be of the format: '" + dateTimeFormat + "'. ");
         }
      }
      #endregion

      #region ToRootword
      /// <summary>
      /// Converts the value to its rootword representation (UPPERCASED).
      /// </summary>
      /// <param name="value">The value to convert to a rootword.</param>
      /// <returns>The rootword representation of the specified <paramref name="value"/> or 
      /// an empty string if no rootword representation could be generated.</returns>
      /// <exception cref="RequiredParameterNotFoundException"/>
      public static string ToRootword(string value) {
         // Null or empty input throws rather than producing an empty rootword.
         if (String.IsNullOrEmpty(value)) {
            throw new RequiredParameterNotFoundException("value", "");
         }
         // Invariant uppercasing keeps rootwords independent of the current culture.
         string returnValue = value.ToUpper(CultureInfo.InvariantCulture);
         // Two values that share their first 255 uppercased characters give the same rootword.
         if (returnValue.Length > Constants.MaximumRootwordLength) {
            returnValue = returnValue.Substring(0, Constants.MaximumRootwordLength);
         }
         return returnValue;
      }
      #endregion

      #region ToString
      /// <summary>
      /// Concatenates the elements of a specified <paramref name="stringList"/> array, using the specified <paramref name="separator"/> between each element. 
      /// </summary>
      /// <param name="separator">The string to use as a separator.</param>
      /// <param name="stringList">A generic list of strings.</param>
      /// <returns></returns>
      public static string ToString(string separator, List<string> stringList) {
         // A null list throws. Null elements become empty strings, e.g. "a", null, "b" joined with
         // "," gives "a,,b".
         return String.Join(separator, stringList.ToArray());
      }

      /// <summary>
      /// Converts a dateTime value into its string representation with the default date and time format.
      /// </summary>
      /// <param name="value">The date and time to convert.</param>
      /// <param name="dateTimeFormat">The standard date and time format string.</param>
      /// <returns>string representation</returns>
      public static string ToString(DateTime value, string dateTimeFormat, DateTimeKind kind = DateTimeKind.Local) {
         // The value is converted only when its kind differs from the requested one.
         if (value.Kind != kind) {
            if (kind == DateTimeKind.Utc) {
               // ToUniversalTime treats an Unspecified value as local, e.g. 12:00 at UTC+2 prints
               // 10:00.
               return value.ToUniversalTime().ToString(dateTimeFormat, DateTimeFormatInfo.InvariantInfo);
            } 
            else if (value.Kind == DateTimeKind.Unspecified) {
               // An Unspecified value asked as Local is printed unchanged, as if already local.
               return value.ToString(dateTimeFormat, DateTimeFormatInfo.InvariantInfo);
            }
            else {
               // A Utc value is shifted, e.g. 10:00Z at UTC+2 prints 12:00. A Local value asked as
               // Unspecified prints unchanged.
               return value.ToLocalTime().ToString(dateTimeFormat, DateTimeFormatInfo.InvariantInfo);
            }
         }
         // The invariant format info keeps separators fixed regardless of the current culture.
         return value.ToString(dateTimeFormat, DateTimeFormatInfo.InvariantInfo);
      }

      /// <summary>
      /// Converts the value of the specified <see cref="decimal"/> number to its equivalent string representation.
      /// </summary>
      /// <param name="value">The <see cref="decimal"/> number to convert.</param>
      /// <param name="numberDecimalSeparator">The special decimal separator which must not be a group separator.</param>
      /// <returns>The string representation of the value of <paramref name="value"/>.</returns>
      public static string ToString(decimal value, string numberDecimalSeparator) {
         // Format "N" with 10 decimals, then trailing zeros and the separator are trimmed. With
         // ",": 12.5m -> "12,5000000000" -> "12,5", and 100m -> "100," -> "100". Digits past the
         // tenth decimal are rounded away.
         var numberFormatInfo = new System.Globalization.NumberFormatInfo {
            NumberDecimalSeparator = numberDecimalSeparator,
            NumberGroupSeparator = "",
            NumberDecimalDigits = 10
         };
         return value.ToString("N", numberFormatInfo)
            .TrimEnd("0".ToCharArray()).TrimEnd(numberDecimalSeparator.ToCharArray());
      }

      /// <summary>
      /// Cardinal is a Int64 (DataType.Int64 = 4), therefore I used the Convert.ToString(System.Int64) function.
      /// </summary>
      /// <param name="cardId"></param>
      /// <returns></returns>
      public static string ToString(Int64 cardId) {
         // Gives plain digits with a leading '-' for negatives, e.g. 1234567 -> "1234567", under
         // any culture.
         return cardId.ToString(DefaultNumberFormatInfo);
      }

      #endregion

      #region ToLong (Cardinal, EntityOrderNumber, Int64)
      /// <summary>
      /// This internal method converts the specified value to the appropriate (localized) ProSuite cardinal number 
      /// representation using <see cref="DefaultNumberFormatInfo"/>. 
      /// </summary>
      /// <param name="objectName">The name of the parameter or property.</param>
      /// <param name="value">A <see cref="Decimal"/> value. </param>
      /// <returns>The <see cref="Int64"/> representation of the appropriately (localized) formatted string representation of the 
      /// specified value using the standard ProSuite number formatting conventions.</returns>
      public static Int64 ToLong(string objectName, decimal value) {
         try {
            // Rounds to nearest with ties to even: 2.5m -> 2, 3.5m -> 4. Values outside Int64
            // overflow and are rethrown with the parameter name.
            return Convert.ToInt64(value);
         } catch (Exception e) {
            throw new InvalidParameterException(objectName, ToString(value, "."), e.Message);
         }
      }

      /// <summary>
      /// This internal method converts the specified value to the appropriate (localized) ProSuite cardinal number 
      /// representation using <see cref="DefaultNumberFormatInfo"/>. 
      /// </summary>
      /// <param name="objectName">The name of the parameter or property.</param>
      /// <param name="value">A <see cref="object"/> value. </param>
      /// <returns>The <see cref="Int64"/> representation of the appropriately (localized) formatted string representation of the 
      /// specified value using the standard ProSuite number formatting conventions.</returns>
      public static Int64 ToLong(string objectName, object value) {
         try {
            // Strings such as "12.5" or "1,000" fail, and fractional numbers are rounded with ties
            // to even. A null value converts to 0 rather than throwing.
            return Convert.ToInt64(value, DefaultNumberFormatInfo);
         } catch (Exception e) {
            throw new InvalidParameterException(objectName, value.ToString(), e.Message);
         }
      }
      #endregion

      #region ToInteger
      /// <summary>
      /// Converts the specified value to the appropriate (localized) ProSuite numeric (int) number representation 
      /// using <see cref="DefaultNumberFormatInfo"/>. 
      /// </summary>
      /// <param name="objectName">The name of the parameter or property.</param>
      /// <param name="value">A <see cref="string"/> value. </param>
      /// <returns>The <see cref="int"/> representation of the appropriately (localized) formatted string representation of the 
      /// specified value using the standard ProSuite number formatting conventions.</returns>
      /// <exception cref="InvalidParameterException"></exception>
      public static int ToInteger(string objectName, string value) {
         try {
            // A null string returns 0. "12.5", "1,000" or values past Int32 throw and are
            // rewrapped with the parameter name.
            return Convert.ToInt32(value, DefaultNumberFormatInfo);
         } catch (Exception e) {
            throw new InvalidParameterException(objectName, value, e.Message);
         }
      }

      /// <summary>
      /// This internal method converts the specified value to the appropriate (localized) ProSuite numeric (int) number 
      /// representation using <see cref="DefaultNumberFormatInfo"/>.     
      /// </summary>
      /// <param name="objectName">The name of the parameter or property.</param>
      /// <param name="value">A <see cref="Decimal"/> value. </param>
      /// <returns>The <see cref="int"/> representation of the appropriately (localized) formatted string representation of the 
      /// specified value using the standard ProSuite number formatting conventions.</returns>
      /// <exception cref="InvalidParameterException"></exception>
      public static int ToInteger(string objectName, decimal value) {
         try {
            // Same ties-to-even rounding as ToLong: 2.5m -> 2. Values outside Int32 throw.
            return Convert.ToInt32(value);
         } catch (Exception e) {
            throw new InvalidParameterException(objectName, ToString(value, "."), e.Message);
         }
      }

      /// <summary>
      /// This internal method converts the specified value to the appropriate (localized) ProSuite numeric (int) number 
      /// representation using <see cref="DefaultNumberFormatInfo"/>.     
      /// </summary>
      /// <param name="objectName">The name of the parameter or property.</param>
      /// <param name="value">A <see cref="object"/> value. </param>
      /// <returns>The <see cref="Int32"/> representation of the appropriately (localized) formatted string representation of the 
      /// specified value using the standard ProSuite number formatting conventions.</returns>
      /// <exception cref="InvalidParameterException"></exception>
      public static int ToInteger(string objectName, object value) {
         try {
            // A null value converts to 0, and strings follow the same rules as ToInteger(string,
            // string).
            return Convert.ToInt32(value, DefaultNumberFormatInfo);
         } catch (Exception e) {
            throw new InvalidParameterException(objectName, value.ToString(), e.Message);
         }
      }
      #endregion

      #region IsNumeric
      /// <summary>
      /// Determines whether the specified value is an numeric.
      /// </summary>
      /// <param name="stringValue">The value.</param>
      /// <returns>
      /// 	<c>true</c> if the specified value is numeric; otherwise, <c>false</c>.
      /// </returns>
      public static bool IsNumeric(string stringValue) {
         long longValue;
         return IsNumeric(stringValue, out longValue);
      }
      /// <summary>
      /// Determines whether the specified value is numeric.
      /// </summary>
      /// <param name="stringValue">The value.</param>
      /// <param name="longValue">The long value.</param>
      /// <returns>
      /// 	<c>true</c> if the specified value is numeric; otherwise, <c>false</c>.
      /// </returns>
      public static bool IsNumeric(string stringValue, out long longValue) {
         // Uses the current culture with integer style: "-42" and " 7 " are numeric, while "4.2",
         // "1e3", null and values past Int64 are not. longValue is 0 when false.
         return Int64.TryParse(stringValue, out longValue);
      }
      #endregion

      #region ToDecimal
      /// <summary>
      /// Convert into <see cref="Decimal"/> (money number) using the specified separators.
      /// </summary>
      /// <param name="stringValue">The value to parse.</param>
      /// <param name="numberDecimalSeparator">The <see cref="NumberFormatInfo.NumberDecimalSeparator"/>.</param>
      /// <param name="numberGroupSeparator">The <see cref="NumberFormatInfo.NumberGroupSeparator"/>.</param>
      /// <returns>An <see cref="decimal"/> </returns>
      /// <exception cref="InvalidValueException"></exception>
      public static decimal ToDecimal(string stringValue, string numberDecimalSeparator, string numberGroupSeparator) {
         var numberFormatInfo = new NumberFormatInfo {
            NumberDecimalSeparator = numberDecimalSeparator,
            NumberGroupSeparator = numberGroupSeparator
         };
         decimal result;
         // NumberStyles.Number allows sign, white space, decimal point and group separators. With
         // "," as decimal and "." as group separator, "1.234,5" parses as 1234.5.
         bool succeeded = Decimal.TryParse(stringValue, NumberStyles.Number, numberFormatInfo, out result);
         if (!succeeded)
            throw new InvalidValueException(stringValue, "Invalid number format (decimal separator='" + numberDecimalSeparator + "', group separator='" + numberGroupSeparator + "'). ");
         return result;
      }
      #endregion

      #region ToBoolean
      /// <summary>
      /// Convert into <see cref="Boolean"/> ('y' is true, 'n' is false, 'no' is false, 'yes' is true, 'true'/'false' as usual, anything else will raise an exception )
      /// </summary>
      /// <param name="stringValue"></param>
      /// <exception cref="InvalidValueException"></exception>
      /// <returns></returns>
      public static bool ToBoolean(string stringValue) {
         try {
            // Invariant lowercasing makes "YES" and "N" match in any culture. Other text goes to
            // Convert.ToBoolean, which accepts "true"/"false" in any case. " yes " is rejected,
            // and null throws inside the try and surfaces as InvalidValueException.
            switch (stringValue.ToLower(CultureInfo.InvariantCulture)) {
               case "yes":
               case "y":
                  return true;
               case "no":
               case "n":
                  return false;
               default:
                  return Convert.ToBoolean(stringValue);
            }
         } catch {
            throw new InvalidValueException(stringValue, "Unknown value for conversion to boolean.");
         }
      }
      #endregion

      #region ToStream
      /// <summary>
      /// Convert the string into a stream with the default Unicode encoding
      /// </summary>
      /// <param name="value"></param>
      /// <param name="stream"></param>
      /// <param name="encoding">The encoding for the stream, by default Unicode</param>
      public static void ToStream(string value, Stream stream, Encoding encoding = null) {
         // Defaults to UTF-16 little-endian. The writer adds a byte order mark only when writing
         // starts at position 0.
         encoding = encoding ?? Encoding.Unicode;
         // leaveOpen is true, so disposing the writer leaves the caller's stream open; the caller
         // owns it.
         using (var streamWriter = new StreamWriter(stream, encoding, Constants.DefaultBufferSize, true)){
            streamWriter.Write(value);
            // The flush must precede the rewind. Otherwise the buffered text would be written at
            // position 0 on dispose and the stream would end up positioned after it.
            streamWriter.Flush();
            // Rewound so the caller reads from the start, which needs a seekable stream. Text is
            // written at the stream's current position, so any earlier content stays in front of
            // it.
            stream.Position = 0;
         }
      }

      /// <summary>
      /// Convert the XDocument into a stream with the special entity encoding utf-16 (=Unicode)
      /// </summary>
      /// <remarks>
      /// In .NET by default an XmlDocument creates utf-16 and a StreamWriter with utf-16 encoding and this contents don't match:
      /// Exception: "Unable to switch the encoding because the EncodingName 'utf-16' is an unsupported encoding."
      /// After research (namely http://www.w3.org/TR/REC-xml/#charencoding) we learned that .NET internally should
      /// be configure as utf-16, but that "Unicode" is the same but another word.
      /// </remarks>
      /// <param name="value"></param>
      /// <param name="indentElements"></param>
      /// <param name="stream"></param>
      /// <param name="encoding">The encoding for the stream, by default Unicode</param>
      public static void ToStream(XDocument value, bool indentElements, Stream stream, Encoding encoding = null) {
         encoding = encoding ?? Encoding.Unicode;

         // Indentation is optional because it adds whitespace to the output.
         var xmlWriterSettings = new XmlWriterSettings {
            Encoding = encoding,
            // # DATA # PERF cost, don't want this when writing to disk or passing through web service protocol
            Indent = indentElements,
         };
         // CloseOutput is left false, so disposing the writer flushes the XML but keeps the
         // caller's stream open. The rewind after this block needs that flush done and a seekable
         // stream.
         using (XmlWriter xmlWriter = XmlWriter.Create(stream, xmlWriterSettings))
         {
            value.Save(xmlWriter);
         }
         //
         // reset the position (when not opened the stream position will be 0, when performing more actions we will need to reset it
         //
         stream.Position = 0;
      }
      #endregion
      #endregion
   }
}
