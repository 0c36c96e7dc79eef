/*
 * Declares lookup of a named setting with a caller-given default, plus a text form.
 */
namespace Dalvovia.RalreRa.Configuration.Interfaces
{
    public interface IConfigurationFileSetup
    {
        string this[string name, string defaultValue] { get; }
        string ToString();
    }
}
