/*
 * Contract for looking up strings by name and releasing held resources.
 */
namespace Dalvovia.Utilities.Resources
{
    public interface IResourceManager
    {
        void ReleaseAllResources();

        string GetString(string name);
    }
}
