using System;
using System.Globalization;
using System.Security.Claims;

namespace Dalvovia.Utilities.Common.Extensions
{
    /// <summary>
    /// Extension methods for <see cref="ClaimsIdentity"/>.
    /// </summary>
    public static class ClaimsIdentityExtensions
    {
        /// <summary>
        /// Returns true if the identity holds at least one claim of the given type.
        /// </summary>
        public static bool HasClaim(this ClaimsIdentity claimsIdentity, string claimType)
        {
            return claimsIdentity.FindFirst(claimType) != null;
        }

        /// <summary>
        /// Adds a claim of the given type and value to the identity.
        /// </summary>
        public static void AddClaim(this ClaimsIdentity claimsIdentity, string claimType, string value)
        {
            claimsIdentity.AddClaim(new Claim(claimType, value));
        }

        /// <summary>
        /// Returns the value of the first claim of the given type converted to <typeparamref name="T"/>, or the default of
        /// <typeparamref name="T"/> if the identity holds no such claim.
        /// </summary>
        public static T GetClaimValueOrDefault<T>(this ClaimsIdentity claimsIdentity, string claimType)
        {
            Claim claim = claimsIdentity.FindFirst(claimType);
            if (claim == null)
            {
                return default(T);
            }
            return (T)Convert.ChangeType(claim.Value, typeof(T), CultureInfo.InvariantCulture);
        }
    }
}
