using Dalvovia.RalreRa.Configuration.Setup.LOV;

namespace Dalvovia.RalreRa.Configuration.Interfaces
{
    /// <summary>
    /// Model for the LOVConfiguration.xml file
    /// </summary>
    public interface ILOVSetup
    {
        /// <summary>
        /// Lists can be looked up by element name or by numeric id.
        /// </summary>
        LOVDefinitions LovDefinitions { get;}
        /// <summary>
        /// Looks up a list by its element name, for example 'ish:namefolding'.
        /// </summary>
        LOVDefinition this[string element] { get; }
        LOVDefinition this[long id] { get; }
    }
}
