/*
 * Exposes privilege definitions through a single read-only property.
 */
using Dalvovia.RalreRa.Configuration.Setup.Privilege;

namespace Dalvovia.RalreRa.Configuration.Interfaces
{
    public interface IPrivilegeSetup
    {
        PrivilegeDefinitions PrivilegesDefinitions { get; }
    }
}
