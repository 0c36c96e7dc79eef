/*
 * Converts a user card id, the configured application name and the current local date and time
 * into an encoded string for the session header, and parses such a string back. Assembly joins
 * "key:value" components with a separator, then encodes in four steps: insert length markers, pair
 * each character with a random offset, hex-encode, and interleave characters from both ends.
 * Decoding applies the inverse steps in reverse order and fills the out parameters. Each public
 * call uses a fresh instance; the only shared state is the static logger and random generator.
 * Malformed input and a missing application name or user id are logged and raised as access-denied
 * exceptions.
 */
using Dalvovia.Utilities.Common;
using Dalvovia.Utilities.Common.Exceptions;
using Dalvovia.Utilities.Logging;

using System;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using Dalvovia.RalreRa.Configuration;

namespace Dalvovia.RalreRa.Core.Helpers
{
	/// <summary>
	/// Class that offers a standardized serialization/deserialization of the contents of a SOAP authentication header (IshSession header)
	/// </summary>
	public class AuthenticationContextHelper
	{
		#region Private fields

		/// <summary>
		/// Separates components, while the value separator splits each key from its value. The time
		/// value itself contains colons, so splitting "tm:10:20:30" yields four parts.
		/// </summary>
		private const string AuthenticationContextComponentSeparator = "£";
		private const string AuthenticationContextValueSeparator = ":";

		private const string AuthenticationContextUserId = "uid";
		private const string AuthenticationContextApplicationName = "app";
		private const string AuthenticationContextDate = "dt";
		private const string AuthenticationContextTime = "tm";

        private static ILogService _logService = LogService.Create();
        // Private members
        private static readonly RandomNumberGenerator _random = RandomNumberGenerator.Create();

		#endregion

		#region Private methods

		/// <summary>
		/// Components are added in the order uid, app, dt, tm. Decoding matches them by key, so
		/// their order is not significant.
		/// </summary>
		private string AssembleAuthenticationContext(long userCardId)
		{
			string date, time;
			GetCurrentDateTime(out date, out time);

			var authenticationContext = new System.Collections.Generic.List<string>();
			authenticationContext.Add(AuthenticationContextUserId + AuthenticationContextValueSeparator + userCardId.ToString());
			authenticationContext.Add(AuthenticationContextApplicationName + AuthenticationContextValueSeparator +
									  ProjectConfiguration.Current.ApplicationName);
			authenticationContext.Add(AuthenticationContextDate + AuthenticationContextValueSeparator + date);
			authenticationContext.Add(AuthenticationContextTime + AuthenticationContextValueSeparator + time);

			// The components are combined with the component separator and then passed through the
			// four-step encoding.
			return EncryptContext(IshConverter.ToString(AuthenticationContextComponentSeparator, authenticationContext));
		}

