using System;
using System.Security.Claims;
using System.Security.Principal;
using System.Threading.Tasks;

namespace Dalvovia.RalreRa.Business.Interfaces
{
    /// <summary>
    /// Sign-in contract. Login is marked obsolete as an error, so code calling it through this
    /// interface does not compile; Login2 signs in without returning a user context.
    /// </summary>
    public interface IApplication
    {
        /// <summary>
        /// Checks a username and password and completes with the resulting principal; the flag
        /// allows a password past its expiry.
        /// </summary>
        Task<ClaimsPrincipal> AuthenticateAsync(string userName, string passWord, bool ignorePasswordExpiration);

        /// <summary>
        /// Returns userRef of user userName as string when already logged in.
        /// </summary>
        /// <param name="userName">Username</param>
        /// <param name="passWord">Password</param>
        /// <param name="ignorePasswordExpiration">Ignore possibly expired password</param>
        /// <returns></returns>
        [Obsolete("Maintained for backward compatibility. Use Login2 instead", true)]
        string Login(string userName, string passWord, bool ignorePasswordExpiration);

        /// <summary>
        /// Unlike Login, it returns void.
        /// </summary>
        /// <param name="userName">Username</param>
        /// <param name="password">Password</param>
        /// <param name="ignorePasswordExpiration">Ignore possibly expired password</param>
        void Login2(string userName, string password, bool ignorePasswordExpiration);

        /// <summary>
        /// Returns userRef of user userName as string when already logged in.
        /// </summary>
        /// <param name="identity">IIDentity</param>
        /// <returns></returns>
        string Authenticate(IIdentity identity);
    }
}
