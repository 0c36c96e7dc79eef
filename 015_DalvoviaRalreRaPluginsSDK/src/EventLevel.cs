namespace Dalvovia.RalreRa.Plugins.SDK
{
    /// <summary>
    /// Level of an event detail.
    /// </summary>
    public enum EventLevel
    {
        /// <summary>
        /// Lower numbers are more severe, with Exception at 10 and Debug at 60.
        /// </summary>
        Exception = 10,
        Warning = 20,
        Configuration = 30,
        Information = 40,
        Verbose = 50,
        Debug = 60,
        Error = 15,
        Success = 45
    }
}