		/// <summary>
		/// Output order is: reject null or empty input, decode and parse components, require app
		/// and uid, convert uid, then build the date. Unknown keys are ignored.
		/// </summary>
		private void DisassembleAuthenticationContext(string authenticationContext, out long userId, out string applicationName, out DateTime dateTime)
		{
			if (authenticationContext == null)
			{
				_logService.Error("authenticationContext is null");
				throw new AccessDeniedNoContextException();
			}
			if (authenticationContext == string.Empty)
			{
				_logService.Error("authenticationContext is empty");
				throw new AccessDeniedNoContextException();
			}

			// These defaults let missing components be detected afterwards. An empty uid or app
			// name is rejected; a missing date gives `DateTime.MinValue`.
			string uid = string.Empty;
			string date = string.Empty;
			int hour = 0;
			int minute = 0;
			int second = 0;
			applicationName = string.Empty;

            try
            {
				string decryptedContext = DecryptContext(authenticationContext);
				// Empty entries are removed, so a key with no value such as "app:" yields a single
				// part. Reading `parts[1]` then throws, which the catch below turns into
				// `AccessDeniedNoAppInfoException`.
				var authenticationContextComponents = decryptedContext.Split(new string[] { AuthenticationContextComponentSeparator }, StringSplitOptions.RemoveEmptyEntries);
				foreach (var component in authenticationContextComponents)
				{
					var parts = component.Split(new string[] { AuthenticationContextValueSeparator }, StringSplitOptions.RemoveEmptyEntries);
					switch (parts[0])
					{
						case AuthenticationContextUserId:
							uid = parts[1];
							break;
						case AuthenticationContextApplicationName:
							applicationName = parts[1];
							break;
						case AuthenticationContextDate:
							date = parts[1];
							break;
						// The time was split on its own colons, so parts 1 to 3 are rejoined. For
						// "tm:14:05:09" this gives "14:05:09", which sets hour 14, minute 5 and
						// second 9; unparseable text falls back to midnight.
						case AuthenticationContextTime:
							{
								DateTime time;
								if (DateTime.TryParse(parts[1] + ":" + parts[2] + ":" + parts[3], out time))
								{
									hour = time.Hour;
									minute = time.Minute;
									second = time.Second;
								}
								else
								{
									hour = 0;
									minute = 0;
									second = 0;
								}
							}
							break;
					}
				}
			}
            catch(Exception ex)
            {
                // Any decoding or parsing failure, such as a bad hex pair or a missing value, is
                // logged and reported as missing application info.
                _logService.ErrorException($"Decrypting authentication context", ex);
                throw new AccessDeniedNoAppInfoException();               
            }

            if (applicationName.Length == 0)
			{
				_logService.ErrorVariables("applicationName.Length", applicationName.Length);
				throw new AccessDeniedNoAppInfoException();
			}
			if (uid.Length == 0)
			{
				_logService.ErrorVariables("uid.Length", uid.Length);
				throw new AccessDeniedNoAppInfoException();
			}

			try
			{
				userId = IshConverter.ToLong("UID", uid);
			}
			catch (Exception ex)
			{
				_logService.ErrorException("IshConverter.ToLong", ex);
				throw new AccessDeniedNoAppInfoException();
			}


			// The date is read as fixed positions yyyyMMdd, matching `GetCurrentDateTime`. For
			// example, "20240315" gives year 2024, month 3 and day 15, combined with the parsed
			// time.
			if (date.Length > 0)
			{
				int year = IshConverter.ToInteger("Date.Year", date.Substring(0,4));
				int month = IshConverter.ToInteger("Date.Month", date.Substring(4, 2));
				int day = IshConverter.ToInteger("Date.Day", date.Substring(6, 2));
				dateTime = new DateTime(year, month, day, hour, minute, second);
			}
			else
				dateTime = DateTime.MinValue;
		}

		private string EncryptContext(string authenticationContext)
		{
			// Order matters: `DecryptContext` must undo these steps exactly in reverse, and
			// `HexaToString` depends on the 2- or 8-digit widths produced here.
			return
				Scramble(
						StringToHexa(
								ShiftCharValue(
										AddRandomChars(authenticationContext)
					)));
		}

		private string DecryptContext(string authenticationContext)
		{
			return
				RemoveRandomChars(
						UnshiftCharValue(
								HexaToString(
										UnScramble(authenticationContext)
					)));
		}

		/// <summary>
		/// The date uses the format string without a culture argument, while the time uses the
		/// invariant culture.
		/// </summary>
		private void GetCurrentDateTime(out string date, out string time)
		{
			DateTime now = DateTime.Now;

			// yyyymmdd
			date = now.ToString("yyyyMMdd");

			// hh:mm:ss
			time = now.ToString("HH:mm:ss", CultureInfo.InvariantCulture);
		}

        #endregion

        #region Public methods

        /// <summary>
        /// This method assembles the authentication session information that is included in the SOAP authentication header.
        /// </summary>
        /// <param name="userCard">The user card of the session.</param>
        public static string Assemble( UserCard userCard )
		{
			var authenticationContextHelper = new AuthenticationContextHelper();
			return authenticationContextHelper.AssembleAuthenticationContext(userCard.CardId);
		}

