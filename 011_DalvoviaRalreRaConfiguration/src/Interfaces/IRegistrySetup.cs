/*
 * Declares lookup of registry values by key with a default, plus an application registry path.
 */
namespace Dalvovia.RalreRa.Configuration.Interfaces
{
    public interface IRegistrySetup
    {
        string RegistryKeyApplicationNamePath { get; }

        string this[string registryKey, string defaultValue] { get; }
        string ToString();
    }
}
