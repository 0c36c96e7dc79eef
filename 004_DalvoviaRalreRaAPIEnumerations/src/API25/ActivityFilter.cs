namespace Dalvovia.RalreRa.API.Enumerations.API25
{
    /// <summary>
    /// Filter based on activity flag
    /// </summary>
    public enum ActivityFilter
    {
        /// <summary>
        /// Include all items regardless if it is active or not
        /// </summary>
        None = 0,
        
        /// <summary>
        /// Include active items only
        /// </summary>
        Active = 1,

        /// <summary>
        /// Include inactive items only
        /// </summary>
        Inactive = 2
    }
}
