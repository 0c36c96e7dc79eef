namespace Dalvovia.RalreRa.API.Enumerations.API25
{
    /// <summary>
    /// Base folders currently defined in the RalreRa system
    /// </summary>
    public enum BaseFolder
    {
        /// <summary>
        /// Root folder of RalreRa end-user data (stored in IShared/Database folder)
        /// </summary>
        Data = 0,

        /// <summary>
        /// Root folder of RalreRa system data (stored in IShared/SystemDatabase folder)
        /// </summary>
        System,

        /// <summary>
        /// Root folder of Favorites data (folder can be customized at run time, this value provides the configured or the default value)
        /// </summary>
        Favorites,

        /// <summary>
        /// Root folder of Editor Templates data (folder can be customized at run time, this value provides the configured or the default value)
        /// </summary>
        EditorTemplate
    }
}
