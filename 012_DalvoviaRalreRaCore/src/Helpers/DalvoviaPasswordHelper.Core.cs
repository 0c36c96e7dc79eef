using System;
using System.Security.Cryptography;
using System.Text;

namespace Dalvovia.RalreRa.Core.Helpers
{
    /// <summary>
    ///  Provides functions to do with password hashing based on  Dalvovia.RalreRa functionality.
    /// </summary>
    public static class DalvoviaPasswordHelper
    {
        /// <summary>
        /// 24 bytes encode to 32 Base64 characters, for both the salt and the hash.
        /// </summary>
        private const int SaltByteLength = 24;
        private const int DerivedKeyLength = 24;

        /// <summary>
        /// Salt and hash a password.
        /// </summary>
        /// <param name="newUnencryptedPassword">The new unencrypted password.</param>
        /// <param name="passwordSalt">The password salt from the user card.</param>
        /// <returns>new generated password salted and hashed</returns>
        public static string SaltAndHashPassword(string newUnencryptedPassword, string passwordSalt)
        {
            byte[] derivedTestKey;
            // The salt must be Base64, as GenerateRandomSalt produces; other text throws
            // FormatException.
            byte[] saltBytes = Convert.FromBase64String(passwordSalt);

            // Iteration count and hash are the Rfc2898DeriveBytes defaults (1000, SHA-1). Changing
            // them or the key length stops existing stored hashes from matching.
            using (Rfc2898DeriveBytes deriveBytes = new Rfc2898DeriveBytes(newUnencryptedPassword, saltBytes))
            {
                derivedTestKey = deriveBytes.GetBytes(DerivedKeyLength);
            }

            return Convert.ToBase64String(derivedTestKey);
        }

        /// <summary>
        /// Generates a random salt.
        /// </summary>
        /// <returns>new generated random salt</returns>
        public static string GenerateRandomSalt()
        {
            using (var cryptoProvider = new RNGCryptoServiceProvider())
			{
                byte[] randomSaltBytes = new byte[SaltByteLength];

                cryptoProvider.GetBytes(randomSaltBytes);

                return Convert.ToBase64String(randomSaltBytes);
            }
        }

        /// <summary>
        /// Compares two arrays (a and b).
        /// </summary>
        /// <param name="a">An array.</param>
        /// <param name="b">An array.</param>
        /// <returns>returns true if the arrays a and b are equal and false otherwise</returns>
        public static bool ArraysAreEqual(byte[] a, byte[] b)
        {
            // A length mismatch is folded into the result and every byte of the shorter array is
            // visited, so the loop never exits early on the first difference.
            int differences = a.Length ^ b.Length;
            for (int i = 0; i < a.Length && i < b.Length; i++)
            {
                differences |= a[i] ^ b[i];
            }

            return differences == 0;
        }
    }
}
