/*
 * Plain data holder for a user's card id, names, email and role names, as produced for UserService
 * lookups.
 */
using System.Collections.Generic;

namespace Dalvovia.RalreRa.Core.Identity
{
    public class UserInfo
    {
        public long UserCardId { get; set; }
        public string Name { get; set; }
        public string DisplayName { get; set; }
        public string Email { get; set; }
        public IEnumerable<string> Roles { get; set; }
    }
}
