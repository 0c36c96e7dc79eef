namespace Dalvovia.Utilities.Names
{
    /// <summary>
    /// Simple DTO with common strings used within the application, as most of these are not localizable, they are stored here as they are
    /// </summary>
    public static class FolderNames
    {
        /// <summary>
        /// Root folder names. Each value is matched as written, uppercase included.
        /// </summary>
        public const string RepositoryRootFolder = "CISREPROOT";
        public const string TemplateRootFolder = "CISHEDITORTEMPLATES";
        public const string SystemRootFolder = "CISHFOLDERSYSTEM";
    }
}
