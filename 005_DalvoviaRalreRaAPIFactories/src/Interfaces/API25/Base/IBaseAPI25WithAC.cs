using Dalvovia.RalreRa.API.Interfaces.Base;

namespace Dalvovia.RalreRa.API.Interfaces.API25.Base
{
    /// <summary>
    /// Marks a service of the API25, working on an authentication context, that Factory25 creates.
    /// </summary>
    public interface IBaseAPI25WithAC : IBaseWithAC
    {
    }
}
