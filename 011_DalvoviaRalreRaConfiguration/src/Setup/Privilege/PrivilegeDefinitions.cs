using System.Collections.Generic;
using System.Linq;

namespace Dalvovia.RalreRa.Configuration.Setup.Privilege
{
    public class PrivilegeDefinitions
    {
        /// <summary>
        /// Maps a user role id to the merged privileges granted to that role.
        /// </summary>
        private readonly Dictionary<string, LOVValues> _userRolePrivileges;

        public PrivilegeDefinitions()
        {
            _userRolePrivileges = new Dictionary<string, LOVValues>();
        }

        /// <summary>
        /// For the given <para>userRoleId</para> add a set of <para>privileges</para>.
        /// </summary>
        /// <param name="userRoleId"></param>
        /// <param name="privileges"></param>
        public void Add(string userRoleId, LOVValues privileges)
        {
            // Repeated adds for a role merge into the existing set; the first set passed in is
            // stored as is, not copied.
            if (_userRolePrivileges.ContainsKey(userRoleId))
                _userRolePrivileges[userRoleId].Add(privileges);
            else
                _userRolePrivileges.Add(userRoleId, privileges);
        }

        /// <summary>
        /// For the given <para>userRoleId</para> add a <para>privilege</para>.
        /// </summary>
        /// <param name="userRoleId"></param>
        /// <param name="privilege"></param>
        public void Add(string userRoleId, LOVValue privilege)
        {
            Add(userRoleId, new LOVValues(privilege));
        }

        /// <summary>
        /// Gets the privileges that apply for the specified list of user role IDs.
        /// </summary>
        /// <param name="userRoleIds"></param>
        /// <returns></returns>
        public LOVValues GetPrivileges(IEnumerable<string> userRoleIds)
        {
            // Roles without an entry are skipped; no matching roles gives an empty set.
            var privilegesPerInvolvedUserRoles =
                from p in _userRolePrivileges
                where userRoleIds.Contains(p.Key)
                select p.Value;

            var privilegesForRoles = new LOVValues();

            foreach (var userRolesPrivilege in privilegesPerInvolvedUserRoles)
                privilegesForRoles.Add(userRolesPrivilege);

            return privilegesForRoles;
        }
    }
}
