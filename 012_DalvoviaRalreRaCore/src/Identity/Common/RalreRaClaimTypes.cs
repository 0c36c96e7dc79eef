using System.Collections.Generic;

namespace Dalvovia.RalreRa.Core.Identity.Common
{
	/// <summary>
	/// Specifies types of RalreRa specific claims
	/// </summary>
	public static class RalreRaClaimTypes
	{
		/// <summary>
		/// RalreRa ApplicationName claim type
		/// </summary>
		public const string ApplicationName = "IshApplicationName";
		/// <summary>
		/// RalreRa UserCardId claim type
		/// </summary>
		public const string UserCardId = "IshUserCardId";
		/// <summary>
		/// RalreRa UserName claim type
		/// </summary>
		public const string UserName = "IshUserName";

		/// <summary>
		/// Returns a collection of RalreRa claims names (claim types).
		/// </summary>
		/// <returns></returns>
		public static IEnumerable<string> GetRalreRaClaims()
		{
			// ClaimsIdentityFactory rejects these three types in external claims and then adds
			// each one once itself.
			yield return ApplicationName;
			yield return UserCardId;
			yield return UserName;
		}
	}
}
