using System;

namespace Dalvovia.RalreRa.Configuration.Options
{
    /// <summary>
    /// Type containing options used for the file system.
    /// This type is used by the Microsoft ASP.NET Core options framework to load configuration
    /// values into code options via the <see cref="FileSystemOptions.Section"/> section.
    /// Never use this type directly, always use the native interface provided to you
    /// via dependency injection.
    /// </summary>
    public sealed class FileSystemOptions
    {
        /// <summary>
        /// Options section to use when extracting data from the underlying configuration.
        /// </summary>
        public const string Section = "FileSystem";

        /// <summary>
        /// Gets or sets the application directory path.  This is usually derived from the ConfigurationManager
        /// </summary>
        public string AppDir { get; set; }

        /// <summary>
        /// Gets or sets the data directory path.  This is usually derived from the ConfigurationManager
        /// </summary>
        public string DataDir { get; set; }

        /// <summary>
        /// Gets or sets the resource directory path.  This is usually derived from the ConfigurationManager
        /// </summary>
        public string ResourceDir { get; set; }

        /// <summary>
        /// Gets or sets the xml catalog file path.  This is usually derived from the ConfigurationManager
        /// </summary>
        public string XMLCatalogFile { get; set; }
    }
}