        /// <summary>
        /// This method disassembles the authentication session information that is passed in the SOAP authentication header.
        /// </summary>
        /// <param name="authenticationContext">The assembled authentication session information.</param>
        /// <param name="userId">Id of the user card.</param>
        /// <param name="applicationName">Name of the application that calls the business objects.</param>
        /// <param name="dateTime">The date and time the information was assembled.</param>
        public static void Disassemble(string authenticationContext, out long userId, out string applicationName, out DateTime dateTime)
		{
			var authenticationContextHelper = new AuthenticationContextHelper();
			authenticationContextHelper.DisassembleAuthenticationContext(authenticationContext, out userId, out applicationName, out dateTime);
		}

		#endregion

		#region Transformation methods

		/// <summary>
		/// Each character becomes its code in lowercase hex. A code up to 0xFF gives two digits
		/// ('u' gives "75"); a larger code is left-padded to eight digits (0x1A3 gives "000001a3").
		/// </summary>
		private static string StringToHexa(string text)
		{
			string hexaValue;
			StringBuilder hexaTextValue = new StringBuilder();

			foreach (char c in text)
			{
				hexaValue = string.Format("{0:x2}", (uint)c);

				// In case the hex is greater than x00FF
				if (hexaValue.Length > 2)
					hexaTextValue.Append(hexaValue.PadLeft(8, '0'));
				else
					hexaTextValue.Append(hexaValue.PadLeft(2, '0'));

			}
			return hexaTextValue.ToString();
		}

		/// <summary>
		/// Hex is read two digits at a time. A pair starting a "0000" run is read as an eight-digit
		/// code and the index skips ahead 6 more. For "000001a375" this produces 0x1A3 and then
		/// 0x75.
		/// </summary>
		private static string HexaToString(string text)
		{
			StringBuilder textValue = new StringBuilder();

			for (int i = 0; i < text.Length; i += 2)
			{
				// convert a pair of hexadecimal to character
				string charHexa = text.Substring(i, 2);

                // Check if we are dealing with a character which requires 8 bytes.
                if (charHexa.CompareTo("00") == 0 && text.Substring(i, 4).CompareTo("0000") == 0)
                {
					// Special caracter requires 8 bytes.
					charHexa = text.Substring(i, 8);
					// In that case we can move forward for more then 2 bytes.
					i = i + 6;
				} 
				
				int c = Convert.ToInt32(charHexa, 16);
				textValue.Append( (char) c);
			}

			return textValue.ToString();

		}

		/// <summary>
		/// Takes characters alternately from the front and the back. For example, "ABCDEF" becomes
		/// "AFBECD", and the odd length "ABCDE" becomes "AEBDC" with the middle character last.
		/// </summary>
		private static string Scramble(string text)
		{
			// Scramble the string value into "ABCDEF-> AFBECD"

			int textLength = text.Length;
			int index = 0;

			char[] enclosedArray = text.ToCharArray();
			char[] scrambleArray = text.ToCharArray();

			for (int i = 0; i < textLength / 2; i ++)
			{
				scrambleArray[index++] = enclosedArray[i];
				scrambleArray[index++] = enclosedArray[textLength - 1 - i];
			}

			// With an odd length, the middle character has no partner and goes last.
			if (textLength%2 == 1)
				scrambleArray[index] = enclosedArray[textLength / 2];

			return new string(scrambleArray);

		}

		/// <summary>
		/// Takes the even positions in order, then the odd positions from the end backwards. For
		/// example, "AFBECD" gives A, B, C then D, E, F. Here the input is always hex output, so
		/// its length is even.
		/// </summary>
		private static string UnScramble(string text)
		{
			// UnScramble the string value into "AFBECD -> ABCDEF"

			int textLength = text.Length;
			char[] enclosedArray = text.ToCharArray();
			char[] unscrambleArray = text.ToCharArray();

			int index = 0;
			for (int i = 0; i < textLength; i += 2)
				unscrambleArray[index++] = enclosedArray[i];

			for (int i = textLength - 1; i > 0; i -= 2)
				unscrambleArray[index++] = enclosedArray[i];

			return new string(unscrambleArray);
		}
		#endregion

