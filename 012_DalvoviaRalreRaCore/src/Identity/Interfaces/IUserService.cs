using System.Security.Principal;

namespace Dalvovia.RalreRa.Core.Identity.Interfaces
{
    /// <summary>Basic access to query User database</summary>
    public interface IUserService
    {
        /// <summary>Attempts to get basic UserInfo object</summary>
        /// <param name="userInfo">UserInfo on success, otherwise null</param>
        /// <returns>true on success</returns>
        bool TryGetUserInfo(string userName, out UserInfo userInfo);
        /// <summary>
        /// Looks up by card id instead of login name; userInfo is null when the call returns false.
        /// </summary>
        bool TryGetUserInfo(long userCardId, out UserInfo userInfo);
    }
}
