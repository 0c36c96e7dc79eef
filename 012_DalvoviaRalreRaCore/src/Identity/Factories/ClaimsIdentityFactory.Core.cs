using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Security.Claims;

using Dalvovia.RalreRa.Core.Identity.Common;
using Dalvovia.Utilities.Common.Extensions;

namespace Dalvovia.RalreRa.Core.Identity.Factories
{
	/// <summary>
	/// Factory class to Initialize all components required to work with RalreRa claims
	/// </summary>
	internal static class ClaimsIdentityFactory
	{
		/// <summary>
		/// Creates a new <see cref="ClaimsPrincipal"/> based on the details specified.
		/// </summary>
		/// <param name="userCardId">The user card identifier.</param>
		/// <param name="userName">Name of the user.</param>
		/// <param name="applicationName">Name of the application.</param>
		/// <param name="externalId">The external user's id.</param>
		/// <param name="authenticationType">Type of the authentication.</param>
		/// <returns>A new <see cref="ClaimsPrincipal"/> instance.</returns>
		internal static ClaimsPrincipal CreateClaimsPrincipal(long userCardId, string userName, string applicationName, string externalId, string authenticationType)
		{
			return new ClaimsPrincipal(CreateIdentity(userCardId, userName, applicationName, externalId, authenticationType));
		}

		/// <summary>
		/// Creates a new <see cref="ClaimsIdentity"/> based on the details specified.
		/// </summary>
		/// <param name="userCardId">The user card identifier.</param>
		/// <param name="userName">Name of the user.</param>
		/// <param name="applicationName">Name of the application.</param>
		/// <param name="externalId">The external user's id.</param>
		/// <param name="authenticationType">Type of the authentication.</param>
		/// <returns>A new <see cref="ClaimsIdentity"/> instance.</returns>
		internal static ClaimsIdentity CreateIdentity(long userCardId, string userName, string applicationName, string externalId, string authenticationType)
		{
			// Passes no external claims, so the duplicate checks below cannot fail on this path.
			return CreateIdentity(userCardId, userName, applicationName, externalId, Enumerable.Empty<Claim>(), authenticationType);
		}

		/// <summary>
		/// Creates a new <see cref="ClaimsIdentity"/> based on the details specified.
		/// </summary>
		/// <param name="userCardId">The user card identifier.</param>
		/// <param name="userName">Name of the user.</param>
		/// <param name="applicationName">Name of the application.</param>
		/// <param name="externalId">The external user's id.</param>
		/// <param name="externalClaims">Additional user claims from an external repository populated by a custom claims converter</param>
		/// <param name="authenticationType">Type of the authentication.</param>
		/// <returns>A new <see cref="ClaimsIdentity"/> instance.</returns>
		internal static ClaimsIdentity CreateIdentity(long userCardId, string userName, string applicationName, string externalId, IEnumerable<Claim> externalClaims, string authenticationType)
		{
			// External claims are copied into a fresh identity with the given authentication type.
			var claimsIdentity = new ClaimsIdentity(externalClaims, authenticationType);

			// External claims must not carry RalreRa claim types. The values added below are the
			// only ones allowed, so any collision throws InvalidOperationException.
			if (claimsIdentity.HasClaim(RalreRaClaimTypes.ApplicationName))
			{
				throw new InvalidOperationException($"{RalreRaClaimTypes.ApplicationName} claim is not expected.");
			}

			if (claimsIdentity.HasClaim(RalreRaClaimTypes.UserCardId))
			{
				throw new InvalidOperationException($"{RalreRaClaimTypes.UserCardId} claim is not expected.");
			}
			
			if (claimsIdentity.HasClaim(RalreRaClaimTypes.UserName))
			{
				throw new InvalidOperationException($"{RalreRaClaimTypes.UserName} claim is not expected.");
			}

			// Add RalreRa claims
			claimsIdentity.AddClaim(RalreRaClaimTypes.ApplicationName, applicationName);
			// Invariant culture so GetUserCardId can parse it back with the same culture.
			claimsIdentity.AddClaim(RalreRaClaimTypes.UserCardId, userCardId.ToString(CultureInfo.InvariantCulture));
			claimsIdentity.AddClaim(RalreRaClaimTypes.UserName, userName);

			//There maybe multiple "name" claims, and we need exactly one "name" claim.
			foreach (Claim claim in (claimsIdentity.FindAll(c => c.Type == ClaimTypes.Name).ToArray()))
			{
				// ToArray takes a snapshot of the matches first; removing while enumerating
				// FindAll directly would change the collection being iterated.
				claimsIdentity.RemoveClaim(claim);
			}

			// The single Name claim holds externalId, not userName, which is kept in IshUserName.
			// GetExternalId falls back to it when there is no NameIdentifier.
			claimsIdentity.AddClaim(ClaimTypes.Name, externalId);

			return claimsIdentity;
		}
	}
}
