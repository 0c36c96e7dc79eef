/*
 * Choice between all users and only the current user.
 */
namespace Dalvovia.RalreRa.Core
{
    public enum UserFilter
    {
        All,
        Current
    }
}
