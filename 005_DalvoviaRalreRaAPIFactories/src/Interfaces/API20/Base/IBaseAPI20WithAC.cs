using Dalvovia.RalreRa.API.Interfaces.Base;

namespace Dalvovia.RalreRa.API.Interfaces.API20.Base
{
    /// <summary>
    /// Marks a service of the API20, working on an authentication context, that Factory20 creates.
    /// </summary>
    public interface IBaseAPI20WithAC : IBaseWithAC
    {
    }
}
