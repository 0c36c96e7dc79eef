using Dalvovia.RalreRa.API.Interfaces.Base;

namespace Dalvovia.RalreRa.API.Interfaces.API20.Base
{
    /// <summary>
    /// Marks a service of the API20 that Factory20 creates.
    /// </summary>
    public interface IBaseAPI20 : IBase
    {
    }
}
