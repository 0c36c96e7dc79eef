/*
 * Contract for signing in users, resolving an ISH type from an id and loading localized resources
 * by base name and language.
 */
using Dalvovia.RalreRa.BorderControl;
using System.Security.Claims;
using System.Security.Principal;
using System.Threading.Tasks;

namespace Dalvovia.RalreRa.Business.Interfaces
{
    public interface IApplication
    {
        /// <summary>
        /// The only asynchronous member; it yields a ClaimsPrincipal instead of the string Login
        /// returns.
        /// </summary>
        Task<ClaimsPrincipal> AuthenticateAsync(string userName, string passWord, bool ignorePasswordExpiration);

        string Login(string userName, string passWord, bool ignorePasswordExpiration);

        void Login2(string userName, string password, bool ignorePasswordExpiration);

        string Authenticate(IIdentity identity);

        IshType GetIshType(string id);

        string GetResource(string baseName, string language);
    }
}
