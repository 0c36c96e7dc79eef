using System.Collections.Generic;
using Dalvovia.RalreRa.API.Interfaces.API25.Base;

namespace Dalvovia.RalreRa.API.Interfaces.API25
{
    /// <summary>
    /// The operations of the API25 Inbox service that the factory hands out.
    /// </summary>
    public interface IInbox25 : IBaseAPI25
    {
        IList<string> GetInboxNames();
        string GetInboxContent(string inboxName, string xmlRequestedMetadata);
    }
}
