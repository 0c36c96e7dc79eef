namespace Dalvovia.RalreRa.Core
{
    /// <summary>
    /// Define the type of version keyword you want to target with the query: LOGICALID, VERSIONID, CONTENTOBJECT, PUBLICATIONOUTPUT
    /// </summary>
    /// <remarks>This is used both to define the type in a .access file and to generate filter query sql out of the .access file.
    /// It allows the access file  to  define the meaning of an index column 1 or 2 (LOGICALID vs VersionID) that we can interprate during runtime.</remarks>
    public enum FilterResultSetQueryType
    {
        /// <summary>
        /// Values are read from access files by name and number, so renaming or renumbering breaks
        /// existing files.
        /// </summary>
        none = 0,
        logical = 1,
        version = 2,
        contentobject = 3,
        publicationoutput = 4,
    }
}
