using Dalvovia.RalreRa.Core.Identity;

namespace Dalvovia.RalreRa.Business.Helpers
{
    /// <summary>
    /// Instances of this class give rights to everyone.
    /// </summary>
    /// <remarks>Beware this security class is mapped to the SecurityMode.Override element string</remarks>
    internal class OverrideSecurity : OverrideReadSecurity
    {
    }
}
