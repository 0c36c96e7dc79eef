using Dalvovia.RalreRa.API.Interfaces.Base;

namespace Dalvovia.RalreRa.API.Interfaces.API25.Base
{
    /// <summary>
    /// Marks a service of the API25 that Factory25 creates.
    /// </summary>
    public interface IBaseAPI25 : IBase
    {
    }
}
