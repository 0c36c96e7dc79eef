using System.Collections.Generic;
using Dalvovia.RalreRa.API.Interfaces.API20.Base;

namespace Dalvovia.RalreRa.API.Interfaces.API20
{
    /// <summary>
    /// The operations of the API20 Application service that the factory hands out.
    /// </summary>
    public interface IApplication20 : IBaseAPI20
    {
        string GetVersion();
        string GetResource(string baseName, string language);
        IEnumerable<string> GetReleasedStatuses();
    }
}
