namespace Dalvovia.RalreRa.API.Enumerations.API25
{
    /// <summary>
    /// Filter based on the number of users in the result set.
    /// </summary>
    public enum UserFilter
    {
        /// <summary>
        /// Include only users currently logged into the current session.
        /// </summary>
        Current = 0,
        /// <summary>
        /// Include all users who have been logged into the system.
        /// </summary>
        All = 1
    }
}
