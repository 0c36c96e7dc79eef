/*
 * Creates file-buffered streams whose temporary files go under the data directory of the given or
 * the current project configuration.
 */
using System.IO;

using Dalvovia.RalreRa.Configuration.Interfaces;

namespace Dalvovia.RalreRa.Configuration.Helpers
{
    /// <summary>
    /// Helper class for creating streams, makes it easy to test the stream creation.
    /// </summary>
    public class StreamHelper : IStreamHelper
    {
        private readonly IProjectConfiguration _projectConfiguration;

        public StreamHelper(IProjectConfiguration projectConfiguration)
        {
            // A null configuration falls back to ProjectConfiguration.Current.
            _projectConfiguration = (projectConfiguration != null) ? projectConfiguration : ProjectConfiguration.Current;
        }

        /// <summary>
        /// Create FileBufferingStream
        /// </summary>
        public Stream CreateBufferingStream()
        {
            // The method itself is passed, not a path, so the folder is looked up and created only
            // when the stream calls it.
            return new FileBufferingStream(GetTempFolder);
        }

        private string GetTempFolder()
        {
            string tempFolder = Path.Combine(_projectConfiguration.DataDir,@"ContentStreamData\Temp\");

            if (!Directory.Exists(tempFolder))
                Directory.CreateDirectory(tempFolder);

            return tempFolder;
        }

    }

    
 
}