		#region Add/Delete Random characters

		/// <summary>
		/// Splits the text into chunks of 1 to 5 characters, each preceded by one marker character
		/// whose code is 120 plus the chunk length. For example, "uid:42" with lengths 3 then 5
		/// gives marker(123) "uid" marker(125) ":42"; the second chunk is cut to the 3 characters
		/// left.
		/// </summary>
		private static string AddRandomChars(string text)
		{
			StringBuilder encryptedText = new StringBuilder();

			int textLength = text.Length;
			int index = 0;

			while (index < textLength)
			{
				// Generate a random number between 1 and 5, to specify the number of random chars and at the most 5 chars.
				int rndValue = GetRandomByte(5) + 1;

				// The random number has a range from 121 to 125 for control characters.
				encryptedText.Append( (char) (rndValue + 120));

				// null chars added
				if (index + rndValue > textLength)
					rndValue = textLength - index;

				// copy the string value
				encryptedText.Append(text.Substring(index, rndValue));

				index += rndValue;
			}

			return encryptedText.ToString();
		}

		/// <summary>
		/// Reverses `AddRandomChars` by reading a marker, taking (code − 120) characters after it,
		/// and jumping past them. The final chunk is clamped to whatever remains.
		/// </summary>
		private static string RemoveRandomChars(string text)
		{
			char[] randomArray = text.ToCharArray();
			StringBuilder decryptedText = new StringBuilder();

			int decryptedTextLength = text.Length;

			for (int i = 0; i < decryptedTextLength; i++)
			{
				// A marker of 123 means the next three characters are payload.
				int totalRndChars = randomArray[i] - 120;

				if (totalRndChars + i + 1 > decryptedTextLength - 1)
					totalRndChars = decryptedTextLength - 1 - i;

				decryptedText.Append(text.Substring(i + 1, totalRndChars));

				// Together with the loop's i++, this moves i onto the next marker.
				i += totalRndChars;
			}

			return decryptedText.ToString();
		}
		#endregion

		// ****************************************************************************

		#region Text Transformation Method

		private static string ShiftCharValue(string text)
		{
			// Every input character becomes two characters: a random offset from 1 to 50, then the
			// character's code plus that offset. This doubles the length, and `UnshiftCharValue`
			// relies on that.
			char[] enclosedArray = text.ToCharArray();
			StringBuilder encryptedText = new StringBuilder();

			int textLength = text.Length;

			for (int i = 0; i < textLength; i++)
			{
				int rndValue = GetRandomByte(50) + 1;

				encryptedText.Append( (char) rndValue );

				int charValue = (int) enclosedArray[i];
				encryptedText.Append( (char)(charValue + rndValue) );
			}

			return encryptedText.ToString();
		}

		/// <summary>
		/// Returns a value from 0 to `maxValue` − 1 by taking a random byte modulo `maxValue`.
		/// </summary>
		private static byte GetRandomByte( byte maxValue )
		{
			// Returns from 0 to maxValue-1
			byte[] byteArray = new byte[1];
			_random.GetBytes(byteArray);
			return (byte)(byteArray[0] % maxValue);
		}

		/// <summary>
		/// Reads pairs of (offset, shifted character) and subtracts the offset. For example, (7,
		/// 'h' = 104) gives 97, which is 'a'. The input length must be even.
		/// </summary>
		private static string UnshiftCharValue(string text)
		{
			char[] enclosedArray = text.ToCharArray();
			StringBuilder decryptedText = new StringBuilder();

			for (int i = 0, textLength = text.Length; i < textLength; i += 2)
			{
				int charValue = (int) enclosedArray[i];
				int charValue2 = (int) enclosedArray[i + 1];

				charValue2 -= charValue;

				decryptedText.Append((char) charValue2);
			}

			return decryptedText.ToString();
		}

		#endregion Text Transformation Method

    }
}
