/*
 * Two lower-case scope name strings: role and ralrera.
 */
namespace Dalvovia.RalreRa.Core.Identity.Common
{
    public static class RalreRaScopes
    {
        public const string Role = "role";
        public const string RalreRa = "ralrera";
    }
}
