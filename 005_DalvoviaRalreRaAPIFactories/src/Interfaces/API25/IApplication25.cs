using Dalvovia.RalreRa.API.Interfaces.API25.Base;

namespace Dalvovia.RalreRa.API.Interfaces.API25
{
    /// <summary>
    /// The operations of the API25 Application service that the factory hands out.
    /// </summary>
    public interface IApplication25 : IBaseAPI25
    {
        string Login(string applicationName, string userName, string passWord);
        string Login(string userName, string passWord);
        string Authenticate(string applicationName);
        string Authenticate();
        string GetVersion();
        string GetApplicationName(string authenticationContext);
        long GetUserRef(string authenticationContext);
    }
}
